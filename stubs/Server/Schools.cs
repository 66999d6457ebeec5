// Stand-in for the app's back-end web service: where each school's saved forms are kept. Every
// stored row carries the school's UDISE code under "udise" and the academic year under "ay".
namespace SchoolSafety.Server;

public static class Tables
{
    public const string Principal = "Principal", Students = "Students", Staff = "Staff", SocialServices = "SocialServices",
        Infrastructure = "Infrastructure", Buildings = "Buildings", Floors = "Floors", DMKit = "DMKit",
        DisasterSeverity = "DisasterSeverity", Structural = "StructuralMitigation", NonStructural = "NonStructuralMitigation",
        Trainings = "Trainings", Awareness = "Awareness", MockDrills = "MockDrills", DMCMembers = "DMCMembers",
        MitigationTeams = "MitigationTeams", ReliefShelters = "ReliefShelters", EvacuationPlan = "EvacuationPlan", IEC = "IEC",
        Checklist = "Checklist", Plans = "Plans";

    /// <summary>
    /// The forms of a school's disaster management plan, in the order of the home page.
    /// </summary>
    public static readonly string[] Forms =
    {
        Principal, Staff, Students, SocialServices, Infrastructure, Buildings, Floors, DMKit, DisasterSeverity, Structural,
        NonStructural, Trainings, Awareness, MockDrills, DMCMembers, MitigationTeams, ReliefShelters, EvacuationPlan, IEC, Checklist
    };

    /// <summary>
    /// Forms the app saves without an academic year; they count for every year.
    /// </summary>
    public static readonly string[] Yearless = { DisasterSeverity, SocialServices };
}

public static partial class Endpoints
{
    /// <summary>
    /// The calling school's rows of a table, for the year of the call.
    /// </summary>
    public static List<Row> Of(this Call c, string table) => c.Service.Of(table, c.Udise, c.Year);

    public static List<Row> Of(this WebService service, string table, string udise, string year)
    {
        var rows = service.Table(table);
        lock (rows)
            return rows.Where(x => x.Get("udise") == udise && (Tables.Yearless.Contains(table) || x.Get("ay") == year))
                .Select(x => new Row(x)).ToList();
    }

    /// <summary>
    /// Saves a row of the calling school, replacing its row with the same values in the key
    /// fields.
    /// </summary>
    public static void Save(this Call c, string table, Row row, params string[] keys)
    {
        row["udise"] = c.Udise;
        row["ay"] = c.Year;
        c.Service.Upsert(table, row, new[] { "udise" }.Concat(Tables.Yearless.Contains(table) ? keys : keys.Prepend("ay")).ToArray());
    }

    /// <summary>
    /// The share of the plan's forms that the school has filled for the year, in whole percent.
    /// </summary>
    public static int Progress(this WebService service, string udise, string year) =>
        (int)Math.Round(100.0 * Tables.Forms.Count(form => service.Of(form, udise, year).Count > 0) / Tables.Forms.Length);

    /// <summary>
    /// The English and Hindi names of an entry of a master list of masters.json.
    /// </summary>
    public static (string Name, string NameHi) Named(this WebService service, string master, string idField, string id, string name = "NM")
    {
        var entry = service.Masters[master].AsArray().FirstOrDefault(x => (string)x[idField] == id);
        return ((string)entry?[name] ?? "", (string)entry?[name + "_hi"] ?? "");
    }
}
