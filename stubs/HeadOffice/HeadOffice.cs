// Stands in for the head office REST API that the till program reaches through appSettings APIAddress
// (HttpConnectionHelper.GetHttpClient): sign-in (sapconnector/register, sapconnector/token), ping/now, the
// paged GETs by row version that the sync services make, and the POSTs of documents and sync results.
// The paths and their parameters are listed in data/routes.json; rows come from one JSON file per entity.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

public class Route
{
    // GET path template; {version} and {take} stand for numbers in the path.
    public string Get { get; set; }
    // POST path whose bodies are stored.
    public string Post { get; set; }
    public string File { get; set; }
    // Query parameter that holds the version (or an expression with it, as in $filter); null when in the path.
    public string VersionParam { get; set; }
    // Query parameter that holds the page size; null when in the path or when there is none.
    public string TakeParam { get; set; }
    // Row field that holds the version.
    public string Field { get; set; } = "RowVersionValue";
    // Answers one row (or null) instead of a list.
    public bool Single { get; set; }
    public Regex Pattern;
}

public class HeadOffice
{
    // Written as UTF-8 text, not \u escapes, so the stored and answered JSON stays readable.
    public static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private static readonly JsonNodeOptions IgnoreCase = new JsonNodeOptions { PropertyNameCaseInsensitive = true };
    private readonly string data, store, registrationsFile;
    private readonly double clockOffsetMinutes;
    private readonly List<Route> routes;
    private readonly JsonObject registrations;
    private readonly HashSet<string> tokens = new HashSet<string>();

    public HeadOffice(string data, string store, double clockOffsetMinutes)
    {
        this.data = data;
        this.store = store;
        this.clockOffsetMinutes = clockOffsetMinutes;
        routes = JsonSerializer.Deserialize<List<Route>>(System.IO.File.ReadAllText(Path.Combine(data, "routes.json")),
            new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        foreach (var route in routes)
            route.Pattern = new Regex("^" + Regex.Escape((route.Get ?? route.Post).Trim('/'))
                .Replace(@"\{version}", @"(?<version>-?\d+)").Replace(@"\{take}", @"(?<take>\d+)") + "$",
                RegexOptions.IgnoreCase);
        registrationsFile = Path.Combine(store, "registrations.json");
        registrations = System.IO.File.Exists(registrationsFile)
            ? JsonNode.Parse(System.IO.File.ReadAllText(registrationsFile)).AsObject() : new JsonObject();
    }

    public void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        var path = Uri.UnescapeDataString(request.Url.AbsolutePath).Trim('/');
        var isPost = request.HttpMethod == "POST";
        var body = isPost ? new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd() : null;
        Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery}");

        if (isPost && Same(path, "sapconnector/register"))
        {
            Register(context, body);
            return;
        }
        if (isPost && Same(path, "sapconnector/token"))
        {
            IssueToken(context, body);
            return;
        }

        var isPing = !isPost && Same(path, "ping/now");
        var route = routes.FirstOrDefault(r => (isPost ? r.Post : r.Get) != null && r.Pattern.IsMatch(path));
        if (route == null && !isPing)
        {
            Answer(context, 404, Text("No such path: " + path));
            return;
        }
        if (!Authorized(request))
        {
            Answer(context, 401, Text("A bearer token from sapconnector/token is required"));
            return;
        }

        if (isPing)
            Answer(context, 200, Text(DateTime.Now.AddMinutes(clockOffsetMinutes)));
        else if (isPost)
            Store(context, path, body);
        else
            AnswerRows(context, route, route.Pattern.Match(path));
    }

    // Rows newer than the asked version, oldest first, at most the asked count.
    private void AnswerRows(HttpListenerContext context, Route route, Match match)
    {
        var query = context.Request.QueryString;
        var version = LastNumber(route.VersionParam == null ? match.Groups["version"].Value : query[route.VersionParam]);
        if (version == null)
        {
            Answer(context, 400, Text("Missing version: " + (route.VersionParam ?? "in the path")));
            return;
        }
        var take = LastNumber(route.TakeParam == null ? match.Groups["take"].Value : query[route.TakeParam]) ?? long.MaxValue;

        var rows = JsonNode.Parse(System.IO.File.ReadAllText(Path.Combine(data, route.File))).AsArray()
            .Select(row => new { row, version = (long?)row[route.Field] ?? 0 })
            .Where(r => r.version > version)
            .OrderBy(r => r.version)
            .Take((int)Math.Min(take, int.MaxValue))
            .Select(r => r.row.DeepClone())
            .ToArray();

        Answer(context, 200, route.Single ? (rows.FirstOrDefault()?.ToJsonString(Plain) ?? "null") : new JsonArray(rows).ToJsonString(Plain));
    }

    // Keeps each posted body as a file under the store folder and answers the number of rows received.
    private void Store(HttpListenerContext context, string path, string body)
    {
        JsonNode node;
        try
        {
            node = JsonNode.Parse(body);
        }
        catch (JsonException ex)
        {
            Answer(context, 400, Text("Body is not JSON: " + ex.Message));
            return;
        }

        var folder = Directory.CreateDirectory(Path.Combine(store, Regex.Replace(path, @"[^\w.-]+", "_"))).FullName;
        System.IO.File.WriteAllText(Path.Combine(folder, $"{Directory.GetFiles(folder).Length + 1:D5}.json"), body);
        Answer(context, 200, (node is JsonArray array ? array.Count : 1).ToString());
    }

    // Credentials JSON (SapCode, Password, HardwareId, AppVersion): kept by SapCode for the token call.
    private void Register(HttpListenerContext context, string body)
    {
        var credentials = ReadCredentials(body);
        if (credentials == null)
        {
            Answer(context, 400, Text("SapCode and Password are required"));
            return;
        }

        registrations[SapCode(credentials)] = credentials;
        System.IO.File.WriteAllText(registrationsFile, registrations.ToJsonString(Plain));
        Answer(context, 200, Text(SapCode(credentials)));
    }

    // Same Credentials JSON; a registered SapCode with its Password gets a new token as a JSON string.
    private void IssueToken(HttpListenerContext context, string body)
    {
        var credentials = ReadCredentials(body);
        var registered = credentials == null ? null : registrations[SapCode(credentials)];
        if (registered == null || (string)registered["Password"] != (string)credentials["Password"])
        {
            Answer(context, 401, Text("Unknown SapCode or wrong Password"));
            return;
        }

        var token = Guid.NewGuid().ToString("N");
        tokens.Add(token);
        Answer(context, 200, Text(token));
    }

    private bool Authorized(HttpListenerRequest request)
    {
        var header = request.Headers["Authorization"]?.Split(' ', 2);
        // The shift, shift OFD and stock-taking posts send the same token under the scheme "Token".
        return header?.Length == 2 && (header[0].Equals("Bearer", StringComparison.OrdinalIgnoreCase) || header[0].Equals("Token", StringComparison.OrdinalIgnoreCase))
            && tokens.Contains(header[1].Trim());
    }

    private static JsonObject ReadCredentials(string body)
    {
        try
        {
            var credentials = JsonNode.Parse(body, IgnoreCase) as JsonObject;
            var sapCode = credentials?["SapCode"]?.GetValue<string>();
            var password = credentials?["Password"]?.GetValue<string>();
            return string.IsNullOrWhiteSpace(sapCode) || string.IsNullOrEmpty(password) ? null
                : new JsonObject { ["SapCode"] = sapCode, ["Password"] = password,
                    ["HardwareId"] = credentials["HardwareId"]?.DeepClone(), ["AppVersion"] = credentials["AppVersion"]?.DeepClone() };
        }
        catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException)
        {
            return null;
        }
    }

    // The till stores its SapCode in upper case (CredentialsService.SaveCredentials), so codes compare that way.
    private static string SapCode(JsonObject credentials) => ((string)credentials["SapCode"]).Trim().ToUpperInvariant();

    public static string Text(object value) => JsonSerializer.Serialize(value, Plain);

    private static bool Same(string path, string expected) => path.Equals(expected, StringComparison.OrdinalIgnoreCase);

    // The version or count is the last number in the value: "5" or "(RowVersion gt 5)".
    private static long? LastNumber(string value)
    {
        var numbers = Regex.Matches(value ?? "", @"-?\d+");
        return numbers.Count == 0 ? null : long.Parse(numbers[^1].Value);
    }

    public static void Answer(HttpListenerContext context, int status, string json)
    {
        var bytes = Encoding.UTF8.GetBytes(json);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }
}
