using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    /// <summary>
    /// Per-master refresh flag: UpdateY_N "Y" means the master must be downloaded again.
    /// </summary>
    public class RequiredUpdate
    {
        public string MasterName { get; set; }
        public string LastUpdDtTm { get; set; }
        public string UpdateY_N { get; set; }
    }
}
