/*
 * Row of the disaster severity master, holding an id with English and Hindi names; it carries data
 * only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    /// <summary>
    /// Disaster severity master.
    /// </summary>
    public class Disaster_Severity_Popup
    {
        public string ID { get; set; }
        public string NM { get; set; }
        public string NM_hi { get; set; }
    }
}
