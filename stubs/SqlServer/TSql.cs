// T-SQL to PostgreSQL rewriting for the SQL Server stand-in: a small tokenizer that skips string literals, and the few rewrites PostgreSQL needs.
using System.Text;

namespace SqlServerStandIn;

enum K { Space, Comment, Str, QIdent, Word, Num, Sym }

sealed record Tok(K Kind, string Text)
{
    public bool Is(string word) => Kind == K.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
    public bool IsSym(string s) => Kind == K.Sym && Text == s;
    public override string ToString() => Text;
}

static class TSql
{
    static bool IdStart(char c) => char.IsLetter(c) || c == '_' || c == '@' || c == '#';
    static bool IdPart(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';

    public static List<Tok> Lex(string s)
    {
        var toks = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            int st = i;
            if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(s[i])) i++; toks.Add(new(K.Space, s[st..i])); }
            else if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; toks.Add(new(K.Comment, s[st..i])); }
            else if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = e < 0 ? n : e + 2; toks.Add(new(K.Comment, s[st..i]));
            }
            else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
            {
                if (c != '\'') { i++; st = i; }          // N'..' is a plain literal here
                i++;
                while (i < n) { if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') i += 2; else { i++; break; } } else i++; }
                toks.Add(new(K.Str, s[st..i]));
            }
            else if (c == '"')
            {
                i++;
                while (i < n) { if (s[i] == '"') { if (i + 1 < n && s[i + 1] == '"') i += 2; else { i++; break; } } else i++; }
                toks.Add(new(K.QIdent, s[st..i]));
            }
            else if (c == '[')
            {
                var sb = new StringBuilder(); i++;
                while (i < n) { if (s[i] == ']') { if (i + 1 < n && s[i + 1] == ']') { sb.Append(']'); i += 2; } else { i++; break; } } else sb.Append(s[i++]); }
                string name = sb.ToString();
                bool simple = name.Length > 0 && IdStart(name[0]) && name.All(IdPart);
                toks.Add(simple ? new(K.Word, name) : new(K.QIdent, "\"" + name.Replace("\"", "\"\"") + "\""));
            }
            else if (IdStart(c)) { while (i < n && IdPart(s[i])) i++; toks.Add(new(K.Word, s[st..i])); }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+')) { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                toks.Add(new(K.Num, s[st..i]));
            }
            else
            {
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                if (two is "<>" or "!=" or "<=" or ">=" or "::" or "||" or "=>") { i += 2; toks.Add(new(K.Sym, two)); }
                else { i++; toks.Add(new(K.Sym, c.ToString())); }
            }
        }
        return toks;
    }

    public static string Join(IEnumerable<Tok> toks) => string.Concat(toks.Select(t => t.Text));

    static int NextSig(List<Tok> t, int i) { while (i < t.Count && (t[i].Kind == K.Space || t[i].Kind == K.Comment)) i++; return i; }

    /// <summary>Splits a batch into statements at top-level semicolons.</summary>
    public static List<List<Tok>> SplitStatements(List<Tok> toks)
    {
        var res = new List<List<Tok>>(); var cur = new List<Tok>(); int depth = 0;
        foreach (var t in toks)
        {
            if (t.IsSym("(")) depth++; else if (t.IsSym(")")) depth--;
            if (t.IsSym(";") && depth <= 0) { res.Add(cur); cur = new(); continue; }
            cur.Add(t);
        }
        res.Add(cur);
        return res.Where(s => s.Any(t => t.Kind != K.Space && t.Kind != K.Comment)).ToList();
    }

    /// <summary>Rewrites the T-SQL that PostgreSQL cannot parse: TOP n, CONVERT(type, expr[, style]). ([names] and N'' are done by Lex.)</summary>
    public static List<Tok> Rewrite(List<Tok> t)
    {
        t = new List<Tok>(t);
        for (int i = 0; i < t.Count; i++)
        {
            if (t[i].Is("convert")) { int p = NextSig(t, i + 1); if (p < t.Count && t[p].IsSym("(")) RewriteConvert(t, i, p); }
        }
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].Is("select")) continue;
            int j = NextSig(t, i + 1);
            if (j < t.Count && (t[j].Is("distinct") || t[j].Is("all"))) j = NextSig(t, j + 1);
            // Only a TOP that follows SELECT, optionally after DISTINCT or ALL, becomes LIMIT
            // here. TOP ... PERCENT, WITH TIES and TOP in INSERT, UPDATE or DELETE are not
            // handled, whereas SQL Server accepts all of them.
            if (j >= t.Count || !t[j].Is("top")) continue;
            int k = NextSig(t, j + 1), endTop; List<Tok> count;
            if (k < t.Count && t[k].IsSym("("))
            {
                int close = Matching(t, k);
                count = t.GetRange(k + 1, close - k - 1); endTop = close + 1;
            }
            else { count = new() { t[k] }; endTop = k + 1; }
            t.RemoveRange(j, endTop - j);
            int depth = 0, e = i + 1;
            for (; e < t.Count; e++)
            {
                if (t[e].IsSym("(")) depth++;
                else if (t[e].IsSym(")")) { if (depth == 0) break; depth--; }
                else if (t[e].IsSym(";") && depth == 0) break;
            }
            var lim = new List<Tok> { new(K.Space, " "), new(K.Word, "LIMIT"), new(K.Space, " "), new(K.Sym, "(") };
            lim.AddRange(count); lim.Add(new(K.Sym, ")")); lim.Add(new(K.Space, " "));
            t.InsertRange(e, lim);
        }
        return t;
    }

    static int Matching(List<Tok> t, int open)
    {
        int depth = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (t[i].IsSym("(")) depth++;
            else if (t[i].IsSym(")") && --depth == 0) return i;
        }
        throw new FormatException("unbalanced parentheses");
    }

    // CONVERT(type, expr) -> CAST(expr AS type); CONVERT(type, expr, style) -> CAST(tsql_convert(expr, style) AS type)
    static void RewriteConvert(List<Tok> t, int at, int open)
    {
        int close = Matching(t, open);
        var args = new List<List<Tok>> { new() }; int depth = 0;
        for (int i = open + 1; i < close; i++)
        {
            if (t[i].IsSym("(")) depth++; else if (t[i].IsSym(")")) depth--;
            if (t[i].IsSym(",") && depth == 0) { args.Add(new()); continue; }
            args[^1].Add(t[i]);
        }
        if (args.Count < 2) return;
        var expr = Rewrite(args[1]);
        var o = new List<Tok> { new(K.Word, "CAST"), new(K.Sym, "(") };
        if (args.Count > 2) { o.Add(new(K.Word, "tsql_convert")); o.Add(new(K.Sym, "(")); o.AddRange(expr); o.Add(new(K.Sym, ",")); o.AddRange(args[2]); o.Add(new(K.Sym, ")")); }
        else o.AddRange(expr);
        o.Add(new(K.Space, " ")); o.Add(new(K.Word, "AS")); o.Add(new(K.Space, " ")); o.AddRange(args[0]); o.Add(new(K.Sym, ")"));
        t.RemoveRange(at, close - at + 1);
        t.InsertRange(at, o);
    }

    /// <summary>Replaces @name parameters (declared ones only) by $n, numbered by first use; returns the names in $ order.</summary>
    public static List<string> NumberParams(List<Tok> t, ICollection<string> declared)
    {
        var used = new List<string>();
        for (int i = 0; i < t.Count; i++)
        {
            if (t[i].Kind != K.Word || !t[i].Text.StartsWith('@') || t[i].Text.StartsWith("@@")) continue;
            string name = t[i].Text;
            if (!declared.Contains(name, StringComparer.OrdinalIgnoreCase)) continue;
            int idx = used.FindIndex(u => u.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (idx < 0) { used.Add(name); idx = used.Count - 1; }
            t[i] = new Tok(K.Word, "$" + (idx + 1));
        }
        return used;
    }

    /// <summary>Adds each identifier's spelling, keyed by its lowercase form; the first spelling seen wins.</summary>
    public static void CollectNames(IEnumerable<Tok> toks, Dictionary<string, string> into)
    {
        foreach (var t in toks)
            if (t.Kind == K.Word && !t.Text.StartsWith('@') && !t.Text.StartsWith('$'))
                into.TryAdd(t.Text.ToLowerInvariant(), t.Text);
    }
}
