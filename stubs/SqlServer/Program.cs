// Stand-in for Microsoft SQL Server, which does not run here: a small TDS server on 127.0.0.1 that speaks as much
// of the protocol as System.Data.SqlClient (Mono's, from corefx) needs, and keeps each database as a SQLite file
// in a data folder through Microsoft.Data.Sqlite.
//   SqlServer DATA_FOLDER [--port N] [--script FILE]...
// Each script is run from master at start, split into batches at its "Go" lines, as Garmenix imports its scripts.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn;

static class Program
{
    static int Main(string[] args)
    {
        int port = 1433;
        var scripts = new List<string>();
        bool usage = args.Length % 2 == 0;
        for (int i = 1; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--script") scripts.Add(args[i + 1]);
            else usage = true;
        }
        if (usage)
        {
            Console.Error.WriteLine("usage: SqlServer DATA_FOLDER [--port N] [--script FILE]...");
            return 2;
        }
        var server = new Server(args[0]);
        foreach (string script in scripts)
        {
            string error = server.RunScript(script);
            if (error != null)
            {
                Console.Error.WriteLine($"{script}: {error}");
                return 1;
            }
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, databases in {server.DataFolder}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new Connection(server, client).Run()) { IsBackground = true }.Start();
        }
    }
}
