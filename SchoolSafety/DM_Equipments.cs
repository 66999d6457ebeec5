/*
 * Row of the DM kit item master, holding an id with English and Hindi names and no logic of its
 * own.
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
    /// DM kit item master.
    /// </summary>
    public class DM_Equipments
    {
        public string ID { get; set; }
        public string NM { get; set; }
        public string NM_hi { get; set; }
    }
}
