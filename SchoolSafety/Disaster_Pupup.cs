using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    /// <summary>
    /// Disaster master; its key is spelled Id.
    /// </summary>
    public class Disaster_Pupup
    {
        public string Id { get; set; }
        public string NM { get; set; }
        public string NM_hi { get; set; }
    }
}
