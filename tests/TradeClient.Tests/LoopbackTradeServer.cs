/*
 * Points the shared trade or quote request manager at a loopback listener on a free port and sends
 * from the manager's onConnected callback. The test then reads the raw request structs off the
 * accepted socket. The service config and the managers are process-wide, so the tests that use
 * this share an xUnit collection and run one at a time.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using TradeClient.NetWork;
using TradeClient.UserInterface;
using TradeClient.Utils;

namespace TradeClient.Tests
{
    /// <summary>
    /// A listener on this machine that the trade connection, or with quot the quote connection, is pointed at
    /// (IPRUtil.SetServiceConfig): once connected, send makes the requests, and receive reads them from the
    /// accepted socket
    /// </summary>
    internal static class LoopbackTradeServer
    {
        internal static void Run(Action<IPRRequstManager> send, Action<Socket> receive, bool quot = false)
        {
            // Port 0 lets the OS pick a free port, which is read back on the next line.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            // Only the port under test points at the listener; the other one is set to "1", so the
            // other connection does not reach it.
            IPRUtil.SetServiceConfig(new ServiceInfo("test", "test", "127.0.0.1") { TradePort = quot ? "1" : port, QuotPort = quot ? port : "1", MiniQuotPort = "2" });
            IPRRequstManager manager = quot ? IPRRequstManager.SharedQuotRequestManager : IPRRequstManager.SharedTraderRequestManager;
            // Requests go out only on a successful connect, from inside the manager's callback.
            manager.onConnected = connected =>
            {
                if (connected)
                {
                    send(manager);
                }
            };
            manager.StartConnectToServer();

            // AcceptSocket blocks until the manager's connection arrives.
            using (Socket server = listener.AcceptSocket())
            {
                // A 10-second timeout makes a missing request fail the test with a socket error
                // instead of hanging.
                server.ReceiveTimeout = 10000;
                receive(server);
            }
            // Only the manager that was pointed at the listener is shut down, matching the choice
            // made above.
            if (quot)
            {
                manager.QSShutDown();
            }
            else
            {
                manager.TSShutDown();
            }
            listener.Stop();
        }

        internal static T Receive<T>(Socket server)
        {
            // Exactly the struct's marshalled size is read before the bytes are converted.
            return (T)IPRUtil.BytesToStruct(ReceiveBytes(server, Marshal.SizeOf(typeof(T))), typeof(T));
        }

        internal static byte[] ReceiveBytes(Socket server, int length)
        {
            byte[] packet = new byte[length];
            // Socket.Receive may return fewer bytes than asked for, so the loop keeps reading
            // until the buffer is full.
            for (int read = 0; read < packet.Length; )
            {
                read += server.Receive(packet, read, packet.Length - read, SocketFlags.None);
            }
            return packet;
        }
    }
}
