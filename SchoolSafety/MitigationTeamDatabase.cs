/*
 * Keeps the members of the school's mitigation teams in the local SQLite table MitigationTeam, one
 * row per member with its team id and description. Each MitigationTeam object queues main-thread
 * work that fills its Lbl_List_ captions from labels of the form ViewMitigationTeams.
 * MitigationTeamDatabase creates the table when constructed, then adds members one by one, reads
 * them by query and clears them all at once.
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
    /// Member of one of the school's mitigation teams.
    /// </summary>
    public class MitigationTeam
    {
        public MitigationTeam()
        {
            // The captions are written only when this queued work runs, so they can be null right
            // after construction. With no matching label row each one gets its default; for
            // example, Lbl_List_classs becomes "Class".
            Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_List_name = await App.LableTextAsync("ViewMitigationTeams", "Lbl_List_name", "Name");
                Lbl_List_team_description = await App.LableTextAsync("ViewMitigationTeams", "Lbl_List_team_description", "Team");
                Lbl_List_classs = await App.LableTextAsync("ViewMitigationTeams", "Lbl_List_classs", "Class");
                Lbl_List_section = await App.LableTextAsync("ViewMitigationTeams", "Lbl_List_section", "Section");
                Lbl_List_contact_no = await App.LableTextAsync("ViewMitigationTeams", "Lbl_List_contact_no", "Contact No.");
                Lbl_List_email_id = await App.LableTextAsync("ViewMitigationTeams", "Lbl_List_email_id", "Email");
            });
        }

        public string udise_cd { get; set; }
        public string academic_yr { get; set; }
        public string team_id { get; set; }
        public string team_description { get; set; }
        public string name { get; set; }
        public string sex { get; set; }
        public string contact_no { get; set; }
        public string email_id { get; set; }
        public string classs { get; set; }
        public string section { get; set; }
        public string mac_address { get; set; }
        public string mem_id { get; set; }

        /// <summary>
        /// sqlite-net stores these public get-and-set captions as columns too. The queued lookup
        /// then sets them from the language chosen at the time it runs.
        /// </summary>
        public string Lbl_List_name { get; set; }
        public string Lbl_List_team_description { get; set; }
        public string Lbl_List_classs { get; set; }
        public string Lbl_List_section { get; set; }
        public string Lbl_List_contact_no { get; set; }
        public string Lbl_List_email_id { get; set; }
    }

    public class MitigationTeamDatabase
    {
        SQLiteConnection conn;
        public MitigationTeamDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<MitigationTeam>();
        }

        public IEnumerable<MitigationTeam> GetMitigationTeam(string Querryhere, params string[] array)
        {
            return conn.Query<MitigationTeam>(Querryhere, array).ToList();
        }

        public string AddMitigationTeam(MitigationTeam service)
        {
            // No key is declared, so adding the same member twice gives two rows. A failed insert
            // throws rather than returning a different string.
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every mitigation team row.
        /// </summary>
        public string DeleteMitigationTeam()
        {
            conn.Query<MitigationTeam>("delete from MitigationTeam");
            return "success";
        }
    }
}
