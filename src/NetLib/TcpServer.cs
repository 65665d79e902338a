/*
 * Accepts TCP connections on one address and port and passes each client's traffic to caller-set
 * callbacks, keyed by the client's remote "ip:port". Start begins a background accept loop. Each
 * accepted client is added to a shared, locked list and read on its own task through ReadMessages,
 * which TcpClientLib also uses. When a client's reads end, it is removed, closed and reported.
 * Dispose stops the listener and closes the listed clients.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace SelleFen.NetLib
{
    /// <summary>
    /// Plain TCP server for the POS. Each read from a client is handed to DataReceived as one
    /// message, with the client's "ip:port". SSL is not supported.
    /// </summary>
    public class TcpServer : IDisposable
    {
        /// <summary>
        /// Each callback is optional and a null one is skipped; the server awaits a callback before
        /// it reads further from that client.
        /// </summary>
        public Func<string, Task> ClientConnected;
        public Func<string, Task> ClientDisconnected;
        public Func<string, byte[], Task> DataReceived;
        public bool Debug;
        public bool MutuallyAuthenticate;
        public bool AcceptInvalidCertificates;

        private TcpListener _Listener;
        /// <summary>
        /// Guarded by its own lock because the accept loop, every client task and Dispose all reach
        /// it from different threads.
        /// </summary>
        private List<TcpClient> _Clients = new List<TcpClient>();

        public TcpServer(string ip, int port, bool ssl, string pfxCertFilename, string pfxPassword)
        {
            if (ssl) throw new NotSupportedException("SSL is not supported");
            // IPAddress.Parse throws FormatException for text that is not an IP literal, so a host
            // name cannot be passed here.
            _Listener = new TcpListener(IPAddress.Parse(ip), port);
        }

        public void Start()
        {
            _Listener.Start();
            // The accept loop runs in the background, so Start returns as soon as the listener is
            // bound.
            Task.Run(AcceptClients);
        }

        private async Task AcceptClients()
        {
            try
            {
                while (true)
                {
                    TcpClient client = await _Listener.AcceptTcpClientAsync();
                    lock (_Clients) _Clients.Add(client);
                    // Each client is read on its own task and is not awaited, so the loop goes
                    // straight back to accepting.
                    var _ = Task.Run(() => ReadClient(client));
                }
            }
            catch (Exception ex)
            {
                // Stop() ends the wait for the next client with an exception.
                if (Debug) Console.WriteLine("TcpServer stopped: " + ex.Message);
            }
        }

        private async Task ReadClient(TcpClient client)
        {
            // Taken once before reading so that the same text names the client in every callback,
            // including the disconnect after the socket is closed.
            string ipPort = client.Client.RemoteEndPoint.ToString();
            try
            {
                if (ClientConnected != null) await ClientConnected(ipPort);
                await ReadMessages(client, data => DataReceived != null ? DataReceived(ipPort, data) : Task.CompletedTask);
            }
            catch (Exception ex)
            {
                if (Debug) Console.WriteLine("TcpServer " + ipPort + ": " + ex.Message);
            }
            // Runs whether reading ended because the peer closed its end or because of an
            // exception, so each client is removed, closed and reported once.
            lock (_Clients) _Clients.Remove(client);
            client.Close();
            if (ClientDisconnected != null) await ClientDisconnected(ipPort);
        }

        /// <summary>
        /// Hands each read to received until the other side closes the connection.
        /// </summary>
        internal static async Task ReadMessages(TcpClient client, Func<byte[], Task> received)
        {
            NetworkStream stream = client.GetStream();
            // One 64 KiB buffer is reused across reads, so each read is copied into an array of
            // exactly its length before the callback. A callback sees one read, so a write longer
            // than 65536 bytes, or one split by TCP, arrives over several calls.
            byte[] buffer = new byte[65536];
            int read;
            // ReadAsync returns 0 when the other side has closed its end, which ends the loop
            // normally; a reset or a closed socket throws instead.
            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                byte[] data = new byte[read];
                Array.Copy(buffer, data, read);
                await received(data);
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the pending AcceptTcpClientAsync throw, which ends the
            // accept loop. Closing each client ends its pending read, so its task goes on to
            // remove it and call ClientDisconnected.
            _Listener.Stop();
            lock (_Clients)
            {
                foreach (TcpClient client in _Clients) client.Close();
            }
        }
    }
}
