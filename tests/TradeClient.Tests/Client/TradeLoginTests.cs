/*
 * Checks the trade login packet and that dropping the request managers closes the trade socket,
 * both through LoopbackTradeServer on the trade port.
 */
using System.Runtime.InteropServices;
using TradeClient.NetWork;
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
            LoopbackTradeServer.Run(manager => manager.TradeLogin("trader01", "secret", 1), server =>
            {
                TC_LOGIN_REQ req = LoopbackTradeServer.Receive<TC_LOGIN_REQ>(server);
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_TC_LOGIN_REQ, req.m_Head.m_nType);
                Assert.Equal(GlobalSetting.IPRUID, req.m_Head.m_nFlag);
                Assert.Equal(Marshal.SizeOf(typeof(TC_LOGIN_REQ)), req.m_Head.m_nLen);
                Assert.Equal("trader01", IPRUtil.StringFromByteArray(req.m_nUser));
                string md5 = EncryptUtils.ToMD5Encrypt16("secret");
                // The MD5-16 text is exactly 16 characters, one AES block.
                Assert.Equal(16, md5.Length);
                Assert.Equal(INBAES.EncryptWithString(md5), req.m_cPassword);
            });
        }

        [Fact]
        public void DroppingTheManagersBeforeALoginClosesTheOldConnection()
        {
            // As the login window does before each trade login
            LoopbackTradeServer.Run(manager => manager.TradeLogin("trader01", "secret", 1), server =>
            {
                LoopbackTradeServer.Receive<TC_LOGIN_REQ>(server);
                // After the login arrives, clearing the managers must close the client side; a
                // zero-byte Receive means the peer closed, while a socket left open makes Receive
                // throw when the 10-second timeout runs out.
                IPRRequstManager.SetIPRequestManagerNull();
                Assert.Equal(0, server.Receive(new byte[1]));
            });
        }
    }
}
