using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using TradeClient.NetWork;
using TradeClient.UserInterface;
using TradeClient.Utils;
using Xunit;
using ZenreRel;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Tests
{
    [Collection("Server settings")]
    public class TradeLoginTests
    {
        [Fact]
        public void TradeLoginSendsUserAndEncryptedMd5Password()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            IPRUtil.SetServiceConfig(new ServiceInfo("test", "test", "127.0.0.1") { TradePort = port, QuotPort = "1", MiniQuotPort = "2" });
            IPRRequstManager manager = IPRRequstManager.SharedTraderRequestManager;
            manager.onConnected = connected =>
            {
                if (connected) manager.TradeLogin("trader01", "secret", 1);
            };
            manager.StartConnectToServer();

            using (Socket server = listener.AcceptSocket())
            {
                server.ReceiveTimeout = 10000;
                int size = Marshal.SizeOf(typeof(TC_LOGIN_REQ));
                byte[] packet = new byte[size];
                int read = 0;
                while (read < size)
                {
                    read += server.Receive(packet, read, size - read, SocketFlags.None);
                }
                TC_LOGIN_REQ req = (TC_LOGIN_REQ)IPRUtil.BytesToStruct(packet, typeof(TC_LOGIN_REQ));
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_TC_LOGIN_REQ, req.m_Head.m_nType);
                Assert.Equal(GlobalSetting.IPRUID, req.m_Head.m_nFlag);
                Assert.Equal(size, req.m_Head.m_nLen);
                Assert.Equal("trader01", IPRUtil.StringFromByteArray(req.m_nUser));
                string md5 = EncryptUtils.ToMD5Encrypt16("secret");
                Assert.Equal(16, md5.Length);
                Assert.Equal(INBAES.EncryptWithString(md5), req.m_cPassword);
            }
            manager.TSShutDown();
            listener.Stop();
        }
    }
}
