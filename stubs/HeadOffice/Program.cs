// Stands in for two hosts the till program calls and that cannot be had here: the head office REST API
// (appSettings APIAddress, see HeadOffice.cs) and the MXIK tax catalogue service (MxikSycerViewModel, see
// MxikCatalogue.cs). Both are served on 127.0.0.1, each on its own port.
// Start: dotnet HeadOfficeStandIn.dll --api-port 8071 --mxik-port 8088 [--data <folder>] [--store <folder>]
//        [--clock-offset-minutes <n>]
using System.Net;

var options = new Dictionary<string, string>();
for (var i = 0; i + 1 < args.Length; i += 2)
    options[args[i].TrimStart('-')] = args[i + 1];

var apiPort = int.Parse(options.GetValueOrDefault("api-port", "8071"));
var mxikPort = int.Parse(options.GetValueOrDefault("mxik-port", "8088"));
var data = Path.GetFullPath(options.GetValueOrDefault("data") ?? DefaultDataFolder());
var store = options.TryGetValue("store", out var s) ? Directory.CreateDirectory(s).FullName
    : Directory.CreateTempSubdirectory("headoffice-").FullName;
var clockOffset = double.Parse(options.GetValueOrDefault("clock-offset-minutes", "0"));

var headOffice = new HeadOffice(data, store, clockOffset);
var mxik = new MxikCatalogue(data);

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{apiPort}/");
listener.Prefixes.Add($"http://127.0.0.1:{mxikPort}/");
listener.Start();
Console.WriteLine($"head office on {apiPort}, MXIK catalogue on {mxikPort}, data {data}, store {store}");

while (true)
{
    var context = listener.GetContext();
    try
    {
        if (context.Request.LocalEndPoint.Port == mxikPort)
            mxik.Handle(context);
        else
            headOffice.Handle(context);
    }
    catch (Exception ex)
    {
        Console.Error.WriteLine(ex);
        try { HeadOffice.Answer(context, 500, HeadOffice.Text(ex.Message)); }
        catch (Exception) { }
    }
}

// The data folder beside the project: walk up from bin/<config>/<tfm>/ to the folder holding the .csproj.
static string DefaultDataFolder()
{
    var dir = new DirectoryInfo(AppContext.BaseDirectory);
    while (dir != null && !File.Exists(Path.Combine(dir.FullName, "HeadOfficeStandIn.csproj")))
        dir = dir.Parent;
    return Path.Combine(dir?.FullName ?? AppContext.BaseDirectory, "data");
}
