/*
 * Checks EncryptUtils' DES against the platform's DES set up by hand, using CBC mode and the whole
 * eight-byte IV behind a three-byte key, and then checks that decryption gives back the text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using TradeClient.Utils;
using Xunit;

namespace TradeClient.Tests
{
    public class EncryptUtilsTests
    {
        [Fact]
        public void DesKeepsAllOfAnEightByteIvBehindAShortKey()
        {
            // The key "abc" is zero-filled to 8 bytes; the IV "12345678" is used whole.
            DES des = DES.Create();
            des.Key = Encoding.ASCII.GetBytes("abc\0\0\0\0\0");
            // EncryptCbc pads with PKCS7 by default, so the four bytes of "text" fill one
            // eight-byte block.
            byte[] expected = des.EncryptCbc(Encoding.UTF8.GetBytes("text"), Encoding.ASCII.GetBytes("12345678"));
            string encrypted = EncryptUtils.ToDESEncrypt("text", "abc", "12345678");
            // The Base64 text must match byte for byte, so the client's key fill, IV use and
            // padding all have to match the hand-built ones.
            Assert.Equal(Convert.ToBase64String(expected), encrypted);
            Assert.Equal("text", EncryptUtils.FromDESDecrypt(encrypted, "abc", "12345678"));
        }
    }
}
