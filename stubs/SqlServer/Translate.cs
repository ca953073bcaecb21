// Stands in for the till's SQL Server database: maps T-SQL statements and expressions onto SQLite SQL,
// runs them and sends their results (with T-SQL column types) back to the client.
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>What a translation needs at run time: the variables it binds and whether it reads the catalog views.</summary>
class Tr
{
    public readonly HashSet<string> Vars = new(StringComparer.OrdinalIgnoreCase);
    public bool Catalog;
}

partial class Engine
{
    static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase)
    {
        "NOLOCK", "NOWAIT", "READPAST", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READUNCOMMITTED", "READCOMMITTED",
        "TABLOCK", "TABLOCKX", "XLOCK", "PAGLOCK", "SERIALIZABLE", "REPEATABLEREAD"
    };

    static readonly HashSet<string> TableWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "INTO", "TABLE", "UPDATE", "JOIN", "FROM", "MERGE", "USING", "REFERENCES", "ON", "EXEC", "EXECUTE"
    };

    static string Now(bool local) => $" strftime('%Y-%m-%d %H:%M:%f', 'now'{(local ? ", 'localtime'" : "")}) ";

    // ---------- statements ----------

    void Select(List<Tok> t, Stmt s, Scope sc)
    {
        // SELECT @a = x, @b = y ... assigns the last row's values instead of returning rows.
        var targets = new List<string>();
        var toks = new List<Tok>();
        int depth = 0, cases = 0;
        bool list = true;
        for (int i = s.A; i < s.B; i++)
        {
            var k = t[i];
            if (k.IsSym("(")) depth++;
            else if (k.IsSym(")")) depth--;
            else if (depth == 0 && k.Is("CASE")) cases++;
            else if (depth == 0 && k.Is("END") && cases > 0) cases--;
            else if (depth == 0 && (k.Is("FROM") || k.Is("WHERE"))) list = false;
            if (list && depth == 0 && cases == 0 && k.Kind == K.Var && !k.S.StartsWith("@@") && i + 1 < s.B && t[i + 1].IsSym("=") && s.Head == "SELECT")
            {
                if (!sc.Vars.ContainsKey(k.S)) throw new SqlError($"Must declare the scalar variable \"{k.S}\".", 137);
                targets.Add(k.S);
                i++;
                continue;
            }
            toks.Add(k);
        }
        var x = new Tr();
        if (targets.Count == 0) { Run(Sql(t, s.A, s.B, sc, x), x, sc, 0xC1); return; }
        var sql = Sql(toks, 0, toks.Count, sc, x);
        if (x.Catalog) RefreshCatalog();
        using var c = Cmd(sql, x, sc);
        using var r = c.ExecuteReader();
        var rows = ReadRows(r, out _);
        if (rows.Count > 0)
            for (int i = 0; i < targets.Count; i++)
                sc.Vars[targets[i]] = Coerce(rows[^1][i] is DBNull ? null : rows[^1][i], sc.Types.GetValueOrDefault(targets[i]));
        rowCount = rows.Count;
    }

    void Insert(List<Tok> t, Stmt s, Scope sc)
    {
        int i = s.A + 1;
        if (t[i].Is("INTO")) i++;
        for (int j = i; j < s.B; j++)
            if (t[j].Is("OUTPUT") || t[j].Is("EXEC") || t[j].Is("EXECUTE")) throw Unsupported("INSERT with " + t[j].U);
        var x = new Tr();
        Run("INSERT INTO " + Sql(t, i, s.B, sc, x), x, sc, 0xC3);
    }

    void Update(List<Tok> t, Stmt s, Scope sc)
    {
        var x = new Tr();
        int ta = s.A + 1;
        if (t[ta].Is("TOP")) throw Unsupported("UPDATE TOP");
        int te = ChainEnd(t, ta), i = te + 1;
        if (t[i].Is("WITH")) i = Close(t, i + 1) + 1;
        if (!t[i].Is("SET")) throw new SqlError($"Incorrect syntax near '{t[i].S}'.", 102);
        int from = FindTop(t, i + 1, s.B, "FROM"), where = FindTop(t, i + 1, s.B, "WHERE");
        var assigns = Assigns(t, i + 1, from >= 0 ? from : where >= 0 ? where : s.B, sc, x);
        var conds = new List<string>();
        if (where >= 0) conds.Add("(" + Sql(t, where + 1, s.B, sc, x) + ")");
        string sql;
        if (from < 0) sql = $"UPDATE {Sql(t, ta, te + 1, sc, x)} SET {assigns}";
        else
        {
            int fromEnd = where >= 0 ? where : s.B;
            var (tables, ons) = FromItems(t, from + 1, fromEnd);
            var target = t[te].S;
            int hit = tables.FindIndex(r => Alias(t, r).Equals(target, StringComparison.OrdinalIgnoreCase));
            if (hit < 0) sql = $"UPDATE {Sql(t, ta, te + 1, sc, x)} SET {assigns} FROM {Sql(t, from + 1, fromEnd, sc, x)}";
            else
            {
                var others = tables.Where((_, n) => n != hit).Select(r => Sql(t, r.A, r.B, sc, x)).ToList();
                conds.InsertRange(0, ons.Select(r => "(" + Sql(t, r.A, r.B, sc, x) + ")"));
                sql = $"UPDATE {Sql(t, tables[hit].A, ChainEnd(t, tables[hit].A) + 1, sc, x)} AS {Q(Alias(t, tables[hit]))} SET {assigns}" +
                      (others.Count > 0 ? " FROM " + string.Join(", ", others) : "");
            }
        }
        if (conds.Count > 0) sql += " WHERE " + string.Join(" AND ", conds);
        Run(sql, x, sc, 0xC5);
    }

    void Delete(List<Tok> t, Stmt s, Scope sc)
    {
        var x = new Tr();
        int i = s.A + 1;
        if (t[i].Is("TOP")) throw Unsupported("DELETE TOP");
        if (t[i].Is("FROM")) i++;
        int te = ChainEnd(t, i);
        int from = FindTop(t, te + 1, s.B, "FROM");
        if (from < 0) { Run("DELETE FROM " + Sql(t, i, s.B, sc, x), x, sc, 0xC4); return; }
        int where = FindTop(t, from + 1, s.B, "WHERE"), fromEnd = where >= 0 ? where : s.B;
        var (tables, ons) = FromItems(t, from + 1, fromEnd);
        int hit = tables.FindIndex(r => Alias(t, r).Equals(t[te].S, StringComparison.OrdinalIgnoreCase));
        if (hit < 0) throw Unsupported("DELETE ... FROM whose target is not in the FROM list");
        var table = Sql(t, tables[hit].A, ChainEnd(t, tables[hit].A) + 1, sc, x);
        var alias = Q(Alias(t, tables[hit]));
        var whereSql = where >= 0 ? " WHERE " + Sql(t, where + 1, s.B, sc, x) : "";
        var sql = tables.Count == 1 && ons.Count == 0
            ? $"DELETE FROM {table} AS {alias}{whereSql}"
            : $"DELETE FROM {table} WHERE rowid IN (SELECT {alias}.rowid FROM {Sql(t, from + 1, fromEnd, sc, x)}{whereSql})";
        Run(sql, x, sc, 0xC4);
    }

    /// <summary>MERGE: the source goes into a temp table with a "matched" flag; then one UPDATE/DELETE/INSERT per WHEN clause.</summary>
    void Merge(List<Tok> t, Stmt s, Scope sc)
    {
        var x = new Tr();
        int i = s.A + 1, b = s.B;
        if (t[i].Is("INTO")) i++;
        int te = ChainEnd(t, i);
        var target = Sql(t, i, te + 1, sc, x);
        var talias = t[te].S;
        i = te + 1;
        if (t[i].Is("WITH")) i = Close(t, i + 1) + 1;
        if (t[i].Is("AS")) i++;
        if (!t[i].Is("USING")) talias = t[i++].S;
        if (!t[i].Is("USING")) throw new SqlError($"Incorrect syntax near '{t[i].S}'.", 102);
        i++;
        string source;
        if (t[i].IsSym("(")) { int c = Close(t, i); source = Sql(t, i + 1, c, sc, x); i = c + 1; }
        else { int ce = ChainEnd(t, i); source = "SELECT * FROM " + Sql(t, i, ce + 1, sc, x); i = ce + 1; }
        if (t[i].Is("AS")) i++;
        var salias = t[i++].S;
        string cols = null;
        if (t[i].IsSym("(")) { int c = Close(t, i); cols = string.Join(", ", Split(t, i + 1, c).Select(r => Q(t[r.A].S))); i = c + 1; }
        if (!t[i].Is("ON")) throw new SqlError($"Incorrect syntax near '{t[i].S}'.", 102);
        int whenAt = FindTop(t, i + 1, b, "WHEN");
        var on = Sql(t, i + 1, whenAt, sc, x);
        var sa = Q(salias);
        var ta = Q(talias);
        var steps = new List<string>
        {
            "DROP TABLE IF EXISTS temp.__merge_src",
            cols != null ? $"CREATE TEMP TABLE __merge_src AS WITH __s({cols}) AS ({source}) SELECT *, 0 AS __m FROM __s"
                         : $"CREATE TEMP TABLE __merge_src AS SELECT *, 0 AS __m FROM ({source})",
            $"UPDATE temp.__merge_src AS {sa} SET __m = EXISTS (SELECT 1 FROM {target} AS {ta} WHERE {on})"
        };
        int counted = steps.Count;
        for (i = whenAt; i >= 0 && i < b && t[i].Is("WHEN");)
        {
            i++;
            bool not = t[i].Is("NOT");
            if (not) i++;
            i++; // MATCHED
            bool bySource = false;
            if (t[i].Is("BY")) { bySource = t[i + 1].Is("SOURCE"); i += 2; }
            int then = FindTop(t, i, b, "THEN");
            var extra = t[i].Is("AND") ? " AND (" + Sql(t, i + 1, then, sc, x) + ")" : "";
            int next = FindTop(t, then + 1, b, "WHEN");
            int end = next >= 0 ? next : b;
            int stop = FindTop(t, then + 1, end, "OUTPUT");
            if (stop >= 0) throw Unsupported("MERGE ... OUTPUT");
            var act = t[then + 1];
            string matched = $"SELECT 1 FROM temp.__merge_src AS {sa} WHERE {sa}.__m AND ({on})";
            // When several source rows match one target row, SQLite's UPDATE ... FROM uses one of
            // them without complaint. SQL Server's MERGE raises an error when a target row would
            // be updated or deleted more than once.
            if (!not && act.Is("UPDATE"))
                steps.Add($"UPDATE {target} AS {ta} SET {Assigns(t, then + 3, end, sc, x)} FROM temp.__merge_src AS {sa} WHERE {sa}.__m AND ({on}){extra}");
            else if (!not && act.Is("DELETE"))
                steps.Add($"DELETE FROM {target} AS {ta} WHERE EXISTS ({matched}){extra}");
            else if (not && !bySource && act.Is("INSERT"))
            {
                int j = then + 2;
                string list = "";
                if (t[j].IsSym("(")) { int c = Close(t, j); list = "(" + Sql(t, j + 1, c, sc, x) + ")"; j = c + 1; }
                if (t[j].Is("DEFAULT")) steps.Add($"INSERT INTO {target} DEFAULT VALUES");
                else
                {
                    int c = Close(t, j + 1);
                    steps.Add($"INSERT INTO {target} {list} SELECT {Sql(t, j + 2, c, sc, x)} FROM temp.__merge_src AS {sa} WHERE NOT {sa}.__m{extra}");
                }
            }
            else if (not && bySource && act.Is("DELETE"))
                steps.Add($"DELETE FROM {target} AS {ta} WHERE NOT EXISTS (SELECT 1 FROM temp.__merge_src AS {sa} WHERE {on}){extra}");
            else if (not && bySource && act.Is("UPDATE"))
                steps.Add($"UPDATE {target} AS {ta} SET {Assigns(t, then + 3, end, sc, x)} WHERE NOT EXISTS (SELECT 1 FROM temp.__merge_src AS {sa} WHERE {on}){extra}");
            else throw new SqlError($"Incorrect syntax near '{act.S}'.", 102);
            i = end;
        }
        long total = 0;
        for (int n = 0; n < steps.Count; n++)
        {
            using var c = Cmd(steps[n], x, sc);
            var changed = c.ExecuteNonQuery();
            if (n >= counted) total += changed;
        }
        Raw("DROP TABLE IF EXISTS temp.__merge_src");
        rowCount = total;
        Done(sc, noCount ? 0 : TdsWriter.Count, 0xC5, total);
    }

    /// <summary>SET list of UPDATE or MERGE: "a.Col = expr" becomes "Col = expr"; "Col += expr" becomes "Col = Col + expr".</summary>
    string Assigns(List<Tok> t, int a, int b, Scope sc, Tr x)
    {
        var parts = new List<string>();
        foreach (var (pa, pb) in Split(t, a, b))
        {
            int op = pa;
            while (op < pb && !(t[op].Kind == K.Sym && t[op].S is "=" or "+=" or "-=" or "*=" or "/=")) op++;
            // A SET item whose left side is a variable (SET @v = col or @v = col = expr) throws
            // Unsupported here. SQL Server accepts these forms in UPDATE.
            if (op >= pb || t[op - 1].Kind == K.Var) throw Unsupported("this SET form");
            var col = Q(t[op - 1].S);
            var rhs = Sql(t, op + 1, pb, sc, x);
            parts.Add(t[op].S == "=" ? $"{col} = {rhs}" : $"{col} = {col} {t[op].S[0]} ({rhs})");
        }
        return string.Join(", ", parts);
    }

    /// <summary>Splits a FROM list into table items and ON conditions (inner joins only).</summary>
    static (List<(int A, int B)> Tables, List<(int A, int B)> Ons) FromItems(List<Tok> t, int a, int b)
    {
        var tables = new List<(int, int)>();
        var ons = new List<(int, int)>();
        int depth = 0, cur = a;
        bool inOn = false;
        void Take(int end) { if (end > cur) (inOn ? ons : tables).Add((cur, end)); }
        for (int i = a; i < b; i++)
        {
            var k = t[i];
            if (k.IsSym("(")) depth++;
            else if (k.IsSym(")")) depth--;
            if (depth > 0) continue;
            if (k.IsSym(",") || k.Is("JOIN") || k.Is("INNER") || k.Is("CROSS"))
            {
                Take(i);
                while (i + 1 < b && (t[i + 1].Is("JOIN") || t[i + 1].Is("INNER"))) i++;
                cur = i + 1;
                inOn = false;
            }
            else if (k.Is("LEFT") || k.Is("RIGHT") || k.Is("FULL") || k.Is("OUTER")) throw Unsupported("outer joins in UPDATE/DELETE ... FROM");
            else if (k.Is("ON")) { Take(i); cur = i + 1; inOn = true; }
        }
        Take(b);
        return (tables, ons);
    }

    /// <summary>Alias of a FROM item (or its table name when it has none).</summary>
    static string Alias(List<Tok> t, (int A, int B) r)
    {
        int e = ChainEnd(t, r.A), j = e + 1;
        if (j < r.B && t[j].Is("AS")) j++;
        return j < r.B && t[j].IsName && !t[j].Is("WITH") ? t[j].S : t[e].S;
    }

    // ---------- running ----------

    SqliteCommand Cmd(string sql, Tr x, Scope sc)
    {
        var c = db.CreateCommand();
        c.CommandText = sql;
        foreach (var v in x.Vars) c.Parameters.AddWithValue("@" + P(v), sc.Vars[v] ?? DBNull.Value);
        return c;
    }

    static string P(string var) => "v_" + new string(var.TrimStart('@').Select(ch => char.IsLetterOrDigit(ch) ? char.ToLowerInvariant(ch) : '_').ToArray());

    /// <summary>Runs one translated statement; a result set goes to the client, a row count to @@ROWCOUNT and DONE.</summary>
    void Run(string sql, Tr x, Scope sc, int cmd)
    {
        if (x.Catalog) RefreshCatalog();
        using var c = Cmd(sql, x, sc);
        using var r = c.ExecuteReader();
        if (r.FieldCount == 0)
        {
            rowCount = Math.Max(0, r.RecordsAffected);
            Done(sc, noCount ? 0 : TdsWriter.Count, cmd == 0xC1 ? 0xC5 : cmd, rowCount);
            return;
        }
        if (sc.Function) throw new SqlError("Select statements included within a function cannot return data to a client.", 444);
        var rows = ReadRows(r, out var decl);
        var cols = new List<(string, ColType, int)>();
        for (int i = 0; i < r.FieldCount; i++)
        {
            var name = r.GetName(i);
            var type = TypeOf(decl[i], rows, i);
            // The decimal scale sent to the client is the largest scale found among the values,
            // capped at 10, and is 0 when there are no rows. SQL Server reports the scale declared
            // or derived for the column, whatever the data.
            int scale = type == ColType.Decimal ? Math.Min(10, rows.Select(row => Conv.Scale(row[i])).DefaultIfEmpty(0).Max()) : 0;
            cols.Add((name.Length > 128 ? "" : name, type, scale));
        }
        var result = new TdsWriter();
        result.ColMetadata(cols);
        foreach (var row in rows)
        {
            result.U8(0xD1);
            for (int i = 0; i < cols.Count; i++) result.Value(cols[i].Item2, cols[i].Item3, row[i]);
        }
        result.Buf.WriteTo(W.Buf);
        rowCount = rows.Count;
        Done(sc, TdsWriter.Count, 0xC1, rows.Count);
    }

    void Done(Scope sc, int status, int cmd, long count) => W.Done(sc.InProc ? 0xFF : 0xFD, status | TdsWriter.More, cmd, count);

    static List<object[]> ReadRows(SqliteDataReader r, out string[] decl)
    {
        decl = new string[r.FieldCount];
        for (int i = 0; i < decl.Length; i++) decl[i] = r.GetDataTypeName(i);
        var rows = new List<object[]>();
        while (r.Read()) { var row = new object[r.FieldCount]; r.GetValues(row); rows.Add(row); }
        return rows;
    }

    /// <summary>The declared T-SQL type when the column comes from a table column (SQLite keeps the
    /// lower-case type text the stand-in wrote), otherwise a type read from the values.</summary>
    static ColType TypeOf(string decl, List<object[]> rows, int i)
    {
        if (decl != null && decl.Any(char.IsLower))
            return decl.ToLowerInvariant() switch
            {
                "int" or "integer" => ColType.Int4,
                "bigint" => ColType.Int8,
                "smallint" => ColType.Int2,
                "tinyint" => ColType.Int1,
                "bit" => ColType.Bit,
                "decimal" or "numeric" or "money" or "smallmoney" => ColType.Decimal,
                "float" or "real" => ColType.Float,
                "datetime" or "smalldatetime" => ColType.DateTime,
                "datetime2" or "datetimeoffset" => ColType.DateTime2,
                "date" => ColType.Date,
                "uniqueidentifier" => ColType.Guid,
                "varbinary" or "binary" or "image" or "rowversion" or "timestamp" => ColType.VarBinary,
                _ => ColType.NVarChar
            };
        bool text = false, blob = false, real = false, big = false;
        foreach (var row in rows)
            switch (row[i])
            {
                case string: text = true; break;
                case byte[]: blob = true; break;
                case double: real = true; break;
                case long l when l > int.MaxValue || l < int.MinValue: big = true; break;
            }
        return text ? ColType.NVarChar : blob ? ColType.VarBinary : real ? ColType.Float : big ? ColType.Int8 : ColType.Int4;
    }

    object Eval(List<Tok> t, int a, int b, Scope sc)
    {
        if (b - a == 1 && t[a].Kind == K.Var && !t[a].S.StartsWith("@@"))
            return sc.Vars.TryGetValue(t[a].S, out var v) ? v : throw new SqlError($"Must declare the scalar variable \"{t[a].S}\".", 137);
        var x = new Tr();
        var sql = "SELECT " + Sql(t, a, b, sc, x);
        if (x.Catalog) RefreshCatalog();
        using var c = Cmd(sql, x, sc);
        var r = c.ExecuteScalar();
        return r is DBNull ? null : r;
    }

    bool Cond(List<Tok> t, int a, int b, Scope sc)
    {
        var x = new Tr();
        var sql = $"SELECT CASE WHEN ({Sql(t, a, b, sc, x)}) THEN 1 ELSE 0 END";
        if (x.Catalog) RefreshCatalog();
        using var c = Cmd(sql, x, sc);
        return Convert.ToInt64(c.ExecuteScalar()) == 1;
    }

    // ---------- expressions ----------

    /// <summary>Translates the tokens [a, b) of T-SQL into SQLite SQL.</summary>
    string Sql(List<Tok> t, int a, int b, Scope sc, Tr x)
    {
        var sb = new StringBuilder();
        var limits = new Dictionary<int, string>();
        var concat = ConcatPlus(t, a, b, sc);
        int depth = 0;
        for (int i = a; i < b; i++)
        {
            var k = t[i];
            switch (k.Kind)
            {
                case K.Sym:
                    if (k.S == "(") { depth++; sb.Append('('); }
                    else if (k.S == ")") { if (limits.Remove(depth, out var lim)) sb.Append(" LIMIT ").Append(lim); depth--; sb.Append(')'); }
                    else if (k.S == "+") sb.Append(concat.Contains(i) ? " || " : " + ");
                    else if (k.S == "!<") sb.Append(" >= ");
                    else if (k.S == "!>") sb.Append(" <= ");
                    else if (k.S == ".") sb.Append('.');
                    else sb.Append(' ').Append(k.S).Append(' ');
                    continue;
                case K.Str:
                    if (i > a && t[i - 1].IsSym("=") && (k.S.Equals("true", StringComparison.OrdinalIgnoreCase) || k.S.Equals("false", StringComparison.OrdinalIgnoreCase)))
                        sb.Append(k.S.Equals("true", StringComparison.OrdinalIgnoreCase) ? " 1 " : " 0 ");
                    else sb.Append(" '").Append(k.S.Replace("'", "''")).Append("' ");
                    continue;
                case K.Num:
                    if (k.S.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    {
                        var hex = k.S.Substring(2);
                        sb.Append(" X'").Append(hex.Length % 2 == 1 ? "0" + hex : hex).Append("' ");
                    }
                    else sb.Append(' ').Append(k.S).Append(' ');
                    continue;
                case K.Var:
                    if (k.S.StartsWith("@@")) { sb.Append(' ').Append(SysVar(k.S)).Append(' '); continue; }
                    if (i > a && (t[i - 1].Is("FROM") || t[i - 1].Is("JOIN"))) throw new SqlError($"Must declare the table variable \"{k.S}\".", 1087);
                    if (!sc.Vars.ContainsKey(k.S)) throw new SqlError($"Must declare the scalar variable \"{k.S}\".", 137);
                    x.Vars.Add(k.S);
                    sb.Append(" @").Append(P(k.S)).Append(' ');
                    continue;
            }
            var u = k.U;
            if (u == "SELECT")
            {
                sb.Append(" SELECT");
                int j = i + 1;
                if (j < b && (t[j].Is("DISTINCT") || t[j].Is("ALL"))) sb.Append(' ').Append(t[j++].U);
                if (j < b && t[j].Is("TOP"))
                {
                    j++;
                    string lim;
                    if (t[j].IsSym("(")) { int c = Close(t, j); lim = Sql(t, j + 1, c, sc, x); j = c + 1; }
                    else { lim = Sql(t, j, j + 1, sc, x); j++; }
                    if (j < b && t[j].Is("PERCENT")) throw Unsupported("TOP ... PERCENT");
                    // WITH TIES is skipped, so exactly the TOP count of rows comes back. SQL
                    // Server also returns any further rows that tie with the last one on the ORDER
                    // BY columns.
                    if (j + 1 < b && t[j].Is("WITH") && t[j + 1].Is("TIES")) j += 2;
                    limits[depth] = lim;
                }
                i = j - 1;
                continue;
            }
            if (u == "WITH" && i + 2 < b && t[i + 1].IsSym("(") && Hints.Contains(t[i + 2].S)) { i = Close(t, i + 1); continue; }
            // Every collation becomes NOCASE, and the collation name token is skipped. SQL Server
            // applies the named collation, which may be case- or accent-sensitive.
            if (u == "COLLATE") { sb.Append(" COLLATE NOCASE "); i++; continue; }
            if (u == "OPTION" && i + 1 < b && t[i + 1].IsSym("(")) { i = Close(t, i + 1); continue; }
            if (u == "CURRENT_TIMESTAMP") { sb.Append(Now(true)); continue; }
            if (k.IsName && i + 3 < b && t[i + 1].IsSym("(") && Hints.Contains(t[i + 2].S) && t[i + 3].IsSym(")"))
            {
                sb.Append(' ').Append(k.Kind == K.Quoted ? Q(k.S) : k.S).Append(' ');
                i += 3;
                continue;
            }
            if (k.Kind == K.Word && i + 1 < b && t[i + 1].IsSym("(") && !k.S.StartsWith('#') && !(i > a && t[i - 1].IsSym(".")))
            {
                i = Func(t, i, sc, x, sb);
                continue;
            }
            int e = ChainEnd(t, i);
            if (e >= b) e = i;
            var names = ChainNames(t, i, e);
            if (names.Count >= 2 && e + 1 < b && t[e + 1].IsSym("(") && !(i > 0 && t[i - 1].Kind == K.Word && TableWords.Contains(t[i - 1].S)))
            {
                sb.Append(' ').Append(UserFunction(names));
                i = e;
                continue;
            }
            sb.Append(' ').Append(MapName(t, i, e, names, x)).Append(' ');
            i = e;
        }
        foreach (var lim in limits.Values) sb.Append(" LIMIT ").Append(lim);
        return sb.ToString();
    }

    /// <summary>Maps a dotted name: server and database parts go, dbo becomes main, INFORMATION_SCHEMA.X and
    /// sys.x become the temp tables that RefreshCatalog fills; other names stay as written.</summary>
    string MapName(List<Tok> t, int a, int e, List<string> names, Tr x)
    {
        var quoted = new List<bool>();
        for (int i = a; i <= e; i++) if (t[i].IsName || t[i].IsSym("*")) quoted.Add(t[i].Kind == K.Quoted || t[i].S.StartsWith('#'));
        while (quoted.Count < names.Count) quoted.Insert(0, false);
        bool IsSchema(string n) => n == "" || n.Equals("dbo", StringComparison.OrdinalIgnoreCase) || attached.ContainsKey(n)
                                   || n.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase) || n.Equals("sys", StringComparison.OrdinalIgnoreCase);
        int skip = names.Count >= 4 ? names.Count - 3 : names.Count == 3 && !IsSchema(names[0]) ? 1 : 0;
        names = names.Skip(skip).ToList();
        quoted = quoted.Skip(skip).ToList();
        if (names.Count >= 2 && IsSchema(names[0]))
        {
            if (names[0].Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase) || names[0].Equals("sys", StringComparison.OrdinalIgnoreCase))
            {
                x.Catalog = true;
                var view = (names[0].Equals("sys", StringComparison.OrdinalIgnoreCase) ? "sys_" : "INFORMATION_SCHEMA_") + names[1];
                return "temp." + view + string.Concat(names.Skip(2).Select((n, i) => "." + (quoted[i + 2] ? Q(n) : n)));
            }
            if (names[0] == "" || names[0].Equals("dbo", StringComparison.OrdinalIgnoreCase)) { names[0] = "main"; quoted[0] = false; }
        }
        return string.Join(".", names.Select((n, i) => n == "*" ? "*" : quoted[i] ? Q(n) : n));
    }

    /// <summary>A call of a built-in T-SQL function at t[i] (followed by its parentheses). Returns the index of ")".</summary>
    int Func(List<Tok> t, int i, Scope sc, Tr x, StringBuilder sb)
    {
        int c = Close(t, i + 1);
        string Args() => Sql(t, i + 2, c, sc, x);
        switch (t[i].U)
        {
            case "ISNULL": sb.Append(" ifnull(").Append(Args()).Append(')'); break;
            case "GETDATE": case "SYSDATETIME": sb.Append(Now(true)); break;
            case "GETUTCDATE": case "SYSUTCDATETIME": sb.Append(Now(false)); break;
            // NEWSEQUENTIALID gives a random GUID here, like NEWID. In SQL Server its values
            // increase from one call to the next on the same machine.
            case "NEWID": case "NEWSEQUENTIALID": sb.Append(" newid()"); break;
            case "LEN": sb.Append(" len(").Append(Args()).Append(')'); break;
            case "SUBSTRING": sb.Append(" substr(").Append(Args()).Append(')'); break;
            case "CHARINDEX": sb.Append(" charindex(").Append(Args()).Append(')'); break;
            case "LEFT": sb.Append(" tsql_left(").Append(Args()).Append(')'); break;
            case "RIGHT": sb.Append(" tsql_right(").Append(Args()).Append(')'); break;
            case "COUNT_BIG": sb.Append(" count(").Append(Args()).Append(')'); break;
            // SCOPE_IDENTITY here and @@IDENTITY in SysVar both become last_insert_rowid(), so
            // they give the same value. In SQL Server, SCOPE_IDENTITY leaves out identities that
            // triggers or other scopes generate, and @@IDENTITY includes them.
            case "SCOPE_IDENTITY": sb.Append(" last_insert_rowid()"); break;
            // DB_NAME always gives the current catalog here and ignores any database id argument.
            // SQL Server returns the name of the database with that id.
            case "DB_NAME": sb.Append(" '").Append(Catalog.Replace("'", "''")).Append("' "); break;
            case "ERROR_MESSAGE": sb.Append(" '").Append(lastError.Replace("'", "''")).Append("' "); break;
            case "OBJECT_ID": sb.Append(" object_id(").Append(Args()).Append(')'); break;
            // TRY_CAST and TRY_CONVERT translate exactly like CAST and CONVERT, and SQLite casts
            // seldom fail. So CAST('abc' AS int) gives 0 here, where SQL Server raises a
            // conversion error and TRY_CAST gives NULL.
            case "CAST": case "TRY_CAST":
                {
                    int asAt = FindTop(t, i + 2, c, "AS");
                    sb.Append(ConvertTo(Sql(t, i + 2, asAt, sc, x), t, asAt + 1, c));
                    break;
                }
            case "CONVERT": case "TRY_CONVERT":
                {
                    var args = Split(t, i + 2, c);
                    // The optional third CONVERT argument, the style, is never read. SQL Server
                    // uses it to choose date and number formats when converting to or from
                    // strings.
                    sb.Append(ConvertTo(Sql(t, args[1].A, args[1].B, sc, x), t, args[0].A, args[0].B));
                    break;
                }
            case "DATEADD": case "DATEDIFF": case "DATEPART": case "DATENAME":
                sb.Append(' ').Append(t[i].U.ToLowerInvariant()).Append("('").Append(t[i + 2].S.ToLowerInvariant()).Append("', ").Append(Sql(t, i + 4, c, sc, x)).Append(')');
                break;
            default: sb.Append(' ').Append(t[i].S).Append('(').Append(Args()).Append(')'); break;
        }
        return c;
    }

    string ConvertTo(string e, List<Tok> t, int a, int b)
    {
        var name = t[a].S.ToLowerInvariant();
        var args = a + 1 < b && t[a + 1].IsSym("(") ? Split(t, a + 2, Close(t, a + 1)).Select(r => t[r.A].S).ToList() : new List<string>();
        int n = args.Count > 0 && int.TryParse(args[0], out var v) ? v : -1;
        return name switch
        {
            "int" or "bigint" or "smallint" or "tinyint" => $" CAST(({e}) AS INTEGER) ",
            "bit" => $" tsql_bit({e}) ",
            "decimal" or "numeric" when args.Count == 2 => $" round(CAST(({e}) AS REAL), {args[1]}) ",
            "decimal" or "numeric" => $" round(CAST(({e}) AS REAL)) ",
            "money" or "smallmoney" => $" round(CAST(({e}) AS REAL), 4) ",
            "float" or "real" => $" CAST(({e}) AS REAL) ",
            "char" or "varchar" or "nchar" or "nvarchar" or "text" or "ntext" or "sysname" =>
                n > 0 ? $" substr(CAST(({e}) AS TEXT), 1, {n}) " : $" CAST(({e}) AS TEXT) ",
            "datetime" or "datetime2" or "smalldatetime" or "datetimeoffset" => $" tsql_dt({e}) ",
            "date" => $" date({e}) ",
            "time" => $" time({e}) ",
            "uniqueidentifier" => $" lower(CAST(({e}) AS TEXT)) ",
            "varbinary" or "binary" => $" CAST(({e}) AS BLOB) ",
            _ => throw Unsupported("conversion to " + name)
        };
    }

    string SysVar(string name) => name.ToUpperInvariant() switch
    {
        "@@ROWCOUNT" => rowCount.ToString(CultureInfo.InvariantCulture),
        "@@IDENTITY" => "last_insert_rowid()",
        "@@TRANCOUNT" => tranCount.ToString(CultureInfo.InvariantCulture),
        "@@ERROR" => "0",
        "@@SPID" => "51",
        "@@SERVERNAME" => "'standin'",
        "@@VERSION" => "'Microsoft SQL Server (stand-in on SQLite)'",
        _ => throw Unsupported(name)
    };

    static readonly HashSet<string> Breakers = new(StringComparer.OrdinalIgnoreCase)
    {
        "AND", "OR", "NOT", "THEN", "ELSE", "WHEN", "END", "AS", "FROM", "WHERE", "ON", "SELECT", "SET", "VALUES", "IS",
        "LIKE", "IN", "BETWEEN", "GROUP", "ORDER", "HAVING", "UNION", "JOIN", "BY"
    };

    static readonly HashSet<string> TextFunctions = new(StringComparer.OrdinalIgnoreCase)
    {
        "LEFT", "RIGHT", "SUBSTRING", "UPPER", "LOWER", "LTRIM", "RTRIM", "TRIM", "REPLACE", "CONCAT", "REPLICATE", "STUFF",
        "CHAR", "NCHAR", "QUOTENAME", "FORMAT", "STR"
    };

    /// <summary>T-SQL's + joins strings when an operand is a string; SQLite needs ||. The operands' types are
    /// guessed from literals, variable types and string functions; one string operand makes the whole
    /// chain of + at that level a concatenation (T-SQL evaluates it left to right).</summary>
    HashSet<int> ConcatPlus(List<Tok> t, int a, int b, Scope sc)
    {
        var result = new HashSet<int>();
        var chains = new Dictionary<int, (List<int> Plus, bool Text)>();
        int depth = 0;
        void Flush(int d) { if (chains.Remove(d, out var c) && c.Text) result.UnionWith(c.Plus); }
        for (int i = a; i < b; i++)
        {
            var k = t[i];
            if (k.IsSym("(")) depth++;
            else if (k.IsSym(")")) Flush(depth--);
            else if (k.IsSym("+"))
            {
                var c = chains.TryGetValue(depth, out var found) ? found : (Plus: new List<int>(), Text: false);
                c.Plus.Add(i);
                c.Text |= Stringy(t, i - 1, a, b, sc, true) || Stringy(t, i + 1, a, b, sc, false);
                chains[depth] = c;
            }
            else if (k.Kind == K.Sym && k.S is "," or "=" or "<>" or "!=" or "<" or ">" or "<=" or ">=" || k.Kind == K.Word && Breakers.Contains(k.S)) Flush(depth);
        }
        foreach (var d in chains.Keys.ToList()) Flush(d);
        return result;
    }

    bool Stringy(List<Tok> t, int j, int a, int b, Scope sc, bool left)
    {
        if (j < a || j >= b) return false;
        var k = t[j];
        if (k.Kind == K.Str) return true;
        if (k.Kind == K.Var && !k.S.StartsWith("@@"))
        {
            var type = sc.Types.GetValueOrDefault(k.S);
            return type != null ? TypeSql(Lexer.Lex(type), 0, 1).Text && !type.StartsWith("uniqueidentifier") : sc.Vars.GetValueOrDefault(k.S) is string;
        }
        if (left && k.IsSym(")"))
        {
            int o = j, d = 0;
            for (; o >= a; o--) { if (t[o].IsSym(")")) d++; else if (t[o].IsSym("(") && --d == 0) break; }
            return o > a && TextCall(t, o - 1, j);
        }
        return !left && k.Kind == K.Word && j + 1 < b && t[j + 1].IsSym("(") && TextCall(t, j, Close(t, j + 1));
    }

    static bool TextCall(List<Tok> t, int f, int close)
    {
        if (TextFunctions.Contains(t[f].S)) return true;
        if (t[f].Is("CAST")) { int at = FindTop(t, f + 2, close, "AS"); return at > 0 && TypeSql(t, at + 1, close).Text; }
        if (t[f].Is("CONVERT")) return TypeSql(t, f + 2, Split(t, f + 2, close)[0].B).Text;
        if (t[f].Is("ISNULL") || t[f].Is("COALESCE")) return Split(t, f + 2, close).Any(r => r.B - r.A == 1 && t[r.A].Kind == K.Str);
        return false;
    }

    string UserFunction(List<string> names)
    {
        var m = FindModule(names, "FN")
                ?? throw new SqlError($"Cannot find either column \"{names[^2]}\" or the user-defined function or aggregate \"{string.Join(".", names)}\", or the name is ambiguous.", 4121);
        var key = "udf_" + new string((m.Schema + "_" + m.Name).Select(ch => char.IsLetterOrDigit(ch) ? ch : '_').ToArray());
        if (registered.Add(key))
        {
            var id = new List<string> { m.Schema, m.Name };
            db.CreateFunction(key, (object[] args) => CallFunction(id, args), false);
        }
        return key;
    }

    // ---------- token helpers ----------

    static int Close(List<Tok> t, int open)
    {
        int depth = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (t[i].IsSym("(")) depth++;
            else if (t[i].IsSym(")") && --depth == 0) return i;
        }
        throw new SqlError("Incorrect syntax: missing ')'.", 102);
    }

    /// <summary>Ranges between the top-level commas of [a, b).</summary>
    static List<(int A, int B)> Split(List<Tok> t, int a, int b)
    {
        var list = new List<(int, int)>();
        int depth = 0, cur = a;
        for (int i = a; i < b; i++)
        {
            if (t[i].IsSym("(")) depth++;
            else if (t[i].IsSym(")")) depth--;
            else if (depth == 0 && t[i].IsSym(",")) { list.Add((cur, i)); cur = i + 1; }
        }
        if (b > cur) list.Add((cur, b));
        return list;
    }

    /// <summary>First top-level (outside brackets and CASE) keyword in [a, b), or -1.</summary>
    static int FindTop(List<Tok> t, int a, int b, string word)
    {
        int depth = 0, cases = 0;
        for (int i = a; i < b; i++)
        {
            if (t[i].IsSym("(")) depth++;
            else if (t[i].IsSym(")")) depth--;
            else if (depth == 0 && t[i].Is("CASE")) cases++;
            else if (depth == 0 && t[i].Is("END") && cases > 0) cases--;
            else if (depth == 0 && cases == 0 && t[i].Is(word)) return i;
        }
        return -1;
    }

    /// <summary>Last token of the dotted name that starts at i ("a.b.c", "db..t", "alias.*").</summary>
    static int ChainEnd(List<Tok> t, int i)
    {
        while (i + 2 < t.Count && t[i + 1].IsSym("."))
        {
            if (t[i + 2].IsSym(".") && i + 3 < t.Count && t[i + 3].IsName) i += 3;
            else if (t[i + 2].IsName || t[i + 2].IsSym("*")) i += 2;
            else break;
        }
        return i;
    }

    static List<string> ChainNames(List<Tok> t, int a, int e)
    {
        var names = new List<string>();
        for (int i = a; i <= e; i++)
        {
            if (t[i].IsName || t[i].IsSym("*")) names.Add(t[i].S);
            else if (t[i].IsSym(".") && t[i - 1].IsSym(".")) names.Add("");
        }
        return names;
    }

    static List<string> NameOf(string text) { var t = Lexer.Lex(text); return ChainNames(t, 0, ChainEnd(t, 0)); }

    static int TypeEnd(List<Tok> t, int i) => i + 1 < t.Count && t[i + 1].IsSym("(") ? Close(t, i + 1) + 1 : i + 1;

    /// <summary>A T-SQL type as the stand-in declares it in SQLite: lower case, (max) as (-1).</summary>
    static (string Sql, bool Text) TypeSql(List<Tok> t, int a, int b)
    {
        var name = t[a].S.ToLowerInvariant();
        if (name == "sysname") return ("nvarchar(128)", true);
        var args = b - a > 1 ? "(" + string.Join(", ", Split(t, a + 2, b - 1).Select(r => t[r.A].Is("MAX") ? "-1" : t[r.A].S)) + ")" : "";
        bool text = name.Contains("char") || name is "text" or "ntext" or "uniqueidentifier" or "xml";
        return (name + args, text);
    }

    /// <summary>Converts a value to the type of the variable or parameter it is stored in.</summary>
    static object Coerce(object v, string type)
    {
        if (v == null || v is DBNull || type == null) return v is DBNull ? null : v;
        var t = Lexer.Lex(type);
        var name = t[0].S;
        switch (name)
        {
            case "int": case "bigint": case "smallint": case "tinyint": case "integer": return Conv.ToLong(v);
            case "bit": return Conv.ToLong(v) != 0 ? 1L : 0L;
            // Decimal and money values are held as doubles with no rounding to the declared scale.
            // A SQL Server decimal variable keeps an exact value rounded to its scale.
            case "decimal": case "numeric": case "money": case "smallmoney": case "float": case "real": return Conv.ToDouble(v);
            case "datetime": case "datetime2": case "smalldatetime": case "datetimeoffset": return Conv.Text(Conv.ToDateTime(v));
            case "date": return Conv.Text(Conv.ToDateTime(v)).Substring(0, 10);
            case "uniqueidentifier":
                return Guid.TryParse(Conv.ToText(v), out var g) ? g.ToString()
                    : throw new SqlError("Conversion failed when converting from a character string to uniqueidentifier.", 8169);
            case "varbinary": case "binary": case "image": return v;
        }
        if (!TypeSql(t, 0, 1).Text) return v;
        var s = Conv.ToText(v);
        return t.Count > 2 && int.TryParse(t[2].S, out var n) && n > 0 && s.Length > n ? s.Substring(0, n) : s;
    }

    // ---------- functions the translation calls ----------

    void RegisterBuiltins()
    {
        db.CreateFunction("newid", () => Guid.NewGuid().ToString(), false);
        db.CreateFunction("len", (object s) => s is DBNull or null ? null : (object)(long)Conv.ToText(s).TrimEnd(' ').Length, true);
        db.CreateFunction("charindex", (object[] a) =>
        {
            if (a[0] is DBNull || a[1] is DBNull) return null;
            int start = a.Length > 2 && a[2] is not DBNull ? Math.Max(1, (int)Conv.ToLong(a[2])) : 1;
            var s = Conv.ToText(a[1]);
            return start > s.Length ? 0L : (object)(long)(s.IndexOf(Conv.ToText(a[0]), start - 1, StringComparison.OrdinalIgnoreCase) + 1);
        }, true);
        db.CreateFunction("tsql_left", (object s, object n) => s is DBNull || n is DBNull ? null : Conv.ToText(s)[..(int)Math.Min(Conv.ToLong(n), Conv.ToText(s).Length)], true);
        db.CreateFunction("tsql_right", (object s, object n) => s is DBNull || n is DBNull ? null : Conv.ToText(s)[(int)Math.Max(0, Conv.ToText(s).Length - Conv.ToLong(n))..], true);
        db.CreateFunction("tsql_dt", (object v) => v is DBNull ? null : Conv.Text(Conv.ToDateTime(v)), true);
        db.CreateFunction("tsql_bit", (object v) => v is DBNull ? null : (object)(Conv.ToLong(v) != 0 ? 1L : 0L), true);
        db.CreateFunction("object_id", (object[] a) => a[0] is DBNull ? null : ObjectIdOf(Conv.ToText(a[0])), false);
        db.CreateFunction("year", (object v) => v is DBNull ? null : (object)(long)Conv.ToDateTime(v).Year, true);
        db.CreateFunction("month", (object v) => v is DBNull ? null : (object)(long)Conv.ToDateTime(v).Month, true);
        db.CreateFunction("day", (object v) => v is DBNull ? null : (object)(long)Conv.ToDateTime(v).Day, true);
        db.CreateFunction("dateadd", (string part, object n, object d) =>
        {
            if (n is DBNull || d is DBNull) return null;
            var dt = Conv.ToDateTime(d);
            var k = Conv.ToLong(n);
            return Conv.Text(Part(part) switch
            {
                "year" => dt.AddYears((int)k), "quarter" => dt.AddMonths(3 * (int)k), "month" => dt.AddMonths((int)k),
                "week" => dt.AddDays(7 * k), "hour" => dt.AddHours(k), "minute" => dt.AddMinutes(k), "second" => dt.AddSeconds(k),
                "millisecond" => dt.AddMilliseconds(k), _ => dt.AddDays(k)
            });
        }, true);
        db.CreateFunction("datediff", (string part, object a, object b) =>
        {
            if (a is DBNull || b is DBNull) return null;
            DateTime x = Conv.ToDateTime(a), y = Conv.ToDateTime(b);
            return (object)(Part(part) switch
            {
                "year" => (long)(y.Year - x.Year), "quarter" => (y.Year - x.Year) * 4L + (y.Month - 1) / 3 - (x.Month - 1) / 3,
                "month" => (y.Year - x.Year) * 12L + y.Month - x.Month, "week" => (long)Math.Floor((y.Date.AddDays(-(int)y.DayOfWeek) - x.Date.AddDays(-(int)x.DayOfWeek)).TotalDays / 7),
                "hour" => (long)(Trunc(y, TimeSpan.TicksPerHour) - Trunc(x, TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour,
                "minute" => (long)(Trunc(y, TimeSpan.TicksPerMinute) - Trunc(x, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute,
                "second" => (long)(Trunc(y, TimeSpan.TicksPerSecond) - Trunc(x, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond,
                "millisecond" => (long)(y - x).TotalMilliseconds, _ => (long)(y.Date - x.Date).TotalDays
            });
        }, true);
        db.CreateFunction("datepart", (string part, object d) => d is DBNull ? null : (object)DatePart(part, Conv.ToDateTime(d)), true);
        db.CreateFunction("datename", (string part, object d) => d is DBNull ? null : Part(part) switch
        {
            "month" => Conv.ToDateTime(d).ToString("MMMM", CultureInfo.InvariantCulture),
            "weekday" => Conv.ToDateTime(d).DayOfWeek.ToString(),
            _ => DatePart(part, Conv.ToDateTime(d)).ToString(CultureInfo.InvariantCulture)
        }, true);
    }

    /// <summary>
    /// There is no "week" case, so DATEPART(week, d) gives the day of the month here, where SQL
    /// Server gives the week of the year. Weekday is fixed with Sunday as 1, whereas SQL Server
    /// follows SET DATEFIRST.
    /// </summary>
    static long DatePart(string part, DateTime dt) => Part(part) switch
    {
        "year" => dt.Year, "quarter" => (dt.Month - 1) / 3 + 1, "month" => dt.Month, "dayofyear" => dt.DayOfYear,
        "weekday" => (int)dt.DayOfWeek + 1, "hour" => dt.Hour, "minute" => dt.Minute, "second" => dt.Second,
        "millisecond" => dt.Millisecond, _ => dt.Day
    };

    static long Trunc(DateTime d, long unit) => d.Ticks / unit * unit;

    /// <summary>
    /// An unrecognised date part falls through to "day" here. SQL Server rejects an unknown date
    /// part with an error.
    /// </summary>
    static string Part(string p) => p switch
    {
        "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
        "dy" or "y" or "dayofyear" => "dayofyear", "wk" or "ww" or "week" => "week", "dw" or "w" or "weekday" => "weekday",
        "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute", "ss" or "s" or "second" => "second",
        "ms" or "millisecond" => "millisecond", _ => "day"
    };
}
