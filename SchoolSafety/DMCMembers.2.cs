/*
 * Holds one DMC member row together with the label texts for its list view. When the class is used
 * as a SQLite table, every public get/set property becomes a column, including the label and Extra
 * fields. The constructor queues the label loading to the main thread rather than filling the
 * labels itself.
 */
using System;

namespace SchoolSafety
{
    public class DMCMembers
    {
        public DMCMembers()
        {
            // The lambda awaits each lookup in turn on the main thread, so the Lbl_ fields may
            // still be null when the constructor returns. This also happens for objects built from
            // query results, since they are created through this constructor too.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_List_name_member = await App.LableTextAsync("ViewDMCMembers", "Lbl_List_name_member", "Unknown");
                Lbl_List_Designation = await App.LableTextAsync("ViewDMCMembers", "Lbl_List_Designation", "Unknown");
                Lbl_List_Description = await App.LableTextAsync("ViewDMCMembers", "Lbl_List_Description", "Unknown");
                Lbl_List_Email = await App.LableTextAsync("ViewDMCMembers", "Lbl_List_Email", "Unknown");
                Lbl_List_Mobile = await App.LableTextAsync("ViewDMCMembers", "Lbl_List_Mobile", "Unknown");
                Lbl_List_Landline = await App.LableTextAsync("ViewDMCMembers", "Lbl_List_Landline", "Unknown");
            });
        }

        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        public string name_member { get; set; }
        public string member_desg_cd { get; set; }
        public string member_description { get; set; }
        public string mobile_no { get; set; }
        public string std_cd { get; set; }
        public string telephone_no { get; set; }
        public string email_address { get; set; }
        public string dmcid { get; set; }

        public string Lbl_List_name_member { get; set; }
        public string Lbl_List_Designation { get; set; }
        public string Lbl_List_Description { get; set; }
        public string Lbl_List_Email { get; set; }
        public string Lbl_List_Mobile { get; set; }
        public string Lbl_List_Landline { get; set; }

        public string Extra1 { get; set; }
        public string Extra2 { get; set; }
        public string Extra3 { get; set; }
        public string Extra4 { get; set; }
        public string Extra5 { get; set; }
        public string Extra6 { get; set; }
    }
}
