// Stand-in for SQL Server: T-SQL lexer and the translation of T-SQL statements to SQLite SQL.
using System.Text;

namespace SqlServer
{
    /// <summary>词法单元。K: w 词, q [名字], v @变量, s '字符串', n 数字, p 符号, g 括号组或 CASE…END 组</summary>
    class Tok
    {
        public char K;
        public string S = "";
        public bool Sp;                       // 前面有空白
        public List<Tok> Sub;                 // 组内的单元
        public Tok Open, Close;               // 组的开、闭单元
        public bool W(string w) => K == 'w' && S.Equals(w, StringComparison.OrdinalIgnoreCase);
        public bool P(string p) => K == 'p' && S == p;
        public bool Paren => K == 'g' && Open.P("(");
    }

    static class Tsql
    {
        const StringComparison OIC = StringComparison.OrdinalIgnoreCase;

        // 不能作 + 运算数的关键字
        static readonly HashSet<string> Kw = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "select", "from", "where", "and", "or", "not", "then", "else", "when", "end", "case", "as", "on", "join",
            "between", "like", "in", "is", "order", "by", "group", "having", "desc", "asc", "union", "all", "set",
            "values", "distinct", "top", "into", "update", "delete", "insert", "left", "right", "inner", "outer",
            "cross", "full", "escape", "exists", "over", "partition", "limit", "collate", "output", "out" };

        static char At(string s, int i) => i < s.Length ? s[i] : '\0';

        public static List<Tok> Lex(string s)
        {
            var r = new List<Tok>();
            int i = 0;
            bool sp = false;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; sp = true; continue; }
                if (c == '-' && At(s, i + 1) == '-') { while (i < s.Length && s[i] != '\n') i++; sp = true; continue; }
                if (c == '/' && At(s, i + 1) == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? s.Length : e + 2; sp = true; continue; }
                var t = new Tok { Sp = sp };
                sp = false;
                int st = i;
                if ((c == 'N' || c == 'n') && At(s, i + 1) == '\'') { i++; c = '\''; }   // N'...'
                if (c == '\'' || c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : c;
                    var sb = new StringBuilder();
                    for (i++; i < s.Length; i++)
                    {
                        if (s[i] == close) { if (At(s, i + 1) != close) { i++; break; } i++; }
                        sb.Append(s[i]);
                    }
                    t.K = c == '\'' ? 's' : 'q';
                    t.S = t.K == 's' ? Engine.DateText(sb.ToString()) : sb.ToString();
                }
                else if (c == '@' || c == '_' || c == '#' || char.IsLetter(c))
                {
                    for (i++; i < s.Length && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0); i++) { }
                    t.K = c == '@' ? 'v' : 'w';
                    t.S = s.Substring(st, i - st);
                }
                else if (char.IsDigit(c) || c == '.' && char.IsDigit(At(s, i + 1)))
                {
                    for (i++; i < s.Length && (char.IsDigit(s[i]) || s[i] == '.'); i++) { }
                    t.K = 'n';
                    t.S = s.Substring(st, i - st);
                }
                else
                {
                    string two = s.Substring(i, Math.Min(2, s.Length - i));
                    t.K = 'p';
                    t.S = two is "<=" or ">=" or "<>" or "!=" or "||" ? two : c.ToString();
                    i += t.S.Length;
                }
                r.Add(t);
            }
            return r;
        }

        /// <summary>把平铺的单元组成树：( … ) 与 CASE … END 各成一组</summary>
        public static List<Tok> Tree(List<Tok> f)
        {
            int i = 0;
            return Build(f, ref i, null, out _);
        }

        static List<Tok> Build(List<Tok> f, ref int i, string end, out Tok close)
        {
            var r = new List<Tok>();
            close = new Tok { K = 'p' };
            while (i < f.Count)
            {
                var t = f[i++];
                if (end != null && (end == ")" ? t.P(")") : t.W("end"))) { close = t; return r; }
                if (t.P("(") || t.W("case"))
                {
                    var g = new Tok { K = 'g', Open = t, Sp = t.Sp };
                    g.Sub = Build(f, ref i, t.P("(") ? ")" : "end", out g.Close);
                    r.Add(g);
                }
                else r.Add(t);
            }
            return r;
        }

        static List<Tok> Frag(string s)
        {
            var f = Tree(Lex(s));
            f[0].Sp = true;
            return f;
        }

        public static string Text(IEnumerable<Tok> ts)
        {
            var sb = new StringBuilder();
            foreach (var t in ts) Emit(sb, t);
            return sb.ToString();
        }

        static bool WordChar(char c) => char.IsLetterOrDigit(c) || "_@'\"$#".IndexOf(c) >= 0;

        static void Emit(StringBuilder sb, Tok t)
        {
            if (t.K == 'g')
            {
                Emit(sb, t.Open);
                foreach (var x in t.Sub) Emit(sb, x);
                Emit(sb, t.Close);
                return;
            }
            string s = t.K switch
            {
                'q' => "\"" + t.S.Replace("\"", "\"\"") + "\"",
                's' => "'" + t.S.Replace("'", "''") + "'",
                'v' => t.S.ToLowerInvariant(),
                _ => t.S
            };
            if (s.Length > 0 && sb.Length > 0 && (t.Sp || WordChar(sb[sb.Length - 1]) && WordChar(s[0]))) sb.Append(' ');
            sb.Append(s);
        }

        /// <summary>一条 T-SQL 语句 → SQLite SQL</summary>
        public static string Translate(List<Tok> flat)
        {
            var L = Tree(flat);
            if (L.Count > 2 && L[0].W("create") && L[1].W("table")) Table(L);
            Tr(L);
            return Text(L);
        }

        static bool IsDate(string t) => t.ToLowerInvariant() is "datetime" or "smalldatetime" or "date" or "datetime2";

        static void Tr(List<Tok> L)
        {
            foreach (var t in L) if (t.K == 'g') Tr(t.Sub);
            for (int i = 0; i < L.Count; i++)
            {
                var t = L[i];
                var n = i + 1 < L.Count ? L[i + 1] : null;
                bool call = n != null && n.Paren;
                if ((t.K == 'w' || t.K == 'q') && t.S.Equals("dbo", OIC) && n != null && n.P("."))
                {
                    L.RemoveRange(i, 2);                                   // dbo.x → x
                    if (i < L.Count) L[i].Sp = t.Sp;
                    i--;
                }
                else if (t.K == 'v' && (t.S.Equals("@@identity", OIC)) || t.W("scope_identity") && call)
                    Replace(L, i, t.K == 'v' ? 1 : 2, "last_insert_rowid()");
                else if (t.W("getdate") && call)
                    Replace(L, i, 2, "datetime('now','localtime')");       // 日期按 'yyyy-MM-dd HH:mm:ss' 文本保存
                else if (t.W("isnull") && call) t.S = "ifnull";
                else if (t.W("len") && call) t.S = "length";
                else if (t.W("clustered") || t.W("nonclustered")) { L.RemoveAt(i--); }
                else if (t.K == 'w' && i > 0 && L[i - 1].W("collate")) t.S = t.S.IndexOf("_CS", OIC) >= 0 ? "BINARY" : "NOCASE";
                else if (t.W("delete") && n != null && !n.W("from")) L.Insert(i + 1, new Tok { K = 'w', S = "FROM", Sp = true });
                else if (t.W("insert") && n != null && !n.W("into")) L.Insert(i + 1, new Tok { K = 'w', S = "INTO", Sp = true });
                else if (t.W("cast") && call && n.Sub.Count > 2 && n.Sub[n.Sub.Count - 2].W("as") && IsDate(n.Sub[n.Sub.Count - 1].S))
                {
                    t.S = "datetime";                                      // CAST(x AS datetime) → datetime(x)
                    n.Sub.RemoveRange(n.Sub.Count - 2, 2);
                }
            }
            Top(L);
            Plus(L);
        }

        static void Replace(List<Tok> L, int i, int count, string sql)
        {
            bool sp = L[i].Sp;
            L.RemoveRange(i, count);
            var f = Frag(sql);
            f[0].Sp = sp;
            L.InsertRange(i, f);
        }

        /// <summary>SELECT [DISTINCT] TOP n … → SELECT … LIMIT n（在同一层括号内）</summary>
        static void Top(List<Tok> L)
        {
            for (int i = 0; i + 2 < L.Count; i++)
            {
                if (!L[i].W("select")) continue;
                int j = i + 1;
                if (L[j].W("distinct") || L[j].W("all")) j++;
                if (j + 1 >= L.Count || !L[j].W("top")) continue;
                var n = L[j + 1];
                bool percent = j + 2 < L.Count && L[j + 2].W("percent");
                // With PERCENT, the TOP clause is dropped and no LIMIT is added, so the query
                // returns every row, unlike SQL Server, which returns only that percentage of
                // rows.
                L.RemoveRange(j, percent ? 3 : 2);
                if (j < L.Count) L[j].Sp = true;
                if (!percent)
                {
                    n.Sp = true;
                    L.Add(new Tok { K = 'w', S = "LIMIT", Sp = true });
                    L.Add(n);
                }
                return;
            }
        }

        static bool Operand(Tok t) => t.K is 's' or 'n' or 'v' or 'q' or 'g' || t.K == 'w' && !Kw.Contains(t.S);
        static bool Joins(Tok t) => t.K == 'p' && t.S is "*" or "/" or "%" or ".";

        /// <summary>a + b → tsql_add(a, b)：数字相加，字符串相连（按 T-SQL 的优先级取两边的运算数）</summary>
        static void Plus(List<Tok> L)
        {
            for (int i = 1; i < L.Count - 1; i++)
            {
                if (!L[i].P("+") || !Operand(L[i - 1])) continue;
                int a = i - 1;
                while (true)
                {
                    if (L[a].Paren && a > 0 && L[a - 1].K == 'w' && Operand(L[a - 1])) a--;       // f(...)
                    if (a >= 2 && (Joins(L[a - 1]) || L[a - 1].P("-")) && Operand(L[a - 2])) { a -= 2; continue; }
                    if (a >= 1 && L[a - 1].P("-") && (a == 1 || !Operand(L[a - 2]))) a--;        // 一元负号
                    break;
                }
                int b = i + 1;
                if (L[b].P("-")) b++;
                if (b >= L.Count || !Operand(L[b])) continue;
                while (true)
                {
                    if (L[b].K == 'w' && b + 1 < L.Count && L[b + 1].Paren) b++;
                    if (b + 2 < L.Count && Joins(L[b + 1]) && Operand(L[b + 2])) { b += 2; continue; }
                    break;
                }
                var args = new List<Tok>(L.GetRange(a, i - a)) { new Tok { K = 'p', S = "," } };
                args.AddRange(L.GetRange(i + 1, b - i));
                args[0].Sp = false;
                var g = new Tok { K = 'g', Open = new Tok { K = 'p', S = "(" }, Close = new Tok { K = 'p', S = ")" }, Sub = args };
                var f = new Tok { K = 'w', S = "tsql_add", Sp = L[a].Sp };
                L.RemoveRange(a, b - a + 1);
                L.Insert(a, f);
                L.Insert(a + 1, g);
                i = a + 1;
            }
        }

        /// <summary>按顶层的逗号分开</summary>
        public static List<List<Tok>> Commas(List<Tok> L)
        {
            var r = new List<List<Tok>> { new List<Tok>() };
            int d = 0;
            foreach (var t in L)
            {
                if (t.P("(") || t.W("case")) d++;
                else if (t.P(")") || t.W("end") && d > 0) d--;
                if (d == 0 && t.P(",")) r.Add(new List<Tok>());
                else r[r.Count - 1].Add(t);
            }
            return r;
        }

        static bool IsText(string t) => t.ToLowerInvariant() is "char" or "nchar" or "varchar" or "nvarchar" or "text" or "ntext";

        /// <summary>CREATE TABLE：IDENTITY → INTEGER PRIMARY KEY AUTOINCREMENT，文本列不分大小写，去掉 (max) 与 ON [PRIMARY]</summary>
        static void Table(List<Tok> L)
        {
            int gi = L.FindIndex(t => t.Paren);
            if (gi < 0) return;
            L.RemoveRange(gi + 1, L.Count - gi - 1);
            var defs = Commas(L[gi].Sub).Where(d => d.Count > 1).ToList();
            bool ident = defs.Any(d => d.Any(t => t.W("identity")));
            var sub = new List<Tok>();
            foreach (var d in defs)
            {
                bool constraint = d[0].W("constraint") || d[0].W("primary") || d[0].W("unique") || d[0].W("foreign") || d[0].W("check");
                if (constraint && ident && d.Any(t => t.W("primary"))) continue;
                if (!constraint)
                {
                    var type = d[1];
                    type.K = 'w';
                    int k = 2;
                    if (k < d.Count && d[k].Paren) { if (d[k].Sub.Any(t => t.W("max"))) d.RemoveAt(k); else k++; }
                    int ii = d.FindIndex(t => t.W("identity"));
                    if (ii >= 0)
                    {
                        d.RemoveAt(ii);
                        // The seed and increment in IDENTITY(seed, increment) are thrown away, and
                        // the column becomes a plain SQLite AUTOINCREMENT key, unlike SQL Server,
                        // which starts at the given seed and steps by the given increment.
                        if (ii < d.Count && d[ii].Paren) d.RemoveAt(ii);
                        d.RemoveAll(t => t.W("primary") || t.W("key"));
                        // A table with an IDENTITY column also drops its separate PRIMARY KEY
                        // constraints, and the identity column becomes the key, unlike SQL Server,
                        // where the declared primary key stands apart from the identity column.
                        type.S = "INTEGER";
                        if (k > 2) d.RemoveAt(2);
                        d.InsertRange(2, Frag("PRIMARY KEY AUTOINCREMENT"));
                    }
                    else if (IsText(type.S) && !d.Any(t => t.W("collate"))) d.InsertRange(k, Frag("COLLATE NOCASE"));
                }
                if (sub.Count > 0) sub.Add(new Tok { K = 'p', S = "," });
                sub.AddRange(d);
            }
            L[gi].Sub = sub;
        }
    }
}
