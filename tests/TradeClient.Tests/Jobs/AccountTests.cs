using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using TradeClient.Controllers;
using TradeClient.NetWork;
using TradeClient.UserInterface;
using TradeClient.Utils;
using Xunit;
using ZenreRel;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Tests
{
    /// <summary>
    /// The account jobs beneath their windows: demo registration and the money refresh after an
    /// unlock (trade socket), password change and system messages (HTTP bodies)
    /// </summary>
    [Collection("Server settings")]
    public class AccountTests
    {
        // CoreLoginControl and CoreMoneyControl hold window-typed fields, so they do not load
        // without WPF: the trade requests are sent here by the manager they call.
        [Fact]
        public void DemoRegisterAndMoneyRefreshReachTheTradeServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            IPRUtil.SetServiceConfig(new ServiceInfo("test", "test", "127.0.0.1") { TradePort = ((IPEndPoint)listener.LocalEndpoint).Port.ToString(), QuotPort = "1", MiniQuotPort = "2" });
            IPRRequstManager manager = IPRRequstManager.SharedTraderRequestManager;
            manager.onConnected = connected =>
            {
                if (connected)
                {
                    manager.SimulateRegister();
                    manager.RequestMoneyRecord(88);
                }
            };
            manager.StartConnectToServer();

            using (Socket server = listener.AcceptSocket())
            {
                server.ReceiveTimeout = 10000;
                TC_SIMULATE_REGISTER_REQ register = Receive<TC_SIMULATE_REGISTER_REQ>(server);
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_TC_SIMULATE_REGISTER_REQ, register.m_Head.m_nType);
                Assert.Equal(Marshal.SizeOf(typeof(TC_SIMULATE_REGISTER_REQ)), register.m_Head.m_nLen);
                TC_TRADER_MONEY_REQ money = Receive<TC_TRADER_MONEY_REQ>(server);
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_TC_TRADER_MONEY_REQ, money.m_Head.m_nType);
                Assert.Equal(88, money.m_nTraderID);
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

        [Fact]
        public void PasswordChangeAndSystemMessageBodies()
        {
            DBServiceControl service = new DBServiceControl();
            var modify = DBServiceControlTests.Parse(service.BuildBody(new Dictionary<string, object>
            {
                { "traderId", 88L }, { "nickname", "trader01" }, { "oldpwd", "old123" }, { "pwd", "new456" }, { "Optype", 1 }
            }, 32));
            Assert.Equal(IPRHttpStruct.REQUESTPACKAGE_CUSTOM_RESET_PASSWD, modify.head.Type);
            Assert.Equal("TC", modify.prefix);
            Assert.Equal(88, (long)modify.json["Traderid"]);
            Assert.Equal(INBAES.EncryptToBase64String(EncryptUtils.ToMD5Encrypt16("old123")), (string)modify.json["Oldpwd"]);
            Assert.Equal(INBAES.EncryptToBase64String(EncryptUtils.ToMD5Encrypt16("new456")), (string)modify.json["Nickpwd"]);
            Assert.Equal(1, (int)modify.json["OptType"]);

            var sysMsg = DBServiceControlTests.Parse(service.BuildBody(null, RequestId.QUERY_SYSMSG));
            Assert.Equal(IPRHttpStruct.REQUESTPACKAGE_SYSTEM_MESSAGE, sysMsg.head.Type);
            Assert.Equal("", sysMsg.prefix);
        }
    }
}
