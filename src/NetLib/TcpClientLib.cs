using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace SelleFen.NetLib
{
    /// <summary>
    /// Plain TCP client for the DID. Each read from the server is handed to DataReceived as one
    /// message.
    /// </summary>
    public class TcpClientLib : IDisposable
    {
        public Func<Task> ServerConnected;
        public Func<Task> ServerDisconnected;
        public Func<byte[], Task> DataReceived;

        private string _Ip;
        private int _Port;
        private TcpClient _Client = new TcpClient();

        public TcpClientLib(string ip, int port)
        {
            _Ip = ip;
            _Port = port;
        }

        /// <summary>
        /// Throws when the server cannot be reached.
        /// </summary>
        public void Connect()
        {
            _Client.Connect(_Ip, _Port);
            if (ServerConnected != null) ServerConnected();
            Task.Run(ReadServer);
        }

        public void Send(byte[] data)
        {
            _Client.GetStream().Write(data, 0, data.Length);
        }

        private async Task ReadServer()
        {
            try
            {
                await TcpServer.ReadMessages(_Client, data => DataReceived != null ? DataReceived(data) : Task.CompletedTask);
            }
            catch (Exception)
            {
            }
            if (ServerDisconnected != null) await ServerDisconnected();
        }

        public void Dispose()
        {
            _Client.Close();
        }
    }
}
