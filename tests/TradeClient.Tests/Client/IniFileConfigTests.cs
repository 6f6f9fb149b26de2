using System.IO;
using TradeClient.Utils;
using Xunit;

namespace TradeClient.Tests
{
    public class IniFileConfigTests
    {
        [Fact]
        public void ValuesWrittenAreReadBackPerSection()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
            IniFileConfig ini = new IniFileConfig(path);
            Assert.Equal("", ini.IniReadValue("USER", "NAME"));

            ini.IniWriteValue("USER", "NAME", "dHJhZGVy");
            ini.IniWriteValue("LIST", "SELECTED", "AG100|CU2401");
            ini.IniWriteValue("USER", "PAS", "c2VjcmV0");
            ini.IniWriteValue("USER", "NAME", "bmV3");

            IniFileConfig reread = new IniFileConfig(path);
            Assert.Equal("bmV3", reread.IniReadValue("USER", "NAME"));
            Assert.Equal("c2VjcmV0", reread.IniReadValue("USER", "PAS"));
            Assert.Equal("AG100|CU2401", reread.IniReadValue("LIST", "SELECTED"));
            Assert.Equal("", reread.IniReadValue("LIST", "NAME"));
            File.Delete(path);
        }
    }
}
