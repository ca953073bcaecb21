// Stands in for the till's SQL Server database: the TDS 7.4 pieces (tokens, parameter values, column types)
// that Mono's System.Data.SqlClient exchanges with the server.
using System.Globalization;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>An error sent back to the client as an ERROR token.</summary>
class SqlError : Exception
{
    public int Number;
    public SqlError(string message, int number = 50000) : base(message) { Number = number; }
}

/// <summary>Column type sent in COLMETADATA.</summary>
enum ColType { Int1, Int2, Int4, Int8, Bit, Decimal, Float, NVarChar, DateTime, DateTime2, Date, Guid, VarBinary }

/// <summary>Builds the token stream of one response.</summary>
class TdsWriter
{
    public readonly MemoryStream Buf = new MemoryStream();
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    public const ushort More = 0x01, Error = 0x02, Count = 0x10, Attn = 0x20;

    public void U8(int v) => Buf.WriteByte((byte)v);
    public void U16(int v) { U8(v); U8(v >> 8); }
    public void U32(long v) { U16((int)(v & 0xFFFF)); U16((int)(v >> 16)); }
    public void U64(long v) { U32(v & 0xFFFFFFFF); U32(v >> 32); }
    public void Bytes(byte[] b) => Buf.Write(b, 0, b.Length);
    public void BVarChar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public void EnvChange(int type, string newValue, string oldValue)
    {
        var b = new TdsWriter();
        b.U8(type); b.BVarChar(newValue); b.BVarChar(oldValue);
        U8(0xE3); U16((int)b.Buf.Length); Bytes(b.Buf.ToArray());
    }

    public void EnvCollation()
    {
        U8(0xE3); U16(1 + 1 + 5 + 1); U8(7); U8(5); Bytes(Collation); U8(0);
    }

    public void LoginAck()
    {
        var b = new TdsWriter();
        // The login acknowledgement always carries the same fixed interface, version bytes and
        // server name, whatever the client sent, while SQL Server reports its own version and the
        // TDS version agreed with the client.
        b.U8(1); b.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); b.BVarChar("Microsoft SQL Server"); b.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
        U8(0xAD); U16((int)b.Buf.Length); Bytes(b.Buf.ToArray());
    }

    public void Done(int token, int status, int curCmd, long count)
    {
        U8(token); U16(status); U16(curCmd); U64(count);
    }

    public void ReturnStatus(int value) { U8(0x79); U32(value); }

    public void ErrorToken(string message, int number, string proc)
    {
        var b = new TdsWriter();
        b.U32(number); b.U8(1); b.U8(16); b.UsVarChar(message); b.BVarChar("standin"); b.BVarChar(proc ?? ""); b.U32(1);
        U8(0xAA); U16((int)b.Buf.Length); Bytes(b.Buf.ToArray());
    }

    public void ColMetadata(List<(string Name, ColType Type, int Scale)> cols)
    {
        U8(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            U32(0); U16(0x0001);
            switch (c.Type)
            {
                case ColType.Int1: U8(0x26); U8(1); break;
                case ColType.Int2: U8(0x26); U8(2); break;
                case ColType.Int4: U8(0x26); U8(4); break;
                case ColType.Int8: U8(0x26); U8(8); break;
                case ColType.Bit: U8(0x68); U8(1); break;
                // Decimal columns always go out as precision 38 with a 17-byte value, not with the
                // declared precision that SQL Server sends.
                case ColType.Decimal: U8(0x6A); U8(17); U8(38); U8(c.Scale); break;
                case ColType.Float: U8(0x6D); U8(8); break;
                // String columns always go out as max-length nvarchar with one fixed collation,
                // while SQL Server sends the declared type, length and collation of each column.
                case ColType.NVarChar: U8(0xE7); U16(0xFFFF); Bytes(Collation); break;
                case ColType.DateTime: U8(0x6F); U8(8); break;
                case ColType.DateTime2: U8(0x2A); U8(7); break;
                case ColType.Date: U8(0x28); break;
                case ColType.Guid: U8(0x24); U8(16); break;
                case ColType.VarBinary: U8(0xA5); U16(0xFFFF); break;
            }
            BVarChar(c.Name ?? "");
        }
    }

    /// <summary>Writes one ROW value, converting the SQLite value to the column's type.</summary>
    public void Value(ColType t, int scale, object v)
    {
        if (v == null || v is DBNull)
        {
            if (t == ColType.NVarChar || t == ColType.VarBinary) U64(-1); else U8(0);
            return;
        }
        var inv = CultureInfo.InvariantCulture;
        switch (t)
        {
            case ColType.Int1: U8(1); U8((int)Conv.ToLong(v)); break;
            case ColType.Int2: U8(2); U16((int)Conv.ToLong(v)); break;
            case ColType.Int4: U8(4); U32(checked((int)Conv.ToLong(v))); break;
            case ColType.Int8: U8(8); U64(Conv.ToLong(v)); break;
            case ColType.Bit: U8(1); U8(Conv.ToLong(v) != 0 ? 1 : 0); break;
            case ColType.Float: U8(8); Bytes(BitConverter.GetBytes(Conv.ToDouble(v))); break;
            case ColType.Decimal:
                {
                    // Math.Round on a decimal rounds halves to even, so 2.5 at scale 0 becomes 2,
                    // while SQL Server rounds halves away from zero and gives 3.
                    var d = Math.Round(Conv.ToDecimal(v), scale);
                    var mag = BigInteger.Parse(Math.Abs(d).ToString("F" + scale, inv).Replace(".", ""), inv);
                    var bytes = new byte[16];
                    var mb = mag.ToByteArray();
                    Array.Copy(mb, bytes, Math.Min(16, mb.Length));
                    U8(17); U8(d < 0 ? 0 : 1); Bytes(bytes);
                    break;
                }
            case ColType.NVarChar: Plp(Encoding.Unicode.GetBytes(Conv.ToText(v))); break;
            case ColType.VarBinary: Plp(v is byte[] b ? b : Encoding.UTF8.GetBytes(Conv.ToText(v))); break;
            case ColType.Guid:
                if (!Guid.TryParse(Conv.ToText(v), out var g)) throw new SqlError("Conversion failed when converting from a character string to uniqueidentifier.", 8169);
                U8(16); Bytes(g.ToByteArray());
                break;
            case ColType.DateTime:
                {
                    var dt = Conv.ToDateTime(v);
                    var days = (dt.Date - new DateTime(1900, 1, 1)).Days;
                    var ticks = (long)Math.Round(dt.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
                    U8(8); U32(days); U32(ticks);
                    break;
                }
            case ColType.DateTime2:
                {
                    var dt = Conv.ToDateTime(v);
                    U8(8);
                    var time = dt.TimeOfDay.Ticks;
                    for (int i = 0; i < 5; i++) U8((int)(time >> (8 * i)));
                    Days3(dt);
                    break;
                }
            case ColType.Date: U8(3); Days3(Conv.ToDateTime(v)); break;
        }
    }

    void Days3(DateTime dt)
    {
        var days = (dt.Date - DateTime.MinValue).Days;
        U8(days); U8(days >> 8); U8(days >> 16);
    }

    void Plp(byte[] data)
    {
        U64(data.Length);
        if (data.Length > 0) { U32(data.Length); Bytes(data); }
        U32(0);
    }
}

/// <summary>Reads what the client sends: LOGIN7 fields and RPC parameters.</summary>
class TdsReader
{
    readonly byte[] b;
    public int Pos;
    public TdsReader(byte[] data, int pos = 0) { b = data; Pos = pos; }
    public bool Eof => Pos >= b.Length;
    public int U8() => b[Pos++];
    public int U16() { int v = b[Pos] | b[Pos + 1] << 8; Pos += 2; return v; }
    public uint U32() { uint v = BitConverter.ToUInt32(b, Pos); Pos += 4; return v; }
    public long I64() { long v = BitConverter.ToInt64(b, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(b, Pos, r, 0, n); Pos += n; return r; }
    public string Unicode(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
    public string BVarChar() => Unicode(U8());

    /// <summary>Skips the ALL_HEADERS block in front of SQLBatch and RPC requests.</summary>
    public void SkipAllHeaders() { var start = Pos; var len = (int)U32(); Pos = start + len; }

    /// <summary>Reads TYPE_INFO and the value after it; returns the value as SQLite stores it.</summary>
    public object TypedValue()
    {
        int type = U8();
        switch (type)
        {
            case 0x30: return (long)U8();
            case 0x32: return (long)U8();
            case 0x34: return (long)(short)U16();
            case 0x38: return (long)(int)U32();
            case 0x7F: return I64();
            case 0x3E: { var d = BitConverter.ToDouble(b, Pos); Pos += 8; return d; }
            case 0x3B: { var f = BitConverter.ToSingle(b, Pos); Pos += 4; return (double)f; }
            case 0x3D: return DateTime8();
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                {
                    U8();
                    int len = U8();
                    if (len == 0) return null;
                    if (type == 0x24) return new Guid(Bytes(16)).ToString();
                    if (type == 0x6F) return len == 8 ? DateTime8() : Conv.Text(new DateTime(1900, 1, 1).AddDays(U16()).AddMinutes(U16()));
                    if (type == 0x6D) { var d = len == 8 ? BitConverter.ToDouble(b, Pos) : BitConverter.ToSingle(b, Pos); Pos += len; return d; }
                    if (type == 0x6E)
                    {
                        long m = len == 8 ? ((long)(int)U32() << 32) | U32() : (int)U32();
                        return (double)(m / 10000m);
                    }
                    long v = len == 1 ? U8() : len == 2 ? (short)U16() : len == 4 ? (int)U32() : I64();
                    return v;
                }
            case 0x6A: case 0x6C:
                {
                    U8(); U8(); int scale = U8();
                    int len = U8();
                    if (len == 0) return null;
                    int sign = U8();
                    var mag = new BigInteger(Bytes(len - 1).Concat(new byte[] { 0 }).ToArray());
                    var d = (decimal)mag / (decimal)Math.Pow(10, scale);
                    // Decimal parameters, and money ones above, come back as double, so digits
                    // past double precision are lost, unlike SQL Server, which keeps them exact.
                    return (double)(sign == 0 ? -d : d);
                }
            case 0x28: { int len = U8(); return len == 0 ? null : Conv.Text(Date3()).Substring(0, 10); }
            case 0x29: case 0x2A: case 0x2B:
                {
                    int scale = U8();
                    int len = U8();
                    if (len == 0) return null;
                    int tlen = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                    long units = 0;
                    for (int i = 0; i < tlen; i++) units |= (long)U8() << (8 * i);
                    var time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - scale));
                    if (type == 0x29) return time.ToString("hh\\:mm\\:ss\\.fffffff");
                    var dt = Date3() + time;
                    // A datetimeoffset is shifted by its offset and the offset itself is dropped,
                    // while SQL Server keeps the offset with the value.
                    if (type == 0x2B) dt = dt.AddMinutes((short)U16());
                    return Conv.Text(dt);
                }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    int max = U16();
                    bool text = type != 0xA5 && type != 0xAD;
                    if (text) Bytes(5);
                    byte[] data;
                    if (max == 0xFFFF) data = Plp();
                    else { int len = U16(); data = len == 0xFFFF ? null : Bytes(len); }
                    if (data == null) return null;
                    if (!text) return data;
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
                }
            case 0x63: case 0x23: case 0x22:
                {
                    U32(); if (type != 0x22) Bytes(5);
                    int len = (int)U32();
                    if (len == -1) return null;
                    var data = Bytes(len);
                    return type == 0x63 ? Encoding.Unicode.GetString(data) : type == 0x23 ? Encoding.Latin1.GetString(data) : data;
                }
            // Parameter types not handled here, such as xml or table-valued parameters, are
            // rejected, while SQL Server accepts them.
            default: throw new SqlError($"The stand-in does not read parameters of TDS type 0x{type:X2}.");
        }
    }

    string DateTime8()
    {
        int days = (int)U32(); uint ticks = U32();
        return Conv.Text(new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(ticks * (TimeSpan.TicksPerSecond / 300.0))));
    }

    DateTime Date3() { int d = U8() | U8() << 8 | U8() << 16; return DateTime.MinValue.AddDays(d); }

    byte[] Plp()
    {
        long total = I64();
        if (total == -1) return null;
        var ms = new MemoryStream();
        while (true)
        {
            int n = (int)U32();
            if (n == 0) break;
            ms.Write(b, Pos, n); Pos += n;
        }
        return ms.ToArray();
    }
}

/// <summary>Value conversions between SQLite storage and T-SQL types.</summary>
static class Conv
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    public static string Text(DateTime dt) => dt.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

    public static long ToLong(object v) => v switch
    {
        long l => l,
        double d => (long)d,
        string s when s.Equals("true", StringComparison.OrdinalIgnoreCase) => 1,
        string s when s.Equals("false", StringComparison.OrdinalIgnoreCase) => 0,
        string s => long.TryParse(s.Trim(), NumberStyles.Integer, Inv, out var l) ? l
            : decimal.TryParse(s.Trim(), NumberStyles.Float, Inv, out var m) ? (long)m
            : throw new SqlError($"Conversion failed when converting the value '{s}' to data type int.", 245),
        _ => Convert.ToInt64(v, Inv)
    };

    public static double ToDouble(object v) => v switch
    {
        double d => d,
        long l => l,
        string s => double.TryParse(s.Trim(), NumberStyles.Float, Inv, out var d) ? d
            : throw new SqlError($"Error converting data type nvarchar to numeric ('{s}').", 8114),
        _ => Convert.ToDouble(v, Inv)
    };

    public static decimal ToDecimal(object v) => v switch
    {
        long l => l,
        double d => (decimal)d,
        string s => decimal.TryParse(s.Trim(), NumberStyles.Float, Inv, out var m) ? m
            : throw new SqlError($"Error converting data type nvarchar to numeric ('{s}').", 8114),
        _ => Convert.ToDecimal(v, Inv)
    };

    public static string ToText(object v) => v switch
    {
        string s => s,
        double d => d.ToString("R", Inv),
        byte[] b => Encoding.UTF8.GetString(b),
        _ => Convert.ToString(v, Inv)
    };

    public static DateTime ToDateTime(object v)
    {
        var s = ToText(v);
        if (DateTime.TryParse(s, Inv, DateTimeStyles.None, out var dt)) return dt;
        throw new SqlError($"Conversion failed when converting date and/or time from character string ('{s}').", 241);
    }

    /// <summary>Number of decimal places a value needs (for decimal columns).</summary>
    public static int Scale(object v)
    {
        if (v == null || v is DBNull || v is long) return 0;
        try { return (decimal.GetBits(ToDecimal(v))[3] >> 16) & 0xFF; } catch { return 0; }
    }
}
