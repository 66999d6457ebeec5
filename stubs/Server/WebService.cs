// Stand-in for the app's back-end web service. Every endpoint is a POST of form fields at
// <base>/<Endpoint> (matched on the last path segment, ignoring case), answered with HTTP 200 and
// {"Result":[{"Status_Code","Message","Message_hi"}], <DataKey>: [...]}. Fields are URL-decoded,
// then decrypted, but the files, their extensions and the dummy fields, which the app sends
// plain. State lives in memory; uploaded files are served back by GET at /files/<name>.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SchoolSafety.Server;

public class WebService
{
    static readonly HashSet<string> PlainFields = new(StringComparer.OrdinalIgnoreCase)
    {
        "t", "s", "Photo1", "Photo_1", "photo_2", "photo1", "photo2", "photo3", "photo", "UploadPDF", "UploadPDF_NT",
        "annexure_i", "annexure_ii", "Infrastructure_map", "Extension", "Extension1", "Extension2", "Extension3"
    };

    public WebApplication Host { get; private set; }
    public string Address { get; private set; }
    public JsonObject Masters { get; } = JsonNode.Parse(System.IO.File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "masters.json"))).AsObject();
    public List<Row> Labels { get; } = System.IO.File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "labels.tsv"))
        .Select(line => line.Split('\t'))
        .Select(c => new Row { ["form_id"] = c[0], ["lable_id"] = c[1], ["lable_en"] = c[2], ["lable_hi"] = c[3] }).ToList();
    /// <summary>
    /// Version the service announces to the app.
    /// </summary>
    public string AppVersion { get; set; } = "1.0";
    readonly ConcurrentDictionary<string, List<Row>> tables = new();
    readonly ConcurrentDictionary<string, (byte[] Data, string Type)> files = new();
    int serial;

    public static WebService Start(int port)
    {
        var service = new WebService();
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        var host = builder.Build();
        host.MapGet("/files/{name}", (string name) =>
            service.files.TryGetValue(name, out var file) ? Results.Bytes(file.Data, file.Type) : Results.NotFound());
        host.MapPost("/{**path}", service.Answer);
        host.Start();
        service.Host = host;
        service.Address = host.Urls.First();
        return service;
    }

    public void Stop() => Host.StopAsync().Wait();

    async Task<IResult> Answer(HttpContext context, string path)
    {
        var form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
        var call = new Call(this, $"{context.Request.Scheme}://{context.Request.Host}");
        foreach (var field in form ?? Enumerable.Empty<KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues>>())
            call.Fields[field.Key] = PlainFields.Contains(field.Key) ? field.Value.ToString() : Crypto.Decrypt(field.Value.ToString());
        string endpoint = path.Split('/').Last();
        var method = typeof(Endpoints).GetMethod(endpoint, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
        string master = MasterKey(endpoint) ?? "";
        object reply;
        if (method != null)
            reply = method.Invoke(null, new object[] { call });
        else if (Masters.ContainsKey(master))
            reply = Reply.Ok(master, Masters[master]);
        else
            reply = Reply.Status(404, "Unknown service " + endpoint, "अज्ञात सेवा " + endpoint);
        return Results.Text(JsonSerializer.Serialize(reply), "application/json");
    }

    /// <summary>
    /// Lookup lists answered straight from masters.json, by endpoint, under the data key the app
    /// reads.
    /// </summary>
    static string MasterKey(string endpoint) => endpoint.ToLowerInvariant() switch
    {
        "districtmaster" => "Districts",
        "academicyear" => "Academic Year",
        "institutiontype" => "Institution Type",
        "institutionfundedby" => "Institution Funded By",
        "dmkitmaster_popup" => "DMKitDetails",
        "disaster_popu" => "Disaster",
        "disaster_severity_popu" => "DisasterSeverity",
        "socialservicepopup" => "SocialServicePopUp",
        "awarenessactivityconducttedfor_populate" => "Conducted For",
        "dmcmembers_populate" => "dmcmembersdesignation",
        "mitigationteams_populate" => "Mitigation Teams",
        "emergencymgtchecklist_populate" => "EmergencyMgtChecklist",
        "safeareas_populate" => "DisasterSafeAreas",
        "getfloormasters" => "FloorMaster",
        _ => null
    };

    /// <summary>
    /// The rows of one kind the schools have saved.
    /// </summary>
    public List<Row> Table(string name) => tables.GetOrAdd(name, _ => new List<Row>());

    public string NextId() => Interlocked.Increment(ref serial).ToString();

    /// <summary>
    /// The URL of a file field: a new Base64 file is stored and served; a URL the app sends back
    /// stays; empty or "N" keeps the file stored before (or none).
    /// </summary>
    public string File(string value, string old, string baseUrl)
    {
        if (string.IsNullOrEmpty(value) || value == "N" || value == "null")
            return old ?? "";
        if (value.Contains("http"))
            return value;
        var data = Convert.FromBase64String(value);
        var (extension, type) = data.Take(4).SequenceEqual("%PDF"u8.ToArray()) ? ("pdf", "application/pdf")
            : data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 ? ("jpg", "image/jpeg")
            : data.Length > 3 && data[0] == 0x89 && data[1] == (byte)'P' ? ("png", "image/png")
            : ("bin", "application/octet-stream");
        return Save(data, extension, type, baseUrl);
    }

    public string Save(byte[] data, string extension, string type, string baseUrl)
    {
        string name = Guid.NewGuid().ToString("N") + "." + extension;
        files[name] = (data, type);
        return baseUrl + "/files/" + name;
    }
}

/// <summary>
/// One stored row or reply element: field names to text.
/// </summary>
public class Row : Dictionary<string, string>
{
    public Row() : base(StringComparer.Ordinal) { }
    public Row(IDictionary<string, string> fields) : base(fields, StringComparer.Ordinal) { }
    public string Get(string key) => TryGetValue(key, out var value) ? value ?? "" : "";
}

/// <summary>
/// One request: its decrypted fields and the service that answers it.
/// </summary>
public class Call
{
    public Call(WebService service, string baseUrl) { Service = service; BaseUrl = baseUrl; }
    public WebService Service { get; }
    public string BaseUrl { get; }
    public Dictionary<string, string> Fields { get; } = new(StringComparer.OrdinalIgnoreCase);
    public string this[string name] => Fields.TryGetValue(name, out var value) ? value : "";
    // The app names the school and the year differently from one endpoint to another.
    public string Udise => First("udise_code", "udise_cd", "UDiseCode");
    public string Year => First("academic_yr", "academic_year", "academicyr");
    string First(params string[] names) => names.Select(n => this[n]).FirstOrDefault(v => v != "") ?? "";
    public string File(string field, string old = null) => Service.File(this[field], old, BaseUrl);
}

public static class Reply
{
    public static Dictionary<string, object> Status(int code, string message, string messageHi) => new()
    {
        ["Result"] = new[] { new Dictionary<string, string> { ["Status_Code"] = code.ToString(), ["Message"] = message, ["Message_hi"] = messageHi } }
    };

    public static Dictionary<string, object> Ok(string key = null, object data = null, string message = "Success", string messageHi = "सफल")
    {
        var reply = Status(200, message, messageHi);
        if (key != null)
            reply[key] = data;
        return reply;
    }

    public static Dictionary<string, object> Saved() => Status(200, "Saved successfully", "सफलतापूर्वक सहेजा गया");

    public static Dictionary<string, object> NoRecord() => Status(300, "No record found, please add details", "कोई रिकॉर्ड नहीं मिला, कृपया विवरण जोड़ें");

    /// <summary>
    /// 200 with the rows, or 300 when there are none.
    /// </summary>
    public static Dictionary<string, object> Rows(string key, IEnumerable<Row> rows)
    {
        var list = rows.ToList();
        return list.Count == 0 ? NoRecord() : Ok(key, list);
    }
}
