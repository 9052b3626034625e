/*
 * A text stream over TCP for the uplink: connects to a peer, or listens on a port and hands out
 * each accepted client as a stream of its own. Each message goes out as UTF-8 followed by a
 * newline; empty messages send nothing. A failed send closes the stream.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DtUplink
{
    public class SocketStream
    {
        TcpClient _client;
        TcpListener _listener;

        public SocketStream()
        {
        }

        SocketStream(TcpClient client)
        {
            _client = client;
        }

        public void connect(string host, int port)
        {
            _client = new TcpClient(host, port);
        }

        public void listen(int port)
        {
            _listener = new TcpListener(IPAddress.Any, port);
            _listener.Start();
        }

        public void close()
        {
            if (_client != null)
            {
                _client.Close();
                _client = null;
            }
        }

        public bool isOpen()
        {
            return _listener != null || (_client != null && _client.Connected);
        }

        public bool hasClient()
        {
            return _listener != null && _listener.Pending();
        }

        public SocketStream getClient()
        {
            return new SocketStream(_listener.AcceptTcpClient());
        }

        public void sendMessage(string message)
        {
            if (string.IsNullOrEmpty(message) || _client == null || !_client.Connected)
                return;
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(message + "\n");
                _client.GetStream().Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                _client.Close();
                _client = null;
            }
        }
    }
}
