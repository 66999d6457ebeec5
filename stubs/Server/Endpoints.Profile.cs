// Stand-in for the app's back-end web service: the school profile endpoints (students, staff,
// nearest information, progress of the plan's forms).
namespace SchoolSafety.Server;

public static partial class Endpoints
{
    static readonly string[] StudentFields =
    {
        "total_students_no", "male_students_no", "female_students_no", "third_gender_students_no", "NCC", "NSS", "BSG",
        "specially_abled_students_no", "specially_abled_students_details", "medication_required_students_no",
        "medication_required_students_details"
    };
    static readonly string[] StaffFields =
    {
        "total_teaching_staff_no", "male_teaching_st_no", "female_teaching_st_no", "third_gender_teaching_st_no",
        "specially_abled_teaching_st_no", "specially_abled_teaching_st_details", "medication_required_teaching_st_no",
        "medication_required_teaching_st_details", "total_non_teaching_staff_no", "male_non_teaching_st_no", "female_non_teaching_st_no",
        "third_gender_non_teaching_st_no", "specially_abled_non_teaching_st_no", "specially_abled_non_teaching_st_details",
        "medication_required_non_teaching_st_no", "medication_required_non_teaching_st_details"
    };

    /// <summary>
    /// The calling school's rows, each with the school's current name.
    /// </summary>
    static IEnumerable<Row> WithSchoolName(Call c, string table) =>
        c.Of(table).Select(row => { row["institution_name"] = c.Service.School(c.Udise)?.Get("institution_name") ?? ""; return row; });

    /// <summary>
    /// A PDF field that was never sent holds "N", the app's "no file".
    /// </summary>
    public static object InsertInstStudents(Call c)
    {
        var row = new Row(StudentFields.ToDictionary(f => f, f => c[f]))
        {
            ["udise_code"] = c.Udise, ["academic_year"] = c.Year,
            ["UploadPDF"] = c.File("UploadPDF", c.Of(Tables.Students).FirstOrDefault()?.Get("UploadPDF") ?? "N")
        };
        c.Save(Tables.Students, row);
        return Reply.Saved();
    }

    public static object GetInstStudents(Call c) => Reply.Rows("InstStudentsDATA", WithSchoolName(c, Tables.Students));

    public static object InsertInstStaff(Call c)
    {
        var old = c.Of(Tables.Staff).FirstOrDefault();
        var row = new Row(StaffFields.ToDictionary(f => f, f => c[f]))
        {
            ["udise_code"] = c.Udise, ["academic_yr"] = c.Year,
            ["UploadPDF"] = c.File("UploadPDF", old?.Get("UploadPDF") ?? "N"), ["UploadPDF_NT"] = c.File("UploadPDF_NT", old?.Get("UploadPDF_NT") ?? "N")
        };
        c.Save(Tables.Staff, row);
        return Reply.Saved();
    }

    public static object GetInstStaff(Call c) => Reply.Rows("staffDATA", WithSchoolName(c, Tables.Staff));

    /// <summary>
    /// One entity per type (and per sub-entity of type 6); no academic year.
    /// </summary>
    public static object InsertSocialServices(Call c)
    {
        c.Save(Tables.SocialServices, new Row
        {
            ["SSID"] = c["SSID"], ["SSName"] = c.Service.Named("SocialServicePopUp", "SSID", c["SSID"], "SSName").Name,
            ["name"] = c["ss_name"], ["std"] = c["ss_std"], ["tel_no"] = c["ss_tel_no"], ["distance"] = c["ss_distance"],
            ["admdiv"] = c["ss_adm_div"], ["state_cd"] = c["state_cd"], ["dist_cd"] = c["dist_cd"], ["blk_cd"] = c["blk_cd"]
        }, "SSID", "admdiv");
        return Reply.Saved();
    }

    public static object GetSocialServices(Call c) => Reply.Ok("socialservicesDATA", c.Of(Tables.SocialServices));

    public static object Progress_bar_percentage(Call c) =>
        Reply.Ok("ProgressbarCount", new[] { new Dictionary<string, int> { ["Msg"] = c.Service.Progress(c.Udise, c.Year) } });
}
