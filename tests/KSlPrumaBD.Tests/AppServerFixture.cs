using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace KSlPrumaBD.Tests
{
    /// <summary>
    /// Runs the stand-in application server as its users do: mono AppServer.exe PORT USER PASSWORD,
    /// on a free port of 127.0.0.1, and keeps the lines it prints.
    /// </summary>
    public class AppServerFixture : IDisposable
    {
        public const string User = "usuario";
        public const string Password = "clave";
        public readonly string Port;
        readonly List<string> lines = new List<string>();
        Process server;

        public AppServerFixture()
        {
            // Port 0 lets the system pick a free port. The listener is stopped right away so that
            // the server process can bind the port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Start();
        }

        public void Start()
        {
            string dir = AppContext.BaseDirectory;
            // If no folder up to the root holds the file, GetDirectoryName returns null and
            // Path.Combine throws ArgumentNullException.
            while (!File.Exists(Path.Combine(dir, "KSlPrumaBD.slnx")))
                dir = Path.GetDirectoryName(dir);
            string exe = Path.Combine(dir, "stubs", "AppServer", "bin", "Debug", "net48", "AppServer.exe");
            server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {Port} {User} {Password}")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            });
            // Output events arrive on another thread, hence the lock. A null Data marks the end of
            // the stream and is not kept.
            server.OutputDataReceived += (sender, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
            server.BeginOutputReadLine();
            if (!WaitForLine("Listening on "))
                throw new InvalidOperationException("The stand-in server did not start");
        }

        public bool WaitForLine(string start)
        {
            // 300 tries of 100 ms each give up after about 30 seconds. Any kept line counts,
            // including ones printed before this call.
            for (int i = 0; i < 300; i++)
            {
                lock (lines)
                    if (lines.Any(l => l.StartsWith(start)))
                        return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public void Stop()
        {
            server.Kill();
            server.WaitForExit();
            lock (lines)
                lines.Clear();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
