// Stands in for the MXIK tax catalogue service that MxikSycerViewModel asks:
// GET api/v1/marking/mxik/check?mxik_code=..&language_id=.. answers the packages of that class code
// ({"success":true,"data":[PackageName...]}) from data/mxik.json, or {"success":false,...} for an unknown code;
// a code that is not all digits is a bad request, answered with an empty body.
using System.Net;
using System.Text.Json.Nodes;

public class MxikCatalogue
{
    private readonly string file;

    public MxikCatalogue(string data)
    {
        file = Path.Combine(data, "mxik.json");
    }

    public void Handle(HttpListenerContext context)
    {
        var path = context.Request.Url.AbsolutePath.Trim('/');
        if (context.Request.HttpMethod != "GET" || !path.Equals("api/v1/marking/mxik/check", StringComparison.OrdinalIgnoreCase))
        {
            HeadOffice.Answer(context, 404, HeadOffice.Text("No such path: " + path));
            return;
        }

        var code = context.Request.QueryString["mxik_code"];
        if (string.IsNullOrEmpty(code) || !code.All(char.IsDigit))
        {
            HeadOffice.Answer(context, 400, "");
            return;
        }
        var packages = JsonNode.Parse(File.ReadAllText(file)).AsArray()
            .Where(p => (string)p["mxikCode"] == code)
            .Select(p => p.DeepClone())
            .ToArray();

        var answer = packages.Length > 0
            ? new JsonObject { ["success"] = true, ["data"] = new JsonArray(packages), ["recordTotal"] = packages.Length }
            : new JsonObject
            {
                ["success"] = false,
                ["data"] = null,
                ["reason"] = "MXIK code not found",
                ["errors"] = new JsonArray(new JsonObject { ["field"] = "mxik_code", ["message"] = $"Unknown MXIK code: {code}" }),
            };
        HeadOffice.Answer(context, 200, answer.ToJsonString(HeadOffice.Plain));
    }
}
