using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    /// <summary>
    /// Screen text of one label of one form, in English and Hindi.
    /// </summary>
    public class LanguageMaster
    {
        public string form_id { get; set; }
        public string lable_id { get; set; }
        public string lable_en { get; set; }
        public string lable_hi { get; set; }
    }

    public class LanguageMasterDatabase
    {
        SQLiteConnection conn;
        public LanguageMasterDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<LanguageMaster>();
        }

        /// <summary>
        /// Reloads App.ListLanguageMaster from the table. Every row is loaded whatever the form, so
        /// the "common" labels stay available beside the page's own.
        /// </summary>
        public Task FillLanguageMasterAsync(string formId)
        {
            App.ListLanguageMaster = conn.Query<LanguageMaster>("select * from LanguageMaster");
            return Task.CompletedTask;
        }

        public string AddLanguageMaster(LanguageMaster service)
        {
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every label row.
        /// </summary>
        public string DeleteLanguageMaster()
        {
            conn.Query<LanguageMaster>("delete from LanguageMaster");
            return "success";
        }
    }
}
