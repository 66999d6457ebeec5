// Stand-in for the app's back-end web service: the preparedness endpoints (trainings, awareness
// activities, mock drills, DMC members, mitigation teams, relief shelters, evacuation plan,
// emergency checklist, IEC material). Rows are stored under the names their Get gives back.
namespace SchoolSafety.Server;

public static partial class Endpoints
{
    /// <summary>
    /// The id a record is saved under: the one the app sends back, or a new one for a new record
    /// (sent empty or "0").
    /// </summary>
    static string RecordId(Call c, string field) => c[field] is "" or "0" ? c.Service.NextId() : c[field];

    /// <summary>
    /// A file field of the school's record with this id, kept when the app sends no new file.
    /// </summary>
    static string StoredFile(Call c, string table, string idKey, string id, string file) =>
        c.Of(table).FirstOrDefault(x => x.Get(idKey) == id)?.Get(file);

    /// <summary>
    /// The request's fields under their own names, or under new names given as "field=name".
    /// </summary>
    static Row Fields(Call c, params string[] names) =>
        new(names.Select(n => n.Split('=')).ToDictionary(n => n.Last(), n => c[n[0]]));

    public static object InsertAdvocacyTraining(Call c)
    {
        string id = RecordId(c, "train_id");
        var row = Fields(c, "from_training_date", "to_training_date", "total_no_of_participants", "no_of_male_participants",
            "no_of_female_participants", "no_of_third_gender_participants", "no_teaching_staff", "no_of_non_teaching_staff",
            "whether_held_in_this_institution", "details_advocacy_training");
        row["udise_cd"] = c.Udise;
        row["academic_year"] = c.Year;
        row["training_id"] = id;
        foreach (var annexure in new[] { "annexure_i", "annexure_ii" })
            row[annexure] = c.File(annexure, StoredFile(c, Tables.Trainings, "training_id", id, annexure));
        c.Save(Tables.Trainings, row, "training_id");
        return Reply.Saved();
    }

    public static object GetAdvocacyTrainingDetails(Call c) => Reply.Rows("AdvocacyTrainingDATA", c.Of(Tables.Trainings));

    public static object InsertAwarenessActivities(Call c)
    {
        string id = RecordId(c, "awareness_id");
        var row = Fields(c, "Awareness_activity_conduction_date", "conducted_for_id", "Strength_of_participants");
        row["udise_cd"] = c.Udise;
        row["academic_yr"] = c.Year;
        row["Awareness_activity_id"] = id;
        row["conducted_for_description"] = c.Service.Named("Conducted For", "ID", c["conducted_for_id"]).Name;
        row["UploadFile1"] = c.File("Photo_1", StoredFile(c, Tables.Awareness, "Awareness_activity_id", id, "UploadFile1"));
        row["UploadFile2"] = c.File("photo_2", StoredFile(c, Tables.Awareness, "Awareness_activity_id", id, "UploadFile2"));
        c.Save(Tables.Awareness, row, "Awareness_activity_id");
        return Reply.Saved();
    }

    public static object GetAwarenessactivityDetails(Call c) => Reply.Rows("AwarenessActivityDATA", c.Of(Tables.Awareness));

    public static object InsertDrillsDetails(Call c)
    {
        string id = RecordId(c, "drills_id");
        var row = Fields(c, "drill_date", "No_of_participating_students", "No_of_participating_teachers",
            "No_of_participating_no_teaching_staff", "Steps_taken_before", "Suggestions_for_improvement", "OtherActivities",
            "contact_person_name=ContactPersonName", "email_id=EmailID", "std_code=STDCode", "tel_no=ContactNo",
            "is_count_after_evacuation=HeadCount", "is_debriefing_done=Debriefing");
        row["udise_cd"] = c.Udise;
        row["academic_yr"] = c.Year;
        row["drill_id"] = id;
        for (int i = 1; i <= 3; i++)
            row["UploadFile" + i] = c.File("photo" + i, StoredFile(c, Tables.MockDrills, "drill_id", id, "UploadFile" + i));
        c.Save(Tables.MockDrills, row, "drill_id");
        return Reply.Saved();
    }

    public static object GetDrillDetails(Call c) => Reply.Rows("DrillDATA", c.Of(Tables.MockDrills));

    public static object InsertDMCMembers(Call c)
    {
        var row = Fields(c, "name_member", "member_desg_cd", "member_description", "mobile_no", "std_cd", "telephone_no", "email_address");
        row["udise_code"] = c.Udise;
        row["academic_yr"] = c.Year;
        row["srno"] = RecordId(c, "dmcid");
        c.Save(Tables.DMCMembers, row, "srno");
        return Reply.Saved();
    }

    public static object GetDMCMembersDetails(Call c) => Reply.Rows("DMCMembersDATA", c.Of(Tables.DMCMembers));

    /// <summary>
    /// One member per team: the team's row is replaced.
    /// </summary>
    public static object InsertMitigationteams(Call c)
    {
        var row = Fields(c, "team_id", "name", "sex", "contact_no", "email_id", "classs=class", "section");
        row["udise_cd"] = c.Udise;
        row["academic_yr"] = c.Year;
        row["team_description"] = c.Service.Named("Mitigation Teams", "ID", c["team_id"]).Name;
        c.Save(Tables.MitigationTeams, row, "team_id");
        return Reply.Saved();
    }

    public static object GetDisastermitigationteams(Call c) => Reply.Rows("MitigationteamDATA", c.Of(Tables.MitigationTeams));

    public static object InsertReliefShelter(Call c)
    {
        var row = Fields(c, "relief_Shalter_name", "relief_Shalter_address", "distance_from_school", "occupancy");
        row["udise_cd"] = c.Udise;
        row["relief_shelter_id"] = RecordId(c, "relief_shelters_id");
        c.Save(Tables.ReliefShelters, row, "relief_shelter_id");
        return Reply.Saved();
    }

    public static object GetReliefShelter(Call c) => Reply.Rows("ReliefShelterData", c.Of(Tables.ReliefShelters));

    /// <summary>
    /// The latest photo of the school's plan for the year.
    /// </summary>
    public static object InsertEvacuationPlan(Call c)
    {
        c.Save(Tables.EvacuationPlan, new Row { ["UploadFile"] = c.File("photo", c.Of(Tables.EvacuationPlan).FirstOrDefault()?.Get("UploadFile")) });
        return Reply.Saved();
    }

    public static object GetEvacuationPlan(Call c) => Reply.Rows("evacuationplanDATA", c.Of(Tables.EvacuationPlan));

    /// <summary>
    /// One answer ("Y"/"N") per checklist item, one call per item.
    /// </summary>
    public static object InsertEmergencyMgtChecklist(Call c)
    {
        c.Save(Tables.Checklist, Fields(c, "item_id", "yes_no"), "item_id");
        return Reply.Saved();
    }

    /// <summary>
    /// Every item of the master with the school's answer, "N" when not answered; always 200, as
    /// the app replaces its copy of the master with this list.
    /// </summary>
    public static object GetEmergencyMgt_Checklist(Call c)
    {
        var answers = c.Of(Tables.Checklist);
        return Reply.Ok("EmergencyMgtChecklistDATA", c.Service.Masters["EmergencyMgtChecklist"].AsArray().Select(item => new Row
        {
            ["udise_cd"] = c.Udise, ["academic_yr"] = c.Year, ["item_id"] = (string)item["ID"],
            ["item_desc"] = (string)item["NM"], ["item_desc_hi"] = (string)item["NM_hi"],
            ["yes_no"] = answers.FirstOrDefault(x => x.Get("item_id") == (string)item["ID"])?.Get("yes_no") is "Y" ? "Y" : "N"
        }).ToList());
    }

    public static object InsertIECMaster(Call c)
    {
        string id = RecordId(c, "IECId");
        var row = Fields(c, "Remarks");
        row["udise_cd"] = c.Udise;
        row["academic_yr"] = c.Year;
        row["IECId"] = id;
        row["UploadPDF"] = c.File("UploadPDF", StoredFile(c, Tables.IEC, "IECId", id, "UploadPDF"));
        row["DocFile"] = row["UploadPDF"] != "" ? "Y" : "N";
        c.Save(Tables.IEC, row, "IECId");
        return Reply.Saved();
    }

    public static object GetIECMaster(Call c) => Reply.Rows("IECMasterData", c.Of(Tables.IEC));
}
