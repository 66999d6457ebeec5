/*
 * Holds one relief shelter row as strings and, on creation, fetches display captions for four of
 * its fields. The constructor queues the caption lookups on the main thread and returns at once.
 * The Lbl_ properties stay unset until those awaits finish, one after another.
 */
using System;
using Xamarin.Forms;

namespace SchoolSafety
{
    public class ReliefShelters
    {
        public ReliefShelters()
        {
            // sqlite-net builds each row it reads with this parameterless constructor, so reading
            // rows from this table also queues these lookups.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_List_relief_Shalter_name = await App.LableTextAsync("ViewReliefShelters", "Lbl_List_relief_Shalter_name", "Unknown");
                Lbl_List_relief_Shalter_address = await App.LableTextAsync("ViewReliefShelters", "Lbl_List_relief_Shalter_address", "Unknown");
                Lbl_List_distance_from_school = await App.LableTextAsync("ViewReliefShelters", "Lbl_List_distance_from_school", "Unknown");
                Lbl_List_occupancy = await App.LableTextAsync("ViewReliefShelters", "Lbl_List_occupancy", "Unknown");
            });
        }
        #region Relief Shelters Variables
        public string udise_cd { get; set; }
        public string relief_Shalter_name { get; set; }
        public string relief_Shalter_address { get; set; }
        public string distance_from_school { get; set; }
        public string occupancy { get; set; }
        public string relief_shelters_id { get; set; }

        #endregion

        #region Labels
        /// <summary>
        /// Each caption is looked up under the "ViewReliefShelters" key and a key equal to the
        /// property's own name.
        /// </summary>
        public string Lbl_List_relief_Shalter_name { get; set; }
        public string Lbl_List_relief_Shalter_address { get; set; }
        public string Lbl_List_distance_from_school { get; set; }
        public string Lbl_List_occupancy { get; set; }
        #endregion

        #region ExtraVariables
        /// <summary>
        /// Like the captions above, these six public get/set properties are mapped by sqlite-net to
        /// columns of their own.
        /// </summary>
        public string Extra1 { get; set; }
        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
        public string Extra6 { get; set; }
        #endregion
    }
}
