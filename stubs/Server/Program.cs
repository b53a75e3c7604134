// Stand-in for the app's backend and file host: the console start. Parses --urls and --data, then runs ServerHost.
using System;
using System.IO;
using Microsoft.Extensions.Hosting;

namespace Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = "http://127.0.0.1:5080";
            string stateDir = Path.Combine(Path.GetTempPath(), "vroom-server-state");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--urls") url = args[++i];
                else if (args[i] == "--data") stateDir = args[++i];
            }

            var app = ServerHost.Start(url, stateDir);
            Console.WriteLine("Server stand-in listening on " + string.Join(", ", app.Urls) + ", state in " + Path.GetFullPath(stateDir));
            app.WaitForShutdownAsync().GetAwaiter().GetResult();
            return 0;
        }
    }
}
