// Stands in for the till's SQL Server database: a TDS endpoint on 127.0.0.1 that hands each statement to SQLite.
// Start: dotnet SqlServerStandIn.dll --port 14330 --db <file.db> --schema <folder>
// A missing database file is created by running the folder's *.sql files in name order (batches split on GO lines).
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

/// <summary>
/// Accepts TDS clients on a background thread each and runs their statements through Engine on
/// SQLite; unlike SQL Server it offers no encryption and runs every request to completion on the
/// connection's own thread.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        int port = 14330;
        string dbPath = null, schema = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--db") dbPath = args[i + 1];
            else if (args[i] == "--schema") schema = args[i + 1];
        }
        if (dbPath == null)
        {
            Console.Error.WriteLine("usage: SqlServerStandIn --port 14330 --db <file.db> [--schema <folder>]");
            return 2;
        }
        dbPath = Path.GetFullPath(dbPath);
        if (!File.Exists(dbPath) && schema != null && !CreateDatabase(dbPath, schema)) return 1;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, database {dbPath}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => new Session(client, dbPath).Run()) { IsBackground = true }.Start();
        }
    }

    static bool CreateDatabase(string path, string folder)
    {
        var files = Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + ".*.db").Append(path);
        foreach (var stale in files) File.Delete(stale);
        using (var engine = new Engine(path, "master"))
        {
            foreach (var file in Directory.GetFiles(folder, "*.sql").OrderBy(Path.GetFileName, StringComparer.Ordinal))
            {
                var batches = Regex.Split(File.ReadAllText(file), @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                for (int i = 0; i < batches.Length; i++)
                {
                    if (string.IsNullOrWhiteSpace(batches[i])) continue;
                    try { engine.RunText(batches[i], new Scope()); }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine($"{Path.GetFileName(file)}, batch {i + 1}: {Engine.Map(e).Message}");
                        engine.Dispose();
                        foreach (var f in Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + ".*db")) File.Delete(f);
                        return false;
                    }
                    engine.W = new TdsWriter();
                }
            }
        }
        return true;
    }
}

/// <summary>One client connection: TDS packets in, token streams out.</summary>
class Session
{
    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly string path;
    Engine engine;
    int packetSize = 4096;
    byte packetId;

    public Session(TcpClient client, string path)
    {
        this.client = client;
        this.path = path;
        client.NoDelay = true;
        stream = client.GetStream();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, data) = Read();
                if (data == null) break;
                if ((status & 0x18) != 0) engine?.Reset();
                switch (type)
                {
                    case 0x12: Send(Prelogin()); break;
                    case 0x10: Send(Login(data)); break;
                    case 0x01:
                        Send(engine.Request(() =>
                        {
                            var r = new TdsReader(data);
                            r.SkipAllHeaders();
                            engine.RunText(Encoding.Unicode.GetString(data, r.Pos, data.Length - r.Pos), new Scope());
                            return 0;
                        }, false));
                        break;
                    case 0x03: Send(engine.Request(() => Rpc(data), true)); break;
                    // SQL Server cancels the running request on attention; here the previous
                    // request has already finished before this packet is read, so the stub only
                    // sends the acknowledging DONE.
                    case 0x06:
                        var w = new TdsWriter();
                        w.Done(0xFD, TdsWriter.Attn, 0, 0);
                        Send(w.Buf.ToArray());
                        break;
                    default: Send(engine.Request(() => throw new SqlError($"The stand-in does not handle TDS message type 0x{type:X2}."), false)); break;
                }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
        finally
        {
            client.Close();
            engine?.Dispose();
        }
    }

    int Rpc(byte[] data)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        int len = r.U16();
        string name;
        if (len == 0xFFFF)
        {
            int id = r.U16();
            // SQL Server accepts several system procedure ids, such as sp_prepare and sp_execute;
            // this stub accepts only id 10 and raises an error for the rest.
            name = id == 10 ? "sp_executesql" : throw new SqlError($"The stand-in does not handle system procedure id {id}.");
        }
        else name = r.Unicode(len);
        r.U16();
        var args = new List<Arg>();
        while (!r.Eof)
        {
            var pname = r.BVarChar();
            int flags = r.U8();
            var value = r.TypedValue();
            args.Add(new Arg(pname, value, (flags & 0x02) != 0, null));
            // SQL Server accepts several RPCs in one request, separated by batch flag bytes; this
            // stub rejects them.
            if (!r.Eof && (data[r.Pos] == 0x80 || data[r.Pos] == 0xFF)) throw new SqlError("The stand-in runs one RPC per request.");
        }
        return engine.Rpc(name, args);
    }

    static byte[] Prelogin()
    {
        var options = new (int Token, byte[] Data)[]
        {
            (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), // version
            (1, new byte[] { 2 }),                       // ENCRYPT_NOT_SUP: login and all after it in clear
            (2, new byte[] { 0 }),                       // instance OK
            (4, new byte[] { 0 }),                       // no MARS
        };
        var w = new TdsWriter();
        var data = new MemoryStream();
        int offset = options.Length * 5 + 1;
        foreach (var (token, d) in options)
        {
            w.U8(token); w.U8(offset >> 8); w.U8(offset); w.U8(0); w.U8(d.Length);
            offset += d.Length;
            data.Write(d);
        }
        w.U8(0xFF);
        w.Bytes(data.ToArray());
        return w.Buf.ToArray();
    }

    /// <summary>
    /// Unlike SQL Server, which checks the user and password, this reads only the database name
    /// from the login record and accepts every login.
    /// </summary>
    byte[] Login(byte[] d)
    {
        int ib = BitConverter.ToUInt16(d, 68), cch = BitConverter.ToUInt16(d, 70);
        var database = cch > 0 ? Encoding.Unicode.GetString(d, ib, cch * 2) : "master";
        engine = new Engine(path, database);
        int requested = (int)BitConverter.ToUInt32(d, 8);
        var w = new TdsWriter();
        w.EnvChange(1, database, "master");
        w.EnvCollation();
        if (requested >= 512 && requested <= 32767) w.EnvChange(4, requested.ToString(), packetSize.ToString());
        w.LoginAck();
        w.Done(0xFD, 0, 0, 0);
        var bytes = w.Buf.ToArray();
        Send(bytes);
        if (requested >= 512 && requested <= 32767) packetSize = requested;
        return null;
    }

    (int Type, int Status, byte[] Data) Read()
    {
        var ms = new MemoryStream();
        int first = -1;
        while (true)
        {
            var h = ReadExact(8);
            if (h == null) return (0, 0, null);
            if (first < 0) first = h[1];
            int len = h[2] << 8 | h[3];
            var body = ReadExact(len - 8);
            if (body == null) return (0, 0, null);
            ms.Write(body);
            if ((h[1] & 1) != 0) return (h[0], first, ms.ToArray());
        }
    }

    byte[] ReadExact(int n)
    {
        var b = new byte[n];
        for (int got = 0; got < n;)
        {
            int k = stream.Read(b, got, n - got);
            if (k <= 0) return null;
            got += k;
        }
        return b;
    }

    void Send(byte[] data)
    {
        if (data == null) return;
        int max = packetSize - 8, pos = 0;
        do
        {
            int n = Math.Min(max, data.Length - pos);
            var packet = new byte[n + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(pos + n >= data.Length ? 1 : 0);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            packet[5] = 0x33;
            packet[6] = packetId++;
            Array.Copy(data, pos, packet, 8, n);
            stream.Write(packet);
            pos += n;
        } while (pos < data.Length);
    }
}
