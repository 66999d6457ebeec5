/*
 * Describes one equipment entry tied to a building id and a floor id, with availability, quantity,
 * working state, repair need, location and remarks. It also carries the label texts its list
 * screen shows. When stored through SQLite, each public get/set property becomes a column, so the
 * label, address and Extra fields are saved along with the data. The constructor schedules the
 * label lookups on the main thread.
 */
using System;

namespace SchoolSafety
{
    public class DM_EquipmentsDetails
    {
        public DM_EquipmentsDetails()
        {
            // The lookups run one after another and may finish after the constructor has returned.
            // A freshly created or freshly queried object can therefore hold null labels for a
            // while.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {

                Lbl_List_Building = await App.LableTextAsync("ViewEquipments", "Lbl_List_Building", "Unknown");
                Lbl_List_Floor = await App.LableTextAsync("ViewEquipments", "Lbl_List_Floor", "Unknown");
                Lbl_List_DMKit = await App.LableTextAsync("ViewEquipments", "Lbl_List_DMKit", "Unknown");
                Lbl_List_person_in_charge = await App.LableTextAsync("ViewEquipments", "Lbl_List_person_in_charge", "Unknown");
                // The property and its lookup key share the spelling Lbl_Lisat_available. Renaming
                // the property also renames its SQLite column.
                Lbl_Lisat_available = await App.LableTextAsync("ViewEquipments", "Lbl_Lisat_available", "Unknown");

                Lbl_List_quantity = await App.LableTextAsync("ViewEquipments", "Lbl_List_quantity", "Unknown");
                Lbl_List_whether_working = await App.LableTextAsync("ViewEquipments", "Lbl_List_whether_working", "Unknown");
                Lbl_List_need_repair = await App.LableTextAsync("ViewEquipments", "Lbl_List_need_repair", "Unknown");
                Lbl_List_location_on_floor = await App.LableTextAsync("ViewEquipments", "Lbl_List_location_on_floor", "Unknown");
                Lbl_List_remarks = await App.LableTextAsync("ViewEquipments", "Lbl_List_remarks", "Unknown");
            });
        }

        /// <summary>
        /// Every value is a string, ids and quantity included, so any numeric meaning is left to
        /// callers.
        /// </summary>
        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        public string buiding_id { get; set; }
        public string floor_id { get; set; }
        public string dmkitid { get; set; }
        public string person_in_charge { get; set; }
        public string available { get; set; }
        public string quantity { get; set; }
        public string whether_working { get; set; }
        public string need_repair { get; set; }
        public string location_on_floor { get; set; }
        public string remarks { get; set; }

        public string ip_address { get; set; }
        public string mac_address { get; set; }

        /// <summary>
        /// Each label property is separate from the data it captions. It is filled from the
        /// ViewEquipments set, using the key that matches its own name.
        /// </summary>
        public string Lbl_List_Building { get; set; }
        public string Lbl_List_Floor { get; set; }
        public string Lbl_List_DMKit { get; set; }
        public string Lbl_List_person_in_charge { get; set; }
        public string Lbl_Lisat_available { get; set; }

        public string Lbl_List_quantity { get; set; }
        public string Lbl_List_whether_working { get; set; }
        public string Lbl_List_need_repair { get; set; }
        public string Lbl_List_location_on_floor { get; set; }
        public string Lbl_List_remarks { get; set; }


        public string Extra1 { get; set; }
        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
        public string Extra6 { get; set; }
        public string Extra7 { get; set; }
        public string Extra8 { get; set; }
        public string Extra9 { get; set; }
        public string Extra10 { get; set; }
    }
}
