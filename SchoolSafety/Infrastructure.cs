/*
 * Holds one infrastructure record for a school and academic year, stored in the SQLite table that
 * InfrastructureDatabase creates from this class. Three label strings are kept alongside for list
 * display.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
 
namespace SchoolSafety
{
    public class Infrastructure
    {
        /// <summary>
        /// The three label texts are fetched one after another on the main thread after
        /// construction returns, so they stay null until that work runs. sqlite-net uses this
        /// constructor for loaded rows too, so each row triggers all three lookups.
        /// </summary>
        public Infrastructure()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_List_Year_of_Establishment = await App.LableTextAsync("ViewInfrastructure", "Lbl_List_Year_of_Establishment", "Unknown");
                Lbl_List_No_of_buildings = await App.LableTextAsync("ViewInfrastructure", "Lbl_List_No_of_buildings", "Unknown");
                Lbl_List_No_of_rooms = await App.LableTextAsync("ViewInfrastructure", "Lbl_List_No_of_rooms", "Unknown");
            });
        }
        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        public string Year_of_Establishment { get; set; }
        public string No_of_rooms { get; set; }
        public string No_of_buildings { get; set; }
        public string Infrastructure_map { get; set; }
        public string Extension { get; set; }
        public string infra_id { get; set; }
        public string Lbl_List_Year_of_Establishment { get; set; }
        public string Lbl_List_No_of_buildings { get; set; }
        public string Lbl_List_No_of_rooms { get; set; }
    
        public string Extra1 { get; set; }
        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
    }
}
