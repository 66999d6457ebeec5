/*
 * Holds one safe area entry, an ID and its name NM, as plain strings.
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
    /// Safe area master.
    /// </summary>
    public class SafeArea_Master
    {
        public string ID { get; set; }
        public string NM { get; set; }
    }
}
