using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    /// <summary>
    /// Designation master of the DMC members.
    /// </summary>
    public class DMCMemberDesignation
    {
        public string ID { get; set; }
        public string NM { get; set; }
        public string NM_hi { get; set; }
    }
}
