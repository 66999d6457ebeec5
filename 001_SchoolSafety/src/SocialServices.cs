using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
    public class SocialServicesDatabase
    {
        /// <summary>
        /// All database classes get their connection from the same platform service.
        /// </summary>
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();
        public SocialServicesDatabase()
        {
            conn.CreateTable<SocialServices>();
        }

        public IEnumerable<SocialServices> GetSocialServices(string Querryhere, string[] array)
        {
            return (from x in conn.Query<SocialServices>(Querryhere, array)
                    select x).ToList();
        }

        public string AddSocialServices(SocialServices service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteSocialServices()
        {
            conn.Query<SocialServices>("delete from SocialServices");
            return "success";
        }
        /// <summary>
        /// Runs the given statement with positional parameters and discards the result.
        /// </summary>
        public string CustomSocialServices(string Querryhere, string[] array)
        {
            conn.Query<SocialServices>(Querryhere, array);
            return "success";
        }
    }

    /// <summary>
    /// Works on its own table, separate from SocialServicesDatabase.
    /// </summary>
    public class SocialServicePopUpDatabase
    {
        SQLiteConnection conn = DependencyService.Get<ISQLite>().GetConnection();
        public SocialServicePopUpDatabase()
        {
            conn.CreateTable<SocialServicePopUp>();

        }
        public IEnumerable<SocialServicePopUp> GetSocialServicePopUp(string Querryhere, string[] array)
        {
            return (from x in conn.Query<SocialServicePopUp>(Querryhere, array)
                    select x).ToList();
        }
        public string AddSocialServicePopUp(SocialServicePopUp service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteSocialServicePopUp()
        {
            conn.Query<SocialServicePopUp>("delete from SocialServicePopUp");
            return "success";
        }
        /// <summary>
        /// Same as CustomSocialServices, but runs against the pop-up table.
        /// </summary>
        public string CustomSocialServicePopUp(string Querryhere, string[] array)
        {
            conn.Query<SocialServicePopUp>(Querryhere, array);
            return "success";
        }
    }
}
