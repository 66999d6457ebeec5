/*
 * Records the buildings surveyed at a school for an academic year, with floor count and any
 * structural hazard noted, in local SQLite. Each record also gets localised column labels for list
 * display. The database class opens the shared connection and creates the table on construction;
 * its methods then read, insert, clear or run custom statements. Every value, including the floor
 * count and the hazard flag, is stored as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace SchoolSafety
{
   public class Building
    {
       
        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        public string buidling_desc { get; set; }
        public string no_of_floors { get; set; }
        public string buildings_id { get; set; }
        public string structural_hazard_identified_desc { get; set; }
        public string Any_structural_hazard_identified { get; set; }
        public string Lbl_List_buidling_desc { get; set; }
        public string Lbl_List_no_of_floors { get; set; }
        public string Lbl_List_Any_structural_hazard_identified { get; set; } 
        public string Lbl_List_structural_hazard_identified_desc { get; set; }
        public string Extra1 { get; set; }

        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
        public string Extra6 { get; set; }
        /// <summary>
        /// Each new instance, whether created by app code or while query results are mapped, queues
        /// four label lookups for the ViewBuilding screen on the main thread. They run in sequence
        /// and assign the labels only after the constructor has already returned.
        /// </summary>
        public Building()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_List_buidling_desc = await App.LableTextAsync("ViewBuilding", "Lbl_List_buidling_desc", "Unknown");
                Lbl_List_no_of_floors = await App.LableTextAsync("ViewBuilding", "Lbl_List_no_of_floors", "Unknown");
                Lbl_List_Any_structural_hazard_identified = await App.LableTextAsync("ViewBuilding", "Lbl_List_Any_structural_hazard_identified", "Unknown");
                Lbl_List_structural_hazard_identified_desc = await App.LableTextAsync("ViewBuilding", "Lbl_List_structural_hazard_identified_desc", "Unknown");
            });
        }
    }
     public class BuildingDatabase
    {
        SQLiteConnection conn;
        public BuildingDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Building>();
        }

        public IEnumerable<Building> GetBuilding(String Querryhere, params string[] array)
        {
            return conn.Query<Building>(Querryhere, array).ToList();
        }

        public string AddBuilding(Building service)
        {
            conn.Insert(service);
            return "success";
        }
        /// <summary>
        /// The delete is executed through Query, so all rows are removed and the empty result is
        /// discarded.
        /// </summary>
        public string DeleteBuilding()
        {

            conn.Query<Building>("delete from Building");
            return "success";
        }

        /// <summary>
        /// Returned rows are ignored; callers get "success" whenever the statement does not throw.
        /// </summary>
        public string CustomBuilding(String Querryhere, string[] array)
        {
            conn.Query<Building>(Querryhere, array);
            return "success";
        }

    }
}
