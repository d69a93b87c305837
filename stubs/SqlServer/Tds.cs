// Stands in for Microsoft SQL Server's network side: the TDS 7.4 messages and tokens that
// System.Data.SqlClient reads and writes (packets, login reply, result sets with browse-mode
// TABNAME/COLINFO, DONE counts, errors, environment changes, RPC parameter values).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>A result column: Kind i=int (Size 1/2/4/8), b=bit, f=float (Size 8/4), d=datetime,
    /// s=nvarchar (Size in chars, -1 = max), x=varbinary (Size in bytes, -1 = max), ?=not yet known.</summary>
    sealed class Col
    {
        public string Name, Table, Base;
        public char Kind = '?';
        public int Size;
        public bool Nullable = true, Key, Expr;
    }

    sealed class TdsIn
    {
        readonly byte[] b;
        public int P;
        public TdsIn(byte[] bytes) { b = bytes; }
        public int Remaining => b.Length - P;
        public byte Peek => b[P];
        public byte U8() => b[P++];
        public int U16() { int v = b[P] | b[P + 1] << 8; P += 2; return v; }
        public int I32() { int v = BitConverter.ToInt32(b, P); P += 4; return v; }
        public long I64() { long v = BitConverter.ToInt64(b, P); P += 8; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(b, P, r, 0, n); P += n; return r; }
        public string Ucs2(int chars) { string s = Encoding.Unicode.GetString(b, P, chars * 2); P += chars * 2; return s; }
        public string BVarChar() => Ucs2(U8());
        public int I32At(int at) => BitConverter.ToInt32(b, at);
        public string StrAt(int at) => Encoding.Unicode.GetString(b, b[at] | b[at + 1] << 8, (b[at + 2] | b[at + 3] << 8) * 2);
        public void SkipAllHeaders() { P += I32At(P); }

        static readonly Encoding Ansi = Encoding.GetEncoding(1252);
        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        /// <summary>Reads TYPE_INFO and the value of an RPC parameter; returns a .NET value or null.</summary>
        public object Value()
        {
            byte t = U8();
            switch (t)
            {
                case 0x1F: return null;                                  // NULL
                case 0x30: return (long)U8();                            // tinyint
                case 0x32: return U8() != 0;                             // bit
                case 0x34: return (long)(short)U16();                    // smallint
                case 0x38: return (long)I32();                           // int
                case 0x7F: return I64();                                 // bigint
                case 0x3B: return (double)BitConverter.ToSingle(Bytes(4), 0);
                case 0x3E: return BitConverter.ToDouble(Bytes(8), 0);
                case 0x3D: return DateTime8();
                case 0x3A: return DateTime4();
                case 0x3C: return Money8();
                case 0x7A: return (decimal)I32() / 10000m;
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
                {
                    U8();                                                // max length
                    int len = U8();
                    if (len == 0) return null;
                    switch (t)
                    {
                        case 0x24: return new Guid(Bytes(16)).ToString().ToUpperInvariant();
                        case 0x68: return U8() != 0;
                        case 0x26: return len == 1 ? U8() : len == 2 ? (short)U16() : len == 4 ? I32() : I64();
                        case 0x6D: return len == 4 ? BitConverter.ToSingle(Bytes(4), 0) : BitConverter.ToDouble(Bytes(8), 0);
                        case 0x6E: return len == 4 ? (decimal)I32() / 10000m : Money8();
                        default: return len == 4 ? DateTime4() : DateTime8();
                    }
                }
                case 0x6A: case 0x6C:                                    // decimal, numeric
                {
                    U8(); U8(); int scale = U8();
                    int len = U8();
                    if (len == 0) return null;
                    bool positive = U8() == 1;
                    var m = Bytes(len - 1);
                    decimal v = 0;
                    for (int i = m.Length - 1; i >= 0; i--) v = v * 256 + m[i];
                    for (int i = 0; i < scale; i++) v /= 10;
                    return positive ? v : -v;
                }
                case 0x28:                                               // date
                    return U8() == 0 ? (object)null : Date3();
                case 0x29: case 0x2A: case 0x2B:                         // time, datetime2, datetimeoffset
                {
                    int scale = U8();
                    int len = U8();
                    if (len == 0) return null;
                    int tlen = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                    long units = 0;
                    var tb = Bytes(tlen);
                    for (int i = tlen - 1; i >= 0; i--) units = units * 256 + tb[i];
                    for (int i = scale; i < 7; i++) units *= 10;
                    if (t == 0x29) return new DateTime(units);
                    var d = Date3().AddTicks(units);
                    // On the wire a datetimeoffset holds the UTC time plus an offset in minutes.
                    // This stub adds the offset to get local time and returns a plain DateTime, so
                    // the offset is lost. SQL Server keeps it as part of the value.
                    if (t == 0x2B) d = d.AddMinutes((short)U16());
                    return d;
                }
                case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                {
                    int max = U16();
                    if (t == 0xA7 || t == 0xAF || t == 0xE7 || t == 0xEF) Bytes(5);   // collation
                    byte[] data;
                    if (max == 0xFFFF) data = Plp();
                    else { int len = U16(); data = len == 0xFFFF ? null : Bytes(len); }
                    return Decode(t, data);
                }
                case 0x22: case 0x23: case 0x63:                         // image, text, ntext
                {
                    I32();
                    if (t != 0x22) Bytes(5);
                    int len = I32();
                    return Decode(t, len == -1 ? null : Bytes(len));
                }
                default:
                    // Parameter types not listed above, such as xml, sql_variant or table-valued
                    // parameters, are refused here, whereas SQL Server accepts them as RPC
                    // parameters.
                    throw SqlError.Unsupported("parameter type 0x" + t.ToString("X2"));
            }
        }

        static object Decode(byte t, byte[] data)
        {
            if (data == null) return null;
            if (t == 0xE7 || t == 0xEF || t == 0x63) return Encoding.Unicode.GetString(data);
            if (t == 0xA7 || t == 0xAF || t == 0x23) return Ansi.GetString(data);
            return data;
        }

        byte[] Plp()
        {
            long total = I64();
            if (total == -1) return null;
            var ms = new MemoryStream();
            for (int len = I32(); len != 0; len = I32()) ms.Write(Bytes(len), 0, len);
            return ms.ToArray();
        }

        DateTime DateTime8() { int days = I32(); long t300 = (uint)I32(); return Base1900.AddDays(days).AddMilliseconds(Math.Round(t300 / 0.3)); }
        DateTime DateTime4() { int days = U16(); int minutes = U16(); return Base1900.AddDays(days).AddMinutes(minutes); }
        decimal Money8() { long hi = I32(); long lo = (uint)I32(); return (decimal)(hi << 32 | lo) / 10000m; }
        DateTime Date3() { var d = Bytes(3); return new DateTime(1, 1, 1).AddDays(d[0] | d[1] << 8 | d[2] << 16); }
    }

    sealed class TdsOut
    {
        readonly MemoryStream ms = new MemoryStream();
        long lastDone = -1;
        public const int More = 0x01, Failed = 0x02, Count = 0x10, Attention = 0x20;
        /// <summary>
        /// Every nvarchar column in ColMetadata is announced with this one collation, whereas SQL
        /// Server sends each column's own collation.
        /// </summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        public void B(int v) => ms.WriteByte((byte)v);
        public void U16(int v) { B(v); B(v >> 8); }
        public void I32(int v) { for (int i = 0; i < 4; i++) B(v >> 8 * i); }
        public void I64(long v) { for (int i = 0; i < 8; i++) B((int)(v >> 8 * i)); }
        public void Bytes(byte[] b) => ms.Write(b, 0, b.Length);
        public void Ucs2(string s) => Bytes(Encoding.Unicode.GetBytes(s));
        public void BVarChar(string s) { s = s ?? ""; B(s.Length); Ucs2(s); }
        public void UsVarChar(string s) { U16(s.Length); Ucs2(s); }
        long Begin(int token) { B(token); long p = ms.Position; U16(0); return p; }
        void End(long p) { long end = ms.Position; ms.Position = p; U16((int)(end - p - 2)); ms.Position = end; }

        public void Env(int type, string newValue, string oldValue) { var p = Begin(0xE3); B(type); BVarChar(newValue); BVarChar(oldValue); End(p); }
        public void Env(int type, byte[] newValue, byte[] oldValue)
        {
            var p = Begin(0xE3); B(type); B(newValue.Length); Bytes(newValue); B(oldValue.Length); Bytes(oldValue); End(p);
        }

        /// <summary>ERROR (0xAA) or INFO (0xAB) token.</summary>
        public void Message(int token, int number, int cls, string text)
        {
            // State and line number are always 1, the server name is fixed and the procedure name
            // is always empty. SQL Server reports the actual state, server, procedure and line of
            // the failing statement.
            var p = Begin(token); I32(number); B(1); B(cls); UsVarChar(text); BVarChar("SQLSTANDIN"); BVarChar(""); I32(1); End(p);
        }
        public void Error(SqlError e) => Message(0xAA, e.Number, e.Class, e.Message);

        public void LoginAck()
        {
            // The reply always claims TDS 7.4, whatever version the client asked for, whereas SQL
            // Server answers with the version it agrees to use with that client.
            var p = Begin(0xAD); B(1); B(0x74); B(0); B(0); B(4); BVarChar("Microsoft SQL Server"); B(16); B(0); B(0x07); B(0xD0); End(p);
        }

        public void Done(int token, int status, int cmd, long count)
        {
            B(token); lastDone = ms.Position; U16(status); U16(cmd); I64(count);
        }

        /// <summary>Ends a batch: the last DONE loses its MORE bit, or a final DONE is added.</summary>
        public void Finish()
        {
            if (lastDone >= 0 && lastDone + 12 == ms.Length)
            {
                ms.Position = lastDone; int s = ms.ReadByte(); ms.Position = lastDone; B(s & ~More); ms.Position = ms.Length;
            }
            else Done(0xFD, 0, 0, 0);
        }

        public void ReturnStatus(int v) { B(0x79); I32(v); }

        public void ColMetadata(List<Col> cols)
        {
            B(0x81); U16(cols.Count);
            foreach (var c in cols)
            {
                I32(0);
                U16((c.Nullable ? 0x01 : 0) | (c.Expr ? 0 : 0x08));   // 0x08: updatable
                // A NOT NULL column of a fixed-size kind goes as the fixed type (no length byte in its rows).
                switch (c.Kind)
                {
                    case 'i': if (c.Nullable) { B(0x26); B(c.Size); } else B(c.Size == 1 ? 0x30 : c.Size == 2 ? 0x34 : c.Size == 4 ? 0x38 : 0x7F); break;
                    case 'b': if (c.Nullable) { B(0x68); B(1); } else B(0x32); break;
                    case 'f': if (c.Nullable) { B(0x6D); B(c.Size); } else B(c.Size == 4 ? 0x3B : 0x3E); break;
                    case 'd': if (c.Nullable) { B(0x6F); B(8); } else B(0x3D); break;
                    case 's': B(0xE7); U16(c.Size < 0 ? 0xFFFF : c.Size * 2); Bytes(Collation); break;
                    default: B(0xA5); U16(c.Size < 0 ? 0xFFFF : c.Size); break;
                }
                BVarChar(c.Name);
            }
        }

        /// <summary>Browse-mode metadata: the base tables (TABNAME) and each column's table, key flag and base name (COLINFO).</summary>
        public void BrowseInfo(List<Col> cols)
        {
            var tables = new List<string>();
            foreach (var c in cols) if (c.Table != null && !tables.Contains(c.Table)) tables.Add(c.Table);
            var p = Begin(0xA4);
            foreach (var t in tables) { B(1); UsVarChar(t); }
            End(p);
            p = Begin(0xA5);
            for (int i = 0; i < cols.Count; i++)
            {
                var c = cols[i];
                bool renamed = c.Base != null && c.Base != c.Name;
                B(i + 1); B(tables.IndexOf(c.Table) + 1);
                B((c.Expr ? 0x04 : 0) | (c.Key ? 0x08 : 0) | (renamed ? 0x20 : 0));
                if (renamed) BVarChar(c.Base);
            }
            End(p);
        }

        /// <summary>A ROW token; values are already converted to the column kinds.</summary>
        public void Row(List<Col> cols, object[] values)
        {
            B(0xD1);
            for (int i = 0; i < cols.Count; i++)
            {
                var c = cols[i];
                object v = values[i];
                switch (c.Kind)
                {
                    case 'i':
                        if (v == null) { B(0); break; }
                        if (c.Nullable) B(c.Size);
                        long l = (long)v; for (int k = 0; k < c.Size; k++) B((int)(l >> 8 * k));
                        break;
                    case 'b':
                        if (v == null) B(0); else { if (c.Nullable) B(1); B((bool)v ? 1 : 0); }
                        break;
                    case 'f':
                        if (v == null) { B(0); break; }
                        if (c.Nullable) B(c.Size);
                        Bytes(c.Size == 4 ? BitConverter.GetBytes((float)(double)v) : BitConverter.GetBytes((double)v));
                        break;
                    case 'd':
                        if (v == null) { B(0); break; }
                        var d = (DateTime)v;
                        int days = (d.Date - Base1900).Days;
                        long t300 = (long)Math.Round(d.TimeOfDay.Ticks / 10000.0 * 0.3, MidpointRounding.AwayFromZero);
                        if (t300 >= 300L * 86400) { days++; t300 = 0; }
                        if (c.Nullable) B(8);
                        I32(days); I32((int)t300);
                        break;
                    default:
                        byte[] data = v == null ? null : c.Kind == 's' ? Encoding.Unicode.GetBytes((string)v) : (byte[])v;
                        if (c.Size >= 0) { if (data == null) U16(0xFFFF); else { U16(data.Length); Bytes(data); } }
                        else if (data == null) I64(-1);
                        else { I64(data.Length); if (data.Length > 0) { I32(data.Length); Bytes(data); } I32(0); }
                        break;
                }
            }
        }

        /// <summary>Sends the message as TDS packets of at most packetSize bytes.</summary>
        public void Send(Stream s, int spid, int packetSize)
        {
            var data = ms.ToArray();
            int off = 0, id = 1;
            do
            {
                int n = Math.Min(packetSize - 8, data.Length - off);
                bool last = off + n >= data.Length;
                int len = n + 8;
                s.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)(len >> 8), (byte)len, (byte)(spid >> 8), (byte)spid, (byte)id++, 0 }, 0, 8);
                s.Write(data, off, n);
                off += n;
            } while (off < data.Length);
            s.Flush();
        }
    }
}
