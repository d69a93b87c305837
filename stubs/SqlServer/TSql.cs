// Stands in for Microsoft SQL Server's T-SQL front end: splits a batch into statements and rewrites the
// T-SQL that the project sends (bracketed names, dbo., TOP, sys.databases, INFORMATION_SCHEMA.TABLES,
// SQL Server date literals, CREATE/ALTER TABLE with SQL Server types and constraints) into SQLite SQL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Turns a T-SQL batch into SQLite statements. Tokenize reads the text into tokens and Split
    /// cuts the token list into statements. ToSqlite then rewrites each statement through Common,
    /// plus CreateTable or AlterTable with ColumnDef for table definitions. Session supplies the
    /// SQL that stands in for sys.databases, INFORMATION_SCHEMA.TABLES and @@ variables. Statements
    /// of forms not handled here are either joined back unchanged or rejected with error 50000.
    /// </summary>
    enum Tk { Word, Ident, Str, Num, Param, Op, Bin, Raw }

    sealed class Token
    {
        public readonly Tk Kind;
        public readonly string Text;
        public readonly bool Space;
        public Token(Tk kind, string text, bool space) { Kind = kind; Text = text; Space = space; }
        public bool Is(string word) => Kind == Tk.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        public bool IsOp(string op) => Kind == Tk.Op && Text == op;
        public bool IsName(string name) => (Kind == Tk.Word || Kind == Tk.Ident) && string.Equals(Text, name, StringComparison.OrdinalIgnoreCase);
        public Token WithSpace(bool space) => new Token(Kind, Text, space);
        public string Sql
        {
            get
            {
                switch (Kind)
                {
                    case Tk.Ident: return "\"" + Text.Replace("\"", "\"\"") + "\"";
                    case Tk.Str: return "'" + Text.Replace("'", "''") + "'";
                    case Tk.Bin: return "X'" + Text + "'";
                    default: return Text;
                }
            }
        }
    }

    /// <summary>An error that goes back to the client as a SQL Server error with its number.</summary>
    sealed class SqlError : Exception
    {
        public readonly int Number;
        public readonly byte Class;
        public readonly bool AbortsBatch;
        public SqlError(int number, string message, bool abortsBatch = false, byte cls = 16) : base(message)
        {
            Number = number; Class = cls; AbortsBatch = abortsBatch;
        }
        public static SqlError Unsupported(string what) =>
            new SqlError(50000, "The SQL Server stand-in does not support: " + what, true);
    }

    static class TSql
    {
        public static List<Token> Tokenize(string s)
        {
            var list = new List<Token>();
            int i = 0, n = s.Length;
            bool space = false;
            while (i < n)
            {
                char c = s[i];
                char next = i + 1 < n ? s[i + 1] : '\0';
                if (char.IsWhiteSpace(c)) { space = true; i++; continue; }
                if (c == '-' && next == '-') { while (i < n && s[i] != '\n') i++; space = true; continue; }
                if (c == '/' && next == '*')
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    if (end < 0) throw new SqlError(113, "Missing end comment mark '*/'.", true);
                    i = end + 2; space = true; continue;
                }
                int start = i;
                if ((c == 'N' || c == 'n') && next == '\'') { i++; c = '\''; }
                if (c == '\'' || c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : c;
                    var sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= n)
                        {
                            if (c == '\'') throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.", true);
                            throw new SqlError(102, "Incorrect syntax near '" + s.Substring(start) + "'.", true);
                        }
                        if (s[i] == close)
                        {
                            if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                            i++; break;
                        }
                        sb.Append(s[i++]);
                    }
                    list.Add(new Token(c == '\'' ? Tk.Str : Tk.Ident, sb.ToString(), space));
                }
                else if (c == '0' && (next == 'x' || next == 'X'))
                {
                    i += 2;
                    while (i < n && Uri.IsHexDigit(s[i])) i++;
                    string hex = s.Substring(start + 2, i - start - 2);
                    list.Add(new Token(Tk.Bin, hex.Length % 2 == 1 ? "0" + hex : hex, space));
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(next)))
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E'))
                    {
                        i++;
                        if (i < n && (s[i] == '+' || s[i] == '-')) i++;
                        while (i < n && char.IsDigit(s[i])) i++;
                    }
                    list.Add(new Token(Tk.Num, s.Substring(start, i - start), space));
                }
                else if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
                {
                    i++;
                    if (c == '@' && i < n && s[i] == '@') i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#' || s[i] == '@')) i++;
                    list.Add(new Token(c == '@' ? Tk.Param : Tk.Word, s.Substring(start, i - start), space));
                }
                else
                {
                    string two = s.Substring(i, Math.Min(2, n - i));
                    string op = two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "!<" || two == "!>" || two == "||" ? two : c.ToString();
                    i += op.Length;
                    list.Add(new Token(Tk.Op, op, space));
                }
                space = false;
            }
            return list;
        }

        /// <summary>Splits a batch into statements: at ';' and where a statement keyword starts a new one
        /// (the project sends several INSERTs separated only by spaces).</summary>
        public static List<List<Token>> Split(List<Token> t)
        {
            var all = new List<List<Token>>();
            var cur = new List<Token>();
            int depth = 0;
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                if (k.IsOp(";") && depth == 0)
                {
                    if (cur.Count > 0) all.Add(cur);
                    cur = new List<Token>();
                    continue;
                }
                if (k.IsOp("(")) depth++;
                else if (k.IsOp(")")) depth--;
                else if (depth == 0 && k.Kind == Tk.Word && cur.Count > 0 && StartsStatement(cur, t, i))
                {
                    all.Add(cur);
                    cur = new List<Token>();
                }
                cur.Add(k);
            }
            if (cur.Count > 0) all.Add(cur);
            return all;
        }

        static bool StartsStatement(List<Token> cur, List<Token> t, int i)
        {
            string first = Upper(cur, 0);
            string prev = Upper(t, i - 1);
            string next = Upper(t, i + 1);
            switch (t[i].Text.ToUpperInvariant())
            {
                case "SELECT":
                    if (prev == "UNION" || prev == "ALL" || prev == "EXCEPT" || prev == "INTERSECT" || prev == "AS") return false;
                    if (first == "INSERT" && !cur.Any(x => x.Is("VALUES"))) return false;
                    return first != "WITH";
                case "INSERT":
                case "DELETE":
                case "UPDATE":
                    return prev != "ON" && prev != "FOR" && prev != "OF";
                case "SET":
                    return (first != "UPDATE" && first != "ALTER") || cur.Skip(1).Any(x => x.Is("SET"));
                case "ALTER":
                case "DROP":
                    return next != "COLUMN" && next != "CONSTRAINT";
                case "CREATE":
                case "USE":
                case "BEGIN":
                case "COMMIT":
                case "ROLLBACK":
                case "SAVE":
                case "DECLARE":
                case "EXEC":
                case "EXECUTE":
                case "TRUNCATE":
                case "PRINT":
                case "IF":
                case "WHILE":
                case "RETURN":
                    return true;
                default:
                    return false;
            }
        }

        public static string Upper(List<Token> t, int i) =>
            i >= 0 && i < t.Count && t[i].Kind == Tk.Word ? t[i].Text.ToUpperInvariant() : "";

        public static string Join(IEnumerable<Token> tokens)
        {
            var sb = new StringBuilder();
            foreach (var t in tokens)
            {
                if (sb.Length > 0 && t.Space) sb.Append(' ');
                sb.Append(t.Sql);
            }
            return sb.ToString();
        }

        /// <summary>The SQLite statements for one T-SQL statement (ALTER TABLE ... ADD a, b gives two).</summary>
        public static List<string> ToSqlite(List<Token> st, Session s, out bool browse)
        {
            browse = st.Count > 2 && st[st.Count - 2].Is("FOR") && st[st.Count - 1].Is("BROWSE");
            if (browse) st = st.GetRange(0, st.Count - 2);
            var t = Common(st, s);
            string w0 = Upper(t, 0), w1 = Upper(t, 1);
            if (w0 == "CREATE")
                t = t.Where(x => !x.Is("CLUSTERED") && !x.Is("NONCLUSTERED")).ToList();
            if (w0 == "CREATE" && w1 == "TABLE") return new List<string> { CreateTable(t) };
            if (w0 == "ALTER" && w1 == "TABLE") return AlterTable(t);
            // EXEC, DECLARE, IF, WHILE, PRINT, SAVE and any ALTER other than ALTER TABLE fail here
            // with error 50000. SQL Server runs these statements.
            if (w0 == "ALTER" || w0 == "EXEC" || w0 == "EXECUTE" || w0 == "DECLARE" || w0 == "IF" || w0 == "WHILE" || w0 == "PRINT" || w0 == "SAVE")
                throw SqlError.Unsupported(Join(st));
            return new List<string> { Join(t) };
        }

        static readonly HashSet<string> AfterTable = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "WHERE", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "ON", "ORDER", "GROUP", "HAVING",
            "UNION", "EXCEPT", "INTERSECT", "FOR", "OPTION", "WITH", "SELECT", "INSERT", "UPDATE", "DELETE", "SET"
        };

        static List<Token> Common(List<Token> t, Session s)
        {
            // TOP n / TOP (n) becomes LIMIT n at the end of its SELECT.
            var limits = new Dictionary<int, List<Token>>();
            var skip = new HashSet<int>();
            for (int i = 1; i < t.Count; i++)
            {
                if (!t[i].Is("TOP") || !(t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT") || t[i - 1].Is("ALL"))) continue;
                int j = i + 1;
                List<Token> count;
                if (j < t.Count && t[j].IsOp("("))
                {
                    int close = Match(t, j);
                    count = t.GetRange(j + 1, close - j - 1);
                    j = close + 1;
                }
                else if (j < t.Count) count = new List<Token> { t[j++] };
                else throw new SqlError(102, "Incorrect syntax near 'TOP'.", true);
                // TOP ... PERCENT and TOP ... WITH TIES are rejected here, although SQL Server
                // supports both.
                if (j < t.Count && (t[j].Is("PERCENT") || t[j].Is("WITH"))) throw SqlError.Unsupported("TOP ... " + t[j].Text);
                for (int k = i; k < j; k++) skip.Add(k);
                // The LIMIT goes at the end of the SELECT's scope. That is the first unmatched ')'
                // or top-level UNION/EXCEPT/INTERSECT, so any ORDER BY in that scope comes before
                // it.
                int end = ScopeEnd(t, j);
                if (!limits.TryGetValue(end, out var lim)) limits[end] = lim = new List<Token>();
                lim.Add(new Token(Tk.Word, "LIMIT", true));
                lim.AddRange(count.Select((x, n) => n == 0 ? x.WithSpace(true) : x));
            }

            var o = new List<Token>();
            bool pendingSpace = false;
            void Add(Token k) { o.Add(pendingSpace && !k.Space ? k.WithSpace(true) : k); pendingSpace = false; }
            for (int i = 0; i <= t.Count; i++)
            {
                if (limits.TryGetValue(i, out var lim)) o.AddRange(lim);
                if (i == t.Count) break;
                var k = t[i];
                if (skip.Contains(i)) { pendingSpace |= k.Space; continue; }
                bool dotNext = i + 1 < t.Count && t[i + 1].IsOp(".");
                if (k.IsName("dbo") && dotNext && i + 2 < t.Count && !t[i + 2].IsOp("."))
                {
                    pendingSpace |= k.Space; i++; continue;
                }
                if (k.IsName("sys") && dotNext && i + 2 < t.Count && t[i + 2].IsName("databases"))
                {
                    Add(new Token(Tk.Raw, s.DatabasesSql(), k.Space));
                    i += 2;
                    Alias(t, i + 1, o, "databases");
                    continue;
                }
                if (k.IsName("INFORMATION_SCHEMA") && dotNext && i + 2 < t.Count && t[i + 2].IsName("TABLES"))
                {
                    Add(new Token(Tk.Raw, s.TablesSql(), k.Space));
                    i += 2;
                    Alias(t, i + 1, o, "TABLES");
                    continue;
                }
                if (k.Is("IN") && i + 2 < t.Count && t[i + 1].IsOp("(") && t[i + 2].IsOp(")"))
                    throw new SqlError(102, "Incorrect syntax near ')'.", true);
                if (k.Kind == Tk.Param && k.Text.StartsWith("@@"))
                {
                    Add(new Token(Tk.Raw, s.GlobalVariable(k.Text), k.Space));
                    continue;
                }
                if (k.Kind == Tk.Str && (k.Text.IndexOf(':') > 0 || MonthName.IsMatch(k.Text)) && TryDate(k.Text, out var date))
                {
                    Add(new Token(Tk.Str, Canon(date), k.Space));
                    continue;
                }
                Add(k);
            }
            return o;
        }

        static void Alias(List<Token> t, int next, List<Token> o, string alias)
        {
            if (next >= t.Count || t[next].Kind == Tk.Op || AfterTable.Contains(t[next].Text) && t[next].Kind == Tk.Word)
                o.Add(new Token(Tk.Raw, "AS " + alias, true));
        }

        static int ScopeEnd(List<Token> t, int from)
        {
            int depth = 0;
            for (int k = from; k < t.Count; k++)
            {
                if (t[k].IsOp("(")) depth++;
                else if (t[k].IsOp(")")) { if (depth == 0) return k; depth--; }
                else if (depth == 0 && (t[k].Is("UNION") || t[k].Is("EXCEPT") || t[k].Is("INTERSECT"))) return k;
            }
            return t.Count;
        }

        static int Match(List<Token> t, int open)
        {
            int depth = 0;
            for (int k = open; k < t.Count; k++)
            {
                if (t[k].IsOp("(")) depth++;
                else if (t[k].IsOp(")") && --depth == 0) return k;
            }
            throw new SqlError(102, "Incorrect syntax near '('.", true);
        }

        static List<List<Token>> SplitCommas(List<Token> t, int from, int to)
        {
            var parts = new List<List<Token>> { new List<Token>() };
            int depth = 0;
            for (int k = from; k < to; k++)
            {
                if (t[k].IsOp("(")) depth++;
                else if (t[k].IsOp(")")) depth--;
                else if (depth == 0 && t[k].IsOp(",")) { parts.Add(new List<Token>()); continue; }
                parts[parts.Count - 1].Add(t[k]);
            }
            return parts.Where(p => p.Count > 0).ToList();
        }

        static string CreateTable(List<Token> t)
        {
            int open = t.FindIndex(x => x.IsOp("("));
            if (open < 0) throw new SqlError(102, "Incorrect syntax near '" + t[t.Count - 1].Text + "'.", true);
            int close = Match(t, open);
            // Anything after the column list (ON [PRIMARY], TEXTIMAGE_ON ...) is SQL Server storage placement.
            return Join(t.Take(open)) + " (" + string.Join(", ", SplitCommas(t, open + 1, close).Select(ColumnDef)) + ")";
        }

        static List<string> AlterTable(List<Token> t)
        {
            string table = t.Count > 2 ? t[2].Sql : "";
            string op = Upper(t, 3), what = Upper(t, 4);
            if (op == "ADD" && what == "CONSTRAINT" && (Upper(t, 6) == "PRIMARY" || Upper(t, 6) == "UNIQUE"))
            {
                // SQLite cannot add a constraint to a table: a unique index of the constraint's name keeps the rule
                // (and is what the stand-in reports as the table's key).
                int open = t.FindIndex(6, x => x.IsOp("("));
                int close = Match(t, open);
                // In this SQLite unique index, any number of rows may hold NULL in a key column. A
                // SQL Server UNIQUE constraint allows one such row, and a PRIMARY KEY allows none.
                return new List<string> { "CREATE UNIQUE INDEX " + t[5].Sql + " ON " + table + " (" + Join(t.GetRange(open + 1, close - open - 1)) + ")" };
            }
            if (op == "ADD" && what != "CONSTRAINT" && what != "PRIMARY" && what != "UNIQUE" && what != "FOREIGN" && what != "CHECK")
                return SplitCommas(t, what == "COLUMN" ? 5 : 4, t.Count)
                    .Select(d => "ALTER TABLE " + table + " ADD COLUMN " + ColumnDef(d)).ToList();
            if (op == "DROP" && what == "CONSTRAINT" && t.Count > 5)
                return new List<string> { "DROP INDEX " + t[5].Sql };
            if (op == "DROP" && what == "COLUMN")
                return new List<string> { Join(t) };
            // Adding a FOREIGN KEY or CHECK constraint, or an unnamed PRIMARY KEY or UNIQUE
            // constraint, ends here as unsupported, though SQL Server accepts these ALTER TABLE
            // forms.
            throw SqlError.Unsupported(Join(t));
        }

        /// <summary>A column definition with the SQL Server rules SQLite lacks: case- and trailing-space-insensitive
        /// text (collation TSQL), the declared length (8152), and the declared type (245, 8114, 241).</summary>
        static string ColumnDef(List<Token> def)
        {
            string first = Upper(def, 0);
            if (first == "CONSTRAINT" || first == "PRIMARY" || first == "UNIQUE" || first == "FOREIGN" || first == "CHECK")
                return Join(def);
            var head = new List<Token> { def[0] };
            int i = 1;
            string type = null, arg = null;
            if (i < def.Count && (def[i].Kind == Tk.Word || def[i].Kind == Tk.Ident))
            {
                type = def[i].Text.ToLowerInvariant();
                head.Add(new Token(Tk.Word, def[i].Text, true));
                i++;
                if (i < def.Count && def[i].IsOp("("))
                {
                    int close = Match(def, i);
                    arg = Join(def.GetRange(i + 1, close - i - 1));
                    // (max) is kept as a length beyond 4000/8000, which reads back as max.
                    head.AddRange(def.GetRange(i, close - i + 1).Select(x => x.Is("max") ? new Token(Tk.Num, "2147483647", x.Space) : x));
                    i = close + 1;
                }
            }
            string c = def[0].Sql, checks = "";
            switch (type)
            {
                case "char": case "varchar": case "nchar": case "nvarchar":
                    checks = " COLLATE TSQL";
                    if (!string.Equals(arg, "max", StringComparison.OrdinalIgnoreCase))
                        checks += " CONSTRAINT E8152 CHECK (length(" + c + ") <= " + (arg ?? "1") + ")";
                    break;
                case "text": case "ntext":
                    checks = " COLLATE TSQL";
                    break;
                case "bigint": case "int": case "smallint": case "tinyint": case "bit":
                    // Only the storage type is checked, so an integer outside the declared type's
                    // range is kept (300 in a tinyint). SQL Server reports an arithmetic overflow
                    // in that case. A bit column also keeps any integer here, where SQL Server
                    // stores 0 or 1.
                    checks = " CONSTRAINT E245 CHECK (typeof(" + c + ") IN ('integer', 'null'))";
                    break;
                case "float": case "real": case "decimal": case "numeric": case "money": case "smallmoney":
                    checks = " CONSTRAINT E8114 CHECK (typeof(" + c + ") IN ('real', 'integer', 'null'))";
                    break;
                case "datetime": case "smalldatetime": case "datetime2": case "date":
                    checks = " CONSTRAINT E241 CHECK (" + c + " IS NULL OR typeof(" + c + ") = 'text' AND julianday(" + c + ") IS NOT NULL)";
                    break;
            }
            return Join(head) + checks + (i < def.Count ? " " + Join(def.Skip(i)) : "");
        }

        static readonly string[] DateFormats =
        {
            "yyyy-MM-dd HH:mm:ss.fff", "yyyyMMdd H:mm:ss.FFFFFFF", "yyyyMMdd H:mm:ss", "yyyyMMdd H:mm",
            "yyyy-MM-dd H:mm:ss.FFFFFFF", "yyyy-MM-dd H:mm:ss", "yyyy-MM-dd H:mm", "yyyy-MM-ddTH:mm:ss.FFFFFFF", "yyyy-MM-ddTH:mm:ss",
            "M/d/yyyy H:mm:ss.FFFFFFF", "M/d/yyyy H:mm:ss", "M/d/yyyy H:mm", "M/d/yyyy h:mm:ss tt", "M/d/yyyy h:mm tt",
            "M.d.yyyy H:mm:ss", "M.d.yyyy H:mm", "M-d-yyyy H:mm:ss", "M-d-yyyy H:mm", "yyyy-MM-dd", "yyyyMMdd", "M/d/yyyy",
            "d-MMM-yy", "d-MMM-yyyy", "H:mm", "H:mm:ss"
        };

        static readonly System.Text.RegularExpressions.Regex MonthName = new System.Text.RegularExpressions.Regex(@"^\s*\d{1,2}-[A-Za-z]{3}-\d{2,4}\s*$");

        /// <summary>Reads a date the way SQL Server (us_english, mdy) reads a character string; a time alone falls on 1900-01-01.</summary>
        public static bool TryDate(string s, out DateTime d)
        {
            // Only the fixed formats in DateFormats are read. Strings that SQL Server would accept
            // as dates in other layouts, such as a spelled-out month first, are left as plain
            // text.
            if (!DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out d)) return false;
            if (d.Date == DateTime.MinValue.Date) d = new DateTime(1900, 1, 1).Add(d.TimeOfDay);
            return d.Year >= 1753;
        }

        /// <summary>SQL Server datetime keeps 1/300 s; dates are stored as sortable text at that precision.</summary>
        public static DateTime Round300(DateTime d)
        {
            long t300 = (long)Math.Round(d.TimeOfDay.Ticks / 10000.0 * 0.3, MidpointRounding.AwayFromZero);
            return d.Date.AddMilliseconds(Math.Round(t300 / 0.3, MidpointRounding.AwayFromZero));
        }

        public static string Canon(DateTime d) => Round300(d).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

        public static string Literal(string s) => "'" + s.Replace("'", "''") + "'";
    }
}
