// Stand-in for SQL Server: loads the schema scripts into a fresh SQLite database and serves TDS on 127.0.0.1.
// 用法：dotnet SqlServer.dll --port 14330 --schema App_Data/QUATENEX.sql [--schema more.sql …]
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace SqlServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 14330;
            // Every start gets an empty in-memory database built only from the --schema scripts,
            // so no data outlasts the process, unlike SQL Server.
            var engine = new Engine();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") { port = int.Parse(args[i + 1]); continue; }
                if (args[i] != "--schema") continue;
                // 批处理以单独一行的 GO 分隔
                foreach (var batch in Regex.Split(File.ReadAllText(args[i + 1]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    try { engine.RunBatch(batch, new Scope(), null); }
                    catch (Exception ex)
                    {
                        Console.WriteLine(args[i + 1] + ": " + ex.Message + "\n" + batch.Trim());
                        return 1;
                    }
                }
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                var c = listener.AcceptTcpClient();
                c.NoDelay = true;
                new Thread(new Tds(c, engine).Serve) { IsBackground = true }.Start();
            }
        }
    }
}
