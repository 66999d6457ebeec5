// Stand-in for the app's back-end web service: the access endpoints (UDISE check, login,
// registration, password, app details, labels, blocks).
using System.Text.Json.Nodes;

namespace SchoolSafety.Server;

public static partial class Endpoints
{
    static readonly string[] InstituteFields =
    {
        "state_cd", "dist_cd", "blk_cd", "udise_code", "institution_name", "institution_address", "institution_pin_code",
        "institution_type", "institution_funded_by", "email_id", "logitude", "latitude", "officeid_genpmis", "ip_address"
    };
    static readonly string[] PrincipalFields =
    {
        "udise_code", "academic_year", "principal_name", "principal_email", "mobile_no", "std_code", "telephone_no", "sex"
    };

    /// <summary>
    /// The registered school with this UDISE code, or null.
    /// </summary>
    public static Row School(this WebService service, string udise)
    {
        lock (service.Table("Institute"))
            return service.Table("Institute").FirstOrDefault(x => x.Get("udise_code") == udise);
    }

    public static object CheckUdiseInst(Call c)
    {
        if (c.Service.School(c.Udise) != null)
            return Reply.Ok(message: "School is registered", messageHi: "विद्यालय पंजीकृत है");
        var known = c.Service.Masters["Directory"].AsArray().Where(x => (string)x["udise_cd"] == c.Udise).ToList();
        if (known.Count == 0)
            return Reply.Status(404, "Invalid UDISE code", "अमान्य UDISE कोड");
        var reply = Reply.Status(300, "School is not registered yet", "विद्यालय अभी पंजीकृत नहीं है");
        reply["instDATA"] = known;
        return reply;
    }

    /// <summary>
    /// The password is sha256(Salt + stored sha256 of the password).
    /// </summary>
    public static object UserAuthentication(Call c)
    {
        var school = c.Service.School(c.Udise);
        if (school == null || Crypto.Sha256(c["Salt"] + school.Get("password")) != c["password"])
            return Reply.Status(401, "Invalid UDISE code or password", "अमान्य UDISE कोड या पासवर्ड");
        var institute = new Row(school);
        institute.Remove("password");
        institute["state_cd"] = institute.Get("state_cd").TrimStart('0');
        List<Row> principals;
        lock (c.Service.Table(Tables.Principal))
            principals = c.Service.Table(Tables.Principal).Where(x => x.Get("udise_code") == c.Udise)
                .OrderByDescending(x => x.Get("academic_year")).ToList();
        return Reply.Ok("Data", new Dictionary<string, object> { ["instDATA"] = new[] { institute }, ["PrincipalData"] = principals });
    }

    public static object ResetPassword(Call c)
    {
        var school = c.Service.School(c.Udise);
        if (school == null || school.Get("password") != c["OldPass"])
            return Reply.Status(401, "Old password is wrong", "पुराना पासवर्ड गलत है");
        lock (c.Service.Table("Institute"))
        {
            school["password"] = c["NewPass"];
            school["PasswordChange"] = "Y";
            school["passwrdupdated"] = "U";
        }
        return Reply.Ok(message: "Password changed successfully", messageHi: "पासवर्ड सफलतापूर्वक बदला गया");
    }

    /// <summary>
    /// Registers a school, or updates its profile when it is registered already (then the
    /// password sent must be the school's).
    /// </summary>
    public static object InsertInstMast(Call c)
    {
        var table = c.Service.Table("Institute");
        lock (table)
        {
            var school = c.Service.School(c.Udise);
            if (school == null)
            {
                school = new Row
                {
                    ["institution_id"] = c.Service.NextId(),
                    ["password"] = c["Hpasswrd"] != "" ? c["Hpasswrd"] : Crypto.Sha256(c["passwrd"]),
                    ["PasswordChange"] = "Y",
                    ["passwrdupdated"] = ""
                };
                table.Add(school);
            }
            else if (school.Get("password") != Crypto.Sha256(c["passwrd"]))
                return Reply.Status(401, "Wrong password", "गलत पासवर्ड");
            foreach (var field in InstituteFields)
                school[field] = c[field];
        }
        return Reply.Saved();
    }

    public static object InsertInstPrincipal(Call c)
    {
        if (c.Service.School(c.Udise) == null)
            return Reply.Status(404, "School is not registered", "विद्यालय पंजीकृत नहीं है");
        c.Save(Tables.Principal, new Row(PrincipalFields.ToDictionary(f => f, f => c[f])));
        return Reply.Saved();
    }

    /// <summary>
    /// Saves the row, replacing the one with the same values in the key fields.
    /// </summary>
    public static void Upsert(this WebService service, string table, Row row, params string[] keys)
    {
        var rows = service.Table(table);
        lock (rows)
        {
            rows.RemoveAll(x => keys.All(k => x.Get(k) == row.Get(k)));
            rows.Add(row);
        }
    }

    public static object ApplicationRelatedDetails(Call c)
    {
        var school = c.Service.School(c.Udise);
        var version = new Row { ["Version"] = c.Service.AppVersion, ["IsForceUpdate"] = "N", ["PasswordChange"] = school?.Get("PasswordChange") ?? "Y" };
        var stamps = new[] { "LanguageMaster", "DistrictMaster", "BlockMaster", "AcademicYear", "InstitutionFundedBy", "InstitutionType" }
            .Select(name => new Row { ["Method_Name"] = name, ["Last_Updated"] = "2026-01-01 00:00:00", ["LastUpdDtTm"] = "2026-01-01 00:00:00" });
        return Reply.Ok("ApplicationRelatedDetails", new Dictionary<string, object> { ["App_Version"] = new[] { version }, ["App_Data"] = stamps });
    }

    public static object LanguageMaster(Call c) => Reply.Ok("LanguageMaster", c.Service.Labels);

    /// <summary>
    /// The blocks of one district; an empty district gives every block.
    /// </summary>
    public static object BlockMaster(Call c) => Reply.Ok("Blocks",
        c.Service.Masters["Blocks"].AsArray().Where(x => c["dist_cd"] == "" || (string)x["dist_code"] == c["dist_cd"]).ToList());
}
