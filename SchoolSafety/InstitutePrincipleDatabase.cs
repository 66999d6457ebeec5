/*
 * Keeps the school's principal for each academic year in the local SQLite table
 * InstitutePrinciple. Each InstitutePrinciple object queues main-thread work that fills its
 * Lbl_List_ captions from labels of the form ViewPrincipal. Rows read by query therefore get
 * captions in the current language once that work runs. InstitutePrincipleDatabase creates the
 * table on construction, then adds, reads and clears rows over the shared connection.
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
    /// Principal of the school for one academic year.
    /// </summary>
    public class InstitutePrinciple
    {
        public InstitutePrinciple()
        {
            // The captions stay null until this queued work runs. When App.ListLanguageMaster has
            // no matching row, each caption takes its default; for example, Lbl_List_mobile_no
            // becomes "Mobile No.".
            Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_List_principal_name = await App.LableTextAsync("ViewPrincipal", "Lbl_List_principal_name", "Name");
                Lbl_List_principal_email = await App.LableTextAsync("ViewPrincipal", "Lbl_List_principal_email", "Email");
                Lbl_List_mobile_no = await App.LableTextAsync("ViewPrincipal", "Lbl_List_mobile_no", "Mobile No.");
                Lbl_List_Conatact_No = await App.LableTextAsync("ViewPrincipal", "Lbl_List_Conatact_No", "Contact No.");
                Lbl_List_sex = await App.LableTextAsync("ViewPrincipal", "Lbl_List_sex", "Gender");
            });
        }

        public string udise_code { get; set; }
        public string academic_year { get; set; }
        public string principal_name { get; set; }
        public string principal_email { get; set; }
        public string mobile_no { get; set; }
        public string std_code { get; set; }
        public string telephone_no { get; set; }
        public string sex { get; set; }
        public string mac_address { get; set; }
        public string IsSync { get; set; }

        public string Lbl_List_principal_name { get; set; }
        public string Lbl_List_principal_email { get; set; }
        public string Lbl_List_mobile_no { get; set; }
        public string Lbl_List_Conatact_No { get; set; }
        public string Lbl_List_sex { get; set; }
    }

    public class InstitutePrincipleDatabase
    {
        SQLiteConnection conn;
        public InstitutePrincipleDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<InstitutePrinciple>();
        }

        public IEnumerable<InstitutePrinciple> GetInstitutePrinciple(string Querryhere, params string[] array)
        {
            // The values in array fill the ? placeholders in order. A query filtering on
            // udise_code and academic_year with two values selects one school's principal for one
            // year.
            return conn.Query<InstitutePrinciple>(Querryhere, array).ToList();
        }

        public string AddInstitutePrinciple(InstitutePrinciple service)
        {
            // No key is declared, so a second insert for the same school and year adds another row
            // rather than replacing the first.
            conn.Insert(service);
            return "success";
        }

        /// <summary>
        /// Removes every principal row.
        /// </summary>
        public string DeleteInstitutePrinciple()
        {
            conn.Query<InstitutePrinciple>("delete from InstitutePrinciple");
            return "success";
        }
    }
}
