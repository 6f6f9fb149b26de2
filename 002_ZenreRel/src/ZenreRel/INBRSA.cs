/*
 * Runs one RSA round trip on a fixed message: the exponents and the modulus come from resource
 * strings, and the text becomes a number. That number is raised to the public exponent mod the
 * modulus, then to the private exponent, and is turned back to text, with each stage printed.
 */
using System;
using Numerics;

namespace ZenreRel
{
    public class INBRSA
    {
        public void Test(string[] args)
        {
            Console.WriteLine(Resources.Messages.q4D3k14rKE(320));

            LargeNumber exponent = new LargeNumber(Resources.Messages.q4D3k14rKE(346));
            LargeNumber modulus = new LargeNumber(Resources.Messages.q4D3k14rKE(362));
            LargeNumber privateExponent = new LargeNumber(Resources.Messages.q4D3k14rKE(878));

            string data = Resources.Messages.q4D3k14rKE(1394);
            LargeNumber plaintext = LargeNumber.FromText(data);

            Console.WriteLine(Resources.Messages.q4D3k14rKE(1500), data);
            Console.WriteLine(Resources.Messages.q4D3k14rKE(1542), plaintext);

            Console.WriteLine(Resources.Messages.q4D3k14rKE(1584));
            // The plaintext number must be smaller than the modulus, or decryption returns it
            // reduced mod the modulus instead of the original.
            LargeNumber encryptedtext = plaintext.ModPow(exponent, modulus);
            Console.WriteLine(Resources.Messages.q4D3k14rKE(1658), encryptedtext);

            Console.WriteLine(Resources.Messages.q4D3k14rKE(1690));
            LargeNumber decryptedtext = encryptedtext.ModPow(privateExponent, modulus);
            string decrypted = decryptedtext.ToText();

            Console.WriteLine(Resources.Messages.q4D3k14rKE(1808), decryptedtext);
            Console.WriteLine(Resources.Messages.q4D3k14rKE(1854), decrypted);
        }
    }
}
