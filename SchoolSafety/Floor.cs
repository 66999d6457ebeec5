/*
 * Describes one floor of a building: its rooms, whether a disaster-prone area is located there and
 * which one, primary and secondary exit point counts, and h_item details. It also holds label
 * texts for the ViewFloorDetails list. As a SQLite table class, every public get/set property
 * becomes a column, including the labels and Extra fields.
 */
using System;

namespace SchoolSafety
{
    public class Floor
    {
        public Floor()
        {
            // The labels are awaited one by one on the main thread, so they may still be null when
            // the constructor returns, even on rows loaded by a query.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                // Lbl_List_ is fetched under the key "Lbl_List_", and its name matches no data
                // field.
                Lbl_List_ = await App.LableTextAsync("ViewFloorDetails", "Lbl_List_", "Unknown");
                Lbl_List_no_of_rooms = await App.LableTextAsync("ViewFloorDetails", "Lbl_List_no_of_rooms", "Unknown");
                Lbl_List_Area_desc = await App.LableTextAsync("ViewFloorDetails", "Lbl_List_Area_desc", "Unknown");
                Lbl_List_details_disaster_prione_area = await App.LableTextAsync("ViewFloorDetails", "Lbl_List_details_disaster_prione_area", "Unknown");
                Lbl_List_details_h_item = await App.LableTextAsync("ViewFloorDetails", "Lbl_List_details_h_item", "Unknown");
                Lbl_List_h_item_desc = await App.LableTextAsync("ViewFloorDetails", "Lbl_List_h_item_desc", "Unknown");
            });
        }

        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        public string buiding_id { get; set; }
        public string buidling_desc { get; set; }
        public string floor_id { get; set; }
        public string floor_desc { get; set; }
        public string no_of_rooms { get; set; }
        /// <summary>
        /// This is a string, and it sits beside dp_area_id. Which values count as yes is decided
        /// outside this class.
        /// </summary>
        public string whether_any_disaster_prone_area_located { get; set; }
        public string dp_area_id { get; set; }
        public string Area_desc { get; set; }
        public string details_disaster_prione_area { get; set; }
        public string no_pr_exit_point { get; set; }
        public string no_sec_exit_point { get; set; }
        public string hitem_id { get; set; }
        public string no_h_item { get; set; }
        public string h_item_desc { get; set; }
        public string details_h_item { get; set; }

        public string Lbl_List_ { get; set; }
        public string Lbl_List_no_of_rooms { get; set; }
        public string Lbl_List_Area_desc { get; set; }
        public string Lbl_List_details_disaster_prione_area { get; set; }
        public string Lbl_List_details_h_item { get; set; }
        public string Lbl_List_h_item_desc { get; set; }

        public string Extra1 { get; set; }
        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
        public string Extra6 { get; set; }
    }
}
