// Stand-in for the outside CommLibrary: the communication channels the program talks to the
// DCS-100 host unit through. Cilent is the common surface, NetCilent a real TCP client that reads
// on a background thread and raises the events, ComCilent the serial channel, which nothing in
// this stand-in connects (it always reports not connected).
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace CommLibrary
{
    /// <summary>
    /// Raised for each chunk read from the channel. data holds dlen valid bytes and is a fresh
    /// array per call, so a handler may keep it.
    /// </summary>
    public delegate void ReceiveByteEventHandler(int SocketIndex, string addr, byte[] data, int dlen, EventArgs e);

    /// <summary>
    /// Raised when a channel connects or disconnects; addr is the "ip:port" of the far end.
    /// </summary>
    public delegate void ConnectionEventHandler(int SocketIndex, string addr, EventArgs e);

    /// <summary>
    /// A communication channel to the host unit.
    /// </summary>
    public abstract class Cilent
    {
        public event ReceiveByteEventHandler ReceiveByteEvent;
        public event ConnectionEventHandler onConnectedEvent;
        public event ConnectionEventHandler onDisconnectEvent;

        /// <summary>
        /// Sends the whole array. Returns false when the channel is not connected or the write
        /// failed.
        /// </summary>
        public abstract bool sendByte(byte[] data);

        public abstract bool isConnected();

        /// <summary>
        /// Closes the channel. Does nothing when it is not connected.
        /// </summary>
        public abstract void disConnect();

        protected void RaiseReceive(int index, string addr, byte[] data, int dlen)
        {
            ReceiveByteEvent?.Invoke(index, addr, data, dlen, EventArgs.Empty);
        }

        protected void RaiseConnected(int index, string addr)
        {
            onConnectedEvent?.Invoke(index, addr, EventArgs.Empty);
        }

        protected void RaiseDisconnected(int index, string addr)
        {
            onDisconnectEvent?.Invoke(index, addr, EventArgs.Empty);
        }
    }

    /// <summary>
    /// TCP channel. connect("ip:port") returns at once; the connection is made afterwards on a
    /// background thread, which then raises onConnectedEvent and every ReceiveByteEvent.
    /// onDisconnectEvent is raised once per connection, whether disConnect() closed it or the far
    /// end did.
    /// </summary>
    public class NetCilent : Cilent
    {
        /// <summary>
        /// The shared instance. It exists from the start, so isConnected() can be asked before
        /// shareCilent is called.
        /// </summary>
        public static NetCilent netCilent = new NetCilent(0);

        /// <summary>
        /// Returns the shared instance, creating it when there is none, and sets the index its
        /// events report.
        /// </summary>
        public static NetCilent shareCilent(int index)
        {
            if (netCilent == null)
            {
                netCilent = new NetCilent(index);
            }
            netCilent.m_Index = index;
            return netCilent;
        }

        private const int ConnectTimeoutMs = 3000;

        private readonly object m_Lock = new object();
        private int m_Index;
        private TcpClient m_Tcp;
        private NetworkStream m_Stream;
        private string m_Addr;
        // Counts connect() and disConnect() calls; a pending connection that is no longer the
        // latest attempt is dropped.
        private int m_Attempt;

        public NetCilent(int index)
        {
            m_Index = index;
        }

        /// <summary>
        /// Starts connecting to addr, written "ip:port" (a host name is resolved), and returns;
        /// an open or pending connection is closed first. Returns false when the address is
        /// malformed. No event is raised when nothing answers within three seconds, nor for a
        /// connection that a later connect() or disConnect() has replaced.
        /// </summary>
        public bool connect(string addr)
        {
            string host;
            int port;
            if (!SplitAddress(addr, out host, out port))
            {
                Debug.WriteLine("NetCilent: bad address " + addr);
                return false;
            }
            disConnect();
            int attempt;
            lock (m_Lock)
            {
                attempt = ++m_Attempt;
            }
            ManualResetEvent returned = new ManualResetEvent(false);
            Thread worker = new Thread(() => ConnectAndRead(host, port, addr, attempt, returned));
            worker.IsBackground = true;
            worker.Name = "NetCilent reader";
            worker.Start();
            returned.Set();
            return true;
        }

        private void ConnectAndRead(string host, int port, string addr, int attempt, ManualResetEvent returned)
        {
            // The connection is made only once connect() has returned to its caller.
            returned.WaitOne();
            returned.Dispose();
            TcpClient tcp = new TcpClient();
            try
            {
                if (!tcp.ConnectAsync(host, port).Wait(ConnectTimeoutMs))
                {
                    tcp.Dispose();
                    Debug.WriteLine("NetCilent: connect timed out " + addr);
                    return;
                }
            }
            catch (Exception ex)
            {
                tcp.Dispose();
                Debug.WriteLine("NetCilent: connect failed " + addr + " " + ex.GetBaseException().Message);
                return;
            }
            tcp.NoDelay = true;
            NetworkStream stream = tcp.GetStream();
            lock (m_Lock)
            {
                if (attempt != m_Attempt)
                {
                    tcp.Dispose();
                    return;
                }
                m_Tcp = tcp;
                m_Stream = stream;
                m_Addr = addr;
            }
            ReadLoop(tcp, stream, addr);
        }

        public override bool sendByte(byte[] data)
        {
            if (data == null)
            {
                return false;
            }
            TcpClient failed;
            lock (m_Lock)
            {
                if (m_Stream == null)
                {
                    return false;
                }
                try
                {
                    m_Stream.Write(data, 0, data.Length);
                    return true;
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                {
                    Debug.WriteLine("NetCilent: send failed " + ex.Message);
                    failed = m_Tcp;
                }
            }
            // A broken connection is closed here, and onDisconnectEvent raised once.
            CloseIfCurrent(failed);
            return false;
        }

        public override bool isConnected()
        {
            lock (m_Lock)
            {
                return m_Tcp != null && m_Tcp.Connected;
            }
        }

        public override void disConnect()
        {
            TcpClient tcp;
            lock (m_Lock)
            {
                m_Attempt++;
                tcp = m_Tcp;
            }
            if (tcp != null)
            {
                CloseIfCurrent(tcp);
            }
        }

        /// <summary>
        /// Closes tcp and raises onDisconnectEvent if tcp is still the current connection, so
        /// the event comes once per connection whoever closes it.
        /// </summary>
        private void CloseIfCurrent(TcpClient tcp)
        {
            string addr;
            lock (m_Lock)
            {
                if (tcp == null || m_Tcp != tcp)
                {
                    return;
                }
                addr = m_Addr;
                m_Tcp = null;
                m_Stream = null;
                m_Addr = null;
            }
            tcp.Dispose();
            RaiseDisconnected(m_Index, addr);
        }

        private void ReadLoop(TcpClient tcp, NetworkStream stream, string addr)
        {
            RaiseConnected(m_Index, addr);
            byte[] buffer = new byte[4096];
            while (true)
            {
                int n;
                try
                {
                    n = stream.Read(buffer, 0, buffer.Length);
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException || ex is InvalidOperationException)
                {
                    break;
                }
                if (n <= 0)
                {
                    break;
                }
                byte[] chunk = new byte[n];
                Array.Copy(buffer, chunk, n);
                try
                {
                    RaiseReceive(m_Index, addr, chunk, n);
                }
                catch (Exception ex)
                {
                    // A failing handler must not end the connection.
                    Debug.WriteLine("NetCilent: receive handler failed " + ex);
                }
            }
            CloseIfCurrent(tcp);
        }

        private static bool SplitAddress(string addr, out string host, out int port)
        {
            host = null;
            port = 0;
            if (string.IsNullOrWhiteSpace(addr))
            {
                return false;
            }
            int colon = addr.LastIndexOf(':');
            if (colon <= 0 || !int.TryParse(addr.Substring(colon + 1), out port) || port <= 0 || port > 65535)
            {
                return false;
            }
            host = addr.Substring(0, colon).Trim('[', ']', ' ');
            return host.Length > 0;
        }
    }

    /// <summary>
    /// Serial channel. No serial link exists in this stand-in and nothing connects it, so it is
    /// never connected: sendByte returns false and disConnect does nothing.
    /// </summary>
    public class ComCilent : Cilent
    {
        public static ComCilent comCilent = new ComCilent();

        public static ComCilent shareCilent()
        {
            if (comCilent == null)
            {
                comCilent = new ComCilent();
            }
            return comCilent;
        }

        public override bool sendByte(byte[] data)
        {
            return false;
        }

        public override bool isConnected()
        {
            return false;
        }

        public override void disConnect()
        {
        }
    }
}
