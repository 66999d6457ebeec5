/*
 * Records one disaster entry: udise_cd, the disaster and severity ids with their descriptions,
 * whether the institute was affected, and the previous occurrence date, casualties and
 * description. It also holds label texts for the ViewDisasterSeverity list. Stored through SQLite,
 * each public get/set property becomes a column, including the labels, addresses, isSync and Extra
 * fields.
 */
using System;

namespace SchoolSafety
{
    public class DisasterSeverity
    {
        public DisasterSeverity()
        {
            // The six lookups are awaited one at a time on the main thread after construction is
            // queued. The labels may therefore be null just after construction, including on rows
            // created by a query.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_List_disaster_desc = await App.LableTextAsync("ViewDisasterSeverity", "Lbl_List_disaster_desc", "Unknown");
                Lbl_List_Whether_Institute_Affected = await App.LableTextAsync("ViewDisasterSeverity", "Lbl_List_Whether_Institute_Affected", "Unknown");
                Lbl_List_dis_severity_desc = await App.LableTextAsync("ViewDisasterSeverity", "Lbl_List_dis_severity_desc", "Unknown");
                Lbl_List_Previous_occurance_dt = await App.LableTextAsync("ViewDisasterSeverity", "Lbl_List_Previous_occurance_dt", "Unknown");
                Lbl_List_Total_Casulties_reported_pr_occ = await App.LableTextAsync("ViewDisasterSeverity", "Lbl_List_Total_Casulties_reported_pr_occ", "Unknown");
                Lbl_List_Previous_occurance_desciption = await App.LableTextAsync("ViewDisasterSeverity", "Lbl_List_Previous_occurance_desciption", "Unknown");
            });
        }

        public string udise_cd { get; set; }
        public string disaster_id { get; set; }
        public string dis_severity_id { get; set; }
        /// <summary>
        /// The date and the casualty count are plain strings, and nothing here checks their format.
        /// </summary>
        public string Previous_occurance_dt { get; set; }
        public string Total_Casulties_reported_pr_occ { get; set; }
        public string Previous_occurance_desciption { get; set; }
        public string Whether_Institute_Affected { get; set; }

        public string disaster_desc { get; set; }
        public string dis_severity_desc { get; set; }

        public string ip_address { get; set; }
        public string mac_address { get; set; }
        public string isSync { get; set; }

        /// <summary>
        /// Each label is looked up under the key equal to its own property name.
        /// </summary>
        public string Lbl_List_disaster_desc { get; set; }
        public string Lbl_List_Whether_Institute_Affected { get; set; }
        public string Lbl_List_dis_severity_desc { get; set; }
        public string Lbl_List_Previous_occurance_dt { get; set; }
        public string Lbl_List_Total_Casulties_reported_pr_occ { get; set; }
        public string Lbl_List_Previous_occurance_desciption { get; set; }


        public string Extra1 { get; set; }
        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
        public string Extra6 { get; set; }
    }
}
