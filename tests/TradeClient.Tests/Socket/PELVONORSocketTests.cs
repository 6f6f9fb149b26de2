/*
 * Tests PELVONORSocket over a real loopback connection to a TcpListener on a free port. Packets
 * split across sends must come out whole and in order, and the heartbeat must reach the server. A
 * dropped connection must raise socketDisconnected, and ShutDownSocket must then let both worker
 * threads end. A separate test reaches the internal BinaryBuffer by reflection to round-trip a
 * 64-bit value.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;
using ZenraTra;

namespace TradeClient.Tests
{
    public class PELVONORSocketTests
    {
        // HEAD {m_nFlag, m_nType, m_nLen = the whole packet, little-endian}, then the body.
        static byte[] Packet(byte type, int length)
        {
            // Byte 0 is the type and each later byte is one more, so the packets differ; bytes 2
            // and 3 then get the length, so Packet(10, 8) gives 10, 11, 8, 0, 14, 15, 16, 17.
            byte[] packet = Enumerable.Range(0, length).Select(index => (byte)(type + index)).ToArray();
            BitConverter.GetBytes((ushort)length).CopyTo(packet, 2);
            return packet;
        }

        static PELVONORSocket Connect(TcpListener listener, out Socket server)
        {
            listener.Start();
            PELVONORSocket socket = new PELVONORSocket("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            socket.CheckHeartBeatTimeCnt = 1;
            // A four-byte heartbeat of known content lets the first test read it off the wire and
            // compare it.
            socket.HeartBeatBuff = Packet(4, 4);
            ManualResetEventSlim connected = new ManualResetEventSlim();
            // The handler is attached before StartConnectToServer so that a fast connect is not
            // missed.
            socket.socketConnected += isConnected => connected.Set();
            socket.StartConnectToServer();
            // AcceptSocket blocks until the client connects, pairing this server socket with the
            // client before the wait below.
            server = listener.AcceptSocket();
            Assert.True(connected.Wait(5000));
            return socket;
        }

        [Fact]
        public void PacketsArriveWholeAndHeartbeatReachesServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            BlockingCollection<byte[]> arrived = new BlockingCollection<byte[]>();
            PELVONORSocket socket = Connect(listener, out Socket server);
            socket.socketDataArrival += arrived.Add;
            byte[][] packets = { Packet(10, 8), Packet(11, 6), Packet(12, 12) };
            // The three packets make 26 bytes: 0 to 7, 8 to 13 and 14 to 25.
            byte[] stream = packets.SelectMany(packet => packet).ToArray();
            // Part of the first header; the rest of the first, the whole second and the head of the third; its tail.
            foreach ((int offset, int count) in new[] { (0, 3), (3, 16), (19, 7) })
            {
                // The second send ends at byte 18, five bytes into the third packet (its four-byte
                // head and one body byte), so the reader must hold a partial packet across reads.
                server.Send(stream, offset, count, SocketFlags.None);
                // The pauses make it likely that each send arrives as its own read.
                Thread.Sleep(200);
            }
            foreach (byte[] packet in packets)
            {
                // TryTake with a timeout fails the test instead of hanging it if a packet never
                // arrives.
                Assert.True(arrived.TryTake(out byte[] received, 5000));
                Assert.Equal(packet, received);
            }
            byte[] heartbeat = new byte[4];
            server.ReceiveTimeout = 5000;
            Assert.Equal(4, server.Receive(heartbeat));
            // The heartbeat is compared whole against HeartBeatBuff, so a different length or
            // different bytes fail here.
            Assert.Equal(socket.HeartBeatBuff, heartbeat);
            socket.ShutDownSocket();
            server.Close();
            listener.Stop();
        }

        [Fact]
        public void BinaryBufferReadsBackAWhole64BitValue()
        {
            Type bufferType = typeof(PELVONORSocket).Assembly.GetType("BufferLib.BinaryBuffer");
            object buffer = Activator.CreateInstance(bufferType);
            // -0x123456789A is negative and needs more than 32 bits, so a lost high word or sign
            // would change the value read back.
            bufferType.GetMethod("WriteInt64").Invoke(buffer, new object[] { -0x123456789AL });
            Assert.Equal(-0x123456789AL, (long)bufferType.GetMethod("ReadInt64").Invoke(buffer, null));
        }

        [Fact]
        public void DroppedConnectionIsReportedAndShutDownEndsTheThreads()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            ManualResetEventSlim disconnected = new ManualResetEventSlim();
            PELVONORSocket socket = Connect(listener, out Socket server);
            socket.socketDisconnected += port => disconnected.Set();
            // Lingering with a zero timeout makes Close reset the connection instead of ending it
            // gracefully, so the client sees the drop at once.
            server.LingerState = new LingerOption(true, 0);
            server.Close();
            Assert.True(disconnected.Wait(10000));
            // ShutDownSocket lets go of its threads; they are foreground threads, so the process waits for them.
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // oHB and oData are read by name, so renaming either field breaks this test at run
            // time, not at compile time.
            Thread heartbeat = (Thread)typeof(PELVONORSocket).GetField("oHB", flags).GetValue(socket);
            Thread reader = (Thread)typeof(PELVONORSocket).GetField("oData", flags).GetValue(socket);
            socket.ShutDownSocket();
            // Join with a timeout fails the test instead of hanging it if a thread never ends.
            Assert.True(heartbeat.Join(10000));
            Assert.True(reader.Join(10000));
            listener.Stop();
        }
    }
}
