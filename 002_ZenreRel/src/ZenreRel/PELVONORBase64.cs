/*
 * Converts between strings or byte arrays and Base64 text through Convert. Strings are first
 * turned into bytes with a chosen Encoding, UTF-8 when none is given, and Base64 text is decoded
 * back to bytes and then to a string.
 */
using System;
using System.Text;

namespace ZenreRel
{
    /// <summary>
    /// base64编码解码
    /// </summary>
    public class PELVONORBase64
    {
        /// <summary>
        /// 默认UTF8编码转
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string EncodeBase64(string source)
        {
            return EncodeBase64(Encoding.UTF8, source);
        }

        public static string EncodeBase64WithBytes(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 默认解码
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static string DecodeBase64(string result)
        {
            return DecodeBase64(Encoding.UTF8, result);
        }

        public static byte[] DecodeBase64ToBytes(string result)
        {
            return Convert.FromBase64String(result);
        }

        public static string EncodeBase64(Encoding encode, string source)
        {
            byte[] bytes = encode.GetBytes(source);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 用指定的编码解码
        /// </summary>
        /// <param name="encode"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static string DecodeBase64(Encoding encode, string result)
        {
            string decode = "";
            byte[] bytes;
            
            // A malformed Base64 string throws FormatException here, outside the try, so the
            // caller receives it.
            bytes = Convert.FromBase64String(result);
            
            try
            {
                decode = encode.GetString(bytes);
            }
            catch
            {
                // If the bytes can't be read in the given encoding, the Base64 input itself is
                // returned unchanged. Encoding.UTF8 substitutes replacement characters rather than
                // throwing, so the default overload does not reach this for invalid bytes.
                decode = result;
            }
            return decode;
        }
    
    }
}
