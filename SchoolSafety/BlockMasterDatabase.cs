/*
 * Caches block records, each tied to a district code, in local SQLite. After the constructor opens
 * the shared connection and creates the table, the fill method returns every row. The district
 * lookup narrows that same full set in memory, and the custom method runs caller SQL with bound
 * parameters.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SQLite;
using System.Linq;

namespace SchoolSafety
{
    public class BlockMaster
    {
        public string block_cd { get; set; }
        public string block_name { get; set; }
        public string block_name_hi { get; set; }
        public string dist_code { get; set; }
        public string Extra1 { get; set; }
        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
    }
    public class BlockMasterDatabase
    {
        SQLiteConnection conn;
        public BlockMasterDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<BlockMaster>();
        }
        public IEnumerable<BlockMaster> FilBlockMaster()
        {
            return (from data in conn.Query<BlockMaster>("Select * from BlockMaster")
                    select data).ToList();
        }

        /// <summary>
        /// The whole table is read and then filtered in C# with ordinary string equality, which is
        /// case-sensitive and exact. For example, DisCode "05" matches a row with dist_code "05"
        /// but not "5", and a null DisCode matches only rows whose dist_code is null.
        /// </summary>
        public IEnumerable<BlockMaster> GetBlockMaster(string DisCode)
        {
            return (from data in conn.Query<BlockMaster>("SELECT * FROM BlockMaster")
                    select data).ToList().FindAll(x => x.dist_code == DisCode);
        }
        public IEnumerable<BlockMaster> CustomToBlockMaster(String query, params String[] parm)
        {
               
            return (from data in conn.Query<BlockMaster>(query, parm)
                    select data).ToList();
        }

     


        public string AddBlockMaster(BlockMaster service)
        {
            conn.Insert(service);
            return "success";
        }

        public string DeleteBlockMaster()
        {

            conn.Query<BlockMaster>("delete from BlockMaster");
            return "success";
        }
    }
}
