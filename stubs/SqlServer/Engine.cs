// Stands in for the till's SQL Server database: runs T-SQL batches, procedures and functions on SQLite.
// Each non-dbo schema is a SQLite database file attached under the schema's name; procedures and
// functions are kept as text in main.__tsql_modules and run statement by statement when called.
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

class Scope
{
    public readonly Dictionary<string, object> Vars = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, string> Types = new(StringComparer.OrdinalIgnoreCase);
    public bool InProc, Function, Returned, Break;
    public object ReturnValue;
}

/// <summary>A batch's text and tokens.</summary>
record Code(string Text, List<Tok> T);

class Param { public string Name, Type; public int DefA = -1, DefB; public bool Output; }

class Module
{
    public string Schema, Name, Type, Returns;
    public Code Code;
    public List<Param> Params = new();
    public List<Stmt> Body;
}

record Arg(string Name, object Value, bool Default, string OutVar);

partial class Engine : IDisposable
{
    static readonly ConcurrentDictionary<string, Module> Modules = new();
    readonly string path;
    readonly SqliteConnection db;
    readonly Dictionary<string, string> attached = new(StringComparer.OrdinalIgnoreCase);
    readonly HashSet<string> registered = new(StringComparer.OrdinalIgnoreCase);
    public readonly string Catalog;
    public TdsWriter W = new();
    bool noCount;
    int tranCount, depth;
    long rowCount;
    string lastError = "";

    public Engine(string path, string catalog)
    {
        this.path = path;
        Catalog = catalog;
        db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
        db.Open();
        RegisterBuiltins();
        Raw("PRAGMA journal_mode = WAL; PRAGMA synchronous = NORMAL");
        Raw("CREATE TABLE IF NOT EXISTS main.__tsql_schemas (name TEXT PRIMARY KEY COLLATE NOCASE)");
        Raw("CREATE TABLE IF NOT EXISTS main.__tsql_modules (schema TEXT COLLATE NOCASE, name TEXT COLLATE NOCASE, type TEXT, definition TEXT, PRIMARY KEY (schema, name))");
        SyncSchemas();
    }

    // ---------- requests ----------

    /// <summary>Runs one client request and returns its token stream, closed by DONE or DONEPROC.</summary>
    public byte[] Request(Func<int> body, bool rpc)
    {
        W = new TdsWriter();
        int status = 0, ret = 0;
        try
        {
            SyncSchemas();
            ret = body();
        }
        catch (Exception e)
        {
            var err = Map(e);
            W.ErrorToken(err.Message, err.Number, null);
            status = TdsWriter.Error;
            lastError = err.Message;
            // Any error stops the rest of the batch and rolls back an open transaction. SQL Server
            // ends only the failing statement for most errors and leaves the transaction open
            // unless XACT_ABORT is on.
            if (tranCount > 0) { tranCount = 0; try { Raw("ROLLBACK"); } catch (SqliteException) { } }
        }
        if (rpc) { W.ReturnStatus(ret); W.Done(0xFE, status, 0, 0); }
        else W.Done(0xFD, status, 0, 0);
        return W.Buf.ToArray();
    }

    public void Dispose() => db.Dispose();

    public void Reset()
    {
        noCount = false;
        if (tranCount > 0) { tranCount = 0; try { Raw("ROLLBACK"); } catch (SqliteException) { } }
    }

    /// <summary>Runs a batch of T-SQL text (a SQLBatch request, a GO-separated schema batch, or sp_executesql).</summary>
    public void RunText(string text, Scope sc)
    {
        var code = new Code(text, Lexer.Lex(text));
        foreach (var s in new Parser(code.T).ParseBatch())
        {
            Exec(code, s, sc);
            if (sc.Returned) break;
        }
    }

    /// <summary>An RPC request: sp_executesql or a stored procedure by name.</summary>
    public int Rpc(string name, List<Arg> args)
    {
        var names = NameOf(name);
        if (names[^1].Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) { ExecuteSql(args); return 0; }
        var m = FindModule(names, "P") ?? throw new SqlError($"Could not find stored procedure '{name}'.", 2812);
        return CallProc(m, args).Status;
    }

    void ExecuteSql(List<Arg> args)
    {
        var sc = new Scope { InProc = true };
        // The parameter-definition string is not read, so values are typed only as nvarchar or
        // left untyped. OUTPUT parameters of sp_executesql are also not passed back, as they are
        // in SQL Server.
        foreach (var a in args.Skip(2))
        {
            sc.Vars[a.Name] = a.Value;
            sc.Types[a.Name] = a.Value is string ? "nvarchar" : null;
        }
        bool saved = noCount;
        try { RunText(Conv.ToText(args[0].Value), sc); }
        finally { noCount = saved; }
    }

    // ---------- statements ----------

    void Exec(Code c, Stmt s, Scope sc)
    {
        if (sc.Returned || sc.Break) return;
        var t = c.T;
        switch (s.Head)
        {
            case "BLOCK":
                foreach (var x in s.Body) { Exec(c, x, sc); if (sc.Returned || sc.Break) break; }
                break;
            case "IF":
                if (Cond(t, s.A, s.B, sc)) Exec(c, s.Then, sc);
                else if (s.Else != null) Exec(c, s.Else, sc);
                break;
            case "WHILE":
                while (!sc.Returned && Cond(t, s.A, s.B, sc))
                {
                    Exec(c, s.Then, sc);
                    if (sc.Break) { sc.Break = false; break; }
                }
                break;
            case "TRY":
                // Only SqlError and SqliteException reach the CATCH block; any other exception
                // skips it and ends the batch.
                try { Exec(c, s.Then, sc); }
                catch (Exception e) when (e is SqlError || e is SqliteException)
                {
                    lastError = Map(e).Message;
                    Exec(c, s.Else, sc);
                }
                break;
            case "BREAK": sc.Break = true; break;
            // SQL Server supports CONTINUE inside WHILE, but here it always fails as unsupported.
            case "CONTINUE": throw Unsupported("CONTINUE");
            // COMMIT or ROLLBACK with no open transaction is silently ignored here, where SQL
            // Server raises an error.
            case "BEGINTRAN": if (tranCount++ == 0) Raw("BEGIN"); break;
            case "COMMIT": if (tranCount > 0 && --tranCount == 0) Raw("COMMIT"); break;
            case "ROLLBACK": if (tranCount > 0) { tranCount = 0; Raw("ROLLBACK"); } break;
            case "DECLARE": Declare(t, s, sc); break;
            case "SET": SetStmt(t, s, sc); break;
            case "SELECT": case "WITH": Select(t, s, sc); break;
            case "INSERT": Insert(t, s, sc); break;
            case "UPDATE": Update(t, s, sc); break;
            case "DELETE": Delete(t, s, sc); break;
            case "MERGE": Merge(t, s, sc); break;
            case "EXEC": case "CALL": ExecStmt(t, s, sc); break;
            case "RETURN":
                if (s.B > s.A + 1) sc.ReturnValue = Eval(t, s.A + 1, s.B, sc);
                sc.Returned = true;
                break;
            case "MODULE": CreateModule(c, s); break;
            case "CREATE": Create(t, s); break;
            case "ALTER": AlterTable(t, s); break;
            case "DROP": Drop(t, s); break;
            // TRUNCATE runs as a DELETE of every row, so an AUTOINCREMENT key keeps counting from
            // its old highest value. SQL Server's TRUNCATE reseeds the identity.
            case "TRUNCATE": Raw("DELETE FROM " + Table(t, s.A + 2)); break;
            // PRINT sends no message to the client, and USE does not switch databases.
            case "PRINT": case "USE": break;
            case "RAISERROR": RaiseError(t, s, sc); break;
            case "THROW":
                // A bare THROW re-raises only the text of the last error this engine saw, not its
                // number. It also works outside a CATCH block, where SQL Server refuses it.
                if (s.B == s.A + 1) throw new SqlError(lastError);
                var a = Split(t, s.A + 1, s.B);
                throw new SqlError(Conv.ToText(Eval(t, a[1].A, a[1].B, sc)), (int)Conv.ToLong(Eval(t, a[0].A, a[0].B, sc)));
            default: throw Unsupported(s.Head);
        }
    }

    void Declare(List<Tok> t, Stmt s, Scope sc)
    {
        foreach (var (a, b) in Split(t, s.A + 1, s.B))
        {
            var name = t[a].S;
            int i = a + 1;
            if (t[i].Is("AS")) i++;
            if (t[i].Is("TABLE") || t[i].Is("CURSOR")) throw Unsupported("DECLARE ... " + t[i].U);
            int te = TypeEnd(t, i);
            var type = TypeSql(t, i, te).Sql;
            sc.Types[name] = type;
            // A second DECLARE of a name already in scope keeps the old value without error; SQL
            // Server rejects a duplicate declaration.
            if (te < b && t[te].IsSym("=")) sc.Vars[name] = Coerce(Eval(t, te + 1, b, sc), type);
            else sc.Vars.TryAdd(name, null);
        }
    }

    void SetStmt(List<Tok> t, Stmt s, Scope sc)
    {
        var k = t[s.A + 1];
        if (k.Kind != K.Var)
        {
            // NOCOUNT is the only SET option kept; XACT_ABORT, ANSI_NULLS, IDENTITY_INSERT and
            // every other option are accepted and ignored.
            if (k.Is("NOCOUNT")) noCount = t[s.A + 2].Is("ON");
            return;
        }
        if (!sc.Vars.ContainsKey(k.S)) throw new SqlError($"Must declare the scalar variable \"{k.S}\".", 137);
        var op = t[s.A + 2].S;
        var expr = new List<Tok> { k, new Tok(K.Sym, op.Substring(0, 1), 0, 0), new Tok(K.Sym, "(", 0, 0) };
        expr.AddRange(t.GetRange(s.A + 3, s.B - s.A - 3));
        expr.Add(new Tok(K.Sym, ")", 0, 0));
        var v = op == "=" ? Eval(t, s.A + 3, s.B, sc) : Eval(expr, 0, expr.Count, sc);
        sc.Vars[k.S] = Coerce(v, sc.Types.GetValueOrDefault(k.S));
        rowCount = 1;
    }

    void RaiseError(List<Tok> t, Stmt s, Scope sc)
    {
        int i = s.A + 1;
        int close = Close(t, i);
        var args = Split(t, i + 1, close).Select(r => Eval(t, r.A, r.B, sc)).ToList();
        var msg = Conv.ToText(args[0]);
        int n = 3;
        msg = Regex.Replace(msg, @"%[-+ 0#]*\d*[sdiu]", m => n < args.Count ? Conv.ToText(args[n++]) : m.Value);
        // A severity of 10 or below sends no informational message, though SQL Server returns one
        // to the client.
        if (Conv.ToLong(args[1]) > 10) throw new SqlError(msg);
    }

    void ExecStmt(List<Tok> t, Stmt s, Scope sc)
    {
        int i = s.Head == "CALL" ? s.A : s.A + 1;
        if (t[i].IsSym("("))
        {
            int c = Close(t, i);
            RunText(Conv.ToText(Eval(t, i + 1, c, sc)), new Scope { InProc = sc.InProc });
            return;
        }
        string retVar = null;
        if (t[i].Kind == K.Var && t[i + 1].IsSym("=")) { retVar = t[i].S; i += 2; }
        int ce = ChainEnd(t, i);
        var names = ChainNames(t, i, ce);
        var args = new List<Arg>();
        foreach (var (a, b) in Split(t, ce + 1, s.B))
        {
            string pname = null;
            int j = a, e = b;
            if (t[j].Kind == K.Var && j + 1 < b && t[j + 1].IsSym("=")) { pname = t[j].S; j += 2; }
            bool output = t[e - 1].Is("OUTPUT") || t[e - 1].Is("OUT");
            if (output) e--;
            bool dflt = e - j == 1 && t[j].Is("DEFAULT");
            var single = e - j == 1 && t[j].Kind == K.Var && !t[j].S.StartsWith("@@");
            if (single && !sc.Vars.ContainsKey(t[j].S)) throw new SqlError($"Must declare the scalar variable \"{t[j].S}\".", 137);
            object v = dflt ? null : single ? sc.Vars[t[j].S] : Eval(t, j, e, sc);
            // A caller's OUTPUT mark is honoured even when the procedure parameter is not declared
            // OUTPUT, a call SQL Server refuses.
            args.Add(new Arg(pname, v, dflt, output && single ? t[j].S : null));
        }
        if (names[^1].Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) { ExecuteSql(args); return; }
        var m = FindModule(names, "P") ?? throw new SqlError($"Could not find stored procedure '{string.Join(".", names)}'.", 2812);
        var (status, vars) = CallProc(m, args);
        foreach (var a in args.Where(a => a.OutVar != null))
        {
            var p = a.Name ?? m.Params[args.IndexOf(a)].Name;
            if (vars.TryGetValue(p, out var v)) sc.Vars[a.OutVar] = v;
        }
        if (retVar != null) sc.Vars[retVar] = (long)status;
    }

    (int Status, Dictionary<string, object> Vars) CallProc(Module m, List<Arg> args)
    {
        var sc = new Scope { InProc = true };
        var given = new Dictionary<string, Arg>(StringComparer.OrdinalIgnoreCase);
        int pos = 0;
        foreach (var a in args)
        {
            if (!string.IsNullOrEmpty(a.Name))
            {
                if (!m.Params.Any(p => p.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase)))
                    throw new SqlError($"{a.Name} is not a parameter for procedure {m.Name}.", 8145);
                given[a.Name] = a;
            }
            else
            {
                if (pos >= m.Params.Count) throw new SqlError($"Procedure or function {m.Name} has too many arguments specified.", 8144);
                given[m.Params[pos++].Name] = a;
            }
        }
        foreach (var p in m.Params)
        {
            object v;
            if (given.TryGetValue(p.Name, out var a) && !a.Default) v = a.Value;
            else if (p.DefA >= 0) v = Eval(m.Code.T, p.DefA, p.DefB, sc);
            else throw new SqlError($"Procedure or function '{m.Name}' expects parameter '{p.Name}', which was not supplied.", 201);
            sc.Vars[p.Name] = Coerce(v, p.Type);
            sc.Types[p.Name] = p.Type;
        }
        bool saved = noCount;
        if (++depth > 32) { depth--; throw new SqlError("Maximum stored procedure, function, trigger, or view nesting level exceeded (limit 32).", 217); }
        try
        {
            foreach (var st in m.Body) { Exec(m.Code, st, sc); if (sc.Returned) break; }
        }
        finally { noCount = saved; depth--; }
        return (sc.ReturnValue == null ? 0 : (int)Conv.ToLong(sc.ReturnValue), sc.Vars);
    }

    object CallFunction(List<string> names, object[] args)
    {
        var m = FindModule(names, "FN") ?? throw new SqlError($"Cannot find the function '{string.Join(".", names)}'.", 4121);
        if (args.Length != m.Params.Count) throw new SqlError($"An insufficient number of arguments were supplied for the procedure or function {m.Name}.", 313);
        var sc = new Scope { InProc = true, Function = true };
        for (int i = 0; i < args.Length; i++)
        {
            sc.Vars[m.Params[i].Name] = Coerce(args[i] is DBNull ? null : args[i], m.Params[i].Type);
            sc.Types[m.Params[i].Name] = m.Params[i].Type;
        }
        long savedRows = rowCount;
        if (++depth > 32) { depth--; throw new SqlError("Maximum nesting level exceeded (limit 32).", 217); }
        try
        {
            foreach (var st in m.Body) { Exec(m.Code, st, sc); if (sc.Returned) break; }
        }
        finally { depth--; rowCount = savedRows; }
        return Coerce(sc.ReturnValue, m.Returns);
    }

    // ---------- modules ----------

    void CreateModule(Code c, Stmt s)
    {
        var t = c.T;
        var text = c.Text.Substring(t[s.A].Pos);
        var m = ParseModule(text);
        SchemaDb(m.Schema);
        bool exists = FindModule(new List<string> { m.Schema, m.Name }, null) != null;
        bool alter = t[s.A].Is("ALTER"), orAlter = t[s.A + 1].Is("OR");
        if (exists && !alter && !orAlter) throw new SqlError($"There is already an object named '{m.Name}' in the database.", 2714);
        if (!exists && alter) throw new SqlError($"Cannot alter '{m.Name}' because it does not exist.", 208);
        Raw("INSERT OR REPLACE INTO main.__tsql_modules (schema, name, type, definition) VALUES (@s, @n, @t, @d)",
            ("@s", m.Schema), ("@n", m.Name), ("@t", m.Type), ("@d", text));
    }

    static Module ParseModule(string text) => Modules.GetOrAdd(text, _ =>
    {
        var t = Lexer.Lex(text);
        int i = 1;
        if (t[i].Is("OR")) i += 2;
        var kind = t[i++].U;
        if (kind is "TRIGGER" or "VIEW") throw Unsupported("CREATE " + kind);
        int ce = ChainEnd(t, i);
        var names = ChainNames(t, i, ce);
        var m = new Module { Code = new Code(text, t), Type = kind == "FUNCTION" ? "FN" : "P", Name = names[^1], Schema = names.Count > 1 && names[^2] != "" ? names[^2] : "dbo" };
        i = ce + 1;
        bool paren = t[i].IsSym("(");
        if (paren) i++;
        while (t[i].Kind == K.Var)
        {
            var p = new Param { Name = t[i++].S };
            if (t[i].Is("AS")) i++;
            int te = TypeEnd(t, i);
            p.Type = TypeSql(t, i, te).Sql;
            i = te;
            if (t[i].Is("VARYING")) i++;
            if (t[i].IsSym("="))
            {
                p.DefA = ++i;
                while (!(t[i].IsSym(",") || t[i].IsSym(")") || t[i].Is("OUTPUT") || t[i].Is("OUT") || t[i].Is("READONLY") || t[i].Is("AS") || t[i].Is("WITH") || t[i].Is("RETURNS"))) i++;
                p.DefB = i;
            }
            if (t[i].Is("OUTPUT") || t[i].Is("OUT")) { p.Output = true; i++; }
            if (t[i].Is("READONLY")) i++;
            m.Params.Add(p);
            if (t[i].IsSym(",")) i++;
        }
        if (paren) { if (!t[i].IsSym(")")) throw new SqlError($"Incorrect syntax near '{t[i].S}'.", 102); i++; }
        if (t[i].Is("RETURNS"))
        {
            i++;
            if (t[i].Is("TABLE")) throw Unsupported("table-valued functions");
            int te = TypeEnd(t, i);
            m.Returns = TypeSql(t, i, te).Sql;
            i = te;
        }
        if (t[i].Is("WITH"))
            for (i++; !t[i].Is("AS"); i++)
                if (t[i].Is("EXECUTE") || t[i].Is("EXEC")) i += 2;
        if (!t[i].Is("AS")) throw new SqlError($"Incorrect syntax near '{t[i].S}'.", 102);
        m.Body = new Parser(t, i + 1).ParseBatch();
        return m;
    });

    Module FindModule(List<string> names, string type)
    {
        var schema = names.Count > 1 && names[^2] != "" ? names[^2] : "dbo";
        using var c = db.CreateCommand();
        c.CommandText = "SELECT type, definition FROM main.__tsql_modules WHERE schema = @s AND name = @n";
        c.Parameters.AddWithValue("@s", schema);
        c.Parameters.AddWithValue("@n", names[^1]);
        using var r = c.ExecuteReader();
        if (!r.Read() || (type != null && r.GetString(0) != type)) return null;
        return ParseModule(r.GetString(1));
    }

    // ---------- schemas and DDL ----------

    void SyncSchemas()
    {
        foreach (var row in Rows("SELECT name FROM main.__tsql_schemas"))
        {
            var name = (string)row[0];
            if (attached.ContainsKey(name)) continue;
            var file = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + "." + name + ".db");
            Raw($"ATTACH DATABASE @f AS \"{name}\"", ("@f", file));
            Raw($"PRAGMA \"{name}\".journal_mode = WAL; PRAGMA \"{name}\".synchronous = NORMAL");
            attached[name] = name;
        }
    }

    /// <summary>The SQLite database that holds a T-SQL schema.</summary>
    string SchemaDb(string schema)
    {
        if (schema == "" || schema.Equals("dbo", StringComparison.OrdinalIgnoreCase)) return "main";
        if (attached.TryGetValue(schema, out var name)) return Q(name);
        throw new SqlError($"The specified schema name \"{schema}\" either does not exist or you do not have permission to use it.", 2760);
    }

    /// <summary>A table name (schema.table, [db].[schema].[table] or #temp) as SQLite's db."table".</summary>
    (string Db, string Name) Obj(List<string> n)
    {
        // A name with three or four parts keeps only its last two, so any database or server
        // prefix is ignored.
        if (n.Count == 1) return n[0].StartsWith('#') ? ("temp", n[0]) : ("main", n[0]);
        return (SchemaDb(n[^2]), n[^1]);
    }

    string Table(List<Tok> t, int i)
    {
        var (d, n) = Obj(ChainNames(t, i, ChainEnd(t, i)));
        return d + "." + Q(n);
    }

    void Create(List<Tok> t, Stmt s)
    {
        int i = s.A + 1;
        if (t[i].Is("TABLE")) { CreateTable(t, i + 1, s.B); return; }
        if (t[i].Is("SCHEMA"))
        {
            var name = t[i + 1].S;
            if (name.Equals("dbo", StringComparison.OrdinalIgnoreCase) || attached.ContainsKey(name))
                throw new SqlError($"There is already an object named '{name}' in the database.", 2714);
            // SQLite cannot attach a database inside a transaction, so CREATE SCHEMA is refused
            // there, although SQL Server allows it.
            if (tranCount > 0) throw new SqlError("CREATE SCHEMA cannot run inside a transaction in the stand-in.");
            Raw("INSERT INTO main.__tsql_schemas (name) VALUES (@n)", ("@n", name));
            SyncSchemas();
            return;
        }
        bool unique = t[i].Is("UNIQUE");
        if (unique) i++;
        if (t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED")) i++;
        if (!t[i].Is("INDEX")) throw Unsupported("CREATE " + t[s.A + 1].S);
        var ix = t[i + 1].S;
        i += 3;
        int ce = ChainEnd(t, i);
        var (d, table) = Obj(ChainNames(t, i, ce));
        // Only the first token of each key column is used, so ASC and DESC are dropped. INCLUDE, a
        // WHERE filter and WITH options after the list are ignored, so a filtered UNIQUE index
        // becomes unique over every row.
        var cols = Split(t, ce + 2, Close(t, ce + 1)).Select(r => Q(t[r.A].S));
        Raw($"CREATE {(unique ? "UNIQUE " : "")}INDEX {d}.{Q(table + "_" + ix)} ON {Q(table)} ({string.Join(", ", cols)})");
    }

    void CreateTable(List<Tok> t, int i, int end)
    {
        int ce = ChainEnd(t, i);
        var (d, table) = Obj(ChainNames(t, i, ce));
        if (!t[ce + 1].IsSym("(")) throw Unsupported("CREATE TABLE without a column list");
        int close = Close(t, ce + 1);
        var cols = new List<(string Name, string Sql, bool Identity, bool Pk)>();
        var cons = new List<string>();
        List<string> pk = null;
        foreach (var (a, b) in Split(t, ce + 2, close))
        {
            int j = a;
            if (t[j].Is("CONSTRAINT")) j += 2;
            if (t[j].Is("PRIMARY") || t[j].Is("UNIQUE"))
            {
                bool isPk = t[j].Is("PRIMARY");
                j += isPk ? 2 : 1;
                while (!t[j].IsSym("(")) j++;
                var list = Split(t, j + 1, Close(t, j)).Select(r => t[r.A].S).ToList();
                if (isPk) pk = list; else cons.Add($"UNIQUE ({string.Join(", ", list.Select(Q))})");
                continue;
            }
            // Table-level FOREIGN KEY, CHECK and inline INDEX definitions are dropped, so none of
            // them is enforced or created.
            if (t[j].Is("FOREIGN") || t[j].Is("CHECK") || t[j].Is("INDEX")) continue;
            cols.Add(ColumnDef(t, a, b));
        }
        var defs = new List<string>();
        var triggers = new List<string>();
        foreach (var c in cols)
        {
            // IDENTITY(seed, increment) is not kept, so keys start at 1 and step by 1. The key is
            // stored as integer whatever its declared type, so a bigint identity key shows as int
            // in the catalog views.
            if (c.Identity && (c.Pk || (pk != null && pk.Count == 1 && pk[0].Equals(c.Name, StringComparison.OrdinalIgnoreCase))))
            {
                defs.Add($"{Q(c.Name)} integer PRIMARY KEY AUTOINCREMENT");
                pk = null;
                continue;
            }
            // A PRIMARY KEY column not declared NOT NULL accepts NULL in SQLite, whereas SQL
            // Server makes every key column NOT NULL.
            defs.Add(c.Sql + (c.Pk ? " PRIMARY KEY" : ""));
            // Other identity columns get the table's current maximum plus one after the insert, so
            // values freed by deleting the top rows are given out again. An explicitly supplied
            // value is kept, with no IDENTITY_INSERT check.
            if (c.Identity)
                triggers.Add($"CREATE TRIGGER {d}.{Q("__tsql_identity_" + table + "_" + c.Name)} AFTER INSERT ON {Q(table)} WHEN NEW.{Q(c.Name)} IS NULL " +
                             $"BEGIN UPDATE {Q(table)} SET {Q(c.Name)} = (SELECT ifnull(max({Q(c.Name)}), 0) + 1 FROM {Q(table)}) WHERE rowid = NEW.rowid; END");
        }
        if (pk != null) defs.Add($"PRIMARY KEY ({string.Join(", ", pk.Select(Q))})");
        defs.AddRange(cons);
        Raw($"CREATE {(d == "temp" ? "TEMP " : "")}TABLE {(d == "temp" ? "" : d + ".")}{Q(table)} ({string.Join(", ", defs)})");
        foreach (var tr in triggers) Raw(tr);
    }

    /// <summary>One column definition; identity columns leave out NOT NULL so that the trigger can fill them.</summary>
    (string Name, string Sql, bool Identity, bool Pk) ColumnDef(List<Tok> t, int a, int b)
    {
        var name = t[a].S;
        int i = a + 1;
        if (t[i].Is("AS")) throw Unsupported("computed columns");
        int te = TypeEnd(t, i);
        var (type, text) = TypeSql(t, i, te);
        i = te;
        bool notNull = false, identity = false, pk = false, unique = false;
        string dflt = null;
        while (i < b)
        {
            var w = t[i].U;
            if (w == "NOT" && t[i + 1].Is("NULL")) { notNull = true; i += 2; }
            else if (w == "IDENTITY") { identity = true; i++; if (i < b && t[i].IsSym("(")) i = Close(t, i) + 1; }
            else if (w == "PRIMARY") { pk = true; i += 2; }
            else if (w == "UNIQUE") { unique = true; i++; }
            else if (w is "CONSTRAINT" or "COLLATE") i += 2;
            else if (w is "NULL" or "CLUSTERED" or "NONCLUSTERED" or "ROWGUIDCOL" or "SPARSE" or "ASC" or "DESC") i++;
            else if (w == "DEFAULT")
            {
                int e = ++i;
                if (t[e].IsSym("(")) e = Close(t, e) + 1;
                else
                {
                    if (t[e].IsSym("-")) e++;
                    if (++e < b && t[e].IsSym("(")) e = Close(t, e) + 1;
                }
                dflt = DefaultSql(t, i, e);
                i = e;
            }
            else if (w == "CHECK") i = Close(t, i + 1) + 1;
            else if (w is "FOREIGN" or "KEY") i++;
            else if (w == "REFERENCES")
            {
                // REFERENCES and CHECK clauses on a column are read past, so foreign keys and
                // checks are not enforced.
                i = ChainEnd(t, i + 1) + 1;
                if (i < b && t[i].IsSym("(")) i = Close(t, i) + 1;
                while (i < b && t[i].Is("ON")) i += t[i + 2].Is("CASCADE") ? 3 : 4;
            }
            else throw new SqlError($"Incorrect syntax near '{t[i].S}'.", 102);
        }
        // Text types get COLLATE NOCASE, which folds only ASCII letters, so comparisons of other
        // letters are case-sensitive here. A declared COLLATE is skipped.
        var sql = $"{Q(name)} {type}{(text ? " COLLATE NOCASE" : "")}{(notNull && !identity ? " NOT NULL" : "")}{(dflt != null ? " DEFAULT " + dflt : "")}{(unique ? " UNIQUE" : "")}";
        return (name, sql, identity, pk);
    }

    string DefaultSql(List<Tok> t, int a, int b)
    {
        while (b - a >= 3 && t[a].IsSym("(") && Close(t, a) == b - 1) { a++; b--; }
        var sql = Sql(t, a, b, new Scope(), new Tr());
        bool literal = b - a == 1 && (t[a].Kind is K.Num or K.Str || t[a].Is("NULL")) || b - a == 2 && t[a].IsSym("-") && t[a + 1].Kind == K.Num;
        return literal ? sql.Trim() : "(" + sql + ")";
    }

    void AlterTable(List<Tok> t, Stmt s)
    {
        if (!t[s.A + 1].Is("TABLE")) throw Unsupported("ALTER " + t[s.A + 1].S);
        int i = s.A + 2, ce = ChainEnd(t, i);
        var (d, table) = Obj(ChainNames(t, i, ce));
        i = ce + 1;
        if (t[i].Is("WITH")) i += 2;
        // DROP CONSTRAINT is accepted and does nothing, so the constraint or default stays in
        // force; ADD CONSTRAINT is refused.
        if (t[i].Is("ADD"))
        {
            i++;
            if (t[i].Is("CONSTRAINT") || t[i].Is("PRIMARY") || t[i].Is("FOREIGN") || t[i].Is("UNIQUE") || t[i].Is("CHECK"))
                throw Unsupported("ALTER TABLE ... ADD CONSTRAINT (put constraints into CREATE TABLE)");
            foreach (var (a, b) in Split(t, i, s.B))
            {
                var c = ColumnDef(t, a, b);
                if (c.Identity || c.Pk) throw Unsupported("ALTER TABLE ... ADD with IDENTITY or PRIMARY KEY");
                Raw($"ALTER TABLE {d}.{Q(table)} ADD COLUMN {c.Sql}");
            }
        }
        else if (t[i].Is("ALTER") && t[i + 1].Is("COLUMN"))
        {
            int te = TypeEnd(t, i + 3);
            // Anything after the new type, such as NULL or NOT NULL, is ignored, and the column
            // keeps its old nullability. SQL Server would also convert the stored values.
            AlterColumn(d, table, t[i + 2].S, TypeSql(t, i + 3, te));
        }
        else if (t[i].Is("DROP") && t[i + 1].Is("COLUMN"))
        {
            foreach (var (a, _) in Split(t, i + 2, s.B)) Raw($"ALTER TABLE {d}.{Q(table)} DROP COLUMN {Q(t[a].S)}");
        }
        else if (t[i].Is("DROP") && t[i + 1].Is("CONSTRAINT")) { }
        else throw Unsupported("this ALTER TABLE form");
    }

    /// <summary>ALTER COLUMN: SQLite keeps values as they are, so only the declared type in the table's
    /// CREATE text changes (writable_schema), which INFORMATION_SCHEMA and result columns then show.</summary>
    void AlterColumn(string d, string table, string col, (string Sql, bool Text) type)
    {
        var sql = Scalar($"SELECT sql FROM {d}.sqlite_master WHERE type = 'table' AND name = @n COLLATE NOCASE", ("@n", table)) as string
                  ?? throw new SqlError($"Cannot find the object \"{table}\" because it does not exist or you do not have permissions.", 4902);
        var tk = Lexer.Lex(sql);
        int open = tk.FindIndex(k => k.IsSym("("));
        string updated = null;
        foreach (var (a, b) in Split(tk, open + 1, Close(tk, open)))
        {
            if (!tk[a].IsName || !tk[a].S.Equals(col, StringComparison.OrdinalIgnoreCase)) continue;
            if (tk.Skip(a).Take(b - a).Any(k => k.Is("AUTOINCREMENT"))) throw Unsupported("ALTER COLUMN on an IDENTITY key");
            int te = TypeEnd(tk, a + 1);
            bool hasCollate = tk.Skip(te).Take(b - te).Any(k => k.Is("COLLATE"));
            updated = sql.Substring(0, tk[a + 1].Pos) + type.Sql + (type.Text && !hasCollate ? " COLLATE NOCASE" : "") + sql.Substring(tk[te - 1].End);
        }
        if (updated == null) throw new SqlError($"Invalid column name '{col}'.", 207);
        var version = (long)Scalar($"PRAGMA {d}.schema_version");
        Raw("PRAGMA writable_schema = ON");
        try
        {
            Raw($"UPDATE {d}.sqlite_master SET sql = @s WHERE type = 'table' AND name = @n COLLATE NOCASE", ("@s", updated), ("@n", table));
            Raw($"PRAGMA {d}.schema_version = {version + 1}");
        }
        finally { Raw("PRAGMA writable_schema = OFF"); }
    }

    void Drop(List<Tok> t, Stmt s)
    {
        int i = s.A + 1;
        var kind = t[i++].U;
        bool ifExists = t[i].Is("IF");
        if (ifExists) i += 2;
        foreach (var (a, b) in Split(t, i, s.B))
        {
            var names = ChainNames(t, a, ChainEnd(t, a));
            if (kind == "TABLE")
            {
                var (d, n) = Obj(names);
                if (!ifExists && Scalar($"SELECT 1 FROM {d}.sqlite_master WHERE type = 'table' AND name = @n COLLATE NOCASE", ("@n", n)) == null)
                    throw new SqlError($"Cannot drop the table '{string.Join(".", names)}', because it does not exist or you do not have permission.", 3701);
                Raw($"DROP TABLE IF EXISTS {d}.{Q(n)}");
            }
            else if (kind is "PROC" or "PROCEDURE" or "FUNCTION")
            {
                var m = FindModule(names, kind == "FUNCTION" ? "FN" : "P");
                if (m == null) { if (ifExists) continue; throw new SqlError($"Cannot drop the {kind.ToLowerInvariant()} '{string.Join(".", names)}', because it does not exist or you do not have permission.", 3701); }
                Raw("DELETE FROM main.__tsql_modules WHERE schema = @s AND name = @n", ("@s", m.Schema), ("@n", m.Name));
            }
            else if (kind == "INDEX" && b - a >= 3 && t[a + 1].Is("ON"))
            {
                // Only the "index ON table" form of DROP INDEX is handled; the "table.index" form
                // is refused as unsupported.
                var (d, n) = Obj(ChainNames(t, a + 2, ChainEnd(t, a + 2)));
                Raw($"DROP INDEX IF EXISTS {d}.{Q(n + "_" + t[a].S)}");
            }
            else throw Unsupported("DROP " + kind);
        }
    }

    // ---------- INFORMATION_SCHEMA and sys views ----------

    /// <summary>Rebuilds the temp tables that stand for INFORMATION_SCHEMA.* and sys.* from SQLite's own catalog.</summary>
    void RefreshCatalog()
    {
        const string txt = "nvarchar COLLATE NOCASE";
        var defs = new Dictionary<string, string>
        {
            ["INFORMATION_SCHEMA_TABLES"] = $"TABLE_CATALOG {txt}, TABLE_SCHEMA {txt}, TABLE_NAME {txt}, TABLE_TYPE {txt}",
            ["INFORMATION_SCHEMA_COLUMNS"] = $"TABLE_CATALOG {txt}, TABLE_SCHEMA {txt}, TABLE_NAME {txt}, COLUMN_NAME {txt}, ORDINAL_POSITION int, COLUMN_DEFAULT {txt}, IS_NULLABLE {txt}, DATA_TYPE {txt}, CHARACTER_MAXIMUM_LENGTH int, NUMERIC_PRECISION tinyint, NUMERIC_SCALE int",
            ["INFORMATION_SCHEMA_ROUTINES"] = $"ROUTINE_CATALOG {txt}, ROUTINE_SCHEMA {txt}, ROUTINE_NAME {txt}, ROUTINE_TYPE {txt}",
            ["INFORMATION_SCHEMA_SCHEMATA"] = $"CATALOG_NAME {txt}, SCHEMA_NAME {txt}",
            ["sys_schemas"] = $"name {txt}, schema_id int",
            ["sys_objects"] = $"name {txt}, object_id int, schema_id int, type {txt}, type_desc {txt}",
            ["sys_tables"] = $"name {txt}, object_id int, schema_id int, type {txt}",
            ["sys_procedures"] = $"name {txt}, object_id int, schema_id int, type {txt}",
            ["sys_columns"] = $"object_id int, name {txt}, column_id int, max_length smallint, is_nullable bit",
        };
        foreach (var (name, cols) in defs) Raw($"DROP TABLE IF EXISTS temp.{name}; CREATE TEMP TABLE {name} ({cols})");
        void Add(string table, params object[] values) =>
            Raw($"INSERT INTO temp.{table} VALUES ({string.Join(", ", values.Select((_, i) => "@p" + i))})", values.Select((v, i) => ("@p" + i, v)).ToArray());
        var schemas = new List<(string Name, string Db, int Id)> { ("dbo", "main", 1) };
        schemas.AddRange(attached.Keys.Select((n, i) => (n, Q(n), i + 5)));
        foreach (var (schema, d, sid) in schemas)
        {
            Add("sys_schemas", schema, sid);
            Add("INFORMATION_SCHEMA_SCHEMATA", Catalog, schema);
            foreach (var row in Rows($"SELECT name FROM {d}.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name NOT LIKE '\\_\\_tsql%' ESCAPE '\\'"))
            {
                var table = (string)row[0];
                var id = ObjectId(schema, table);
                Add("INFORMATION_SCHEMA_TABLES", Catalog, schema, table, "BASE TABLE");
                // sys_objects gets rows only for tables, procedures and scalar functions, none for
                // constraints, defaults or indexes as in SQL Server.
                Add("sys_objects", table, id, sid, "U", "USER_TABLE");
                Add("sys_tables", table, id, sid, "U");
                foreach (var c in Rows($"PRAGMA {d}.table_info({Q(table)})"))
                {
                    var m = Regex.Match(((string)c[2]).ToLowerInvariant(), @"^(\w+)\s*(?:\(\s*(-?\d+)\s*(?:,\s*(\d+))?\s*\))?");
                    var type = m.Groups[1].Value == "integer" ? "int" : m.Groups[1].Value;
                    object len = null, prec = null, scale = null;
                    if (type.Contains("char") || type.Contains("binary")) len = m.Groups[2].Success ? long.Parse(m.Groups[2].Value) : 1L;
                    else if (type is "decimal" or "numeric") { prec = m.Groups[2].Success ? long.Parse(m.Groups[2].Value) : 18L; scale = m.Groups[3].Success ? long.Parse(m.Groups[3].Value) : 0L; }
                    else if (type is "int" or "bigint" or "smallint" or "tinyint") { prec = type switch { "int" => 10L, "bigint" => 19L, "smallint" => 5L, _ => 3L }; scale = 0L; }
                    else if (type is "money") { prec = 19L; scale = 4L; }
                    // decimal and numeric always report max_length 9, and date falls to 4. SQL
                    // Server gives 5 to 17 by precision, and 3 for date.
                    long maxLength = len is long l ? (l < 0 ? -1 : type.StartsWith("n") ? l * 2 : l) : type switch { "bigint" or "datetime" or "float" or "money" => 8, "uniqueidentifier" => 16, "bit" or "tinyint" => 1, "smallint" => 2, "decimal" or "numeric" => 9, _ => 4 };
                    bool nullable = (long)c[3] == 0 && (long)c[5] == 0;
                    // COLUMN_DEFAULT holds SQLite's stored default text, such as 0, not SQL
                    // Server's parenthesised form such as ((0)).
                    Add("INFORMATION_SCHEMA_COLUMNS", Catalog, schema, table, c[1], (long)c[0] + 1, c[4], nullable ? "YES" : "NO", type, len, prec, scale);
                    Add("sys_columns", id, c[1], (long)c[0] + 1, maxLength, nullable ? 1 : 0);
                }
            }
        }
        foreach (var row in Rows("SELECT schema, name, type FROM main.__tsql_modules"))
        {
            var (schema, name, type) = ((string)row[0], (string)row[1], (string)row[2]);
            var sid = schemas.FirstOrDefault(s => s.Name.Equals(schema, StringComparison.OrdinalIgnoreCase)).Id;
            var id = ObjectId(schema, name);
            Add("sys_objects", name, id, sid, type, type == "P" ? "SQL_STORED_PROCEDURE" : "SQL_SCALAR_FUNCTION");
            if (type == "P") Add("sys_procedures", name, id, sid, type);
            Add("INFORMATION_SCHEMA_ROUTINES", Catalog, schema, name, type == "P" ? "PROCEDURE" : "FUNCTION");
        }
    }

    static int ObjectId(string schema, string name)
    {
        uint h = 2166136261;
        foreach (var ch in (schema + "." + name).ToLowerInvariant()) h = (h ^ ch) * 16777619;
        // The id comes from a hash of the lower-cased schema.name, so a table dropped and created
        // again keeps its id. SQL Server gives a new id at each creation.
        return (int)(h & 0x3FFFFFFF) + 1000;
    }

    object ObjectIdOf(string text)
    {
        var t = Lexer.Lex(text);
        var names = ChainNames(t, 0, ChainEnd(t, 0));
        if (names.Count > 2) names = names.Skip(names.Count - 2).ToList();
        var schema = names.Count > 1 && names[0] != "" ? names[0] : "dbo";
        if (!schema.Equals("dbo", StringComparison.OrdinalIgnoreCase) && !attached.ContainsKey(schema)) return null;
        var (d, n) = Obj(names);
        bool table = Scalar($"SELECT 1 FROM {d}.sqlite_master WHERE type = 'table' AND name = @n COLLATE NOCASE", ("@n", n)) != null;
        return table || FindModule(names, null) != null ? ObjectId(schema, names[^1]) : null;
    }

    // ---------- SQLite helpers ----------

    void Raw(string sql, params (string, object)[] ps)
    {
        using var c = db.CreateCommand();
        c.CommandText = sql;
        foreach (var (n, v) in ps) c.Parameters.AddWithValue(n, v ?? DBNull.Value);
        c.ExecuteNonQuery();
    }

    object Scalar(string sql, params (string, object)[] ps)
    {
        using var c = db.CreateCommand();
        c.CommandText = sql;
        foreach (var (n, v) in ps) c.Parameters.AddWithValue(n, v ?? DBNull.Value);
        var r = c.ExecuteScalar();
        return r is DBNull ? null : r;
    }

    List<object[]> Rows(string sql)
    {
        using var c = db.CreateCommand();
        c.CommandText = sql;
        using var r = c.ExecuteReader();
        var rows = new List<object[]>();
        while (r.Read()) { var row = new object[r.FieldCount]; r.GetValues(row); rows.Add(row); }
        return rows;
    }

    /// <summary>Turns an exception into the error the client sees, with SQL Server's wording for the common cases.</summary>
    public static SqlError Map(Exception e)
    {
        if (e is SqlError se) return se;
        if (e is ArgumentOutOfRangeException) return new SqlError("Incorrect syntax near the end of the batch.", 102);
        if (e is not SqliteException) return new SqlError($"The stand-in failed: {e.Message}");
        var m = Regex.Match(e.Message, @"^SQLite Error \d+: '(.*)'\.?$", RegexOptions.Singleline);
        var msg = m.Success ? m.Groups[1].Value : e.Message;
        string After(string prefix) => Regex.Replace(msg.Substring(prefix.Length), "^main\\.", "");
        if (msg.StartsWith("no such table: ")) return new SqlError($"Invalid object name '{After("no such table: ")}'.", 208);
        if (msg.StartsWith("no such column: ")) return new SqlError($"Invalid column name '{After("no such column: ")}'.", 207);
        if (msg.Contains(" has no column named ")) return new SqlError($"Invalid column name '{msg.Substring(msg.IndexOf(" has no column named ") + 21)}'.", 207);
        // Every UNIQUE failure is reported as a PRIMARY KEY violation 2627, including UNIQUE
        // constraints and unique indexes, which SQL Server words differently.
        if (msg.StartsWith("UNIQUE constraint failed: "))
            return new SqlError($"Violation of PRIMARY KEY constraint. Cannot insert duplicate key in object '{msg.Substring(26).Split('.')[0]}'.", 2627);
        if (msg.StartsWith("NOT NULL constraint failed: "))
        {
            var p = msg.Substring(28).Split('.');
            return new SqlError($"Cannot insert the value NULL into column '{p.Last()}', table '{p[0]}'; column does not allow nulls.", 515);
        }
        if (msg.StartsWith("table ") && msg.EndsWith(" already exists")) return new SqlError($"There is already an object named '{msg[6..^15].Trim('"')}' in the database.", 2714);
        if (msg.StartsWith("duplicate column name: ")) return new SqlError($"Column names in each table must be unique. Column name '{msg.Substring(23)}' is specified more than once.", 2705);
        return new SqlError(msg, msg.Contains("syntax error") ? 102 : 50000);
    }

    static SqlError Unsupported(string what) => new SqlError($"The SQL Server stand-in does not support {what}.", 40000);

    static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
}
