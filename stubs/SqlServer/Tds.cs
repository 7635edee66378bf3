// TDS encoding for the SQL Server stand-in: tokens the server sends (COLMETADATA, ROW, DONE, ERROR, RETURNVALUE, ...) and the typed values a client sends in RPC parameters.
using System.Buffers.Binary;
using System.Globalization;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>The SQL Server column types this stand-in answers with.</summary>
enum ColType { Int, BigInt, Decimal, Float, Bit, DateTime, NVarChar, NText }

sealed class Column
{
    public string Name = "";
    public ColType Type;
    public byte Precision = 38, Scale;
}

/// <summary>Builds a stream of TDS tokens; Packets() cuts it into packets of the negotiated size.</summary>
sealed class TdsWriter
{
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    readonly MemoryStream ms = new();
    public uint Version;
    public TdsWriter(uint version) { Version = version; }
    bool V72 => Version >= 0x72000000;
    bool V71 => Version >= 0x71000000;

    public void B(byte b) => ms.WriteByte(b);
    public void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); ms.Write(s); }
    public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); ms.Write(s); }
    public void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); ms.Write(s); }
    public void Bytes(byte[] b) => ms.Write(b);
    public void BVarChar(string s) { B((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void USVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public byte[] ToArray() => ms.ToArray();
    public long Length => ms.Length;

    /// <summary>A token with a 2-byte length prefix (ENVCHANGE, LOGINACK, ERROR, INFO).</summary>
    public void Sized(byte token, Action<TdsWriter> body)
    {
        var inner = new TdsWriter(Version); body(inner);
        var b = inner.ToArray(); B(token); U16(b.Length); Bytes(b);
    }

    public void EnvChange(byte type, string newValue, string oldValue) =>
        Sized(0xE3, w => { w.B(type); w.BVarChar(newValue); w.BVarChar(oldValue); });

    public void Done(byte token, int status, int curCmd, long rows)
    {
        B(token); U16(status); U16(curCmd);
        if (V72) I64(rows); else I32((int)rows);
    }

    public void Error(int number, string message, byte cls = 16, byte token = 0xAA) => Sized(token, w =>
    {
        // The state is always 1, the server name always SQLSTANDIN, the procedure name empty and
        // the line number 1, whereas SQL Server reports the real state, server, procedure and line
        // of the failing statement.
        w.I32(number); w.B(1); w.B(cls);
        w.USVarChar(message.Length > 4000 ? message[..4000] : message);
        w.BVarChar("SQLSTANDIN"); w.BVarChar("");
        if (V72) w.I32(1); else w.U16(1);
    });

    void UserTypeAndFlags() { if (V72) I32(0); else U16(0); U16(0x0001 | 0x0008); }

    public void TypeInfo(Column c)
    {
        switch (c.Type)
        {
            case ColType.Int: B(0x26); B(4); break;
            case ColType.BigInt: B(0x26); B(8); break;
            case ColType.Float: B(0x6D); B(8); break;
            case ColType.Bit: B(0x68); B(1); break;
            case ColType.DateTime: B(0x6F); B(8); break;
            case ColType.Decimal: B(0x6A); B(DecimalSize(c.Precision)); B(c.Precision); B(c.Scale); break;
            // Every NVARCHAR column is declared with the same 8000-byte maximum and the one fixed
            // collation, whereas SQL Server reports each column's own declared length and
            // collation.
            case ColType.NVarChar: B(0xE7); U16(8000); if (V71) Bytes(Collation); break;
            case ColType.NText: B(0x63); I32(int.MaxValue); if (V71) Bytes(Collation); break;
        }
    }

    public void ColMetadata(IList<Column> cols)
    {
        B(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            UserTypeAndFlags(); TypeInfo(c);
            if (c.Type == ColType.NText) { if (V72) B(0); else U16(0); } // table name: none
            BVarChar(c.Name.Length > 128 ? c.Name[..128] : c.Name);
        }
    }

    public void Row(IList<Column> cols, object[] values)
    {
        B(0xD1);
        for (int i = 0; i < cols.Count; i++) Value(cols[i], values[i]);
    }

    public void ReturnValue(int ordinal, string name, Column c, object value)
    {
        B(0xAC); U16(ordinal); BVarChar(name); B(0x01);
        UserTypeAndFlags(); TypeInfo(c); Value(c, value);
    }

    static byte DecimalSize(byte precision) => (byte)(precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17);

    public void Value(Column c, object v)
    {
        bool isNull = v == null || v is DBNull;
        switch (c.Type)
        {
            case ColType.Int: if (isNull) B(0); else { B(4); I32(Convert.ToInt32(v, CultureInfo.InvariantCulture)); } break;
            case ColType.BigInt: if (isNull) B(0); else { B(8); I64(Convert.ToInt64(v, CultureInfo.InvariantCulture)); } break;
            case ColType.Float: if (isNull) B(0); else { B(8); I64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, CultureInfo.InvariantCulture))); } break;
            case ColType.Bit: if (isNull) B(0); else { B(1); B((byte)(Convert.ToBoolean(v, CultureInfo.InvariantCulture) ? 1 : 0)); } break;
            case ColType.DateTime:
                if (isNull) { B(0); break; }
                {
                    var d = Convert.ToDateTime(v, CultureInfo.InvariantCulture);
                    int days = (int)(d.Date - new DateTime(1900, 1, 1)).TotalDays;
                    long ticks = (long)Math.Round(d.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
                    if (ticks >= 300L * 86400) { days++; ticks = 0; }
                    B(8); I32(days); I32((int)ticks);
                }
                break;
            case ColType.Decimal:
                if (isNull) { B(0); break; }
                {
                    var m = Scaled(Convert.ToDecimal(v, CultureInfo.InvariantCulture), c.Scale);
                    int size = DecimalSize(c.Precision);
                    B((byte)size); B((byte)(m.Sign < 0 ? 0 : 1));
                    var mag = BigInteger.Abs(m).ToByteArray(isUnsigned: true, isBigEndian: false);
                    var buf = new byte[size - 1]; Array.Copy(mag, buf, Math.Min(mag.Length, buf.Length)); Bytes(buf);
                }
                break;
            case ColType.NVarChar:
                if (isNull) { U16(0xFFFF); break; }
                { var b = Encoding.Unicode.GetBytes(ToText(v)); U16(b.Length); Bytes(b); }
                break;
            case ColType.NText:
                if (isNull) { B(0); break; }
                { var b = Encoding.Unicode.GetBytes(ToText(v)); B(16); Bytes(new byte[16]); Bytes(new byte[8]); I32(b.Length); Bytes(b); }
                break;
        }
    }

    /// <summary>The value times 10^scale, rounded half away from zero, as an integer.</summary>
    public static BigInteger Scaled(decimal d, int scale)
    {
        int[] bits = decimal.GetBits(d);
        var mant = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
        int vs = (bits[3] >> 16) & 0xFF;
        if (scale >= vs) mant *= BigInteger.Pow(10, scale - vs);
        else { var div = BigInteger.Pow(10, vs - scale); mant = (mant + div / 2) / div; }
        return bits[3] < 0 ? -mant : mant;
    }

    public static int ScaleOf(decimal d) => (decimal.GetBits(d)[3] >> 16) & 0xFF;

    public static string ToText(object v) => v switch
    {
        string s => s,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.'),
        bool b => b ? "1" : "0",
        byte[] bytes => "0x" + Convert.ToHexString(bytes),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => Convert.ToString(v, CultureInfo.InvariantCulture) ?? "",
    };

    /// <summary>Cuts the token stream into type-4 (tabular result) packets.</summary>
    public static IEnumerable<byte[]> Packets(byte[] payload, int packetSize, byte type = 4)
    {
        int max = packetSize - 8, off = 0; byte id = 1;
        do
        {
            int len = Math.Min(max, payload.Length - off);
            var p = new byte[len + 8];
            p[0] = type; p[1] = (byte)(off + len >= payload.Length ? 1 : 0);
            // Bytes 4 and 5 (the SPID) and byte 7 (the window) stay zero, whereas SQL Server puts
            // the session's SPID in every packet header it sends.
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(2), (ushort)(len + 8));
            p[6] = id++;
            Array.Copy(payload, off, p, 8, len);
            off += len;
            yield return p;
        } while (off < payload.Length);
    }
}

/// <summary>Reads what a client sends: little-endian numbers, strings, and typed RPC parameter values.</summary>
sealed class TdsReader
{
    readonly byte[] d; public int Pos; readonly uint version;
    public TdsReader(byte[] data, uint version, int pos = 0) { d = data; this.version = version; Pos = pos; }
    public bool More => Pos < d.Length;
    public byte B() => d[Pos++];
    public int U16() { int v = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(Pos)); Pos += 2; return v; }
    public int I32() { int v = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(Pos)); Pos += 4; return v; }
    public long I64() { long v = BinaryPrimitives.ReadInt64LittleEndian(d.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var b = d.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public string UStr(int chars) { var s = Encoding.Unicode.GetString(d, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => UStr(B());
    public string USVarChar() => UStr(U16());

    /// <summary>One RPC parameter's TYPE_INFO and value. Returns the value (string, long, decimal, double, bool, DateTime, byte[] or null) and the column type to answer with.</summary>
    public (object value, Column type) TypedValue()
    {
        byte t = B();
        bool v71 = version >= 0x71000000;
        Column col = new() { Type = ColType.NVarChar };
        switch (t)
        {
            case 0x30: col.Type = ColType.Int; return (d[Pos++], col);                        // TINYINT
            case 0x32: col.Type = ColType.Bit; return (B() != 0, col);                        // BIT
            case 0x34: col.Type = ColType.Int; return ((long)(short)U16(), col);              // SMALLINT
            case 0x38: col.Type = ColType.Int; return ((long)I32(), col);                     // INT
            case 0x7F: col.Type = ColType.BigInt; return (I64(), col);                        // BIGINT
            case 0x3E: col.Type = ColType.Float; return (BitConverter.Int64BitsToDouble(I64()), col);
            case 0x3B: col.Type = ColType.Float; return ((double)BitConverter.Int32BitsToSingle(I32()), col);
            case 0x3D: col.Type = ColType.DateTime; return (DateTime8(), col);
            case 0x3A: col.Type = ColType.DateTime; return (DateTime4(), col);
            case 0x3C: col.Type = ColType.Decimal; col.Scale = 4; return (Money8(), col);
            case 0x7A: col.Type = ColType.Decimal; col.Scale = 4; return (I32() / 10000m, col);
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:                  // nullable fixed-size types
            {
                int max = B(); int len = B();
                col.Type = t switch { 0x26 => max == 8 ? ColType.BigInt : ColType.Int, 0x68 => ColType.Bit, 0x6D => ColType.Float, 0x6E => ColType.Decimal, 0x6F => ColType.DateTime, _ => ColType.NVarChar };
                if (t == 0x6E) col.Scale = 4;
                if (len == 0) return (null, col);
                object v = t switch
                {
                    0x26 => len switch { 1 => (long)B(), 2 => (long)(short)U16(), 4 => (long)I32(), _ => I64() },
                    0x68 => B() != 0,
                    0x6D => len == 4 ? (double)BitConverter.Int32BitsToSingle(I32()) : BitConverter.Int64BitsToDouble(I64()),
                    0x6E => len == 4 ? I32() / 10000m : Money8(),
                    0x6F => len == 4 ? DateTime4() : DateTime8(),
                    _ => new Guid(Bytes(16)).ToString(),
                };
                return (v, col);
            }
            case 0x6A: case 0x6C: case 0x37: case 0x3F:                                          // DECIMAL / NUMERIC
            {
                B(); col.Type = ColType.Decimal; col.Precision = B(); col.Scale = B();
                int len = B(); if (len == 0) return (null, col);
                int sign = B(); var m = new byte[16]; Array.Copy(Bytes(len - 1), m, Math.Min(16, len - 1));
                decimal v = new(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), sign == 0, col.Scale);
                return (v, col);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:                   // (N)VARCHAR, (N)CHAR, VARBINARY, BINARY
            {
                int max = U16();
                if (t != 0xA5 && t != 0xAD && v71) Bytes(5);
                if (max == 0xFFFF) return (Plp(t), col);                                        // (MAX) types, TDS 7.2+
                int len = U16(); if (len == 0xFFFF) return (null, col);
                return (Decode(t, Bytes(len)), col);
            }
            case 0x27: case 0x2F: case 0x25: case 0x2D:                                          // old VARCHAR, CHAR, VARBINARY, BINARY
            {
                B(); int len = B(); if (len == 0 && (t == 0x25 || t == 0x2D)) return (null, col);
                var b = Bytes(len); return (t is 0x25 or 0x2D ? b : Encoding.Latin1.GetString(b), col);
            }
            case 0x63: case 0x23: case 0x22:                                                     // NTEXT, TEXT, IMAGE
            {
                I32(); if (t != 0x22 && v71) Bytes(5);
                int len = I32(); if (len < 0) return (null, col);
                col.Type = ColType.NText;
                var b = Bytes(len);
                return (t == 0x63 ? Encoding.Unicode.GetString(b) : t == 0x23 ? Encoding.Latin1.GetString(b) : b, col);
            }
            case 0x28: case 0x29: case 0x2A: case 0x2B:                                          // DATE, TIME, DATETIME2, DATETIMEOFFSET
            {
                int scale = t == 0x28 ? 0 : B(); int len = B();
                col.Type = t == 0x29 ? ColType.NVarChar : ColType.DateTime;
                if (len == 0) return (null, col);
                int timeLen = t == 0x28 ? 0 : t == 0x29 ? len : t == 0x2A ? len - 3 : len - 5;
                long time = (long)ULong(timeLen); long days = t == 0x29 ? 0 : (long)ULong(3);
                var when = new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - scale));
                if (t == 0x2B) when = when.AddMinutes((short)U16());
                return (t == 0x29 ? when.TimeOfDay.ToString() : when, col);
            }
            // XML, SQL_VARIANT, user-defined types and table-valued parameters all end up here and
            // throw, although SQL Server accepts them as RPC parameters.
            default: throw new NotSupportedException($"RPC parameter type 0x{t:X2}");
        }
    }

    static object Decode(byte t, byte[] b) => t switch
    {
        0xE7 or 0xEF => Encoding.Unicode.GetString(b),
        0xA7 or 0xAF => Encoding.Latin1.GetString(b),
        _ => b,
    };

    object Plp(byte t)
    {
        long total = I64(); if (total == -1) return null;
        var ms = new MemoryStream();
        for (int len = I32(); len > 0; len = I32()) ms.Write(Bytes(len));
        return Decode(t, ms.ToArray());
    }

    ulong ULong(int n) { ulong v = 0; for (int i = 0; i < n; i++) v |= (ulong)B() << (8 * i); return v; }
    decimal Money8() { long hi = I32(); long lo = (uint)I32(); return ((hi << 32) | lo) / 10000m; }
    DateTime DateTime8() { int days = I32(); long ticks = (uint)I32(); return new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(ticks * (TimeSpan.TicksPerSecond / 300.0))); }
    DateTime DateTime4() { int days = U16(); int mins = U16(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); }
}
