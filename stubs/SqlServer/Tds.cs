// Stand-in for SQL Server: the TDS 7.4 side (PRELOGIN, LOGIN7, SQL batches, RPC) for System.Data.SqlClient.
using System.Net.Sockets;
using System.Text;

namespace SqlServer
{
    /// <summary>一个客户端连接：每个连接一个线程</summary>
    class Tds
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
        readonly NetworkStream net;
        readonly Engine engine;
        int packetSize = 4096;

        public Tds(TcpClient c, Engine e) { net = c.GetStream(); engine = e; }

        public void Serve()
        {
            try
            {
                while (true)
                {
                    var (type, status, data) = Read();
                    if (data == null) return;
                    var o = new Out();
                    if ((status & 0x18) != 0) o.Env(18, new byte[] { 0, 0 });       // 重置连接的确认
                    switch (type)
                    {
                        case 0x12: Send(PreLogin(), 0x04); continue;
                        case 0x10: Login(data, o); break;
                        case 0x01: Batch(data, o); break;
                        case 0x03: Rpc(data, o); break;
                        case 0x06: o.Done(0xFD, 0x20, 0, 0); break;                // 取消（attention）
                        default: o.Error("Unsupported TDS packet type " + type + "."); o.Done(0xFD, 2, 0, 0); break;
                    }
                    Send(o.M.ToArray(), 0x04);
                }
            }
            catch (Exception ex) { if (ex is not (IOException or SocketException or ObjectDisposedException)) Console.WriteLine("connection: " + ex); }
            finally { net.Close(); }
        }

        void ReadAll(byte[] b)
        {
            for (int n = 0; n < b.Length;)
            {
                int r = net.Read(b, n, b.Length - n);
                if (r <= 0) throw new IOException("closed");
                n += r;
            }
        }

        /// <summary>读一条消息（到 EOM 为止的所有包）</summary>
        (byte, byte, byte[]) Read()
        {
            var m = new MemoryStream();
            byte type = 0, status = 0;
            var h = new byte[8];
            for (bool first = true; ; first = false)
            {
                try { ReadAll(h); } catch (IOException) { return (0, 0, null); }
                if (first) { type = h[0]; status = h[1]; }
                var b = new byte[(h[2] << 8 | h[3]) - 8];
                ReadAll(b);
                m.Write(b);
                if ((h[1] & 1) != 0) return (type, status, m.ToArray());
            }
        }

        void Send(byte[] d, byte type)
        {
            int max = packetSize - 8, id = 1;
            for (int off = 0; ; off += max)
            {
                int n = Math.Min(max, d.Length - off);
                bool last = off + n >= d.Length;
                var p = new byte[n + 8];
                p[0] = type; p[1] = (byte)(last ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
                p[5] = 51; p[6] = (byte)id++;
                Array.Copy(d, off, p, 8, n);
                net.Write(p, 0, p.Length);
                if (last) break;
            }
        }

        /// <summary>PRELOGIN 应答：版本 11.0，加密 = 不支持，MARS 关</summary>
        static byte[] PreLogin()
        {
            byte[][] opts = { new byte[] { 11, 0, 0x08, 0x34, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] ids = { 0, 1, 2, 4 };
            var m = new MemoryStream();
            int off = opts.Length * 5 + 1;
            for (int i = 0; i < opts.Length; i++)
            {
                m.Write(new byte[] { ids[i], (byte)(off >> 8), (byte)off, 0, (byte)opts[i].Length });
                off += opts[i].Length;
            }
            m.WriteByte(0xFF);
            foreach (var o in opts) m.Write(o);
            return m.ToArray();
        }

        /// <summary>
        /// Logins are accepted without checking the user name or password, and the requested
        /// database is echoed back without checking that it exists, unlike SQL Server.
        /// </summary>
        void Login(byte[] d, Out o)
        {
            uint size = BitConverter.ToUInt32(d, 8);
            packetSize = size == 0 ? 4096 : (int)Math.Clamp(size, 512u, 32767u);
            int ib = BitConverter.ToUInt16(d, 68), cch = BitConverter.ToUInt16(d, 70);
            string dbName = cch > 0 ? Encoding.Unicode.GetString(d, ib, cch * 2) : "master";
            o.Env(1, Out.BVar(dbName, "master"));
            o.Env(7, new byte[] { 5 }.Concat(Collation).Append((byte)0).ToArray());
            var ack = new MemoryStream();
            ack.WriteByte(1);                                                  // SQL_TSQL
            ack.Write(new byte[] { 0x74, 0, 0, 4 });                           // TDS 7.4
            ack.Write(Out.BVar("Microsoft SQL Server"));
            ack.Write(new byte[] { 11, 0, 0x08, 0x34 });
            o.Token(0xAD, ack.ToArray());
            o.Env(4, Out.BVar(packetSize.ToString(), "4096"));
            o.Done(0xFD, 0, 0, 0);
        }

        /// <summary>ALL_HEADERS 之后的位置</summary>
        static int Body(byte[] d) => BitConverter.ToInt32(d, 0);

        void Batch(byte[] d, Out o)
        {
            int p = Body(d);
            string sql = Encoding.Unicode.GetString(d, p, d.Length - p);
            try
            {
                // The lock runs one batch or RPC at a time across all connections, while SQL
                // Server runs sessions concurrently.
                lock (engine) engine.RunBatch(sql, new Scope(), o);
                o.End();
            }
            catch (Exception ex) { Fail(o, ex, sql, 0xFD); }
        }

        /// <summary>
        /// After an error, nothing more of the batch runs or is sent, whereas SQL Server carries on
        /// with the batch after many severity 16 errors.
        /// </summary>
        void Fail(Out o, Exception ex, string sql, byte done)
        {
            Console.WriteLine("error: " + ex.Message + "\n  in: " + sql.Trim());
            o.Flush(true);
            o.Error(ex.Message);
            o.Done(done, 2, 0, 0);
        }

        void Rpc(byte[] d, Out o)
        {
            string name = "?";
            var ps = new List<(string Name, bool Out, object V)>();
            var types = new List<char>();
            o.InProc = true;
            try
            {
                var r = new BinaryReader(new MemoryStream(d, Body(d), d.Length - Body(d)));
                int nl = r.ReadUInt16();
                // Of procedures given by number, only sp_executesql is known here. SQL Server also
                // accepts others such as sp_prepare and sp_execute, which here become "?" and fail
                // the lookup.
                name = nl == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "?") : Encoding.Unicode.GetString(r.ReadBytes(nl * 2));
                r.ReadUInt16();                                                // option flags
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    int l = r.ReadByte();
                    if (l >= 0x80) break;                                      // 下一个 RPC（只执行第一个）
                    string pn = Encoding.Unicode.GetString(r.ReadBytes(l * 2));
                    bool output = (r.ReadByte() & 1) != 0;
                    var (t, v) = Param(r);
                    ps.Add((pn, output, v));
                    types.Add(t);
                }
                List<(int Ord, string Name, object V)> outs;
                lock (engine) outs = engine.Rpc(name, ps, o);
                o.Flush(true);
                // The return status is always 0 here, whereas SQL Server sends the value of the
                // procedure's RETURN.
                o.Token(0x79, BitConverter.GetBytes(0), false);                // RETURNSTATUS 0
                foreach (var x in outs) o.ReturnValue(x.Ord, x.Name, types[x.Ord], x.V);
                o.Done(0xFE, 0, 0, 0);
            }
            catch (Exception ex) { Fail(o, ex, name + " " + (ps.Count > 0 ? ps[0].V : ""), 0xFE); }
        }

        /// <summary>读一个 RPC 参数的 TYPE_INFO 与值</summary>
        static (char, object) Param(BinaryReader r)
        {
            byte ty = r.ReadByte();
            char t = ty switch { 0x26 => 'i', 0x68 => 'b', 0x6D or 0x6A or 0x6C => 'f', 0x6F => 'd', _ => 's' };
            return (t, Value(r, ty, ref t));
        }

        static object Value(BinaryReader r, byte ty, ref char t)
        {
            int len;
            switch (ty)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F:                    // INTN BITN FLTN DATETIMN
                    if (r.ReadByte() == 8 && ty == 0x26) t = 'l';
                    len = r.ReadByte();
                    if (len == 0) return null;
                    var b = r.ReadBytes(len);
                    if (ty == 0x68) return b[0] != 0;
                    if (ty == 0x6D) return len == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                    if (ty == 0x6F)
                        return len == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                            : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
                    return len == 1 ? b[0] : len == 2 ? BitConverter.ToInt16(b) : len == 4 ? BitConverter.ToInt32(b) : (object)BitConverter.ToInt64(b);
                case 0x6A: case 0x6C:                                          // DECIMALN NUMERICN
                    r.ReadByte(); r.ReadByte();
                    byte scale = r.ReadByte();
                    len = r.ReadByte();
                    if (len == 0) return null;
                    bool pos = r.ReadByte() == 1;
                    var m = new byte[16];
                    r.ReadBytes(len - 1).CopyTo(m, 0);
                    return new decimal(BitConverter.ToInt32(m), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), !pos, scale);
                case 0xE7: case 0xEF: case 0xA7: case 0xAF:                    // NVARCHAR NCHAR VARCHAR CHAR
                {
                    int max = r.ReadUInt16();
                    r.ReadBytes(5);
                    byte[] s;
                    if (max == 0xFFFF)
                    {
                        if (r.ReadUInt64() == ulong.MaxValue) return null;   // PLP
                        var ms = new MemoryStream();
                        for (int c; (c = r.ReadInt32()) > 0;) ms.Write(r.ReadBytes(c));
                        s = ms.ToArray();
                    }
                    else
                    {
                        len = r.ReadUInt16();
                        if (len == 0xFFFF) return null;
                        s = r.ReadBytes(len);
                    }
                    return ty is 0xE7 or 0xEF ? Encoding.Unicode.GetString(s) : Encoding.Latin1.GetString(s);
                }
                case 0x63: case 0x23:                                          // NTEXT TEXT
                {
                    r.ReadInt32();
                    r.ReadBytes(5);
                    len = r.ReadInt32();
                    if (len < 0) return null;
                    var s = r.ReadBytes(len);
                    return ty == 0x63 ? Encoding.Unicode.GetString(s) : Encoding.Latin1.GetString(s);
                }
                default: throw new Exception("Unsupported parameter type 0x" + ty.ToString("X2") + ".");
            }
        }

        /// <summary>应答的令牌流（在内存中拼好再分包发送）</summary>
        class Out : ISink
        {
            public readonly MemoryStream M = new MemoryStream();
            readonly BinaryWriter w;
            public bool InProc;
            (int St, int Cmd, long N)? pend;                                   // 还没写出的 DONE

            public Out() { w = new BinaryWriter(M); }

            public static byte[] BVar(params string[] ss)
            {
                var m = new MemoryStream();
                foreach (var s in ss) { m.WriteByte((byte)s.Length); m.Write(Encoding.Unicode.GetBytes(s)); }
                return m.ToArray();
            }

            public void Token(byte type, byte[] body, bool withLength = true)
            {
                w.Write(type);
                if (withLength) w.Write((ushort)body.Length);
                w.Write(body);
            }

            public void Env(byte type, byte[] values) => Token(0xE3, new[] { type }.Concat(values).ToArray());

            public void Done(byte tok, int st, int cmd, long n)
            {
                w.Write(tok); w.Write((ushort)st); w.Write((ushort)cmd); w.Write(n);
            }

            public void Flush(bool more)
            {
                if (pend is { } p) Done(InProc ? (byte)0xFF : (byte)0xFD, p.St | (more ? 1 : 0), p.Cmd, p.N);
                pend = null;
            }

            public void End()
            {
                if (pend == null) Done(0xFD, 0, 0, 0); else Flush(false);
            }

            public void Error(string msg)
            {
                var b = new MemoryStream();
                var e = new BinaryWriter(b);
                // Every error goes out with the same fixed number, state, severity and server
                // name. SQL Server's messages carry the real error's number and severity.
                e.Write(50000); e.Write((byte)1); e.Write((byte)16);
                e.Write((ushort)msg.Length); e.Write(Encoding.Unicode.GetBytes(msg));
                e.Write(BVar("QUATENEX", "")); e.Write(1);
                Token(0xAA, b.ToArray());
            }

            public void Rows(ResultSet r)
            {
                Flush(true);
                int n = r.Names.Length;
                var plp = new bool[n];
                for (int i = 0; i < n; i++) plp[i] = r.Types[i] == 's' && r.Rows.Any(x => Engine.Conv(x[i], 's') is string s && s.Length > 4000);
                w.Write((byte)0x81); w.Write((ushort)n);
                for (int i = 0; i < n; i++)
                {
                    // Every column is marked nullable and typed only by the engine's type letter,
                    // so SQL Server's real column types, lengths and nullability are not
                    // reproduced.
                    w.Write(0); w.Write((ushort)1);                            // UserType, Flags = nullable
                    TypeInfo(r.Types[i], plp[i]);
                    string name = r.Names[i].Length > 128 ? r.Names[i].Substring(0, 128) : r.Names[i];
                    w.Write(BVar(name));
                }
                foreach (var row in r.Rows)
                {
                    w.Write((byte)0xD1);
                    for (int i = 0; i < n; i++) Value(r.Types[i], plp[i], row[i]);
                }
                pend = (0x10, 0xC1, r.Rows.Count);
            }

            public void Count(int cmd, long n) { Flush(true); pend = (0x10, cmd, n); }

            /// <summary>RETURNVALUE：OUTPUT 参数，类型照客户端传来的参数</summary>
            public void ReturnValue(int ord, string name, char t, object v)
            {
                bool plp = t == 's' && Engine.Conv(v, 's') is string s && s.Length > 4000;
                w.Write((byte)0xAC); w.Write((ushort)ord); w.Write(BVar(name));
                w.Write((byte)1); w.Write(0); w.Write((ushort)1);
                TypeInfo(t, plp);
                Value(t, plp, v);
            }

            void TypeInfo(char t, bool plp)
            {
                switch (t)
                {
                    case 'i': w.Write((byte)0x26); w.Write((byte)4); break;
                    case 'l': w.Write((byte)0x26); w.Write((byte)8); break;
                    case 'f': w.Write((byte)0x6D); w.Write((byte)8); break;
                    case 'd': w.Write((byte)0x6F); w.Write((byte)8); break;
                    case 'b': w.Write((byte)0x68); w.Write((byte)1); break;
                    // All text goes out as nvarchar with one fixed collation, even for varchar or
                    // char columns.
                    default: w.Write((byte)0xE7); w.Write((ushort)(plp ? 0xFFFF : 8000)); w.Write(Collation); break;
                }
            }

            void Value(char t, bool plp, object v)
            {
                v = Engine.Conv(v, t);
                if (t == 's')
                {
                    if (v == null) { if (plp) w.Write(ulong.MaxValue); else w.Write((ushort)0xFFFF); return; }
                    var b = Encoding.Unicode.GetBytes((string)v);
                    if (!plp) { w.Write((ushort)b.Length); w.Write(b); return; }
                    w.Write((ulong)b.Length);
                    if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                    w.Write(0);
                    return;
                }
                if (v == null) { w.Write((byte)0); return; }
                switch (t)
                {
                    case 'i': w.Write((byte)4); w.Write((int)v); break;
                    case 'l': w.Write((byte)8); w.Write((long)v); break;
                    case 'f': w.Write((byte)8); w.Write((double)v); break;
                    case 'b': w.Write((byte)1); w.Write((byte)((bool)v ? 1 : 0)); break;
                    case 'd':
                        var d = (DateTime)v;
                        int days = (d.Date - new DateTime(1900, 1, 1)).Days;
                        long ticks = (long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                        if (ticks >= 25920000) { days++; ticks = 0; }
                        w.Write((byte)8); w.Write(days); w.Write((uint)ticks);
                        break;
                }
            }
        }
    }
}
