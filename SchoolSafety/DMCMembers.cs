/*
 * SQLite row model for one DMC member, holding name, designation code, contact details and the
 * dmcid string that links it to its DMC.
 */
using SQLite;

namespace SchoolSafety
{
    public class DMCMembers
    {
        //DMCID INTEGER, DMCMemberNO INTEGER
        [PrimaryKey,AutoIncrement ]
        public int ID { get; set; }

        public string name_member { get; set; }

        public int member_desg_cd { get; set; }

        public string member_description { get; set; }

        public string mobile_no { get; set; }

        public string std_cd { get; set; }
        public string telephone_no { get; set; }
        public string email_address { get; set; }

        public string dmcid { get; set; }   
        
    }
}
