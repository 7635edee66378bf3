// Stand-in for Microsoft SQL Server: listens for TDS on 127.0.0.1:1433 and passes every statement on to PostgreSQL through Npgsql.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

/// <summary>
/// Main reads the arguments and any name files, then accepts clients forever. Each client gets its
/// own Session on a background thread.
/// </summary>
static class Program
{
    /// <summary>Identifier spellings from db/schema.sql and db/procedures.sql, keyed by lowercase.</summary>
    public static readonly Dictionary<string, string> Names = new();
    /// <summary>
    /// Read once at startup. When it is "1", each Session logs a hex dump of the first 512 bytes of
    /// every message it receives and sends.
    /// </summary>
    public static bool Trace = Environment.GetEnvironmentVariable("SQLSERVER_TRACE") == "1";
    /// <summary>
    /// Session threads all log through here, and the lock keeps their console lines from
    /// interleaving.
    /// </summary>
    static readonly object logLock = new();

    public static void Log(string s) { lock (logLock) Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {s}"); }

    static int Main(string[] args)
    {
        AppContext.SetSwitch("Npgsql.EnableSqlRewriting", false); // statements go to PostgreSQL as written, with $n parameters
        string pg = Environment.GetEnvironmentVariable("SQLSERVER_PG") ?? "Host=127.0.0.1;Port=55432;Username=postgres;Database=erp";
        int port = 1433;
        // "--pg" and "--port" each consume the next argument. Any other argument must name an
        // existing file, whose identifiers are added to Names; otherwise Main prints the usage and
        // exits with 2 before listening.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--pg") pg = args[++i];
            else if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (File.Exists(args[i])) TSql.CollectNames(TSql.Lex(File.ReadAllText(args[i])), Names);
            else { Console.Error.WriteLine($"usage: SqlServer [--pg CONNSTR] [--port N] [names.sql ...]; no file {args[i]}"); return 2; }
        }
        // Loopback only, so only clients on this machine can connect.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Log($"listening on 127.0.0.1:{port}, PostgreSQL: {pg}, {Names.Count} known names");
        // Incremented per accepted connection and used as the "[id]" prefix of that session's log
        // lines.
        int id = 0;
        while (true)
        {
            var client = listener.AcceptTcpClient();
            var s = new Session(client, pg, ++id);
            new Thread(s.Run) { IsBackground = true }.Start();
        }
    }
}

/// <summary>One TDS client connection, with its own PostgreSQL connection.</summary>
sealed class Session
{
    readonly TcpClient client; readonly Stream net; readonly string pgConn; readonly int id;
    NpgsqlConnection pg;
    /// <summary>
    /// Stays at this value until Login stores the client's version. W() stamps the current value
    /// into every writer, so writers made after Login use the negotiated one.
    /// </summary>
    uint version = 0x71000001;
    /// <summary>
    /// Responses are split into packets of this size. Run changes it only after the login response
    /// has been sent.
    /// </summary>
    int packetSize = 4096;
    /// <summary>
    /// True when requests start with an ALL_HEADERS block that Batch and Rpc must skip.
    /// </summary>
    bool V72 => version >= 0x72000000;

    public Session(TcpClient c, string pgConn, int id) { client = c; net = c.GetStream(); this.pgConn = pgConn; this.id = id; }

    void Log(string s) => Program.Log($"[{id}] {s}");
    TdsWriter W() => new(version);

    // Attention (cancel) arrives while a request runs: a reader thread queues the messages and cancels the running statement.
    readonly System.Collections.Concurrent.BlockingCollection<(byte, byte[])> inbox = new();
    /// <summary>
    /// Guards busy, attnDuringRequest and attnAnswered, which ReadLoop and Run both touch.
    /// </summary>
    readonly object attnLock = new();
    bool busy, attnDuringRequest; int attnAnswered;
    /// <summary>
    /// Query sets this to the running command, so ReadLoop's thread can cancel it while Run's
    /// thread waits on PostgreSQL.
    /// </summary>
    volatile NpgsqlCommand current;

    /// <summary>
    /// Runs on its own thread so an attention can be seen while Run is blocked in a request. Every
    /// whole message, attentions included, is queued for Run. An attention that arrives while busy
    /// also cancels the current command and marks the request as cancelled.
    /// </summary>
    void ReadLoop()
    {
        try
        {
            while (true)
            {
                var m = Receive();
                if (m.Item2 == null) break;
                if (m.Item1 == 0x06)
                    lock (attnLock) if (busy) { attnDuringRequest = true; try { current?.Cancel(); } catch (Exception e) { Log("cancel failed: " + e.Message); } }
                inbox.Add(m);
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        lock (attnLock) if (busy) try { current?.Cancel(); } catch (Exception) { }   // the client went away: stop its statement
        // The null-data sentinel tells Run to stop. It is sent both on end of stream and on an I/O
        // error.
        inbox.Add((0, null));
    }

    /// <summary>
    /// Handles queued messages one at a time, so each request's response is sent whole before the
    /// next starts. For example, an attention during a batch cancels the query; afterwards the
    /// batch's output is replaced by one DONE with status 0x20 and attnAnswered becomes 1. When Run
    /// then takes that attention from the queue, it only decrements the counter. An attention that
    /// arrives while idle is answered at once.
    /// </summary>
    public void Run()
    {
        new Thread(ReadLoop) { IsBackground = true }.Start();
        try
        {
            while (true)
            {
                var (type, data) = inbox.Take();
                if (data == null) break;
                if (Program.Trace) Log($"recv type {type:X2} {data.Length} bytes: {Convert.ToHexString(data.AsSpan(0, Math.Min(data.Length, 512)))}");
                if (type == 0x06)
                {
                    lock (attnLock) if (attnAnswered > 0) { attnAnswered--; continue; }
                    var a = W(); a.Done(0xFD, 0x20, 0, 0); Send(a); continue;
                }
                // Set before dispatch so ReadLoop cancels only while a request is running. The
                // flag is reset so an older cancel cannot affect this request.
                lock (attnLock) { busy = true; attnDuringRequest = false; }
                var w = W();
                switch (type)
                {
                    case 0x12: Prelogin(w); break;
                    case 0x10: Login(data, w); break;
                    case 0x01: Batch(data, w); break;
                    case 0x03: Rpc(data, w); break;
                    default: w.Error(50000, $"packet type 0x{type:X2} not supported by the stand-in"); w.Done(0xFD, 0x02, 0, 0); break;
                }
                lock (attnLock)
                {
                    busy = false; current = null;
                    // Any partial output of the cancelled request is discarded and replaced by the
                    // attention answer.
                    if (attnDuringRequest) { attnAnswered++; Log("cancelled by the client"); w = W(); w.Done(0xFD, 0x20, 0, 0); }
                }
                Send(w);
                // The packet size agreed in Login takes effect only after the login response has
                // gone out at the old size.
                if (type == 0x10 && pendingPacketSize > 0) packetSize = pendingPacketSize;
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Log("closing on error: " + e); }
        finally { pg?.Dispose(); client.Close(); Log("closed"); }
    }

    (byte, byte[]) Receive()
    {
        // Collects packets until one has the end-of-message bit (bit 0 of header byte 1). The
        // big-endian length at header offset 2 includes the 8-byte header, so 0x0010 means 8 body
        // bytes. The type is taken from the last packet's header.
        var ms = new MemoryStream(); byte type = 0; var h = new byte[8];
        while (true)
        {
            if (!ReadExact(h)) return (0, null);
            type = h[0];
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(h.AsSpan(2)) - 8];
            if (!ReadExact(body)) return (0, null);
            ms.Write(body);
            if ((h[1] & 1) != 0) return (type, ms.ToArray());
        }
    }

    bool ReadExact(byte[] b)
    {
        // A single Read may return fewer bytes than asked for, hence the loop. A return of 0 means
        // the peer closed.
        for (int off = 0; off < b.Length;) { int n = net.Read(b, off, b.Length - off); if (n <= 0) return false; off += n; }
        return true;
    }

    void Send(TdsWriter w) => Send(w.ToArray());
    /// <summary>
    /// Type 4 marks a server response. The payload is cut into packets of the current packetSize.
    /// </summary>
    void Send(byte[] payload, byte type = 4)
    {
        if (Program.Trace) Log($"send {payload.Length} bytes: {Convert.ToHexString(payload.AsSpan(0, Math.Min(payload.Length, 512)))}");
        foreach (var p in TdsWriter.Packets(payload, packetSize, type)) net.Write(p);
        net.Flush();
    }

    void Prelogin(TdsWriter w)
    {
        // VERSION 10.0.1600, ENCRYPTION = not supported, INSTOPT, THREADID (empty), MARS off
        byte[][] opts = { new byte[] { 10, 0, 0x06, 0x40, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, Array.Empty<byte>(), new byte[] { 0 } };
        // The table holds a 5-byte entry per option plus a 0xFF terminator, so for these 5 options
        // the data starts at 5*5+1 = 26. Option 0 then lies at 26 with length 6, and option 1 at
        // 32 with length 1.
        var head = new MemoryStream(); var body = new MemoryStream(); int off = opts.Length * 5 + 1;
        for (int i = 0; i < opts.Length; i++)
        {
            // Each entry has a token (the option's index), a big-endian 2-byte offset, and a
            // 2-byte length whose high byte is always 0.
            head.WriteByte((byte)i); head.WriteByte((byte)(off >> 8)); head.WriteByte((byte)off);
            head.WriteByte(0); head.WriteByte((byte)opts[i].Length);
            body.Write(opts[i]); off += opts[i].Length;
        }
        head.WriteByte(0xFF); head.Write(body.ToArray());
        w.Bytes(head.ToArray());
    }

    int pendingPacketSize;

    void Login(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data, 0, 4);
        uint v = (uint)r.I32();
        // A value this small was read in the other byte order, so it is reversed before being
        // compared.
        if (v < 0x01000000) v = BinaryPrimitives.ReverseEndianness(v);
        // Any client version at or above 0x74000000 is answered as 0x74000004; lower versions are
        // echoed back.
        w.Version = version = v >= 0x74000000 ? 0x74000004 : v;
        int requested = r.I32();
        // Offsets 40 and 68 of the fixed login block hold the user name and database offset/length
        // pairs. The lengths count UTF-16 characters and the offsets are relative to the start of
        // the login data.
        r.Pos = 40; int uOff = r.U16(), uLen = r.U16();
        r.Pos = 68; int dOff = r.U16(), dLen = r.U16();
        string user = new TdsReader(data, 0, uOff).UStr(uLen), db = new TdsReader(data, 0, dOff).UStr(dLen);
        Log($"login user '{user}' database '{db}' TDS {version:X8} packet size {requested}");
        try
        {
            // Each session opens its own PostgreSQL connection at login. If that fails, the client
            // gets login error 18456 and an error DONE.
            pg = new NpgsqlConnection(pgConn);
            pg.Open();
        }
        catch (Exception e)
        {
            Log("PostgreSQL connection failed: " + e.Message);
            w.Error(18456, "Login failed: PostgreSQL is not reachable: " + e.Message, 14);
            w.Done(0xFD, 0x02, 0, 0); return;
        }
        // Reports the database change with "master" as the old value. An empty requested database
        // is reported as "erp".
        w.EnvChange(1, db == "" ? "erp" : db, "master");
        if (version >= 0x71000000)
            w.Sized(0xE3, x => { x.B(7); x.B(5); x.Bytes(TdsWriter.Collation); x.B(0); });
        w.EnvChange(2, "us_english", "");
        // Token 0xAD carries the interface byte, the big-endian version, the server name, and the
        // same server version bytes that Prelogin sends.
        w.Sized(0xAD, x =>
        {
            x.B(1); var vb = new byte[4]; BinaryPrimitives.WriteUInt32BigEndian(vb, version); x.Bytes(vb);
            x.BVarChar("Microsoft SQL Server"); x.B(10); x.B(0); x.B(0x06); x.B(0x40);
        });
        // 0 means the default 4096. Other requests are clamped, so 100 becomes 512, 8000 stays
        // 8000, and 65535 becomes 32767.
        int size = requested == 0 ? 4096 : Math.Clamp(requested, 512, 32767);
        w.EnvChange(4, size.ToString(), "4096");
        w.Done(0xFD, 0, 0, 0);
        pendingPacketSize = size;
    }

    void Batch(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data, version);
        // The first Int32 is the total length of ALL_HEADERS, including itself, so it is also the
        // offset of the SQL text.
        if (V72) r.Pos = r.I32();          // skip ALL_HEADERS
        // The rest of the message is UTF-16, so the character count is half the remaining bytes.
        string sql = r.UStr((data.Length - r.Pos) / 2);
        RunSql(sql, null, w, false);
    }

    sealed record Param(int Ordinal, string Name, bool Output, object Value, Column Type);

    /// <summary>
    /// One message may hold several RPC requests, each run in turn. A parse error reports the
    /// error, ends with an error DONE and drops the requests that remain.
    /// </summary>
    void Rpc(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data, version);
        if (V72) r.Pos = r.I32();
        while (r.More)
        {
            string name = "?"; var ps = new List<Param>();
            try
            {
                int len = r.U16();
                // A length of 0xFFFF means a numeric procedure id follows instead of a name. Ids
                // 10, 12 and 13 are mapped to their names.
                if (len == 0xFFFF) { int pid = r.U16(); name = pid switch { 10 => "sp_executesql", 12 => "sp_execute", 13 => "sp_prepexec", _ => "sp_procid_" + pid }; }
                else name = r.UStr(len);
                r.U16();                                    // option flags
                // Parameters end at a batch separator byte: 0x80 or 0xFE, and 0xFF as well when
                // V72.
                while (r.More && data[r.Pos] != 0x80 && data[r.Pos] != 0xFE && !(V72 && data[r.Pos] == 0xFF))
                {
                    string pn = r.BVarChar(); byte status = r.B();
                    var (value, type) = r.TypedValue();
                    // Status bit 0 marks an output parameter.
                    ps.Add(new Param(ps.Count, pn, (status & 1) != 0, value, type));
                }
                if (r.More) r.B();                          // batch separator
            }
            catch (Exception e) { ReportError(w, e); w.Done(0xFE, 0x02, 0xE0, 0); return; }
            if (Program.Trace) Log($"rpc {name}: " + string.Join(", ", ps.Select(p => $"{p.Name}{(p.Output ? " out" : "")}={TdsWriter.ToText(p.Value ?? "NULL")}")));
            ExecRpc(name, ps, w);
        }
    }

    void ExecRpc(string name, List<Param> ps, TdsWriter w)
    {
        // Brackets and a leading "dbo." are dropped, so "[dbo].[GetItem]" becomes "GetItem".
        string bare = name.Replace("[", "").Replace("]", "");
        if (bare.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase)) bare = bare[4..];
        bool ok = true;
        if (bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            string sql = ps.Count > 0 ? ps[0].Value as string ?? "" : "";
            var declared = ps.Count > 1 ? DeclaredNames(ps[1].Value as string ?? "") : new List<string>();
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 2; i < ps.Count; i++)
            {
                // A value without its own name takes the declared name at the same position. For
                // example, ("select @a", "@a int", 5) yields @a = 5; if nothing is declared there,
                // the name is "@p" plus the index.
                string pn = ps[i].Name != "" ? ps[i].Name : i - 2 < declared.Count ? declared[i - 2] : "@p" + i;
                values[pn] = ps[i].Value;
            }
            // Declared names with no value passed are bound to null.
            foreach (var d in declared) values.TryAdd(d, null);
            ok = RunSql(sql, values, w, true);
        }
        else if (bare.Equals("sp_reset_connection", StringComparison.OrdinalIgnoreCase)) { }
        else
        {
            var inputs = ps.Where(p => !p.Output).ToList();
            var outputs = ps.Where(p => p.Output).ToList();
            // Inputs are passed as named arguments in lowercase, so @Id becomes "id" => $1. A
            // dotted name is quoted per part, for example "sales"."getitem".
            string args = string.Join(", ", inputs.Select((p, i) => $"\"{p.Name.TrimStart('@').ToLowerInvariant()}\" => ${i + 1}"));
            string sql = $"select * from \"{bare.ToLowerInvariant().Replace(".", "\".\"")}\"({args})";
            Log($"proc {name}: {sql}");
            try
            {
                var res = Query(sql, inputs.Select(p => p.Value).ToList(), new());
                bool isVoid = res.Columns == null || res.Void;
                // Built apart from w, so a failure partway through leaves only the error in w.
                var pw = W();                           // appended to w only when complete
                // A result set is returned only when there are no output parameters and the
                // function does not return void.
                if (outputs.Count == 0 && !isVoid) WriteResult(pw, res, 0xFF);
                pw.B(0x79); pw.I32(0);                  // RETURNSTATUS 0
                foreach (var o in outputs)
                {
                    // Each output parameter takes the value of the column of the same name in the
                    // first row. It is null when that column or any row is missing.
                    int c = isVoid ? -1 : res.Columns.FindIndex(col => col.Name.Equals(o.Name.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
                    object v = c >= 0 && res.Rows.Count > 0 ? res.Rows[0][c] : null;
                    if (c < 0) Log($"proc {name}: no column {o.Name.TrimStart('@')} in its result for the output parameter; returning NULL");
                    pw.ReturnValue(o.Ordinal, o.Name, o.Type, v);
                }
                w.Bytes(pw.ToArray());
            }
            catch (Exception e) { ok = false; ReportError(w, e); }
        }
        // sp_executesql gets its return status here after success; the procedure path writes its
        // own one before its outputs.
        if (ok && bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) { w.B(0x79); w.I32(0); }
        w.Done(0xFE, ok ? 0 : 0x02, 0xE0, 0);
    }

    /// <summary>The @names in an sp_executesql parameter declaration such as "@a nvarchar(4),@b decimal(18,2)".</summary>
    static List<string> DeclaredNames(string decl)
    {
        // Depth counts parentheses, so the comma in decimal(18,2) does not start a new name. After
        // a top-level comma, the next @word is taken as the name, so "@a nvarchar(4),@b
        // decimal(18,2)" gives [@a, @b].
        var names = new List<string>(); int depth = 0; bool expectName = true;
        foreach (var t in TSql.Lex(decl))
        {
            if (t.IsSym("(")) depth++; else if (t.IsSym(")")) depth--;
            else if (t.IsSym(",") && depth == 0) expectName = true;
            else if (expectName && t.Kind == K.Word && t.Text.StartsWith('@')) { names.Add(t.Text); expectName = false; }
        }
        return names;
    }

    /// <summary>Runs a T-SQL batch (statements split at top-level semicolons). Stops at the first error. Returns false on error.</summary>
    bool RunSql(string sql, Dictionary<string, object> pars, TdsWriter w, bool inProc)
    {
        // Statements run in order and output accumulates in w. Those before a failing statement
        // keep their results, and later ones are not run.
        List<List<Tok>> stmts;
        try { stmts = TSql.SplitStatements(TSql.Lex(sql)); }
        catch (Exception e) { ReportError(w, e); if (!inProc) w.Done(0xFD, 0x02, 0, 0); return false; }
        // Outside a procedure, an empty batch still needs a final DONE. Inside one, ExecRpc writes
        // the final token.
        if (stmts.Count == 0 && !inProc) w.Done(0xFD, 0, 0, 0);
        for (int i = 0; i < stmts.Count; i++)
        {
            bool last = i == stmts.Count - 1;
            // Inside a procedure every statement ends with token 0xFF and the more bit set,
            // because ExecRpc ends with 0xFE. In a batch, every statement but the last sets the
            // more bit.
            byte token = inProc ? (byte)0xFF : (byte)0xFD;
            int more = inProc || !last ? 0x01 : 0;
            try
            {
                var res = Statement(stmts[i], pars);
                if (res == null) { w.Done(token, more, 0, 0); continue; }
                if (res.Columns != null) WriteResult(w, res, token, more);
                else w.Done(token, more | 0x10, 0xC3, res.Affected);
            }
            catch (Exception e)
            {
                ReportError(w, e);
                if (!inProc) w.Done(0xFD, 0x02, 0, 0);
                return false;
            }
        }
        return true;
    }

    void ReportError(TdsWriter w, Exception e)
    {
        // PostgreSQL errors give their message, with the detail in parentheses when there is one.
        // Every error is reported as number 50000.
        string msg = e is PostgresException pe ? pe.MessageText + (pe.Detail != null ? " (" + pe.Detail + ")" : "") : e.Message;
        Log("error: " + msg);
        w.Error(50000, msg);
        // A failure that left the connection unusable is followed by a fresh connection, so the
        // session can continue.
        if (pg != null && pg.State != System.Data.ConnectionState.Open)
        {
            try { pg.Dispose(); pg = new NpgsqlConnection(pgConn); pg.Open(); } catch (Exception e2) { Log("PostgreSQL reconnect failed: " + e2.Message); }
        }
    }

    void WriteResult(TdsWriter w, Result res, byte doneToken, int more = 0x01)
    {
        w.ColMetadata(res.Columns);
        foreach (var row in res.Rows) w.Row(res.Columns, row);
        // The count flag 0x10 carries the number of rows sent.
        w.Done(doneToken, more | 0x10, 0xC1, res.Rows.Count);
    }

    /// <summary>One statement: T-SQL-only session statements are answered here, the rest is rewritten and run. Null means nothing to send but DONE.</summary>
    Result Statement(List<Tok> stmt, Dictionary<string, object> pars)
    {
        // Only spaces and comments are dropped, so symbols still count toward words.Count.
        var words = stmt.Where(t => t.Kind != K.Space && t.Kind != K.Comment).ToList();
        string Word(int i) => i < words.Count && words[i].Kind == K.Word ? words[i].Text.ToLowerInvariant() : "";
        string w0 = Word(0), w1 = Word(1);
        // session options (SET NOCOUNT ON, SET ANSI_NULLS ON, ...: PostgreSQL's own SET has TO or =), USE db, sp_reset_connection
        if ((w0 == "set" && words.Count == 3) || w0 == "use" || (w0 is "exec" or "execute" && w1 == "sp_reset_connection"))
        {
            Log("ignored: " + TSql.Join(stmt).Trim());
            return null;
        }
        // BEGIN TRAN/TRANSACTION becomes BEGIN. COMMIT or ROLLBACK with at most three words, such
        // as "COMMIT TRAN t", is sent as the bare keyword.
        if ((w0 == "begin" && w1 is "tran" or "transaction") || (w0 is "commit" or "rollback" && words.Count <= 3))
            return Query(w0 == "begin" ? "BEGIN" : w0.ToUpperInvariant(), new(), new());
        var names = new Dictionary<string, string>();
        // Names spelled in this statement are used by MapName to restore the column names' case.
        TSql.CollectNames(stmt, names);
        var toks = TSql.Rewrite(stmt);
        var order = pars != null ? TSql.NumberParams(toks, pars.Keys) : new List<string>();
        string sql = TSql.Join(toks).Trim();
        Log("sql: " + sql.Replace('\n', ' ').Replace('\r', ' '));
        // Query binds the values positionally, in the order of the names that NumberParams
        // returned.
        return Query(sql, order.Select(n => pars[n]).ToList(), names);
    }

    sealed class Result
    {
        public List<Column> Columns;    // null for a statement without a result set
        public List<object[]> Rows = new();
        public long Affected;
        /// <summary>
        /// Set when a column has PostgreSQL type "void", as when a function returns nothing.
        /// ExecRpc then sends no result set, and the rows are left all null.
        /// </summary>
        public bool Void;
    }

    Result Query(string sql, List<object> values, Dictionary<string, string> names)
    {
        // A timeout of 0 lets a statement run until it ends or is cancelled.
        using var cmd = new NpgsqlCommand(sql, pg) { CommandTimeout = 0 };
        current = cmd;
        foreach (var v in values)
            cmd.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Unknown, Value = v == null ? DBNull.Value : TdsWriter.ToText(v) });
        using var rd = cmd.ExecuteReader();
        var res = new Result();
        // The reader is closed before RecordsAffected is read. A negative count, meaning none,
        // becomes 0.
        if (rd.FieldCount == 0) { while (rd.Read()) { } rd.Close(); res.Affected = Math.Max(rd.RecordsAffected, 0); return res; }
        var schema = rd.GetColumnSchema();
        res.Columns = new();
        for (int i = 0; i < rd.FieldCount; i++)
        {
            var t = rd.GetFieldType(i);
            var c = new Column { Name = MapName(rd.GetName(i), names) };
            // Types not listed here, such as text, uuid or dates with time zones, are sent as
            // NVarChar text.
            c.Type = t == typeof(int) || t == typeof(short) || t == typeof(byte) ? ColType.Int
                : t == typeof(long) ? ColType.BigInt
                : t == typeof(decimal) ? ColType.Decimal
                : t == typeof(double) || t == typeof(float) ? ColType.Float
                : t == typeof(bool) ? ColType.Bit
                : t == typeof(DateTime) ? ColType.DateTime
                : ColType.NVarChar;
            // Precision and scale come from the schema when the precision is between 1 and 38.
            // Otherwise scale 255 marks them as unknown for the pass after the rows.
            if (c.Type == ColType.Decimal && schema[i].NumericPrecision is int p and > 0 && p <= 38) { c.Precision = (byte)p; c.Scale = (byte)(schema[i].NumericScale ?? 0); }
            else if (c.Type == ColType.Decimal) c.Scale = 255;           // not known: taken from the values below
            if (rd.GetDataTypeName(i) == "void") res.Void = true;
            res.Columns.Add(c);
        }
        while (rd.Read())
        {
            var row = new object[rd.FieldCount];
            for (int i = 0; i < row.Length; i++)
            {
                if (rd.IsDBNull(i) || res.Void) continue;
                var c = res.Columns[i];
                row[i] = c.Type == ColType.NVarChar ? TdsWriter.ToText(rd.GetValue(i)) : rd.GetValue(i);
            }
            res.Rows.Add(row);
        }
        for (int i = 0; i < res.Columns.Count; i++)
        {
            var c = res.Columns[i];
            if (c.Type == ColType.Decimal && c.Scale == 255)
                c.Scale = (byte)Math.Min(20, res.Rows.Select(r => r[i] is decimal d ? TdsWriter.ScaleOf(d) : 0).DefaultIfEmpty(0).Max());
            // A column is sent as NText when any of its values is longer than 4000 characters.
            if (c.Type == ColType.NVarChar && res.Rows.Any(r => r[i] is string s && s.Length > 4000)) c.Type = ColType.NText;
        }
        return res;
    }

    /// <summary>PostgreSQL lowercases unquoted names: give back the spelling the statement (or db/) used.</summary>
    static string MapName(string pgName, Dictionary<string, string> names)
    {
        // "?column?" is the name PostgreSQL gives an unnamed expression.
        if (pgName is "?column?" or "tsql_convert") return "";   // SQL Server leaves unnamed expressions without a name
        // A name with uppercase letters must have been quoted, so its spelling is already exact.
        if (pgName != pgName.ToLowerInvariant()) return pgName;
        // The statement's own spellings take precedence over those from the name files. For
        // example, "itemname" comes back as "ItemName" when either one recorded that spelling.
        return names.TryGetValue(pgName, out var n) || Program.Names.TryGetValue(pgName, out n) ? n : pgName;
    }
}
