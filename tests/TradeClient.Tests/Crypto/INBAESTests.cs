using System;
using System.Reflection;
using System.Text;
using Xunit;
using ZenreRel;

namespace TradeClient.Tests
{
    public class INBAESTests
    {
        [Fact]
        public void BlockCipherMeetsFips197Vector()
        {
            // FIPS-197 C.1 (AES-128); its plain bytes are no text, so the check goes back through DecryptBlock.
            MethodInfo decryptBlock = typeof(INBAES).GetMethod("DecryptBlock", BindingFlags.NonPublic | BindingFlags.Static);
            object[] arguments = { Convert.FromHexString("69C4E0D86A7B0430D8CDB78070B4C55A"), Convert.FromHexString("000102030405060708090A0B0C0D0E0F") };
            Assert.Equal(Convert.FromHexString("00112233445566778899AABBCCDDEEFF"), (byte[])decryptBlock.Invoke(null, arguments));
        }

        [Fact]
        public void PasswordsRoundTrip()
        {
            // The trade login's MD5-16 password fills the block exactly.
            byte[] encrypted = INBAES.EncryptWithString("0123456789ABCDEF");
            Assert.Equal(16, encrypted.Length);
            Assert.NotEqual(Encoding.UTF8.GetBytes("0123456789ABCDEF"), encrypted);
            Assert.Equal("0123456789ABCDEF", Encoding.UTF8.GetString(INBAES.DecryptWithByteArray(encrypted)));
            // The remembered password comes back zero-filled, and the login window trims the '\0'.
            Assert.Equal("secret", INBAES.DecryptWithBase64String(INBAES.EncryptToBase64String("secret")).Trim('\0'));
        }
    }
}
