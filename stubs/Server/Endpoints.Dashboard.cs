// Stand-in for the app's back-end web service: the officials' dashboard (counts and lists) and the
// school's disaster management plan (a plain PDF made from its saved forms, its status).
using System.Text;

namespace SchoolSafety.Server;

public static partial class Endpoints
{
    /// <summary>
    /// The dashboard's rows in the order the tiles read them: total, submitted, approved, returned,
    /// not submitted, plan generated, then the share of forms filled. Each tells whether a school
    /// (its plan row and progress) belongs to it.
    /// </summary>
    static readonly (string Id, string Name, string NameHi, Func<Row, int, bool> Holds)[] Categories =
    {
        ("T", "Total Schools", "कुल विद्यालय", (plan, progress) => true),
        ("S", "Plan Submitted", "योजना प्रस्तुत", (plan, progress) => plan.Get("submit_status") == "S"),
        ("A", "Plan Approved", "योजना स्वीकृत", (plan, progress) => plan.Get("submit_status") == "A"),
        ("R", "Plan Returned", "योजना लौटाई गई", (plan, progress) => plan.Get("submit_status") == "R"),
        ("N", "Plan Not Submitted", "योजना प्रस्तुत नहीं", (plan, progress) => !new[] { "S", "A", "R" }.Contains(plan.Get("submit_status"))),
        ("G", "Plan Generated", "योजना बनाई गई", (plan, progress) => plan.Get("DMCPlanPDF") != ""),
        ("F", "Forms 100% Filled", "प्रपत्र 100% भरे", (plan, progress) => progress == 100),
        ("H", "Forms 50-99% Filled", "प्रपत्र 50-99% भरे", (plan, progress) => progress >= 50 && progress < 100),
        ("L", "Forms below 50% Filled", "प्रपत्र 50% से कम भरे", (plan, progress) => progress < 50)
    };

    static readonly Dictionary<string, string> PlanStatus = new() { ["S"] = "Submitted", ["A"] = "Approved", ["R"] = "Returned", [""] = "Not submitted" };

    /// <summary>
    /// The registered schools of a district and block ("" means all), each with its plan row and
    /// progress for the year.
    /// </summary>
    static List<(Row School, Row Plan, int Progress)> Schools(Call c)
    {
        List<Row> schools;
        lock (c.Service.Table("Institute"))
            schools = c.Service.Table("Institute").Where(x => (c["dist_cd"] == "" || x.Get("dist_cd") == c["dist_cd"])
                && (c["block_cd"] == "" || x.Get("blk_cd") == c["block_cd"])).Select(x => new Row(x)).ToList();
        return schools.Select(x => (x, c.Service.Of(Tables.Plans, x.Get("udise_code"), c.Year).FirstOrDefault() ?? new Row(),
            c.Service.Progress(x.Get("udise_code"), c.Year))).ToList();
    }

    public static object SSMIS_Dashboard_Counts(Call c)
    {
        var schools = Schools(c);
        return Reply.Ok("Data", Categories.Select(k => new Row
        {
            ["id"] = k.Id, ["displayName"] = k.Name, ["displayName_hi"] = k.NameHi,
            ["count"] = schools.Count(x => k.Holds(x.Plan, x.Progress)).ToString()
        }).ToList());
    }

    public static object SSMIS_Dashboard_Lists(Call c)
    {
        var category = Categories.FirstOrDefault(k => k.Id == c["ListType"]);
        if (category.Id == null)
            return Reply.Status(404, "Unknown list", "अज्ञात सूची");
        bool progressList = "FHL".Contains(category.Id);
        return Reply.Ok("Data", Schools(c).Where(x => category.Holds(x.Plan, x.Progress)).Select(x =>
        {
            var district = c.Service.Named("Districts", "dist_code", x.School.Get("dist_cd"), "dist_name");
            var block = c.Service.Named("Blocks", "block_cd", x.School.Get("blk_cd"), "block_name");
            return new Row
            {
                ["id"] = x.School.Get("institution_id"), ["udise_code"] = x.School.Get("udise_code"),
                ["dis_name"] = district.Name, ["dis_name_hi"] = district.NameHi, ["block_name"] = block.Name, ["block_name_hi"] = block.NameHi,
                ["institution_name"] = x.School.Get("institution_name"), ["institution_name_hi"] = x.School.Get("institution_name"),
                ["display_value_name"] = progressList ? "Progress" : "Plan status", ["display_value_name_hi"] = progressList ? "प्रगति" : "योजना की स्थिति",
                ["display_value"] = progressList ? x.Progress + " %" : PlanStatus.GetValueOrDefault(x.Plan.Get("submit_status"), PlanStatus[""]),
                ["DMPPlanURL"] = x.Plan.Get("DMCPlanPDF")
            };
        }).ToList());
    }

    /// <summary>
    /// Makes the school's plan PDF from what it has saved for the year and keeps its URL in the
    /// school's plan row (made with status "" when there is none); gives that row.
    /// </summary>
    public static Row Plan(this WebService service, string udise, string year, string baseUrl)
    {
        var school = service.School(udise);
        var plan = service.Of(Tables.Plans, udise, year).FirstOrDefault()
            ?? new Row { ["udise"] = udise, ["ay"] = year, ["submit_status"] = "", ["Remarks"] = "" };
        var lines = new List<string>
        {
            "School Disaster Management Plan", school.Get("institution_name"), "UDISE code: " + udise,
            "Academic year: " + year, "Plan status: " + PlanStatus.GetValueOrDefault(plan.Get("submit_status"), PlanStatus[""]), ""
        };
        foreach (var form in Tables.Forms)
        {
            lines.Add(form + ":");
            foreach (var row in service.Of(form, udise, year))
                lines.Add("  " + string.Join("; ", row.Where(f => f.Key != "udise" && f.Key != "ay").Select(f => f.Key + ": " + f.Value)));
        }
        plan["DMCPlanPDF"] = service.Save(Pdf(lines), "pdf", "application/pdf", baseUrl);
        service.Upsert(Tables.Plans, plan, "udise", "ay");
        return plan;
    }

    /// <summary>
    /// A plain PDF of the lines in Helvetica, 50 lines a page, long lines wrapped; characters
    /// outside ASCII are shown as "?".
    /// </summary>
    static byte[] Pdf(List<string> lines)
    {
        var wrapped = lines.SelectMany(l => l.Length == 0 ? new[] { "" } : Enumerable.Range(0, (l.Length + 94) / 95).Select(i => l.Substring(i * 95, Math.Min(95, l.Length - i * 95)))).ToList();
        var pages = wrapped.Chunk(50).ToList();
        var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", "", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
        var kids = new List<string>();
        foreach (var page in pages)
        {
            var text = new StringBuilder("BT /F1 10 Tf 40 800 Td 15 TL\n");
            foreach (var line in page)
                text.Append('(').Append(new string(line.Select(ch => ch > 126 || ch < 32 ? '?' : ch).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            text.Append("ET");
            objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
            objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count} 0 R >>");
            kids.Add(objects.Count + " 0 R");
        }
        objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {kids.Count} >>";
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Count; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        int xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
            pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    /// <summary>
    /// The school's plan for the year, made afresh from its saved forms: status, remarks, PDF URL
    /// and the codes insertDMplanStatus gets back.
    /// </summary>
    public static object checkDMPlanforApproval(Call c)
    {
        var school = c.Service.School(c.Udise);
        if (school == null)
            return Reply.Status(300, "School is not registered", "विद्यालय पंजीकृत नहीं है");
        var plan = c.Service.Plan(c.Udise, c.Year, c.BaseUrl);
        return Reply.Ok("wheathertoApprove", new[] { new Row
        {
            ["submit_status"] = plan.Get("submit_status"), ["Remarks"] = plan.Get("Remarks"), ["DMCPlanPDF"] = plan.Get("DMCPlanPDF"),
            ["state_cd"] = school.Get("state_cd").TrimStart('0'), ["distt_cd"] = school.Get("dist_cd"), ["blk_cd"] = school.Get("blk_cd")
        } });
    }

    /// <summary>
    /// Marks the school's plan of the year submitted ("S") and remakes its PDF.
    /// </summary>
    public static object insertDMplanStatus(Call c)
    {
        var plan = c.Service.Of(Tables.Plans, c.Udise, c.Year).FirstOrDefault();
        if (plan == null)
            return Reply.Status(300, "Open the plan before submitting it", "प्रस्तुत करने से पहले योजना खोलें");
        plan["submit_status"] = "S";
        c.Service.Upsert(Tables.Plans, plan, "udise", "ay");
        c.Service.Plan(c.Udise, c.Year, c.BaseUrl);
        return Reply.Ok(message: "Plan submitted for approval", messageHi: "योजना अनुमोदन के लिए प्रस्तुत की गई");
    }
}
