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
    /// A listener on this machine that the trade connection is pointed at (IPRUtil.SetServiceConfig): once
    /// connected, send makes the requests, and receive reads them from the accepted socket
    /// </summary>
    internal static class LoopbackTradeServer
    {
        internal static void Run(Action<IPRRequstManager> send, Action<Socket> receive)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            IPRUtil.SetServiceConfig(new ServiceInfo("test", "test", "127.0.0.1") { TradePort = ((IPEndPoint)listener.LocalEndpoint).Port.ToString(), QuotPort = "1", MiniQuotPort = "2" });
            IPRRequstManager manager = IPRRequstManager.SharedTraderRequestManager;
            manager.onConnected = connected =>
            {
                if (connected)
                {
                    send(manager);
                }
            };
            manager.StartConnectToServer();

            using (Socket server = listener.AcceptSocket())
            {
                server.ReceiveTimeout = 10000;
                receive(server);
            }
            manager.TSShutDown();
            listener.Stop();
        }

        internal static T Receive<T>(Socket server)
        {
            byte[] packet = new byte[Marshal.SizeOf(typeof(T))];
            for (int read = 0; read < packet.Length; )
            {
                read += server.Receive(packet, read, packet.Length - read, SocketFlags.None);
            }
            return (T)IPRUtil.BytesToStruct(packet, typeof(T));
        }
    }
}
