/*
 * Runs INBDES's private key schedule and rounds through reflection and checks one encrypt and
 * decrypt round trip.
 */
using System;
using System.Reflection;
using Xunit;
using ZenreRel;

namespace TradeClient.Tests
{
    public class INBDESTests
    {
        [Fact]
        public void EncryptsKnownVectorAndDecryptsIt()
        {
            // INBDES has no public path but its self-test, whose data sits in the hidden string table.
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            // GetMethod binds by name, so renaming these private methods makes it return null and
            // Invoke throw; the subkeys are passed on untouched as an object.
            object subkeys = typeof(INBDES).GetMethod("GenerateSubkeys", flags).Invoke(null, new object[] { Convert.FromHexString("133457799BBCDFF1") });
            byte[] encrypted = (byte[])typeof(INBDES).GetMethod("EncryptRounds", flags).Invoke(null, new[] { Convert.FromHexString("0123456789ABCDEF"), subkeys });
            Assert.Equal(Convert.FromHexString("85E813540F0AB405"), encrypted);
            Assert.Equal(Convert.FromHexString("0123456789ABCDEF"), (byte[])typeof(INBDES).GetMethod("DecryptRounds", flags).Invoke(null, new[] { encrypted, subkeys }));
        }
    }
}
