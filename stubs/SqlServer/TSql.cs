// Stands in for the till's SQL Server database: reads T-SQL text into tokens and statements
// (statement bounds, IF/ELSE, WHILE, BEGIN...END, TRY/CATCH) for the engine to run on SQLite.
using System.Text;

namespace SqlServerStandIn;

enum K { Word, Quoted, Str, Num, Var, Sym }

/// <summary>One token. For Quoted and Str, S holds the inner text; N marks N'...' strings.</summary>
record Tok(K Kind, string S, int Pos, int End, bool N = false)
{
    public string U => Kind == K.Word ? S.ToUpperInvariant() : null;
    public bool Is(string word) => Kind == K.Word && string.Equals(S, word, StringComparison.OrdinalIgnoreCase);
    public bool IsSym(string s) => Kind == K.Sym && S == s;
    public bool IsName => Kind == K.Word || Kind == K.Quoted;
}

static class Lexer
{
    public static List<Tok> Lex(string s)
    {
        var list = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int depth = 0;
                // A block comment left open runs silently to the end of the text here, while SQL
                // Server rejects the batch with a missing end comment mark error.
                do
                {
                    if (i + 1 < n && s[i] == '/' && s[i + 1] == '*') { depth++; i += 2; }
                    else if (i + 1 < n && s[i] == '*' && s[i + 1] == '/') { depth--; i += 2; }
                    else i++;
                } while (depth > 0 && i < n);
                continue;
            }
            int start = i;
            if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; list.Add(Quote(s, ref i, '\'', '\'', K.Str, start, true)); continue; }
            if (c == '\'') { list.Add(Quote(s, ref i, '\'', '\'', K.Str, start, false)); continue; }
            if (c == '[') { list.Add(Quote(s, ref i, '[', ']', K.Quoted, start, false)); continue; }
            if (c == '"') { list.Add(Quote(s, ref i, '"', '"', K.Quoted, start, false)); continue; }
            if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
            {
                i += 2;
                while (i < n && Uri.IsHexDigit(s[i])) i++;
                list.Add(new Tok(K.Num, s.Substring(start, i - start), start, i));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+'))
                {
                    i += 2;
                    while (i < n && char.IsDigit(s[i])) i++;
                }
                list.Add(new Tok(K.Num, s.Substring(start, i - start), start, i));
                continue;
            }
            if (c == '@' || c == '#' || c == '_' || char.IsLetter(c))
            {
                i++;
                if (c == '@' && i < n && s[i] == '@') i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                var text = s.Substring(start, i - start);
                list.Add(new Tok(c == '@' ? K.Var : K.Word, text, start, i));
                continue;
            }
            string two = i + 1 < n ? s.Substring(i, 2) : null;
            if (two is "<>" or "!=" or ">=" or "<=" or "!<" or "!>" or "+=" or "-=" or "*=" or "/=" or "||")
            {
                list.Add(new Tok(K.Sym, two, i, i + 2)); i += 2; continue;
            }
            list.Add(new Tok(K.Sym, c.ToString(), i, i + 1)); i++;
        }
        return list;
    }

    static Tok Quote(string s, ref int i, char open, char close, K kind, int start, bool n)
    {
        var sb = new StringBuilder();
        i++;
        while (true)
        {
            if (i >= s.Length) throw new SqlError("Unclosed quotation mark after the character string '" + sb + "'.", 105);
            if (s[i] == close)
            {
                if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                i++;
                break;
            }
            sb.Append(s[i++]);
        }
        return new Tok(kind, sb.ToString(), start, i, n);
    }
}

/// <summary>A statement: its head word, token range [A, B) and, for control flow, its parts.</summary>
class Stmt
{
    public string Head;
    public int A, B;
    public Stmt Then, Else;
    public List<Stmt> Body;
}

/// <summary>Splits a token list into statements. T-SQL needs no semicolons, so a statement ends where
/// the next statement's first keyword stands outside parentheses and CASE.</summary>
class Parser
{
    /// <summary>
    /// Statements that start with a keyword left out of this set, such as WAITFOR, FETCH or GRANT,
    /// become a procedure call when first in the batch and a syntax error elsewhere, whereas SQL
    /// Server runs them as statements.
    /// </summary>
    static readonly HashSet<string> Starts = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "MERGE", "IF", "ELSE", "WHILE", "BEGIN", "END", "DECLARE", "SET",
        "EXEC", "EXECUTE", "RETURN", "CREATE", "ALTER", "DROP", "PRINT", "COMMIT", "ROLLBACK", "TRUNCATE",
        "RAISERROR", "THROW", "BREAK", "CONTINUE", "USE", "WITH"
    };

    readonly List<Tok> t;
    int p;
    public Parser(List<Tok> tokens, int start = 0) { t = tokens; p = start; }

    public List<Stmt> ParseBatch()
    {
        var list = new List<Stmt>();
        while (true)
        {
            while (p < t.Count && t[p].IsSym(";")) p++;
            if (p >= t.Count) return list;
            list.Add(Statement(list.Count == 0));
        }
    }

    bool At(int i, string w) => i < t.Count && t[i].Is(w);

    bool IsStart(int i)
    {
        if (i >= t.Count || t[i].Kind != K.Word || !Starts.Contains(t[i].S)) return false;
        if (t[i].Is("WITH")) return i + 2 < t.Count && t[i + 1].IsName && (t[i + 2].Is("AS") || t[i + 2].IsSym("("));
        return true;
    }

    Stmt Statement(bool first)
    {
        var head = t[p];
        var w = head.U;
        int a = p;
        if (w == "BEGIN" && (At(p + 1, "TRAN") || At(p + 1, "TRANSACTION")))
        {
            p += 2;
            if (p < t.Count && t[p].Kind == K.Word && !IsStart(p)) p++;
            return new Stmt { Head = "BEGINTRAN", A = a, B = p };
        }
        if (w == "BEGIN" && At(p + 1, "TRY"))
        {
            p += 2;
            var tryBlock = Block("TRY");
            if (!(At(p, "BEGIN") && At(p + 1, "CATCH"))) throw Syntax();
            p += 2;
            var catchBlock = Block("CATCH");
            return new Stmt { Head = "TRY", A = a, B = p, Then = tryBlock, Else = catchBlock };
        }
        if (w == "BEGIN")
        {
            p++;
            var block = Block(null);
            block.A = a;
            return block;
        }
        if (w == "IF" || w == "WHILE")
        {
            p++;
            int c = p;
            ScanExpr();
            var s = new Stmt { Head = w, A = c, B = p };
            if (p >= t.Count) throw Syntax();
            s.Then = Statement(false);
            while (p < t.Count && t[p].IsSym(";")) p++;
            if (w == "IF" && At(p, "ELSE")) { p++; s.Else = Statement(false); }
            return s;
        }
        if (w == "COMMIT" || w == "ROLLBACK")
        {
            p++;
            if (At(p, "TRAN") || At(p, "TRANSACTION") || At(p, "WORK")) p++;
            if (p < t.Count && t[p].Kind == K.Word && !IsStart(p)) p++;
            return new Stmt { Head = w, A = a, B = p };
        }
        if ((w == "CREATE" || w == "ALTER") && IsModule(p + 1))
        {
            // The module takes the rest of the batch wherever it stands, while SQL Server rejects
            // CREATE or ALTER of a procedure, function, trigger or view that is not the first
            // statement of its batch.
            p = t.Count;
            return new Stmt { Head = "MODULE", A = a, B = p };
        }
        if (w == "RETURN")
        {
            p++;
            if (p < t.Count && !IsStart(p) && !t[p].IsSym(";")) ScanExpr();
            return new Stmt { Head = w, A = a, B = p };
        }
        if (w == "END" || w == "ELSE") throw Syntax();
        if (head.IsName && !IsStart(p))
        {
            if (!first) throw Syntax();
            p++;
            ScanExpr();
            return new Stmt { Head = "CALL", A = a, B = p };
        }
        if (!IsStart(p)) throw Syntax();
        p++;
        ScanStatement(w, a);
        return new Stmt { Head = w == "EXECUTE" ? "EXEC" : w, A = a, B = p };
    }

    bool IsModule(int i)
    {
        if (At(i, "OR") && At(i + 1, "ALTER")) i += 2;
        return At(i, "PROC") || At(i, "PROCEDURE") || At(i, "FUNCTION") || At(i, "TRIGGER") || At(i, "VIEW");
    }

    Stmt Block(string kind)
    {
        var body = new List<Stmt>();
        while (true)
        {
            while (p < t.Count && t[p].IsSym(";")) p++;
            if (p >= t.Count) throw new SqlError("Incorrect syntax: BEGIN without END.", 102);
            if (At(p, "END"))
            {
                p++;
                if (kind != null) { if (!At(p, kind)) throw Syntax(); p++; }
                return new Stmt { Head = "BLOCK", Body = body, B = p };
            }
            body.Add(Statement(false));
        }
    }

    /// <summary>Moves past an expression: up to the next statement keyword outside brackets and CASE.</summary>
    void ScanExpr() => ScanStatement(null, p);

    void ScanStatement(string head, int a)
    {
        int depth = 0, cases = 0;
        bool selectTaken = false, setTaken = false;
        for (; p < t.Count; p++)
        {
            var k = t[p];
            if (k.IsSym("(")) { depth++; continue; }
            if (k.IsSym(")")) { if (depth == 0) return; depth--; continue; }
            if (depth > 0) continue;
            if (k.IsSym(";")) return;
            if (k.Kind != K.Word) continue;
            var w = k.U;
            if (w == "CASE") { cases++; continue; }
            if (w == "END" && cases > 0) { cases--; continue; }
            if (w == "ELSE" && cases > 0) continue;
            if (head == "MERGE") continue;
            if (head == "INSERT" && w == "VALUES") selectTaken = true;
            if (!IsStart(p) || p == a) continue;
            if (head == "WITH" && (w is "SELECT" or "INSERT" or "UPDATE" or "DELETE" or "MERGE")) { head = w; continue; }
            if (w == "SELECT" && p > a && (t[p - 1].Is("UNION") || t[p - 1].Is("ALL") || t[p - 1].Is("EXCEPT") || t[p - 1].Is("INTERSECT"))) continue;
            if (w == "SELECT" && head == "INSERT" && !selectTaken) { selectTaken = true; continue; }
            if (w == "SET" && head == "UPDATE" && !setTaken) { setTaken = true; continue; }
            if (w == "ALTER" && head == "ALTER" && At(p + 1, "COLUMN")) continue;
            if (w == "IF" && head == "DROP" && At(p + 1, "EXISTS")) continue;
            return;
        }
    }

    SqlError Syntax() => new SqlError(p < t.Count ? $"Incorrect syntax near '{t[p].S}'." : "Incorrect syntax near the end of the batch.", 102);
}
