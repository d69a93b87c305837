// Stands in for Microsoft SQL Server (Express), a host that Linux lacks, for the client database (ClientDatabase, Common.Database),
// the event store (EventStore) and the general services store (GeneralServices): a TDS server on 127.0.0.1 that accepts what
// System.Data.SqlClient sends and keeps each database in one SQLite file of the database folder.
// Usage: dotnet SqlServer.dll <port|0> <database folder>   (0 picks a free port; the port is printed)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: SqlServer <port|0> <database folder>");
                return 2;
            }
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var server = new Server(Path.GetFullPath(args[1]));
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port + ", databases in " + server.Folder);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(new Session(server, client).Run) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>The instance: its databases (one SQLite file each, master always there) and their properties.</summary>
    sealed class Server
    {
        public readonly string Folder;
        public readonly List<Session> Sessions = new List<Session>();
        int spid = 50;
        readonly object gate = new object();

        public Server(string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
        }

        public int NextSpid() => Interlocked.Increment(ref spid);

        string PathOf(string name) => Path.Combine(Folder, name + ".sqlite");

        /// <summary>The file of a database (names are case-insensitive), or null when there is none.</summary>
        public string FindFile(string name)
        {
            if (string.Equals(name, "master", StringComparison.OrdinalIgnoreCase)) return PathOf("master");
            if (name.Length == 0 || name.Length > 128 || name.IndexOfAny(new[] { '/', '\\', '\0' }) >= 0 || name.Trim('.').Length == 0) return null;
            return Directory.GetFiles(Folder, "*.sqlite")
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        public string NameOf(string file) => Path.GetFileNameWithoutExtension(file);

        public List<string> Databases()
        {
            var names = Directory.GetFiles(Folder, "*.sqlite").Select(NameOf)
                .Where(n => !string.Equals(n, "master", StringComparison.OrdinalIgnoreCase)).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
            names.Insert(0, "master");
            return names;
        }

        /// <summary>CREATE DATABASE: the file specs (ON PRIMARY / LOG ON) are SQL Server storage and are not used.</summary>
        public void CreateDatabase(string name)
        {
            lock (gate)
            {
                if (FindFile(name) != null) throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
                if (name.Length == 0 || name.Length > 128 || name.IndexOfAny(new[] { '/', '\\', '\0', ':' }) >= 0 || name.Trim('.').Length == 0)
                    throw new SqlError(102, "Incorrect syntax near '" + name + "'.", true);
                File.WriteAllBytes(PathOf(name), new byte[0]);
            }
        }

        public void DropDatabase(string name, Session caller)
        {
            lock (gate)
            {
                string file = FindFile(name);
                if (file == null || string.Equals(name, "master", StringComparison.OrdinalIgnoreCase))
                    throw new SqlError(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
                lock (Sessions)
                    if (Sessions.Any(s => string.Equals(s.Db, NameOf(file), StringComparison.OrdinalIgnoreCase)))
                        throw new SqlError(3702, "Cannot drop database \"" + name + "\" because it is currently in use.");
                foreach (var f in new[] { file, file + "-wal", file + "-shm", Path.ChangeExtension(file, ".properties") })
                    File.Delete(f);
            }
        }

        static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            // An Express instance's model database uses the simple recovery model.
            { "Recovery", "SIMPLE" }, { "Status", "ONLINE" }, { "Collation", "SQL_Latin1_General_CP1_CI_AS" },
            { "Updateability", "READ_WRITE" }, { "UserAccess", "MULTI_USER" }
        };

        /// <summary>DATABASEPROPERTYEX: a property set by ALTER DATABASE, else the instance default; NULL for an unknown database or property.</summary>
        public string Property(string db, string property)
        {
            string file = FindFile(db);
            if (file == null) return null;
            string props = Path.ChangeExtension(file, ".properties");
            lock (gate)
                if (File.Exists(props))
                    foreach (var line in File.ReadAllLines(props))
                        if (line.StartsWith(property + "=", StringComparison.OrdinalIgnoreCase)) return line.Substring(property.Length + 1);
            return Defaults.TryGetValue(property, out string v) ? v : null;
        }

        public void SetProperty(string db, string property, string value)
        {
            string props = Path.ChangeExtension(FindFile(db), ".properties");
            lock (gate)
            {
                var lines = File.Exists(props) ? File.ReadAllLines(props).Where(l => !l.StartsWith(property + "=", StringComparison.OrdinalIgnoreCase)).ToList() : new List<string>();
                lines.Add(property + "=" + value);
                File.WriteAllLines(props, lines);
            }
        }
    }
}
