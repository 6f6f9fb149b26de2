/*
 * Static helpers that turn strings and files into Base64 text, MD5 or HMAC-MD5 hex digests, and
 * DES or TripleDES ciphertext, and back again. Each convenience overload only fills in a default,
 * such as a UTF-8 encoding or the class's fixed key and IV arrays, and passes the call on to the
 * full overload. The DES string and file methods copy the key and IV into 8-byte buffers before
 * encrypting. The TripleDES overloads hand the key and IV straight to the provider.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace TradeClient.Utils
{
    /// <summary>
    /// 编码解码加密解密工具类
    /// </summary>
    public sealed class EncryptUtils
    {
        public static string ToBase64Encrypt(string str, Encoding code)
        {
            // The string is turned into bytes with the given encoding first, so the same text
            // gives different Base64 under UTF-8 and UTF-16.
            return Convert.ToBase64String(code.GetBytes(str));
        }

        public static string ToBase64Encrypt(string str)
        {
            return ToBase64Encrypt(str, new UTF8Encoding());
        }

        public static string FromBase64Decrypt(string base64str, Encoding code)
        {
            // Convert.FromBase64String throws FormatException on malformed input; no exception is
            // caught here.
            return code.GetString(Convert.FromBase64String(base64str));
        }

        public static string FromBase64Decrypt(string base64str)
        {
            return FromBase64Decrypt(base64str, new UTF8Encoding());
        }

        /// <summary>
        /// Returns a 32-character MD5 HashCode for the str
        /// </summary>
        public static string ToMD5Encrypt32(string str, Encoding code)
        {
            // Each call creates its own MD5 instance, so no hash state is shared between calls.
            MD5 md5 = new MD5CryptoServiceProvider();
            Byte[] inputBytes = code.GetBytes(str);
            Byte[] hash = md5.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // ToString("x") drops leading zeros, so PadLeft restores them: byte 0x0A gives
                // "a", then "0a". With 16 hash bytes the result is 32 lowercase hex characters.
                sb.Append(hash[i].ToString("x").PadLeft(2, '0'));
            }

            //输出
            return sb.ToString();
        }

        public static string ToMD5Encrypt32(string str)
        {
            return ToMD5Encrypt32(str, new UTF8Encoding());
        }

        /// <summary>
        /// Returns a 16-character MD5 HashCode for the str
        /// </summary>
        public static string ToMD5Encrypt16(string str, Encoding code)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            Byte[] inputBytes = code.GetBytes(str);
            Byte[] hash = md5.ComputeHash(inputBytes);

            //输出
            string md5Hash = BitConverter.ToString(hash, 4, 8);
            md5Hash = md5Hash.Replace("-", "");
            return md5Hash;
        }

        public static string ToMD5Encrypt16(string str)
        {
            return ToMD5Encrypt16(str, new UTF8Encoding());
        }

        /// <summary>
        /// 使用key进行md5key加密,Returns a 32-character MD5 HashCode for the str
        /// </summary>
        public static string ToKeyMD5Encrypt32(string str, string key, Encoding code)
        {
            Byte[] keyBytes = code.GetBytes(key);
            // The key bytes are made with the same encoding as the input, so changing the encoding
            // changes both the key and the message bytes.
            HMAC hmac = new HMACMD5(keyBytes);
            Byte[] inputBytes = code.GetBytes(str);
            Byte[] hash = hmac.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // Same zero-padded lowercase hex as ToMD5Encrypt32, giving 32 characters from the
                // 16-byte HMAC-MD5 output.
                sb.Append(hash[i].ToString("x").PadLeft(2, '0'));
            }

            //输出
            return sb.ToString();
        }

        public static string ToKeyMD5Encrypt32(string str, string key)
        {
            return ToKeyMD5Encrypt32(str, key, new UTF8Encoding());
        }

        /// <summary>
        /// 使用key进行md5key加密,Returns a 16-character MD5 HashCode for the str
        /// </summary>
        public static string ToKeyMD5Encrypt16(string str, string key, Encoding code)
        {
            Byte[] keyBytes = code.GetBytes(key);
            HMAC hmac = new HMACMD5(keyBytes);
            Byte[] inputBytes = code.GetBytes(str);
            Byte[] hash = hmac.ComputeHash(inputBytes);

            //输出
            string md5Hash = BitConverter.ToString(hash, 4, 8);
            md5Hash = md5Hash.Replace("-", "");
            return md5Hash;
        }

        public static string ToKeyMD5Encrypt16(string str, string key)
        {
            return ToKeyMD5Encrypt16(str, key, new UTF8Encoding());
        }

        /// <summary>
        /// 使用key和iv进行des加密, 
        /// 相同的str(相似的str)不要反复加密多次
        /// 或者相同的str(相似的str)不要使用多个不同的key和iv
        /// </summary>
        public static string ToDESEncrypt(string str, string key, string iv)
        {
            //不足8位补足
            byte[] byKey = System.Text.Encoding.ASCII.GetBytes(key);
            byte[] byIV = System.Text.Encoding.ASCII.GetBytes(iv);
            byte[] k8 = new byte[8];
            byte[] v8 = new byte[8];
            int len = 8;
            if (byKey.Length < 8) len = byKey.Length;
            Array.Copy(byKey, k8, len);
            len = Math.Min(byIV.Length, 8);
            Array.Copy(byIV, v8, len);

            //加密
            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
            MemoryStream memStream = new MemoryStream();
            CryptoStream crypStream = new CryptoStream(memStream, cryptoProvider.CreateEncryptor(k8, v8), CryptoStreamMode.Write);
            // StreamWriter writes the text as UTF-8 by default, so FromDESDecrypt reads it back
            // with the matching default StreamReader.
            StreamWriter textWriter = new StreamWriter(crypStream);
            textWriter.Write(str);
            textWriter.Flush();
            // FlushFinalBlock writes the last padded block; without it the memory stream would
            // hold truncated ciphertext.
            crypStream.FlushFinalBlock();
            textWriter.Flush();

            // GetBuffer can return a backing array longer than the data, so only the first Length
            // bytes are encoded.
            string resultStr = Convert.ToBase64String(memStream.GetBuffer(), 0, (int)memStream.Length);
            return resultStr;
        }

        /// <summary>
        /// 使用key和iv进行des解密
        /// </summary>
        public static string FromDESDecrypt(string str, string key, string iv)
        {
            //不足8位补足
            byte[] byKey = System.Text.Encoding.ASCII.GetBytes(key);
            byte[] byIV = System.Text.Encoding.ASCII.GetBytes(iv);
            byte[] k8 = new byte[8];
            byte[] v8 = new byte[8];
            int len = 8;
            if (byKey.Length < 8) len = byKey.Length;
            Array.Copy(byKey, k8, len);
            len = Math.Min(byIV.Length, 8);
            Array.Copy(byIV, v8, len);

            byte[] data;
            try
            {
                // Invalid Base64 makes this method return null instead of throwing. Errors raised
                // later during decryption, such as bad padding from a wrong key, are not caught
                // here.
                data = Convert.FromBase64String(str);
            }
            catch
            {
                return null;
            }

            //解密
            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
            MemoryStream memStream = new MemoryStream(data);
            CryptoStream crypStream = new CryptoStream(memStream, cryptoProvider.CreateDecryptor(k8, v8), CryptoStreamMode.Read);
            StreamReader textReader = new StreamReader(crypStream);
            return textReader.ReadToEnd();
        }

        /// <summary>
        /// Fixed 8-byte default key for the overloads that take no key. The string overloads turn
        /// it into an ASCII string first, and ToDESEncrypt turns it back into bytes.
        /// </summary>
        private static byte[] Keys = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        /// <summary>
        /// Fixed 8-byte default IV, used by every DES overload that takes no IV.
        /// </summary>
        private static byte[] IVs = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        /// <summary>
        /// 使用key进行des加密, 
        /// 相同的str(相似的str)不要反复加密多次
        /// 或者相同的str(相似的str)不要使用多个不同的key
        /// </summary>
        public static string ToDESEncrypt(string str, string key)
        {
            // The IV is handed on as an ASCII string because the three-argument overload only
            // accepts a string.
            string iv = System.Text.Encoding.ASCII.GetString(IVs);
            return ToDESEncrypt(str, key, iv);
        }

        /// <summary>
        /// 使用key进行des解密
        /// </summary>
        public static string FromDESDecrypt(string str, string key)
        {
            string iv = System.Text.Encoding.ASCII.GetString(IVs);
            return FromDESDecrypt(str, key, iv);
        }

        /// <summary>
        /// 使用固定key进行des加密, 
        /// 相同的str(相似的str)不要反复加密多次
        /// 或者相同的str(相似的str)不要使用多个不同的key
        /// </summary>
        public static string ToDESEncrypt(string str)
        {
            // This uses both fixed arrays: the key comes from Keys here and the IV from IVs in the
            // two-argument overload.
            string key = System.Text.Encoding.ASCII.GetString(Keys);
            return ToDESEncrypt(str, key);
        }

        /// <summary>
        /// 使用固定key进行des解密
        /// </summary>
        public static string FromDESDecrypt(string str)
        {
            string key = System.Text.Encoding.ASCII.GetString(Keys);
            return FromDESDecrypt(str, key);
        }

        /// <summary>
        /// 使用key和iv进行des加密, 
        /// 相同的str(相似的str)不要反复加密多次
        /// 或者相同的str(相似的str)不要使用多个不同的key和iv
        /// </summary>
        public static void ToDESEncryptFile(string inName, string outName, byte[] key, byte[] iv)
        {
            // A missing input file makes the method return without creating the output file or
            // raising an error.
            if (!File.Exists(inName)) return;

            //不足8位补足
            byte[] k8 = new byte[8];
            byte[] v8 = new byte[8];
            int len = 8;
            if (key.Length < 8) len = key.Length;
            Array.Copy(key, k8, len);
            len = Math.Min(iv.Length, 8);
            Array.Copy(iv, v8, len);

            //加密
            using (FileStream inStream = new FileStream(inName, FileMode.Open, FileAccess.Read))
            {
                using (FileStream outStream = new FileStream(outName, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // FileMode.OpenOrCreate does not truncate, so clearing the length stops bytes
                    // from a longer earlier file staying after the new ciphertext.
                    outStream.SetLength(0);
                    byte[] buffer = new byte[100];
                    long bytesRead = 0;
                    long bytesLength = inStream.Length;
                    int fileCount;

                    DES cryptoProvider = new DESCryptoServiceProvider();
                    CryptoStream crypStream = new CryptoStream(outStream, cryptoProvider.CreateEncryptor(k8, v8), CryptoStreamMode.Write);

                    // The loop reads in chunks of up to 100 bytes until the count reaches the
                    // length taken at the start. Example: a 250-byte file takes reads of 100, 100
                    // and 50.
                    while (bytesRead < bytesLength)
                    {
                        fileCount = inStream.Read(buffer, 0, 100);
                        crypStream.Write(buffer, 0, fileCount);
                        bytesRead += fileCount;
                    }
                    // Closing the CryptoStream writes the final padded block to outStream. It must
                    // happen before outStream is closed, or the last block is lost.
                    crypStream.Close();
                    outStream.Close();
                    inStream.Close();
                }
            }
        }

        /// <summary>
        /// 使用key和iv进行des解密
        /// </summary>
        public static void FromDESDecryptFile(string inName, string outName, byte[] key, byte[] iv)
        {
            if (!File.Exists(inName)) return;

            //不足8位补足
            byte[] k8 = new byte[8];
            byte[] v8 = new byte[8];
            int len = 8;
            if (key.Length < 8) len = key.Length;
            Array.Copy(key, k8, len);
            len = Math.Min(iv.Length, 8);
            Array.Copy(iv, v8, len);

            //解密
            using (FileStream inStream = new FileStream(inName, FileMode.Open, FileAccess.Read))
            {
                using (FileStream outStream = new FileStream(outName, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    outStream.SetLength(0);
                    byte[] buffer = new byte[100];
                    long bytesRead = 0;
                    long bytesLength = inStream.Length;
                    int fileCount;

                    DES cryptoProvider = new DESCryptoServiceProvider();
                    // Decryption also runs through a write-mode CryptoStream, so plaintext is
                    // written to the output file as each ciphertext chunk is consumed.
                    CryptoStream crypStream = new CryptoStream(outStream, cryptoProvider.CreateDecryptor(k8, v8), CryptoStreamMode.Write);

                    while (bytesRead < bytesLength)
                    {
                        fileCount = inStream.Read(buffer, 0, 100);
                        crypStream.Write(buffer, 0, fileCount);
                        bytesRead += fileCount;
                    }
                    // On close, the decryptor checks and strips the padding. Ciphertext that is
                    // not whole 8-byte blocks, or was made with a different key, can throw here
                    // after part of the output has already been written.
                    crypStream.Close();
                    outStream.Close();
                    inStream.Close();
                }
            }
        }

        /// <summary>
        /// 使用固定key和iv进行des加密, 
        /// 相同的str(相似的str)不要反复加密多次
        /// </summary>
        public static void ToDESEncryptFile(string inName, string outName)
        {
            // The byte arrays are passed directly, so they skip the ASCII string round trip that
            // the string DES overloads use.
            ToDESEncryptFile(inName, outName, Keys, IVs);
        }

        /// <summary>
        /// 使用固定key和iv进行des解密
        /// </summary>
        public static void FromDESDecryptFile(string inName, string outName)
        {
            FromDESDecryptFile(inName, outName, Keys, IVs);
        }

        /// <summary>
        /// 使用key和iv进行3des加密
        /// </summary>
        public static string ToTripleDESEncrypt(string str, byte[] key, byte[] iv)
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            //设置密钥及密钥向量
            des.Key = key;
            des.IV = iv;
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            
            byte[] byteArray = Encoding.UTF8.GetBytes(str);
            

            // TransformFinalBlock encrypts the whole input in one call and adds PKCS7 padding, so
            // 10 UTF-8 bytes become 16 bytes of ciphertext before Base64.
            return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(byteArray, 0, byteArray.Length));
        }

        /// <summary>
        /// 使用key和iv进行3des解密
        /// </summary>
        public static string FromTripleDESDecrypt(string str, byte[] key, byte[] iv)
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            des.Key = key;
            des.IV = iv;
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            // On any failure, whether bad Base64, wrong key or bad padding, the catch returns this
            // empty string, so callers cannot tell a failure from an empty plaintext.
            string retStr = "";
            try
            {
                byte[] byteArray = Convert.FromBase64String(str);

                retStr = Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(byteArray, 0, byteArray.Length));
                return retStr;
            }
            catch
            {
                return retStr;
            }
        }

        /// <summary>
        /// 使用key和iv进行3des加密
        /// </summary>
        public static byte[] ToTripleDESEncrypt(byte[] plainTextArray, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();

            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

            // No mode or padding is set here, so the provider's defaults apply; for
            // TripleDESCryptoServiceProvider these are CBC and PKCS7, the same as the string
            // overload sets explicitly.
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(Key, IV), CryptoStreamMode.Write);

            cs.Write(plainTextArray, 0, plainTextArray.Length);
            cs.FlushFinalBlock();

            // The bytes are copied out after FlushFinalBlock so that the result includes the
            // padded last block.
            byte[] encryptedDataArray = ms.ToArray();

            cs.Close();
            ms.Close();
            return encryptedDataArray;
        }

        /// <summary>
        /// 使用key和iv进行3des解密
        /// </summary>
        public static byte[] FromTripleDESDecrypt(byte[] encryptedDataArray, byte[] key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream(encryptedDataArray);

            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, IV), CryptoStreamMode.Read);

            // PKCS7 plaintext is never longer than its ciphertext, so a buffer the size of the
            // input always fits. Example: 16 ciphertext bytes holding a 10-byte plaintext give
            // total 10, and the array is resized to 10.
            byte[] plainTextArray = new byte[encryptedDataArray.Length];
            int total = 0, count;
            while ((count = cs.Read(plainTextArray, total, plainTextArray.Length - total)) > 0) total += count;
            Array.Resize(ref plainTextArray, total);

            return plainTextArray;
        }
    }
}
