/*
 * Describes one building's structural mitigation, keyed by school, academic year and building,
 * with its unsafe-declaration, repair, RVS and retrofitting answers and a photo. The class is
 * plain properties; nothing here creates a table for it or reads or writes it.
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
    /// Structural mitigation of one building; each flag holds "Yes" or "No".
    /// </summary>
    public class StructuredMitigation
    {
        /// <summary>
        /// Every answer is a string, so the type itself accepts values other than "Yes" and "No".
        /// </summary>
        public string udise_code { get; set; }
        public string academic_yr { get; set; }
        public string building_id { get; set; }
        public string whether_declared_unsafe { get; set; }
        public string declaring_unsafe_remarks { get; set; }
        public string whether_resolution_sent_to_sdm { get; set; }
        public string whether_joint_inspection_held_for_declaring_building_unsafe { get; set; }
        public string whether_book_value_assessment_done { get; set; }
        public string whether_dismantling_orders_implemented { get; set; }
        public string whether_identified_for_repair { get; set; }
        public string repair_desc { get; set; }
        public string Whether_RVS_is_done { get; set; }
        public string Whether_Retrofitting_is_done { get; set; }
        public string Photo1 { get; set; }
        public string uploadfile1 { get; set; }
    }
}
