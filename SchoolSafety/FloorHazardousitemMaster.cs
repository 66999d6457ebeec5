using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    /// <summary>
    /// Hazardous item master; Extra1 holds the "True"/"False" tick and Extra2 the shown name.
    /// </summary>
    public class FloorHazardousitemMaster
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Name_hi { get; set; }
        public string Extra1 { get; set; }
        public string Extra2 { get; set; }
    }
}
