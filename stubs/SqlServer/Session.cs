// Stands in for one Microsoft SQL Server connection: login, SQL batches, RPC sp_executesql,
// transaction-manager requests, FMTONLY/NO_BROWSETABLE, USE and CREATE/ALTER/DROP DATABASE; the
// statements themselves run on the database's SQLite file through Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class Session
    {
        readonly Server server;
        readonly TcpClient client;
        readonly Stream net;
        public readonly int Spid;
        int packetSize = 4096;
        string loginDb = "master";
        public string Db = "master";
        SqliteConnection conn;
        int tranCount;
        long tranId, lastRowCount;
        bool fmtOnly, browse, noCount;

        public Session(Server server, TcpClient client)
        {
            this.server = server;
            this.client = client;
            net = client.GetStream();
            Spid = server.NextSpid();
        }

        public void Run()
        {
            lock (server.Sessions) server.Sessions.Add(this);
            try { Loop(); }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("session " + Spid + ": " + e); }
            finally
            {
                lock (server.Sessions) server.Sessions.Remove(this);
                conn?.Dispose();
                client.Close();
            }
        }

        void Loop()
        {
            var header = new byte[8];
            while (true)
            {
                var msg = new MemoryStream();
                int type = 0, firstStatus = -1, status;
                do
                {
                    if (!ReadFull(header)) return;
                    type = header[0]; status = header[1];
                    if (firstStatus < 0) firstStatus = status;
                    var body = new byte[(header[2] << 8 | header[3]) - 8];
                    if (!ReadFull(body)) return;
                    msg.Write(body, 0, body.Length);
                } while ((status & 1) == 0);

                var o = new TdsOut();
                int nextPacketSize = packetSize;
                if ((firstStatus & 0x18) != 0 && type != 0x06)
                {
                    // A reset here does only three things: it rolls back unless bit 0x10 is set,
                    // returns to the login database, and clears FMTONLY, NO_BROWSETABLE and
                    // NOCOUNT. The SQLite connection stays open when the database is unchanged, so
                    // temporary objects survive, unlike a SQL Server reset.
                    Reset((firstStatus & 0x10) == 0);
                    o.Env(18, new byte[0], new byte[0]);
                }
                var r = new TdsIn(msg.ToArray());
                switch (type)
                {
                    case 0x12: Prelogin(o); break;
                    case 0x10: nextPacketSize = Login(r, o); break;
                    case 0x01: r.SkipAllHeaders(); Batch(r.Ucs2(r.Remaining / 2), null, o, 0xFD); o.Finish(); break;
                    case 0x03: Rpc(r, o); break;
                    case 0x0E: TransactionManager(r, o); break;
                    // Requests are handled one at a time on this thread, so an attention is read
                    // only after the reply before it has been sent. It cancels nothing and just
                    // gets a DONE with the attention bit.
                    case 0x06: o.Done(0xFD, TdsOut.Attention, 0, 0); break;
                    // Bulk load and the other message types that SQL Server accepts end here in
                    // error 50000.
                    default: o.Message(0xAA, 50000, 16, "The SQL Server stand-in does not support TDS message type 0x" + type.ToString("X2")); o.Finish(); break;
                }
                o.Send(net, Spid, packetSize);
                packetSize = nextPacketSize;
            }
        }

        bool ReadFull(byte[] buffer)
        {
            for (int off = 0; off < buffer.Length;)
            {
                int n = net.Read(buffer, off, buffer.Length - off);
                if (n <= 0) return false;
                off += n;
            }
            return true;
        }

        static void Prelogin(TdsOut o)
        {
            // VERSION 16.0.2000, ENCRYPTION = NOT_SUP (no TLS), INSTOPT = 0 (instance matches), THREADID, MARS off.
            byte[] options = { 0x00, 0, 26, 0, 6, 0x01, 0, 32, 0, 1, 0x02, 0, 33, 0, 1, 0x03, 0, 34, 0, 0, 0x04, 0, 34, 0, 1, 0xFF };
            foreach (var b in options) o.B(b);
            foreach (var b in new byte[] { 16, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 }) o.B(b);
        }

        /// <summary>LOGIN7: SQL and integrated logins are accepted without a check; the database must exist.</summary>
        int Login(TdsIn r, TdsOut o)
        {
            int requested = r.I32At(8);
            string user = r.StrAt(40), db = r.StrAt(68);
            if (db.Length == 0) db = "master";
            if (!OpenDb(db))
            {
                o.Message(0xAA, 4060, 11, "Cannot open database \"" + db + "\" requested by the login. The login failed.");
                o.Message(0xAA, 18456, 14, "Login failed for user '" + user + "'.");
                o.Done(0xFD, TdsOut.Failed, 0, 0);
                return packetSize;
            }
            loginDb = Db;
            int size = requested == 0 ? 4096 : Math.Max(512, Math.Min(32767, requested));
            o.Env(1, Db, "master");
            o.Env(7, TdsOut.Collation, new byte[0]);
            o.Env(2, "us_english", "");
            o.LoginAck();
            o.Env(4, size.ToString(CultureInfo.InvariantCulture), packetSize.ToString(CultureInfo.InvariantCulture));
            o.Done(0xFD, 0, 0, 0);
            return size;
        }

        void Reset(bool rollback)
        {
            if (rollback && tranCount > 0) { Raw("ROLLBACK"); tranCount = 0; }
            if (!string.Equals(Db, loginDb, StringComparison.OrdinalIgnoreCase)) OpenDb(loginDb);
            fmtOnly = browse = noCount = false;
        }

        bool OpenDb(string name)
        {
            string file = server.FindFile(name);
            if (file == null) return false;
            var c = new SqliteConnection("Data Source=" + file + ";Pooling=False;Default Timeout=30");
            c.Open();
            c.CreateCollation("TSQL", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
            c.CreateFunction<string, string, string>("DATABASEPROPERTYEX", (d, p) => d == null || p == null ? null : server.Property(d, p));
            using (var cmd = c.CreateCommand()) { cmd.CommandText = "PRAGMA journal_mode=WAL"; cmd.ExecuteNonQuery(); }
            conn?.Dispose();
            conn = c;
            Db = server.NameOf(file);
            return true;
        }

        void Raw(string sql)
        {
            using (var cmd = conn.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }
        }

        void Rpc(TdsIn r, TdsOut o)
        {
            r.SkipAllHeaders();
            while (r.Remaining > 0)
            {
                int nameLength = r.U16();
                // Only procedure id 10 is recognised. Every procedure other than sp_executesql,
                // named or by id, ends in error 2812 below, where SQL Server would run it.
                string proc = nameLength == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "#proc") : r.Ucs2(nameLength);
                r.U16();
                var args = new List<KeyValuePair<string, object>>();
                SqlError failed = null;
                try
                {
                    while (r.Remaining > 0 && r.Peek != 0x80 && r.Peek != 0xFF && r.Peek != 0xFE)
                    {
                        string name = r.BVarChar();
                        r.U8();
                        args.Add(new KeyValuePair<string, object>(name, r.Value()));
                    }
                }
                catch (SqlError e) { failed = e; r.P = int.MaxValue / 2; }
                bool more = r.Remaining > 0;
                if (more) r.U8();
                if (failed == null && string.Equals(proc, "sp_executesql", StringComparison.OrdinalIgnoreCase) && args.Count > 0 && args[0].Value is string sql)
                {
                    var prms = new Dictionary<string, object>();
                    // The second argument, the parameter declaration list, is skipped. Values are
                    // bound by name with no check against their declared types, which SQL Server
                    // does make.
                    foreach (var a in args.Skip(2)) prms[a.Key] = a.Value;
                    bool error = Batch(sql, prms, o, 0xFF);
                    o.ReturnStatus(error ? -6 : 0);
                    o.Done(0xFE, (more ? TdsOut.More : 0) | (error ? TdsOut.Failed : 0), 0, 0);
                }
                else
                {
                    o.Error(failed ?? new SqlError(2812, "Could not find stored procedure '" + proc + "'."));
                    o.Done(0xFE, (more ? TdsOut.More : 0) | TdsOut.Failed, 0, 0);
                }
                if (failed != null) break;
            }
        }

        void TransactionManager(TdsIn r, TdsOut o)
        {
            r.SkipAllHeaders();
            int request = r.U16();
            try
            {
                if (request == 5) Begin(o);
                else if (request == 7 || request == 8)
                {
                    r.BVarChar();
                    bool beginAgain = r.Remaining > 0 && r.U8() != 0;
                    if (request == 7) Commit(o); else Rollback(o);
                    if (beginAgain) Begin(o);
                }
                else throw SqlError.Unsupported("transaction manager request " + request);
                o.Done(0xFD, 0, 0, 0);
            }
            catch (SqlError e) { o.Error(e); o.Done(0xFD, TdsOut.Failed, 0, 0); }
            catch (SqliteException e) { o.Error(Map(e, "")); o.Done(0xFD, TdsOut.Failed, 0, 0); }
        }

        void Begin(TdsOut o)
        {
            if (tranCount++ > 0) return;
            // BEGIN IMMEDIATE takes SQLite's database-wide write lock at once. While one session
            // holds a transaction, another session's BEGIN or write waits up to the 30-second
            // Default Timeout and then gets 1222, whereas SQL Server locks only what it touches.
            try { Raw("BEGIN IMMEDIATE"); }
            catch { tranCount = 0; throw; }
            o.Env(8, BitConverter.GetBytes(++tranId), new byte[0]);
        }

        void Commit(TdsOut o)
        {
            if (tranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            if (--tranCount > 0) return;
            Raw("COMMIT");
            o.Env(9, new byte[0], BitConverter.GetBytes(tranId));
        }

        void Rollback(TdsOut o)
        {
            if (tranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            tranCount = 0;
            Raw("ROLLBACK");
            o.Env(10, new byte[0], BitConverter.GetBytes(tranId));
        }

        /// <summary>Runs the statements of a batch; returns true when one failed.</summary>
        bool Batch(string sql, Dictionary<string, object> prms, TdsOut o, int doneToken)
        {
            bool failed = false;
            List<List<Token>> statements;
            try { statements = TSql.Split(TSql.Tokenize(sql)); }
            catch (SqlError e) { o.Error(e); o.Done(doneToken, TdsOut.More | TdsOut.Failed, 0, 0); return true; }
            foreach (var st in statements)
            {
                SqlError error;
                try { Statement(st, prms, o, doneToken); continue; }
                catch (SqlError e) { error = e; }
                catch (SqliteException e) { error = Map(e, TSql.Join(st)); }
                catch (InvalidOperationException e) when (e.Message.StartsWith("Must add values", StringComparison.Ordinal))
                {
                    error = new SqlError(137, "Must declare the scalar variable \"" + e.Message.Substring(e.Message.LastIndexOf(' ') + 1).TrimEnd('.') + "\".", true);
                }
                catch (Exception e) when (!(e is IOException))
                {
                    error = new SqlError(50000, "The SQL Server stand-in failed: " + e.Message, true);
                }
                failed = true;
                o.Error(error);
                o.Done(doneToken, TdsOut.More | TdsOut.Failed, 0, 0);
                if (error.AbortsBatch) break;
            }
            return failed;
        }

        void Statement(List<Token> st, Dictionary<string, object> prms, TdsOut o, int doneToken)
        {
            string w0 = TSql.Upper(st, 0), w1 = TSql.Upper(st, 1);
            string name = st.Count > 2 ? st[2].Text : "";
            switch (w0)
            {
                case "SET":
                    Set(st);
                    break;
                case "USE":
                    if (st.Count < 2 || tranCount > 0 || !ValidOpen(st[1].Text))
                        throw new SqlError(911, "Database '" + (st.Count > 1 ? st[1].Text : "") + "' does not exist. Make sure that the name is entered correctly.", true);
                    break;
                case "BEGIN" when w1 == "TRAN" || w1 == "TRANSACTION":
                    Begin(o);
                    break;
                case "COMMIT":
                    Commit(o);
                    break;
                case "ROLLBACK":
                    Rollback(o);
                    break;
                case "CREATE" when w1 == "DATABASE":
                    server.CreateDatabase(name);
                    break;
                case "DROP" when w1 == "DATABASE":
                    server.DropDatabase(name, this);
                    break;
                case "ALTER" when w1 == "DATABASE":
                    AlterDatabase(st);
                    break;
                default:
                    if (fmtOnly && w0 != "SELECT") break;
                    foreach (var sql in TSql.ToSqlite(st, this, out bool browseStatement))
                        Execute(sql, prms, o, doneToken, w0, browse || browseStatement);
                    return;
            }
            o.Done(doneToken, TdsOut.More, 0, 0);

            bool ValidOpen(string db)
            {
                string old = Db;
                if (!OpenDb(db)) return false;
                o.Env(1, Db, old);
                o.Message(0xAB, 5701, 0, "Changed database context to '" + Db + "'.");
                return true;
            }
        }

        void Set(List<Token> st)
        {
            if (st.Count > 1 && st[1].Kind == Tk.Param) throw SqlError.Unsupported("variables");
            bool on = st[st.Count - 1].Is("ON");
            switch (TSql.Upper(st, 1))
            {
                case "FMTONLY": fmtOnly = on; break;
                case "NO_BROWSETABLE": browse = on; break;
                case "NOCOUNT": noCount = on; break;
                // Other session options (ANSI_NULLS, TEXTSIZE, TRANSACTION ISOLATION LEVEL, ...) have no counterpart here.
            }
        }

        void AlterDatabase(List<Token> st)
        {
            string db = st.Count > 2 ? st[2].Text : "";
            if (server.FindFile(db) == null)
                throw new SqlError(5011, "User does not have permission to alter database '" + db + "', the database does not exist, or the database is not in a state that allows access checks.");
            // ALTER DATABASE accepts only SET RECOVERY here; any other option raises the
            // unsupported error.
            if (TSql.Upper(st, 3) != "SET" || TSql.Upper(st, 4) != "RECOVERY") throw SqlError.Unsupported(TSql.Join(st));
            string model = TSql.Upper(st, 5);
            if (model != "FULL" && model != "SIMPLE" && model != "BULK_LOGGED")
                throw new SqlError(102, "Incorrect syntax near '" + (st.Count > 5 ? st[5].Text : "RECOVERY") + "'.", true);
            // The model is only stored for DATABASEPROPERTYEX and the sys.databases rewrite; it
            // has no effect on how SQLite writes or logs the file.
            server.SetProperty(db, "Recovery", model);
        }

        // ---- statements on SQLite ----

        void Execute(string sql, Dictionary<string, object> prms, TdsOut o, int doneToken, string verb, bool browseMode)
        {
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                if (prms != null)
                    foreach (var p in prms) cmd.Parameters.AddWithValue(p.Key, ToSqlite(p.Value));
                using (var rd = cmd.ExecuteReader())
                {
                    if (rd.FieldCount == 0)
                    {
                        int cmdCode = verb == "INSERT" ? 0xC3 : verb == "DELETE" ? 0xC4 : verb == "UPDATE" ? 0xC5 : 0;
                        if (cmdCode != 0) lastRowCount = rd.RecordsAffected;
                        o.Done(doneToken, TdsOut.More | (cmdCode != 0 && !noCount ? TdsOut.Count : 0), cmdCode, Math.Max(0, rd.RecordsAffected));
                        return;
                    }
                    var cols = Columns(rd);
                    var rows = new List<object[]>();
                    while (!fmtOnly && rd.Read())
                    {
                        var v = new object[rd.FieldCount];
                        rd.GetValues(v);
                        rows.Add(v);
                    }
                    Finish(cols, rows);
                    o.ColMetadata(cols);
                    if (browseMode) o.BrowseInfo(cols);
                    foreach (var row in rows) o.Row(cols, row);
                    lastRowCount = rows.Count;
                    o.Done(doneToken, TdsOut.More | (fmtOnly || noCount ? 0 : TdsOut.Count), 0xC1, rows.Count);
                }
            }
        }

        static object ToSqlite(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                case bool b: return b ? 1L : 0L;
                case byte or short or int or long: return System.Convert.ToInt64(v);
                case float or double or decimal: return System.Convert.ToDouble(v);
                case DateTime d: return TSql.Canon(d);
                default: return v;
            }
        }

        /// <summary>The result's columns with the SQL Server type each base column was declared with, and its key flag.</summary>
        List<Col> Columns(SqliteDataReader rd)
        {
            var schema = rd.GetSchemaTable();
            var declared = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            var keys = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            var cols = new List<Col>();
            for (int i = 0; i < rd.FieldCount; i++)
            {
                var row = schema.Rows[i];
                var c = new Col { Name = rd.GetName(i), Table = row["BaseTableName"] as string, Base = row["BaseColumnName"] as string };
                if (string.IsNullOrEmpty(c.Table) || string.IsNullOrEmpty(c.Base) || c.Table.StartsWith("sqlite_", StringComparison.Ordinal))
                {
                    c.Table = c.Base = null;
                    c.Expr = true;
                    if (!Regex.IsMatch(c.Name, @"^[A-Za-z_][\w$#@]*$") || c.Name.Equals("NULL", StringComparison.OrdinalIgnoreCase))
                        c.Name = "";   // an expression without an alias has no name in SQL Server
                }
                else
                {
                    if (!declared.TryGetValue(c.Table, out var decl))
                    {
                        declared[c.Table] = decl = TableInfo(c.Table, out var key);
                        keys[c.Table] = key;
                    }
                    decl.TryGetValue(c.Base, out string type);
                    c.Nullable = !(row["AllowDBNull"] is bool allow) || allow;
                    c.Key = keys[c.Table].Contains(c.Base);
                    Declared(c, type ?? "");
                }
                cols.Add(c);
            }
            return cols;
        }

        /// <summary>Declared column types, and the key: the primary key, else the narrowest unique index
        /// (ALTER TABLE ... ADD CONSTRAINT ... PRIMARY KEY is kept as a unique index).</summary>
        Dictionary<string, string> TableInfo(string table, out HashSet<string> key)
        {
            var types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            key = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            string quoted = TSql.Literal(table);
            foreach (var r in Query("SELECT name, type, pk FROM pragma_table_info(" + quoted + ")"))
            {
                types[(string)r[0]] = r[1] as string ?? "";
                if ((long)r[2] > 0) key.Add((string)r[0]);
            }
            if (key.Count > 0) return types;
            List<object[]> best = null;
            foreach (var ix in Query("SELECT name FROM pragma_index_list(" + quoted + ") WHERE \"unique\" = 1 AND partial = 0 ORDER BY name"))
            {
                var columns = Query("SELECT name FROM pragma_index_info(" + TSql.Literal((string)ix[0]) + ")");
                if (best == null || columns.Count < best.Count) best = columns;
            }
            if (best != null) foreach (var r in best) key.Add((string)r[0]);
            return types;
        }

        List<object[]> Query(string sql)
        {
            var list = new List<object[]>();
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                using (var rd = cmd.ExecuteReader())
                    while (rd.Read()) { var v = new object[rd.FieldCount]; rd.GetValues(v); list.Add(v); }
            }
            return list;
        }

        static void Declared(Col c, string decl)
        {
            var m = Regex.Match(decl.ToLowerInvariant(), @"^\s*[\[""]?(\w+)[\]""]?\s*(?:\(\s*(\w+)\s*(?:,\s*\d+\s*)?\))?");
            string type = m.Groups[1].Value, arg = m.Groups[2].Value;
            int size = arg == "" ? 1 : arg == "max" ? -1 : int.Parse(arg, CultureInfo.InvariantCulture);
            switch (type)
            {
                case "bigint": c.Kind = 'i'; c.Size = 8; break;
                case "int": case "integer": c.Kind = 'i'; c.Size = 4; break;
                case "smallint": c.Kind = 'i'; c.Size = 2; break;
                case "tinyint": c.Kind = 'i'; c.Size = 1; break;
                case "bit": c.Kind = 'b'; break;
                case "real": c.Kind = 'f'; c.Size = 4; break;
                // decimal, numeric and the money types come back as 8-byte floats rather than
                // exact decimals, so digits beyond a double's precision are lost.
                case "float": case "double": case "decimal": case "numeric": case "money": case "smallmoney": c.Kind = 'f'; c.Size = 8; break;
                case "datetime": case "smalldatetime": case "datetime2": case "date": c.Kind = 'd'; break;
                case "char": case "varchar": case "nchar": case "nvarchar": c.Kind = 's'; c.Size = size > 4000 ? -1 : size; break;
                case "text": case "ntext": case "clob": case "xml": c.Kind = 's'; c.Size = -1; break;
                // A uniqueidentifier column is sent as a 36-character string, not as SQL Server's
                // GUID type, so a client reads a string from it.
                case "uniqueidentifier": c.Kind = 's'; c.Size = 36; break;
                case "binary": case "varbinary": c.Kind = 'x'; c.Size = size > 8000 ? -1 : size; break;
                case "image": case "blob": c.Kind = 'x'; c.Size = -1; break;
            }
        }

        /// <summary>Types of expression columns from their values (a COUNT is int), and every value in its column's kind.</summary>
        static void Finish(List<Col> cols, List<object[]> rows)
        {
            for (int i = 0; i < cols.Count; i++)
            {
                var c = cols[i];
                // SQL Server takes an expression's type from the expression, but here it is
                // guessed from the values of this result. An empty or all-NULL result reports int,
                // and whole numbers outside the int range report bigint.
                if (c.Kind == '?')
                {
                    var values = rows.Select(r => r[i]).Where(v => !(v is DBNull)).ToList();
                    if (values.Any(v => v is byte[])) { c.Kind = 'x'; c.Size = -1; }
                    else if (values.Any(v => v is string)) { c.Kind = 's'; c.Size = Math.Max(1, values.Max(v => System.Convert.ToString(v, CultureInfo.InvariantCulture).Length)); }
                    else if (values.Any(v => v is double)) { c.Kind = 'f'; c.Size = 8; }
                    else { c.Kind = 'i'; c.Size = values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? 4 : 8; }
                }
                foreach (var r in rows) r[i] = ToKind(c, r[i]);
                if (rows.Any(r => r[i] == null)) c.Nullable = true;
                if (c.Kind == 's' && (c.Size > 4000 || rows.Any(r => r[i] is string s && s.Length > c.Size))) c.Size = -1;
                if (c.Kind == 'x' && (c.Size > 8000 || rows.Any(r => r[i] is byte[] b && b.Length > c.Size))) c.Size = -1;
            }
        }

        static object ToKind(Col c, object v)
        {
            if (v is DBNull || v == null) return null;
            switch (c.Kind)
            {
                case 'i':
                case 'b':
                    long l;
                    if (v is long x) l = x;
                    else if (v is double d && d == Math.Floor(d) && Math.Abs(d) < 9.2e18) l = (long)d;
                    else if (!(v is string s && long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l)))
                        throw new SqlError(245, "Conversion failed when converting the value '" + v + "' to data type " + (c.Kind == 'b' ? "bit" : "int") + ".");
                    if (c.Kind == 'b') return l != 0;
                    long limit = c.Size == 8 ? long.MaxValue : (1L << (8 * c.Size - 1)) - 1;
                    if (c.Size == 1 ? l < 0 || l > 255 : l > limit || l < -limit - 1)
                        throw new SqlError(8115, "Arithmetic overflow error converting expression to data type int.");
                    return l;
                case 'f':
                    if (v is long || v is double) return System.Convert.ToDouble(v);
                    if (v is string fs && double.TryParse(fs, NumberStyles.Float, CultureInfo.InvariantCulture, out double f)) return f;
                    throw new SqlError(8114, "Error converting data type nvarchar to float.");
                case 'd':
                    if (v is string ds && TSql.TryDate(ds, out var date)) return date;
                    throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
                case 's':
                    if (v is byte[] bytes) return Encoding.Unicode.GetString(bytes);
                    return v is double dv ? dv.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(v, CultureInfo.InvariantCulture);
                default:
                    return v as byte[] ?? Encoding.Unicode.GetBytes(System.Convert.ToString(v, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>SQLite's message as the SQL Server error with its number.</summary>
        static SqlError Map(SqliteException e, string statement)
        {
            var m = Regex.Match(e.Message, @"^SQLite Error \d+: '(.*)'\.$", RegexOptions.Singleline);
            string text = m.Success ? m.Groups[1].Value : e.Message;
            string Arg(string prefix) => text.Substring(prefix.Length).Trim();
            bool drop = statement.StartsWith("DROP", StringComparison.OrdinalIgnoreCase);
            // Busy and locked codes become 1222 once SQLite's 30-second wait runs out, while SQL
            // Server by default keeps waiting for the lock until the client's command timeout.
            if (e.SqliteErrorCode == 5 || e.SqliteErrorCode == 6) return new SqlError(1222, "Lock request time out period exceeded.");
            if (text.StartsWith("no such table: ") && drop)
                return new SqlError(3701, "Cannot drop the table '" + Arg("no such table: ") + "', because it does not exist or you do not have permission.");
            if (text.StartsWith("no such index: "))
                return new SqlError(3701, "Cannot drop the index '" + Arg("no such index: ") + "', because it does not exist or you do not have permission.");
            if (text.StartsWith("no such table: ")) return new SqlError(208, "Invalid object name '" + Arg("no such table: ") + "'.", true);
            if (text.StartsWith("no such column: ")) return new SqlError(207, "Invalid column name '" + Arg("no such column: ") + "'.", true);
            if (text.StartsWith("ambiguous column name: ")) return new SqlError(209, "Ambiguous column name '" + Arg("ambiguous column name: ") + "'.", true);
            if (text.StartsWith("no such function: ")) return new SqlError(195, "'" + Arg("no such function: ") + "' is not a recognized built-in function name.", true);
            if (text.StartsWith("UNIQUE constraint failed: "))
            {
                string table = Arg("UNIQUE constraint failed: ").Split('.')[0];
                // Every UNIQUE failure, including one on a plain unique index, is reported as the
                // primary-key error 2627 on dbo.<table>. SQL Server gives 2601 for a unique index
                // and names the constraint.
                return new SqlError(2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key in object 'dbo." + table + "'.");
            }
            if (text.StartsWith("NOT NULL constraint failed: "))
            {
                var parts = Arg("NOT NULL constraint failed: ").Split('.');
                return new SqlError(515, "Cannot insert the value NULL into column '" + parts[parts.Length - 1] + "', table '" + parts[0] + "'; column does not allow nulls. " +
                    (statement.StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase) ? "UPDATE" : "INSERT") + " fails.");
            }
            var check = Regex.Match(text, @"^CHECK constraint failed: E(\d+)");
            if (check.Success)
            {
                switch (check.Groups[1].Value)
                {
                    case "8152": return new SqlError(8152, "String or binary data would be truncated.");
                    case "245": return new SqlError(245, "Conversion failed when converting a value to data type int.");
                    case "8114": return new SqlError(8114, "Error converting data type varchar to float.");
                    default: return new SqlError(241, "Conversion failed when converting date and/or time from character string.");
                }
            }
            var exists = Regex.Match(text, @"^(?:table|index) (\S+) already exists");
            if (exists.Success) return new SqlError(2714, "There is already an object named '" + exists.Groups[1].Value.Trim('"') + "' in the database.");
            if (text.StartsWith("duplicate column name: ")) return new SqlError(2705, "Column names in each table must be unique. Column name '" + Arg("duplicate column name: ") + "' is specified more than once.");
            var near = Regex.Match(text, "^near \"(.*)\": syntax error");
            if (near.Success) return new SqlError(102, "Incorrect syntax near '" + near.Groups[1].Value + "'.", true);
            if (text.StartsWith("incomplete input")) return new SqlError(102, "Incorrect syntax near the end of the statement.", true);
            return new SqlError(50000, text, true);
        }

        // ---- pieces the T-SQL rewrite asks for ----

        public string DatabasesSql()
        {
            var names = server.Databases();
            return "(" + string.Join(" UNION ALL ", names.Select((n, i) =>
                "SELECT " + TSql.Literal(n) + " COLLATE TSQL AS name, " + (n == "master" ? 1 : i + 4) + " AS database_id, 'ONLINE' AS state_desc, " +
                TSql.Literal(server.Property(n, "Recovery")) + " AS recovery_model_desc")) + ")";
        }

        public string TablesSql() =>
            "(SELECT " + TSql.Literal(Db) + " AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name COLLATE TSQL AS TABLE_NAME, " +
            "CASE type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE FROM sqlite_master " +
            "WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!')";

        public string GlobalVariable(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "@@TRANCOUNT": return tranCount.ToString(CultureInfo.InvariantCulture);
                // @@ROWCOUNT changes only with INSERT, UPDATE, DELETE and result sets. SET, USE,
                // BEGIN and COMMIT leave it as it was, where SQL Server resets it to 0.
                case "@@ROWCOUNT": return lastRowCount.ToString(CultureInfo.InvariantCulture);
                case "@@SPID": return Spid.ToString(CultureInfo.InvariantCulture);
                // The server name and version are fixed text here.
                case "@@SERVERNAME": return "'SQLSTANDIN'";
                case "@@VERSION": return "'Microsoft SQL Server stand-in (SQLite " + conn.ServerVersion + ")'";
                default: throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".", true);
            }
        }
    }
}
