/*
 * Holds the list of building description options in local SQLite, each with an ID, a floor count
 * and names in two languages. The connection is taken from the platform ISQLite service and the
 * table is created in the constructor, so every later call relies on construction having
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
   public class BuildingDescMaster
    {
       
        public string ID { get; set; }
        public string NM { get; set; }
        public string NM_hi { get; set; }
        public string no_of_floors { get; set; }
        public string Extra1 { get; set; }

        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
    }
     public class BuildingDescMasterDatabase
    {
        SQLiteConnection conn;
        public BuildingDescMasterDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<BuildingDescMaster>();
        }

        public IEnumerable<BuildingDescMaster> GetBuildingDescMaster(String Querryhere, params string[] array)
        {
            return conn.Query<BuildingDescMaster>(Querryhere, array).ToList();
        }

        public string AddBuildingDescMaster(BuildingDescMaster service)
        {
            conn.Insert(service);
            return "success";
        }
        public string DeleteBuildingDescMaster()
        {

            conn.Query<BuildingDescMaster>("delete from BuildingDescMaster");
            return "success";
        }

        /// <summary>
        /// Runs any statement the caller gives, with the array bound to its placeholders in order.
        /// Returned rows are thrown away, and "success" only means no exception was raised.
        /// </summary>
        public string CustomBuildingDescMaster(String Querryhere, string[] array)
        {
            conn.Query<BuildingDescMaster>(Querryhere, array);
            return "success";
        }

    }
}
