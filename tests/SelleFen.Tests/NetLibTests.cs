/*
 * Runs TcpServer and TcpClientLib over real loopback sockets, each paired with a plain TcpListener
 * or TcpClient on the other side. Callbacks complete TaskCompletionSource objects, and Within
 * limits every wait to five seconds, so a lost message fails the test instead of hanging it.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SelleFen.NetLib;
using Xunit;

namespace SelleFen.Tests
{
    public class NetLibTests
    {
        /// <summary>
        /// Gets a port from the OS by binding port 0 and then releases it. The port stays free only
        /// until something else binds it.
        /// </summary>
        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal static async Task<T> Within<T>(Task<T> task)
        {
            // Fails if the 5000 ms delay finishes first. Otherwise, awaiting the finished task
            // again returns its value or rethrows its exception.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            return await task;
        }

        [Fact]
        public async Task ServerHandsClientBytesAndDisconnectToItsCallbacks()
        {
            int port = FreePort();
            var received = new TaskCompletionSource<string>();
            var disconnected = new TaskCompletionSource<string>();
            using (TcpServer server = new TcpServer("127.0.0.1", port, false, null, null))
            {
                // TrySetResult keeps only the first call, so extra reads or a second disconnect
                // cannot throw inside the server's callbacks.
                server.DataReceived = (ipPort, data) => { received.TrySetResult(ipPort + " " + Encoding.UTF8.GetString(data)); return Task.CompletedTask; };
                server.ClientDisconnected = ipPort => { disconnected.TrySetResult(ipPort); return Task.CompletedTask; };
                server.Start();

                string clientEnd;
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    // The client's local endpoint is the server's remote endpoint for this
                    // connection, so it is the ipPort that the callbacks must report.
                    clientEnd = client.Client.LocalEndPoint.ToString();
                    byte[] order = Encoding.UTF8.GetBytes("{\"DATA_TYPE\":\"ORDER\",\"ORDER_NO\":7}");
                    client.GetStream().Write(order, 0, order.Length);
                    Assert.Equal(clientEnd + " {\"DATA_TYPE\":\"ORDER\",\"ORDER_NO\":7}", await Within(received.Task));
                }
                // Leaving the using block closes the client, so the server's read returns zero and
                // ClientDisconnected fires with the same ipPort.
                Assert.Equal(clientEnd, await Within(disconnected.Task));
            }
        }

        [Fact]
        public async Task ClientMessageArrivesAtListener()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Started before Connect; the task completes once TcpClientLib's Connect reaches the
            // listener.
            Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
            using (TcpClientLib client = new TcpClientLib("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port))
            {
                client.Connect();
                client.Send(Encoding.UTF8.GetBytes("{\"ORDER_NO\":12}"));
                byte[] buffer = new byte[100];
                // A single Read is expected to return the whole 15-byte message, because it was
                // sent in one small write.
                int read = (await Within(accepted)).GetStream().Read(buffer, 0, buffer.Length);
                Assert.Equal("{\"ORDER_NO\":12}", Encoding.UTF8.GetString(buffer, 0, read));
            }
            listener.Stop();
        }
    }
}
