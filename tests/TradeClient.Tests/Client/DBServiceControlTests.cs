/*
 * Tests that DBServiceControl.BuildBody turns a request code and a parameter dictionary into the
 * server's HTTP body. Parse, which other test classes also call, unpacks such a body so the
 * asserts can read the head, the text before the JSON and the JSON itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;
using TradeClient.Controllers;
using TradeClient.Model;
using TradeClient.NetWork;
using TradeClient.Utils;
using Xunit;
using ZenreRel;

namespace TradeClient.Tests
{
    public class DBServiceControlTests
    {
        // The body is Base64 text of IPRHttpStruct.HEAD + prefix + JSON.
        internal static (IPRHttpStruct.HEAD head, string prefix, JsonData json) Parse(byte[] body)
        {
            byte[] packet = Convert.FromBase64String(Encoding.ASCII.GetString(body));
            IPRHttpStruct.HEAD head = (IPRHttpStruct.HEAD)IPRUtil.BytesToStruct(packet, typeof(IPRHttpStruct.HEAD));
            // The head's Length covers the whole packet, the head included.
            Assert.Equal((uint)packet.Length, head.Length);
            string text = Encoding.UTF8.GetString(packet, IPRHttpStruct.HEADER_LENGTH, packet.Length - IPRHttpStruct.HEADER_LENGTH);
            // Everything before the first '{' is the prefix; a body with no '{' would make IndexOf
            // return -1 and Substring throw.
            int jsonStart = text.IndexOf('{');
            return (head, text.Substring(0, jsonStart), JsonMapper.ToObject(text.Substring(jsonStart)));
        }

        [Fact]
        public void TcrunBodiesCarryCodePrefixAndJson()
        {
            DBServiceControl service = new DBServiceControl();

            // Code 2 maps to the login request with no prefix, and the keys are renamed to
            // UserName and Passwd.
            var login = Parse(service.BuildBody(new Dictionary<string, object> { { "username", "trader01" }, { "password", "secret" } }, 2));
            Assert.Equal(IPRHttpStruct.REQUEST_LOGIN, login.head.Type);
            Assert.Equal("", login.prefix);
            Assert.Equal("trader01", (string)login.json["UserName"]);
            // The password goes out as its 16-character MD5, encrypted with INBAES and
            // Base64-encoded.
            Assert.Equal(INBAES.EncryptToBase64String(EncryptUtils.ToMD5Encrypt16("secret")), (string)login.json["Passwd"]);

            ChartCondition condition = new ChartCondition { Deal_num = 88, BeginTime = "2024-01-01", EndTime = "2024-01-31" };
            // Code 214 carries the "TC" prefix, and the ChartCondition's fields appear as
            // top-level JSON keys.
            var report = Parse(service.BuildBody(new Dictionary<string, object> { { "UserChart", condition } }, 214));
            Assert.Equal(IPRHttpStruct.REQUESTPACKAGE_TRADER_ALL_REPORT, report.head.Type);
            Assert.Equal("TC", report.prefix);
            Assert.Equal(88, (long)report.json["Deal_num"]);
            Assert.Equal("2024-01-31", (string)report.json["EndTime"]);
        }
    }
}
