using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace KSlPrumaBD.Tests
{
    /// <summary>
    /// Passes each connection on to the stand-in server. Once DropNextReply is set, the next bytes the
    /// server sends are not passed on and both sides are closed, as when the network fails after the
    /// server has done the work and before its reply arrives.
    /// </summary>
    public class DroppingProxy : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public volatile bool DropNextReply;

        public DroppingProxy(string serverPort)
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            Task.Run(async () =>
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    var server = new TcpClient("127.0.0.1", int.Parse(serverPort));
                    _ = Pass(client, server, false);
                    _ = Pass(server, client, true);
                }
            });
        }

        public string Port { get; }

        async Task Pass(TcpClient from, TcpClient to, bool reply)
        {
            var buffer = new byte[65536];
            try
            {
                int read;
                while ((read = await from.GetStream().ReadAsync(buffer, 0, buffer.Length)) > 0 && !(reply && DropNextReply))
                    await to.GetStream().WriteAsync(buffer, 0, read);
            }
            catch (Exception)
            {
            }
            if (reply)
                DropNextReply = false;
            from.Close();
            to.Close();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
