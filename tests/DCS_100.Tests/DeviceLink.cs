/*
 * Plays the host unit on a loopback socket so tests see the exact bytes the program writes. The
 * constructor points the shared NetCilent at a listener on a free port, then waits for the accept
 * and for the program's own connected event, and resets the page to 0. ReadFrame then parses and
 * checks one frame at a time, and AssertNothingSent checks for silence. Every DeviceLink reuses
 * the same static client, so tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CommLibrary;
using DCS_100.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DCS_100.Tests
{
    /// <summary>
    /// Plays the host unit: the program's NetCilent connects to a listener on 127.0.0.1, and each
    /// test reads the frames the program sends.
    /// </summary>
    public sealed class DeviceLink : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly TcpClient unit;
        private readonly NetworkStream stream;

        public DeviceLink()
        {
            listener.Start();
            NetCilent.shareCilent(0);
            ComCilent.shareCilent();
            // As the program does, send only once the link reports itself connected.
            using (var connected = new System.Threading.ManualResetEventSlim())
            {
                ConnectionEventHandler onConnected = (i, addr, e) => connected.Set();
                NetCilent.netCilent.onConnectedEvent += onConnected;
                NetCilent.netCilent.connect("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                unit = listener.AcceptTcpClient();
                Assert.True(connected.Wait(3000));
                NetCilent.netCilent.onConnectedEvent -= onConnected;
            }
            stream = unit.GetStream();
            // A read that finds no frame fails the test after 2 s instead of hanging.
            stream.ReadTimeout = 2000;
            CMDSender.PageIndex = 0;
        }

        /// <summary>
        /// Reads one frame: 5 header bytes, then the rest of the length they give.
        /// </summary>
        public byte[] ReadFrame()
        {
            byte[] head = ReadExactly(5);
            Assert.Equal(new byte[] { 1, 32, 3 }, head.Take(3));
            // Bytes 3 and 4 give the full length as hundreds and units, so 0, 15 means 15 bytes in
            // all, 10 after the header.
            byte[] frame = head.Concat(ReadExactly(head[3] * 100 + head[4] - 5)).ToArray();
            byte xor = 0;
            // The checksum is the XOR of every byte but itself, the 0x40 end byte included; the
            // 15-byte ACK frame XORs to 0x62.
            for (int i = 0; i < frame.Length; i++)
                if (i != frame.Length - 2) xor ^= frame[i];
            Assert.Equal(xor, frame[frame.Length - 2]);
            Assert.Equal(0x40, frame[frame.Length - 1]);
            return frame;
        }

        public void AssertNothingSent()
        {
            // The 300 ms timeout stays set for later reads on this link. A byte arriving in time
            // makes ReadByte return, and the assert fails.
            stream.ReadTimeout = 300;
            Assert.Throws<IOException>(() => stream.ReadByte());
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                // Read may return fewer bytes than asked, so the loop continues; 0 means the
                // program closed the connection.
                int n = stream.Read(buffer, read, count - read);
                if (n == 0) throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }

        public void Dispose()
        {
            NetCilent.netCilent.disConnect();
            unit.Dispose();
            listener.Stop();
        }
    }
}
