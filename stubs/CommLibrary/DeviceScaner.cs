// Stand-in for the outside CommLibrary: UDP discovery of DCS-100 host units. It finds the device
// stand-in (stubs/DeviceStandIn), which speaks the same datagrams.
//
// Discovery datagrams (plain ASCII, no line end), UDP port 48100 on the device:
//   request (scanner -> device): "DCS100 DISCOVER"
//   reply   (device -> scanner): "DCS100 HERE <tcp-port> <device name>", e.g.
//                                "DCS100 HERE 48101 DCS-100 Stand-in"
// The request goes only to the address in the environment variable DCS_DEVICE_HOST (default
// 127.0.0.1). Each reply becomes a RouterInfo whose
// RouterAddr is "<address the reply came from>:<tcp-port>", the address NetCilent.connect takes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CommLibrary
{
    /// <summary>
    /// How a host unit is reached.
    /// </summary>
    public enum Device_AccesType
    {
        Device_Lan,
        Device_Com
    }

    /// <summary>
    /// A host unit found by a scan.
    /// </summary>
    public class RouterInfo
    {
        public Device_AccesType RouterStyle { get; set; }

        /// <summary>
        /// "ip:port" of the unit's TCP service.
        /// </summary>
        public string RouterAddr { get; set; }
    }

    public delegate void ScanChangedEventHandler(object sender, RouterInfo info, EventArgs e);

    /// <summary>
    /// Finds host units over UDP. startScan raises onUDPBeinScanEvent, then on a background
    /// thread sends the discovery request (again every half second), raises onScanChangedEvent
    /// once per unit that answers, and after three seconds, or at stopScan, raises
    /// onUDPStopScanEvent.
    /// </summary>
    public class DeviceScaner
    {
        private const int DiscoveryPort = 48100;
        private const int ScanMs = 3000;
        private const int ResendMs = 500;
        private const string Request = "DCS100 DISCOVER";
        private const string ReplyHead = "DCS100 HERE ";

        private readonly object m_Lock = new object();
        private Thread m_Thread;
        private volatile bool m_Stop;

        /// <summary>
        /// Kept for the caller; there is no USB discovery in this stand-in.
        /// </summary>
        public bool isSupportUSB { get; set; }

        public event EventHandler onUDPBeinScanEvent;
        public event EventHandler onUDPStopScanEvent;
        public event ScanChangedEventHandler onScanChangedEvent;

        /// <summary>
        /// Starts a scan. A scan already running is left alone.
        /// </summary>
        public void startScan()
        {
            Thread thread;
            lock (m_Lock)
            {
                if (m_Thread != null)
                {
                    return;
                }
                m_Stop = false;
                thread = new Thread(ScanLoop);
                thread.IsBackground = true;
                thread.Name = "DeviceScaner";
                m_Thread = thread;
            }
            onUDPBeinScanEvent?.Invoke(this, EventArgs.Empty);
            thread.Start();
        }

        /// <summary>
        /// Ends a running scan early; onUDPStopScanEvent follows from the scan thread.
        /// </summary>
        public void stopScan()
        {
            m_Stop = true;
        }

        private void ScanLoop()
        {
            try
            {
                IPEndPoint target = DeviceEndPoint();
                using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
                {
                    udp.Client.ReceiveTimeout = 100;
                    byte[] request = Encoding.ASCII.GetBytes(Request);
                    HashSet<string> found = new HashSet<string>();
                    Stopwatch clock = Stopwatch.StartNew();
                    long nextSend = 0;
                    while (!m_Stop && clock.ElapsedMilliseconds < ScanMs)
                    {
                        if (clock.ElapsedMilliseconds >= nextSend)
                        {
                            TrySend(udp, request, target);
                            nextSend += ResendMs;
                        }
                        IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        byte[] reply;
                        try
                        {
                            reply = udp.Receive(ref from);
                        }
                        catch (SocketException)
                        {
                            // Timeout, or an ICMP "port unreachable" from a host with no unit.
                            continue;
                        }
                        RouterInfo info = ParseReply(reply, from);
                        if (info != null && found.Add(info.RouterAddr))
                        {
                            onScanChangedEvent?.Invoke(this, info, EventArgs.Empty);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("DeviceScaner: scan failed " + ex.Message);
            }
            finally
            {
                lock (m_Lock)
                {
                    m_Thread = null;
                }
                onUDPStopScanEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        private static void TrySend(UdpClient udp, byte[] request, IPEndPoint target)
        {
            try
            {
                udp.Send(request, request.Length, target);
            }
            catch (SocketException ex)
            {
                Debug.WriteLine("DeviceScaner: send failed " + ex.Message);
            }
        }

        /// <summary>
        /// The device address from DCS_DEVICE_HOST (default 127.0.0.1).
        /// </summary>
        private static IPEndPoint DeviceEndPoint()
        {
            string host = Environment.GetEnvironmentVariable("DCS_DEVICE_HOST");
            return new IPEndPoint(IPAddress.Parse(string.IsNullOrWhiteSpace(host) ? "127.0.0.1" : host.Trim()), DiscoveryPort);
        }

        private static RouterInfo ParseReply(byte[] reply, IPEndPoint from)
        {
            string text = Encoding.ASCII.GetString(reply);
            if (!text.StartsWith(ReplyHead, StringComparison.Ordinal))
            {
                return null;
            }
            // The name after the port is for people reading the datagram; the program does not use it.
            string rest = text.Substring(ReplyHead.Length);
            int space = rest.IndexOf(' ');
            string portText = space < 0 ? rest : rest.Substring(0, space);
            int port;
            if (!int.TryParse(portText, out port) || port <= 0 || port > 65535)
            {
                return null;
            }
            return new RouterInfo
            {
                RouterStyle = Device_AccesType.Device_Lan,
                RouterAddr = from.Address + ":" + port
            };
        }
    }
}
