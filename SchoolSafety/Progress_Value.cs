using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    /// <summary>
    /// Percentage of the school's forms that are filled.
    /// </summary>
    public class Progress_Value
    {
        public int Msg { get; set; }
    }
}
