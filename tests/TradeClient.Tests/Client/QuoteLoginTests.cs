/*
 * Drives the shared quote request manager against LoopbackTradeServer, with quot set so that the
 * quote port points at the listener. It reads back the login and the ware subscription byte for
 * byte, in the order they are sent.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using TradeClient.NetWork;
using TradeClient.Utils;
using Xunit;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Tests
{
    [Collection("Server settings")]
    public class QuoteLoginTests
    {
        [Fact]
        public void QuoteLoginAndWareSubscriptionReachTheQuoteServer()
        {
            // As CoreLoginControl logs in to the quote server and CoreQuotControl subscribes the wares
            LoopbackTradeServer.Run(manager =>
            {
                manager.QuotLogin(IPRConfig.QUOT_USER, IPRConfig.QUOT_PASS);
                manager.QuotWareRecord(new[] { "AG100", "CU2401" }, QC_WARE_QUOT_REQ.QC_QUOT_REQ_TYPE.WARE_SUBSCRIBE);
            }, server =>
            {
                QC_LOGIN_REQ login = LoopbackTradeServer.Receive<QC_LOGIN_REQ>(server);
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_QC_LOGIN_REQ, login.m_Head.m_nType);
                Assert.Equal(GlobalSetting.IPRUID, login.m_Head.m_nFlag);
                // The length in the head is the full struct size, the head included.
                Assert.Equal(Marshal.SizeOf(typeof(QC_LOGIN_REQ)), login.m_Head.m_nLen);
                Assert.Equal(IPRConfig.QUOT_USER, IPRUtil.StringFromByteArray(login.m_nUser));
                Assert.Equal(IPRConsts.DataCtrlType.DCTYPE_HQ, login.m_nStype);

                // The subscription's length in its head covers the ware type, the count and the ids
                HEAD head = LoopbackTradeServer.Receive<HEAD>(server);
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_QC_WARE_QUOT_REQ, head.m_nType);
                // The head is read first, so its length minus the head size tells how many body
                // bytes follow.
                byte[] body = LoopbackTradeServer.ReceiveBytes(server, head.m_nLen - Marshal.SizeOf(typeof(HEAD)));
                Assert.Equal((ushort)QC_WARE_QUOT_REQ.QC_QUOT_REQ_TYPE.WARE_SUBSCRIBE, BitConverter.ToUInt16(body, 0));
                // Body layout: a ushort request type at offset 0, a ushort ware count at 2, then
                // each id zero-padded to 12 bytes, "AG100" plus 7 NULs and "CU2401" plus 6, 24
                // bytes in all.
                Assert.Equal(2, BitConverter.ToUInt16(body, 2));
                Assert.Equal("AG100\0\0\0\0\0\0\0CU2401\0\0\0\0\0\0", Encoding.ASCII.GetString(body, 4, body.Length - 4));
            }, true);
        }
    }
}
