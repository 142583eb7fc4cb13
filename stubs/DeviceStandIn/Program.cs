// Device stand-in: a plain stand-in for the DCS-100 host unit. It answers what the program asks,
// the way the program's ConnectionModel.ConvertData reads the replies, so the program can be run
// and watched without the real unit.
//
// It listens on 127.0.0.1 only:
//   UDP 48100  discovery, as the CommLibrary stand-in's DeviceScaner asks (plain ASCII):
//              request "DCS100 DISCOVER", reply "DCS100 HERE 48101 DCS-100 StandIn"
//   TCP 48101  the frame protocol (01 20 03, length, ids, command, data, XOR checksum, 0x40);
//              one program at a time, a new connection replaces the old one.
// Each frame received is printed (hex and command name) and answered; see HostUnit. Unit
// actions (a unit asks to speak, votes, signs in) are typed at the console; when standard input
// closes the stand-in keeps running until it is stopped (Ctrl+C).
using CommLibrary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    internal class Program
    {
        private const int DiscoveryPort = 48100;
        private const int TcpPort = 48101;
        private const string DiscoverRequest = "DCS100 DISCOVER";

        private static readonly HostUnit Host = new HostUnit();
        private static readonly object ConnectionLock = new object();
        private static TcpClient s_Connection;
        private static Dictionary<byte, string> s_Names;

        private static int Main(string[] args)
        {
            s_Names = CommandNames();
            UdpClient udp;
            TcpListener listener;
            try
            {
                udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, DiscoveryPort));
                listener = new TcpListener(IPAddress.Loopback, TcpPort);
                listener.Start();
            }
            catch (SocketException ex)
            {
                Console.Error.WriteLine("cannot listen on 127.0.0.1 (UDP " + DiscoveryPort + ", TCP " + TcpPort + "): " + ex.Message);
                return 1;
            }
            Host.Send = SendToProgram;

            Console.WriteLine("DCS-100 device stand-in (" + HostUnit.DeviceName + ")");
            Console.WriteLine("discovery: UDP 127.0.0.1:" + DiscoveryPort + "   frames: TCP 127.0.0.1:" + TcpPort);
            Console.WriteLine("online units: " + string.Join(", ", Host.DelegateUnits) + ", priority unit " + Host.PriorityUnit);
            PrintHelp();

            StartThread("discovery", () => DiscoveryLoop(udp));
            StartThread("accept", () => AcceptLoop(listener));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!RunConsoleLine(line.Trim()))
                {
                    return 0;
                }
            }
            Console.WriteLine("standard input closed; still running (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void PrintHelp()
        {
            Console.WriteLine("commands:");
            Console.WriteLine("  speak <unit>             the unit asks to speak (sends cmd 7)");
            Console.WriteLine("  release <unit>           the unit stops speaking (sends cmd 7)");
            Console.WriteLine("  vote <unit> <1|2|3>      the unit votes agree / disagree / abandon (sends cmd 77)");
            Console.WriteLine("  signin <unit>            the unit signs in (sends cmd 117)");
            Console.WriteLine("  status                   shows the units, speakers, vote and sign-in");
            Console.WriteLine("  help                     this list");
            Console.WriteLine("  quit                     ends the stand-in");
        }

        /// <summary>
        /// Runs one console line; returns false for quit.
        /// </summary>
        private static bool RunConsoleLine(string line)
        {
            if (line.Length == 0)
            {
                return true;
            }
            string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts[0].ToLowerInvariant();
            int unit = 0;
            int choice = 0;
            bool hasUnit = parts.Length >= 2 && int.TryParse(parts[1], out unit);
            string error = null;
            switch (verb)
            {
                case "help":
                case "?":
                    PrintHelp();
                    return true;
                case "quit":
                case "exit":
                    return false;
                case "status":
                    Console.WriteLine(Host.Describe());
                    return true;
                case "speak":
                    error = hasUnit ? Host.UnitSpeaks(unit) : "usage: speak <unit>";
                    break;
                case "release":
                    error = hasUnit ? Host.UnitReleases(unit) : "usage: release <unit>";
                    break;
                case "signin":
                    error = hasUnit ? Host.UnitSignsIn(unit) : "usage: signin <unit>";
                    break;
                case "vote":
                    if (hasUnit && parts.Length >= 3 && int.TryParse(parts[2], out choice))
                    {
                        error = Host.UnitVotes(unit, choice);
                    }
                    else
                    {
                        error = "usage: vote <unit> <1|2|3>";
                    }
                    break;
                default:
                    error = "unknown command '" + verb + "' (help lists them)";
                    break;
            }
            if (error != null)
            {
                Console.WriteLine("   " + error);
            }
            return true;
        }

        #region network

        private static void DiscoveryLoop(UdpClient udp)
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] request;
                try
                {
                    request = udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    // An ICMP error from an earlier reply; keep listening.
                    continue;
                }
                string text = Encoding.ASCII.GetString(request);
                if (text != DiscoverRequest)
                {
                    Console.WriteLine("<- datagram from " + from + " ignored: " + text);
                    continue;
                }
                byte[] reply = Encoding.ASCII.GetBytes("DCS100 HERE " + TcpPort + " " + HostUnit.DeviceName);
                udp.Send(reply, reply.Length, from);
                Console.WriteLine("<- discovery from " + from + ", answered");
            }
        }

        private static void AcceptLoop(TcpListener listener)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                TcpClient old;
                lock (ConnectionLock)
                {
                    old = s_Connection;
                    s_Connection = client;
                }
                if (old != null)
                {
                    Console.WriteLine("   a new program connected; closing the earlier connection");
                    old.Dispose();
                }
                Console.WriteLine("<- program connected from " + client.Client.RemoteEndPoint);
                StartThread("reader", () => ReadLoop(client));
            }
        }

        private static void ReadLoop(TcpClient client)
        {
            List<byte> pending = new List<byte>();
            byte[] buffer = new byte[4096];
            try
            {
                NetworkStream stream = client.GetStream();
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        pending.Add(buffer[i]);
                    }
                    byte[] frame;
                    while ((frame = TakeFrame(pending)) != null)
                    {
                        PrintFrame(frame);
                        Host.Handle(frame);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException)
            {
            }
            lock (ConnectionLock)
            {
                if (s_Connection == client)
                {
                    s_Connection = null;
                }
            }
            client.Dispose();
            Console.WriteLine("<- program disconnected");
        }

        /// <summary>
        /// Takes one whole frame off the front of pending, or returns null when more bytes are
        /// needed. Bytes that cannot start a frame are dropped.
        /// </summary>
        private static byte[] TakeFrame(List<byte> pending)
        {
            while (pending.Count > 0)
            {
                bool head = pending[0] == 0x01
                    && (pending.Count < 2 || pending[1] == 0x20)
                    && (pending.Count < 3 || pending[2] == 0x03);
                if (!head)
                {
                    pending.RemoveAt(0);
                    continue;
                }
                if (pending.Count < 5)
                {
                    return null;
                }
                int len = pending[3] * 100 + pending[4];
                if (len < 13)
                {
                    pending.RemoveAt(0);
                    continue;
                }
                if (pending.Count < len)
                {
                    return null;
                }
                if (pending[len - 1] != 0x40)
                {
                    Console.WriteLine("<- dropped a bad frame (no 0x40 at its end)");
                    pending.RemoveAt(0);
                    continue;
                }
                byte[] frame = pending.GetRange(0, len).ToArray();
                pending.RemoveRange(0, len);
                return frame;
            }
            return null;
        }

        private static void PrintFrame(byte[] frame)
        {
            byte cmd = frame[10];
            string name;
            if (!s_Names.TryGetValue(cmd, out name))
            {
                name = "unknown";
            }
            byte sum = 0;
            for (int i = 0; i < frame.Length; i++)
            {
                if (i != frame.Length - 2)
                {
                    sum ^= frame[i];
                }
            }
            string check = sum == frame[frame.Length - 2] ? "" : "   (checksum " + frame[frame.Length - 2].ToString("X2") + ", expected " + sum.ToString("X2") + ")";
            int machine = frame[5] * 256 + frame[6];
            int device = frame[7] * 256 + frame[8];
            Console.WriteLine("<- cmd 0x" + cmd.ToString("X2") + " " + name + ", machine 0x" + machine.ToString("X4")
                + ", device 0x" + device.ToString("X4") + ", " + frame.Length + " bytes" + check);
            Console.WriteLine("   " + BitConverter.ToString(frame));
        }

        private static bool SendToProgram(byte[] frame)
        {
            lock (ConnectionLock)
            {
                if (s_Connection == null)
                {
                    return false;
                }
                try
                {
                    s_Connection.GetStream().Write(frame, 0, frame.Length);
                    return true;
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Command code to name, from the CommLibrary constants.
        /// </summary>
        private static Dictionary<byte, string> CommandNames()
        {
            Dictionary<byte, string> names = new Dictionary<byte, string>();
            foreach (FieldInfo field in typeof(DCS100_HOST_CMD).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.IsLiteral && field.FieldType == typeof(byte))
                {
                    byte code = (byte)field.GetRawConstantValue();
                    if (!names.ContainsKey(code))
                    {
                        names.Add(code, field.Name);
                    }
                }
            }
            return names;
        }

        private static void StartThread(string name, ThreadStart work)
        {
            Thread thread = new Thread(work);
            thread.IsBackground = true;
            thread.Name = name;
            thread.Start();
        }
    }
}
