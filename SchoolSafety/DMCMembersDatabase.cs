/*
 * Reads DMC member rows through App.Database and filters them in memory by dmcid. It also saves
 * one member through App.Database while holding a static lock shared by all instances.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class DMCMembersDatabase
    {
        private static object collisionLock = new object();

        public IEnumerable<DMCMembers> DMCMembers { get; set; }     

        /// <summary>
        /// GetDMCMembers method returns:
        /// IEnumerable&lt;DMCMembers&gt;
        /// </summary>
        public IEnumerable<DMCMembers> GetDMCMembers(string query, string[] CreteriaColumns, bool Not_CreteriaColumns = false)
        {
            // Because && binds tighter than ||, only one branch applies. With Not_CreteriaColumns
            // false, a row is kept when its dmcid, trimmed and lowercased, equals some
            // CreteriaColumns entry; with true, it is kept only when it equals none. For example,
            // dmcid " 12 " matches "12" but not " 12".
            DMCMembers = (from data in App.Database.ExecuteQuery<DMCMembers>(query)
                          where
                                                   (Not_CreteriaColumns) && (Array.IndexOf(CreteriaColumns, data.dmcid.Trim().ToLower()) == -1)
                                                   || //not condition (excepted)
                                                   (Not_CreteriaColumns == false) && (Array.IndexOf(CreteriaColumns, data.dmcid.Trim().ToLower()) != -1)

                          select data
          ).AsEnumerable();

            return DMCMembers;
        }

        public static int SaveDMCMember(DMCMembers item)
        {
            lock (collisionLock)
            {
                return App.Database.SaveDMCMember(item);
            }
        }
    }
}
