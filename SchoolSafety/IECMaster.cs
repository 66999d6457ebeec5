/*
 * Holds one IEC record for a school and academic year as a row of the SQLite table that
 * IECMasterDatabase creates from this class. Lbl_Remarks carries display label text alongside the
 * stored values.
 */
using System;
using Xamarin.Forms;
 
namespace SchoolSafety
{
    public class IECMaster
    {
        /// <summary>
        /// The label lookup is queued on the main thread and awaited there, so Lbl_Remarks is still
        /// null when the constructor returns and is filled in later. sqlite-net also calls this
        /// constructor for each row it loads, so every loaded record queues its own lookup.
        /// </summary>
        public IECMaster()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Lbl_Remarks = await App.LableTextAsync("ViewIECMaster", "Lbl_Remarks", "Unknown");
               
            });
        }
        
        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        public string IECId { get; set; }
        public string Remarks { get; set; }
        public string Extension { get; set; }
        public string UploadPDF { get; set; }
        public string Lbl_Remarks { get; set; }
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
        public string Extra11 { get; set; }
        public string Extra12 { get; set; }
        public string Extra13 { get; set; }
        public string Extra14 { get; set; }
        public string Extra15 { get; set; }
        public string Extra16 { get; set; }
        public string Extra17 { get; set; }
        public string Extra18 { get; set; }
        public string Extra19 { get; set; }
    }
}
