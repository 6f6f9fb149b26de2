/*
 * Sends the account requests through the same builders the windows call and checks what those
 * builders produce. LoopbackTradeServer.Run takes one delegate that sends through a manager and
 * another that reads the packets back in the order they were sent. DBServiceControl.BuildBody's
 * output is split by DBServiceControlTests.Parse into a head, a prefix and JSON fields.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TradeClient.Controllers;
using TradeClient.NetWork;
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
            LoopbackTradeServer.Run(manager =>
            {
                manager.SimulateRegister();
                // 88 is the trader id, which the server side expects back in m_nTraderID.
                manager.RequestMoneyRecord(88);
            }, server =>
            {
                TC_SIMULATE_REGISTER_REQ register = LoopbackTradeServer.Receive<TC_SIMULATE_REGISTER_REQ>(server);
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_TC_SIMULATE_REGISTER_REQ, register.m_Head.m_nType);
                // m_nLen must equal the size of the whole marshalled struct, head included, so a
                // short or padded packet fails here.
                Assert.Equal(Marshal.SizeOf(typeof(TC_SIMULATE_REGISTER_REQ)), register.m_Head.m_nLen);
                // The money request is read second, matching the order the client sent the two
                // requests.
                TC_TRADER_MONEY_REQ money = LoopbackTradeServer.Receive<TC_TRADER_MONEY_REQ>(server);
                Assert.Equal((byte)IPRConsts.Packet.PTYPE_TC_TRADER_MONEY_REQ, money.m_Head.m_nType);
                Assert.Equal(88, money.m_nTraderID);
            });
        }

        [Fact]
        public void PasswordChangeAndSystemMessageBodies()
        {
            DBServiceControl service = new DBServiceControl();
            // Id 32 selects the password change; the asserts below show the body renames the keys,
            // for example traderId to Traderid, pwd to Nickpwd and Optype to OptType.
            var modify = DBServiceControlTests.Parse(service.BuildBody(new Dictionary<string, object>
            {
                { "traderId", 88L }, { "nickname", "trader01" }, { "oldpwd", "old123" }, { "pwd", "new456" }, { "Optype", 1 }
            }, 32));
            Assert.Equal(IPRHttpStruct.REQUESTPACKAGE_CUSTOM_RESET_PASSWD, modify.head.Type);
            Assert.Equal("TC", modify.prefix);
            Assert.Equal(88, (long)modify.json["Traderid"]);
            // Each password is sent as its 16-character MD5 text, AES-encrypted and then
            // Base64-encoded, the same chain the expected value builds.
            Assert.Equal(INBAES.EncryptToBase64String(EncryptUtils.ToMD5Encrypt16("old123")), (string)modify.json["Oldpwd"]);
            Assert.Equal(INBAES.EncryptToBase64String(EncryptUtils.ToMD5Encrypt16("new456")), (string)modify.json["Nickpwd"]);
            Assert.Equal(1, (int)modify.json["OptType"]);

            // The system-message query has no fields, so it takes null, and its body carries an
            // empty prefix where the password change carried "TC".
            var sysMsg = DBServiceControlTests.Parse(service.BuildBody(null, RequestId.QUERY_SYSMSG));
            Assert.Equal(IPRHttpStruct.REQUESTPACKAGE_SYSTEM_MESSAGE, sysMsg.head.Type);
            Assert.Equal("", sysMsg.prefix);
        }
    }
}
