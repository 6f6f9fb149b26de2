using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TradeClient.Controllers;
using TradeClient.NetWork;
using TradeClient.Utils;
using Xunit;
using ZenreRel;

namespace TradeClient.Tests
{
    /// <summary>
    /// The start jobs beneath their windows: the version check the splash sends and the user the
    /// login window remembers
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void VersionCheckCarriesThisVersionAndFirm()
        {
            var version = DBServiceControlTests.Parse(new DBServiceControl().BuildBody(new Dictionary<string, object>
            {
                { "version", IPRUtil.GetCurrentVersion() }, { "currentFirmId", (long)IPRConfig.CURRENT_UPDATE_FIRMER_ID }
            }, 90));
            Assert.Equal(IPRHttpStruct.REQUESTPACKAGE_VERSION, version.head.Type);
            Assert.Equal("", version.prefix);
            Assert.Equal(IPRUtil.GetCurrentVersion(), (string)version.json["OtaVer"]);
            Assert.Equal(IPRConfig.CURRENT_UPDATE_FIRMER_ID, (long)version.json["Firmid"]);
        }

        [Fact]
        public void UpdateIsOfferedWhenTheServerVersionIsNewerPartByPart()
        {
            // As the splash and the login window compare: joined digits would rank 1.0.10.0 (10100) above 1.1.0.0 (1100)
            Assert.True(IPRUtil.IsNewerVersion("1.0.10.0", "1.1.0.0"));
            Assert.False(IPRUtil.IsNewerVersion("1.1.0.0", "1.0.10.0"));
            Assert.False(IPRUtil.IsNewerVersion("1.1.0.0", "1.1.0.0"));
        }

        [Fact]
        public void RememberedUserAndLongPasswordComeBackFromTheIni()
        {
            // Written as IPRLoginWindow.ShowMainWindow0 writes them, read as InitUserInfo reads them; the
            // password is longer than one AES block.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
            new IniFileConfig(path).IniWriteValue("USER", "NAME", PELVONORBase64.EncodeBase64("交易员01"));
            new IniFileConfig(path).IniWriteValue("USER", "PAS", INBAES.EncryptToBase64String("a-password-of-24-bytes!!"));

            IniFileConfig ini = new IniFileConfig(path);
            Assert.Equal("交易员01", Encoding.Default.GetString(Convert.FromBase64String(ini.IniReadValue("USER", "NAME"))));
            Assert.Equal("a-password-of-24-bytes!!", INBAES.DecryptWithBase64String(ini.IniReadValue("USER", "PAS")).Trim('\0'));
            File.Delete(path);
        }
    }
}
