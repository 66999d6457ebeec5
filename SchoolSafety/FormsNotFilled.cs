using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    /// <summary>
    /// Section of the school's forms that is not filled yet.
    /// </summary>
    public class FormsNotFilled
    {
        public int ID { get; set; }
        public string nfilled { get; set; }
    }
}
