// Stand-in for SQL Server: runs T-SQL batches and stored procedures on SQLite (Microsoft.Data.Sqlite).
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    /// <summary>变量：T 为类型（i int, l bigint, f float, d datetime, b bit, s 字符串），V 为 .NET 值</summary>
    class Var { public char T; public object V; }

    class Scope : Dictionary<string, Var> { public Scope() : base(StringComparer.OrdinalIgnoreCase) { } }

    class ResultSet { public string[] Names; public char[] Types; public List<object[]> Rows = new List<object[]>(); }

    interface ISink
    {
        void Rows(ResultSet r);
        void Count(int cmd, long n);
    }

    /// <summary>存储过程或 sp_executesql 的参数定义</summary>
    class PDef { public string Name; public char T; public bool Out; public List<Tok> Default; }

    class Proc { public List<PDef> Ps; public List<Tok> Body; }

    class Engine
    {
        const StringComparison OIC = StringComparison.OrdinalIgnoreCase;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public const string DateFmt = "yyyy-MM-dd HH:mm:ss";

        readonly SqliteConnection db;
        readonly Dictionary<string, Proc> procs = new Dictionary<string, Proc>(StringComparer.OrdinalIgnoreCase);

        public Engine()
        {
            db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            db.CreateFunction<object, object, object>("tsql_add", Add, true);
        }

        /// <summary>T-SQL 的 +：两个字符串相连；数字（或可作数字的字符串与数字）相加；有 NULL 得 NULL</summary>
        static object Add(object a, object b)
        {
            if (a is null or DBNull || b is null or DBNull) return null;
            if (a is string x && b is string y) return x + y;
            // When the string is not a number, this stub joins the two values as text. SQL Server
            // instead converts the string to the number's type and raises a conversion error.
            if (a is string || b is string)
            {
                string s = a as string ?? (string)b;
                object num = long.TryParse(s, NumberStyles.Integer, Inv, out var l) ? l
                    : double.TryParse(s, NumberStyles.Float, Inv, out var d) ? d : null;
                if (num == null) return Convert.ToString(a, Inv) + Convert.ToString(b, Inv);
                if (a is string) a = num; else b = num;
            }
            return a is long p && b is long q ? (object)(p + q) : Convert.ToDouble(a, Inv) + Convert.ToDouble(b, Inv);
        }

        /// <summary>T-SQL 类型名 → 类型字母</summary>
        public static char TypeOf(string name)
        {
            if (string.IsNullOrEmpty(name)) return '?';
            int p = name.IndexOf('(');
            switch ((p < 0 ? name : name.Substring(0, p)).Trim().ToLowerInvariant())
            {
                case "int": case "integer": case "smallint": case "tinyint": return 'i';
                case "bigint": return 'l';
                case "bit": return 'b';
                // Decimal, numeric and money values become doubles here, so they lose the exact
                // scale that SQL Server keeps for them.
                case "float": case "real": case "decimal": case "numeric": case "money": case "smallmoney": return 'f';
                case "datetime": case "smalldatetime": case "date": case "datetime2": return 'd';
                case "blob": return '?';
                default: return 's';
            }
        }

        /// <summary>把值转成类型 t 的 .NET 值（int, long, double, DateTime, bool, string）；转不了得 null</summary>
        public static object Conv(object v, char t)
        {
            if (v is null or DBNull) return null;
            // A value that cannot be converted gives null here, where SQL Server raises a
            // conversion error.
            try
            {
                switch (t)
                {
                    case 'i': return v is long l ? (int)l : v is int ? v : (int)Convert.ToDouble(v, Inv);
                    case 'l': return v is long ? v : v is int i ? (long)i : (long)Convert.ToDouble(v, Inv);
                    case 'f': return Convert.ToDouble(v, Inv);
                    case 'b': return v is bool ? v : v is string s ? s == "1" || s.Equals("true", OIC) : Convert.ToDouble(v, Inv) != 0;
                    case 'd': return v is DateTime ? v : DateTime.Parse((string)v, Inv);
                    default:
                        return v is DateTime dt ? dt.ToString(DateFmt, Inv) : v is bool bo ? (bo ? "1" : "0")
                            : v is double f ? f.ToString("R", Inv) : Convert.ToString(v, Inv);
                }
            }
            catch { return null; }
        }

        /// <summary>日期文本（'2024-1-2'、'2024/1/2'、'2024.1.2'、月在前的 '1/2/2024'，可带 ' 8:30'）统一成 DateFmt，与日期列按文本比较时同 SQL Server（us_english）一样</summary>
        public static string DateText(string s) =>
            System.Text.RegularExpressions.Regex.IsMatch(s, @"^(\d{4}([-/.])\d{1,2}\2\d{1,2}|\d{1,2}/\d{1,2}/\d{4})( \d{1,2}:\d{2}(:\d{2})?)?$") && DateTime.TryParse(s, Inv, DateTimeStyles.None, out var d)
                ? d.ToString(DateFmt, Inv) : s;

        /// <summary>.NET 值 → SQLite 参数值</summary>
        static object Bind(object v) => v switch
        {
            null => DBNull.Value,
            DateTime d => d.ToString(DateFmt, Inv),
            bool b => b ? 1L : 0L,
            int i => (long)i,
            decimal m => (double)m,
            string t => DateText(t),
            _ => v
        };

        public void RunBatch(string sql, Scope sc, ISink k) => RunTokens(Tsql.Lex(sql), sc, k);

        void RunTokens(List<Tok> toks, Scope sc, ISink k)
        {
            foreach (var st in Split(toks)) Exec(st, sc, k);
        }

        static readonly HashSet<string> Starts = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "declare", "exec", "execute", "begin", "end", "create", "alter", "drop", "use", "print",
            "insert", "update", "delete", "set", "select" };

        /// <summary>把批处理分成语句：分号，或顶层的语句开头关键字</summary>
        static List<List<Tok>> Split(List<Tok> f)
        {
            var r = new List<List<Tok>>();
            var cur = new List<Tok>();
            int pd = 0, cd = 0;
            for (int i = 0; i < f.Count; i++)
            {
                var t = f[i];
                bool whole = cur.Count > 1 && (cur[0].W("create") || cur[0].W("alter"))
                    && (cur[1].W("proc") || cur[1].W("procedure") || cur[1].W("view"));
                if (!whole && pd == 0 && cd == 0 && cur.Count > 0)
                {
                    if (t.P(";")) { r.Add(cur); cur = new List<Tok>(); continue; }
                    if (t.K == 'w' && Starts.Contains(t.S) && Breaks(t, cur, f[i - 1])) { r.Add(cur); cur = new List<Tok>(); }
                }
                if (t.P("(")) pd++;
                else if (t.P(")")) pd--;
                else if (t.W("case")) cd++;
                else if (t.W("end") && cd > 0) cd--;
                if (!(cur.Count == 0 && t.P(";"))) cur.Add(t);
            }
            if (cur.Count > 0) r.Add(cur);
            return r;
        }

        static bool Breaks(Tok t, List<Tok> cur, Tok prev)
        {
            if (prev.W("on") && !cur[0].W("set") && (t.W("delete") || t.W("update"))) return false;   // ON DELETE / ON UPDATE
            if (t.W("set")) return !cur[0].W("update");
            if (t.W("select"))
                return !(prev.W("union") || prev.W("all") || prev.W("except") || prev.W("intersect"))
                    && !(cur[0].W("insert") && !cur.Any(x => x.W("values")));
            return true;
        }

        void Exec(List<Tok> s, Scope sc, ISink k)
        {
            var t0 = s[0];
            string w = t0.K == 'w' ? t0.S.ToLowerInvariant() : "";
            switch (w)
            {
                // In this stub, PRINT output is dropped and USE does not switch databases. SQL
                // Server sends PRINT text to the client and changes the current database.
                case "begin": case "end": case "use": case "print": return;
                case "declare":
                    foreach (var d in Tsql.Commas(s.Skip(1).ToList()).Where(d => d.Count > 1))
                    {
                        int eq = d.FindIndex(x => x.P("="));
                        sc[d[0].S] = new Var { T = TypeOf(d[1].S) };
                        if (eq > 0) Assign(d[0], d.Skip(eq + 1).ToList(), sc);
                    }
                    return;
                // SET NOCOUNT ON has no effect here, so row counts still reach the client, while
                // SQL Server suppresses them.
                case "set":
                    if (s.Count > 2 && s[1].K == 'v' && s[2].P("=")) Assign(s[1], s.Skip(3).ToList(), sc);
                    return;                                         // SET NOCOUNT / IDENTITY_INSERT … ON：略过
                case "exec": case "execute":
                    ExecCmd(s, sc, k);
                    return;
                case "create": case "alter":
                    if (s.Count > 1 && (s[1].W("proc") || s[1].W("procedure"))) { DefineProc(s); return; }
                    // CREATE DATABASE is accepted and does nothing, and every statement runs in
                    // the one in-memory database.
                    if (s.Count > 1 && s[1].W("database")) return;
                    break;
                case "select":
                    if (s.Count > 2 && s[1].K == 'v' && s[2].P("=")) { SelectAssign(s, sc); return; }
                    break;
            }
            Run(s, sc, k);
        }

        static Var Get(Scope sc, string name) =>
            sc.TryGetValue(name, out var v) ? v : throw new Exception("Must declare the scalar variable \"" + name + "\".");

        void Assign(Tok v, List<Tok> expr, Scope sc)
        {
            var x = Get(sc, v.S);
            x.V = Conv(Eval(expr, sc), x.T);
        }

        /// <summary>SELECT expr 的值</summary>
        object Eval(List<Tok> expr, Scope sc)
        {
            var s = new List<Tok> { new Tok { K = 'w', S = "SELECT" } };
            s.AddRange(expr);
            var rs = Query(s, sc, out _);
            return rs != null && rs.Rows.Count > 0 ? rs.Rows[0][0] : null;
        }

        /// <summary>SELECT @a = x, @b = y FROM … ：取最后一行赋值</summary>
        void SelectAssign(List<Tok> s, Scope sc)
        {
            int from = s.Count, d = 0;
            for (int i = 1; i < s.Count; i++)
            {
                if (s[i].P("(")) d++; else if (s[i].P(")")) d--;
                if (d == 0 && s[i].W("from")) { from = i; break; }
            }
            var items = Tsql.Commas(s.GetRange(1, from - 1));
            var q = new List<Tok> { s[0] };
            foreach (var it in items)
            {
                if (q.Count > 1) q.Add(new Tok { K = 'p', S = "," });
                q.AddRange(it.Skip(2));
            }
            q.AddRange(s.Skip(from));
            var rs = Query(q, sc, out _);
            if (rs.Rows.Count == 0) return;
            var last = rs.Rows[rs.Rows.Count - 1];
            for (int i = 0; i < items.Count; i++)
            {
                var x = Get(sc, items[i][0].S);
                x.V = Conv(last[i], x.T);
            }
        }

        static string ProcKey(string name) => name.Trim().Split('.').Last().Trim('[', ']', '"');

        /// <summary>EXEC (@sql) / EXEC sp_executesql @sql, N'@p type OUTPUT', @v OUTPUT / EXEC 过程名 参数…</summary>
        void ExecCmd(List<Tok> s, Scope sc, ISink k)
        {
            if (s.Count > 2 && s[1].P("("))
            {
                RunBatch(Conv(Eval(s.GetRange(2, s.Count - 3), sc), 's') as string ?? "", new Scope(), k);
                return;
            }
            int i = 1;
            string name = s[i].S;
            while (i + 2 < s.Count && s[i + 1].P(".")) { i += 2; name = s[i].S; }
            var args = new List<(string Name, object V, bool Out, List<Tok> Expr)>();
            foreach (var a0 in Tsql.Commas(s.Skip(i + 1).ToList()).Where(a => a.Count > 0))
            {
                var a = a0;
                string pn = null;
                if (a.Count > 2 && a[0].K == 'v' && a[1].P("=")) { pn = a[0].S; a = a.Skip(2).ToList(); }
                bool o = a[a.Count - 1].W("output") || a[a.Count - 1].W("out");
                if (o) a = a.Take(a.Count - 1).ToList();
                args.Add((pn, Eval(a, sc), o, a));
            }
            List<PDef> defs;
            List<Tok> body;
            int skip = 0;
            if (name.Equals("sp_executesql", OIC))
            {
                body = Tsql.Lex(Conv(args[0].V, 's') as string ?? "");
                defs = args.Count > 1 ? Defs(Tsql.Lex(Conv(args[1].V, 's') as string ?? "")) : new List<PDef>();
                skip = 2;
            }
            else
            {
                if (!procs.TryGetValue(ProcKey(name), out var p)) throw new Exception("Could not find stored procedure '" + name + "'.");
                defs = p.Ps;
                body = p.Body;
            }
            var inner = Call(defs, body, args.Skip(skip).Select(a => (a.Name, a.V)).ToList(), k);
            for (int j = skip; j < args.Count; j++)
            {
                var d = Def(defs, args[j].Name, j - skip);
                // The procedure's parameter is not checked for OUTPUT here, whereas SQL Server
                // refuses an OUTPUT argument for a parameter that is not declared OUTPUT.
                if (args[j].Out && d != null && args[j].Expr.Count == 1 && args[j].Expr[0].K == 'v')
                {
                    var x = Get(sc, args[j].Expr[0].S);
                    x.V = Conv(inner[d.Name].V, x.T);
                }
            }
        }

        static PDef Def(List<PDef> defs, string name, int pos) =>
            name != null ? defs.FirstOrDefault(d => d.Name.Equals(name, OIC)) : pos < defs.Count ? defs[pos] : null;

        /// <summary>@name type[(n)] [= default] [OUTPUT], …</summary>
        static List<PDef> Defs(List<Tok> toks) =>
            Tsql.Commas(toks).Where(d => d.Count > 1 && d[0].K == 'v').Select(d =>
            {
                int eq = d.FindIndex(x => x.P("="));
                bool o = d.Any(x => x.W("output") || x.W("out"));
                return new PDef
                {
                    Name = d[0].S, T = TypeOf(d[1].S), Out = o,
                    Default = eq < 0 ? null : d.Skip(eq + 1).Where(x => !x.W("output") && !x.W("out") && !x.W("readonly")).ToList()
                };
            }).ToList();

        void DefineProc(List<Tok> s)
        {
            int i = 2;
            string name = s[i].S;
            while (i + 2 < s.Count && s[i + 1].P(".")) { i += 2; name = s[i].S; }
            int asAt = i + 1, d = 0;
            for (; asAt < s.Count; asAt++)
            {
                if (s[asAt].P("(")) d++; else if (s[asAt].P(")")) d--;
                if (d == 0 && s[asAt].W("as")) break;
            }
            var ps = s.GetRange(i + 1, asAt - i - 1);
            if (ps.Count > 0 && ps[0].P("(")) ps = ps.GetRange(1, ps.Count - 2);
            // CREATE over an existing procedure silently replaces it, and the schema part of the
            // name is dropped. SQL Server reports that the object already exists and keeps
            // procedures per schema.
            procs[ProcKey(name)] = new Proc { Ps = Defs(ps), Body = s.Skip(asAt + 1).ToList() };
        }

        /// <summary>按名字或位置给参数赋值，执行过程体，返回过程内的变量</summary>
        Scope Call(List<PDef> defs, List<Tok> body, List<(string Name, object V)> args, ISink k)
        {
            var sc = new Scope();
            for (int j = 0; j < defs.Count; j++)
            {
                var d = defs[j];
                int ai = args.FindIndex(a => a.Name != null && a.Name.Equals(d.Name, OIC));
                if (ai < 0 && j < args.Count && args[j].Name == null) ai = j;
                // A parameter with neither an argument nor a default just gets null here, and
                // arguments that name no parameter are ignored; SQL Server raises an error for
                // both.
                object v = ai >= 0 ? args[ai].V : d.Default != null ? Eval(d.Default, sc) : null;
                sc[d.Name] = new Var { T = d.T, V = Conv(v, d.T) };
            }
            RunTokens(body, sc, k);
            return sc;
        }

        /// <summary>RPC：sp_executesql 或按名字调用的存储过程；返回 OUTPUT 参数（序号、名字、值）</summary>
        public List<(int Ord, string Name, object V)> Rpc(string name, List<(string Name, bool Out, object V)> ps, ISink k)
        {
            List<PDef> defs;
            List<Tok> body;
            int skip = 0;
            if (name.Equals("sp_executesql", OIC))
            {
                body = Tsql.Lex(Conv(ps[0].V, 's') as string ?? "");
                defs = ps.Count > 1 ? Defs(Tsql.Lex(Conv(ps[1].V, 's') as string ?? "")) : new List<PDef>();
                skip = 2;
            }
            else
            {
                if (!procs.TryGetValue(ProcKey(name), out var p)) throw new Exception("Could not find stored procedure '" + name + "'.");
                defs = p.Ps;
                body = p.Body;
            }
            var args = ps.Skip(skip).Select(x => (string.IsNullOrEmpty(x.Name) ? null : x.Name, x.V)).ToList();
            var sc = Call(defs, body, args, k);
            var r = new List<(int, string, object)>();
            for (int j = skip; j < ps.Count; j++)
            {
                if (!ps[j].Out) continue;
                var d = Def(defs, args[j - skip].Item1, j - skip);
                r.Add((j, ps[j].Name, d == null ? null : sc[d.Name].V));
            }
            return r;
        }

        /// <summary>普通语句：翻译后在 SQLite 上执行，结果集或影响行数交给 k</summary>
        void Run(List<Tok> s, Scope sc, ISink k)
        {
            var rs = Query(s, sc, out long n);
            if (rs != null) k?.Rows(rs);
            else
            {
                int cmd = s[0].W("insert") ? 0xC3 : s[0].W("delete") ? 0xC4 : s[0].W("update") ? 0xC5 : 0;
                if (cmd != 0) k?.Count(cmd, n);
            }
        }

        ResultSet Query(List<Tok> s, Scope sc, out long affected)
        {
            using var cmd = db.CreateCommand();
            cmd.CommandText = Tsql.Translate(s);
            foreach (var name in s.Where(t => t.K == 'v' && !t.S.StartsWith("@@")).Select(t => t.S.ToLowerInvariant()).Distinct())
                cmd.Parameters.AddWithValue(name, Bind(Get(sc, name).V));
            using var r = cmd.ExecuteReader();
            affected = r.RecordsAffected;
            if (r.FieldCount == 0) return null;
            int n = r.FieldCount;
            var rs = new ResultSet { Names = new string[n], Types = new char[n] };
            var decl = new string[n];
            for (int i = 0; i < n; i++)
            {
                rs.Names[i] = r.GetName(i);
                try { decl[i] = r.GetDataTypeName(i); } catch { }
            }
            while (r.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                rs.Rows.Add(row);
            }
            for (int i = 0; i < n; i++)
            {
                char t = TypeOf(decl[i]);                         // 列的声明类型；表达式列按值的类型
                if (t == '?')
                {
                    var v = rs.Rows.Select(x => x[i]).FirstOrDefault(x => x != null);
                    t = v is long ? 'i' : v is double ? 'f' : 's';
                }
                if (t == 'i' && rs.Rows.Any(x => x[i] is long l && (l > int.MaxValue || l < int.MinValue))) t = 'l';
                rs.Types[i] = t;
            }
            return rs;
        }
    }
}
