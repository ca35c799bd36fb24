// Part of the server stand-in: the raw T-SQL that the app posts to db/* (WebService.PostData,
// getQueryMasterCommit) run on the SQLite store, through a translation of exactly the forms the
// app sends: the getQueryMasterCommit wrapper, statements not separated by ';', GETDATE(), '+'
// beside a string literal, UPDATE alias SET … FROM … JOIN …, and
// IF (NOT EXISTS (…)) BEGIN … END ELSE BEGIN … END. Nothing more.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace TalsaVex.Server
{
    static class TSql
    {
        const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
        static readonly Regex wrapper = new Regex(@"^\s*BEGIN\s+TRY\s+BEGIN\s+TRANSACTION\b(.*)\bCOMMIT\s+END\s+TRY\s+BEGIN\s+CATCH\b.*\bEND\s+CATCH\s*$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex token = new Regex(@"N?'(?:[^']|'')*'|[A-Za-z_@#][\w@#$.]*|\d+(?:\.\d+)?|<>|<=|>=|!=|\|\||\S", RegexOptions.Singleline);

        class If
        {
            public List<string> Cond;
            public List<object> Then, Else;
        }

        public static void Run(SqliteConnection c, SqliteTransaction tx, string sql, Result res)
        {
            var m = wrapper.Match(sql);
            if (m.Success) sql = m.Groups[1].Value;
            var t = token.Matches(sql).Select(x => x.Value).ToList();
            int i = 0;
            Exec(c, tx, Block(t, ref i, false), res);
        }

        static void Exec(SqliteConnection c, SqliteTransaction tx, List<object> nodes, Result res)
        {
            foreach (var n in nodes)
            {
                if (n is If f)
                {
                    var hit = Convert.ToInt64(Store.Command(c, tx, "SELECT CASE WHEN " + Text(f.Cond) + " THEN 1 ELSE 0 END").ExecuteScalar()) == 1;
                    Exec(c, tx, hit ? f.Then : f.Else, res);
                }
                else Store.Read(Store.Command(c, tx, Text((List<string>)n)), res);
            }
        }

        static string Up(string t) => t.ToUpperInvariant();

        /// <summary>Statements up to the END of a BEGIN (inBegin) or the end of the text; a
        /// statement starts at INSERT, UPDATE, DELETE, IF or SELECT outside brackets and CASE.</summary>
        static List<object> Block(List<string> t, ref int i, bool inBegin)
        {
            var nodes = new List<object>();
            var cur = new List<string>();
            int depth = 0, cases = 0;
            void Flush()
            {
                if (cur.Count > 0) nodes.Add(cur);
                cur = new List<string>();
            }
            while (i < t.Count)
            {
                var w = Up(t[i]);
                if (depth == 0 && cases == 0)
                {
                    if (w == "END")
                    {
                        if (!inBegin) throw new InvalidOperationException("END tanpa BEGIN");
                        Flush();
                        i++;
                        return nodes;
                    }
                    if (w == "BEGIN" || w == "IF" || w == ";")
                    {
                        Flush();
                        i++;
                        if (w == "BEGIN") nodes.AddRange(Block(t, ref i, true));
                        else if (w == "IF") nodes.Add(ParseIf(t, ref i));
                        continue;
                    }
                    if (w == "INSERT" || w == "UPDATE" || w == "DELETE" || w == "SELECT" && !Continues(cur)) Flush();
                }
                if (w == "(") depth++;
                else if (w == ")") depth--;
                else if (w == "CASE") cases++;
                else if (w == "END") cases--;
                cur.Add(t[i]);
                i++;
            }
            if (inBegin) throw new InvalidOperationException("BEGIN tanpa END");
            Flush();
            return nodes;
        }

        /// <summary>A SELECT that belongs to the statement before it: INSERT … SELECT, … UNION SELECT.</summary>
        static bool Continues(List<string> cur)
        {
            if (cur.Count == 0) return false;
            var last = Up(cur[cur.Count - 1]);
            if (last == "UNION" || last == "ALL" || last == "EXCEPT" || last == "INTERSECT") return true;
            return Up(cur[0]) == "INSERT" && !cur.Any(x => Up(x) == "VALUES" || Up(x) == "SELECT");
        }

        static If ParseIf(List<string> t, ref int i)
        {
            var f = new If { Cond = new List<string>(), Else = new List<object>() };
            int depth = 0;
            for (; i < t.Count && !(depth == 0 && Up(t[i]) == "BEGIN"); i++)
            {
                if (t[i] == "(") depth++;
                else if (t[i] == ")") depth--;
                f.Cond.Add(t[i]);
            }
            if (i == t.Count) throw new InvalidOperationException("IF tanpa BEGIN");
            i++;
            f.Then = Block(t, ref i, true);
            if (i + 1 < t.Count && Up(t[i]) == "ELSE" && Up(t[i + 1]) == "BEGIN")
            {
                i += 2;
                f.Else = Block(t, ref i, true);
            }
            return f;
        }

        /// <summary>One statement in SQLite's dialect.</summary>
        static string Text(List<string> statement)
        {
            var t = new List<string>(statement);
            for (int i = 0; i < t.Count; i++)
            {
                if (Up(t[i]) == "GETDATE" && i + 2 < t.Count && t[i + 1] == "(" && t[i + 2] == ")")
                {
                    t[i] = Now;
                    t.RemoveRange(i + 1, 2);
                }
                else if (t[i].StartsWith("N'")) t[i] = t[i].Substring(1);
            }
            for (int i = 0; i < t.Count; i++)
                if (t[i] == "+" && (i > 0 && t[i - 1].StartsWith("'") || i + 1 < t.Count && t[i + 1].StartsWith("'")))
                    t[i] = "||";
            return string.Join(" ", UpdateFrom(t));
        }

        /// <summary>UPDATE a SET a.x = … FROM T a JOIN … WHERE w becomes
        /// UPDATE T AS a SET x = … FROM T AS u JOIN … WHERE u.rowid = a.rowid AND (w), with a
        /// renamed u inside FROM and WHERE.</summary>
        static List<string> UpdateFrom(List<string> t)
        {
            if (t.Count < 4 || Up(t[0]) != "UPDATE" || Up(t[2]) != "SET") return t;
            int from = Find(t, 3, "FROM");
            if (from < 0) return t;
            int where = Find(t, from + 1, "WHERE");
            if (where < 0) where = t.Count;
            string a = t[1], u = "__upd";
            int decl = -1;
            for (int j = from + 2; j < where && decl < 0; j++)
                if (string.Equals(t[j], a, StringComparison.OrdinalIgnoreCase)) decl = j;
            if (decl < 0) return t;
            string table = Up(t[decl - 1]) == "AS" ? t[decl - 2] : t[decl - 1];
            string Rename(string x) => x.StartsWith(a + ".", StringComparison.OrdinalIgnoreCase) ? u + x.Substring(a.Length) : x;

            var r = new List<string> { "UPDATE", table, "AS", a, "SET" };
            int depth = 0;
            for (int j = 3; j < from; j++)
            {
                bool lhs = depth == 0 && (j == 3 || t[j - 1] == ",");
                r.Add(lhs && t[j].StartsWith(a + ".", StringComparison.OrdinalIgnoreCase) ? t[j].Substring(a.Length + 1) : t[j]);
                if (t[j] == "(") depth++;
                else if (t[j] == ")") depth--;
            }
            r.Add("FROM");
            for (int j = from + 1; j < where; j++) r.Add(j == decl ? u : Rename(t[j]));
            r.AddRange(new[] { "WHERE", u + ".rowid", "=", a + ".rowid" });
            if (where < t.Count)
            {
                r.AddRange(new[] { "AND", "(" });
                for (int j = where + 1; j < t.Count; j++) r.Add(Rename(t[j]));
                r.Add(")");
            }
            return r;
        }

        static int Find(List<string> t, int start, string word)
        {
            int depth = 0;
            for (int j = start; j < t.Count; j++)
            {
                if (t[j] == "(") depth++;
                else if (t[j] == ")") depth--;
                else if (depth == 0 && Up(t[j]) == word) return j;
            }
            return -1;
        }
    }
}
