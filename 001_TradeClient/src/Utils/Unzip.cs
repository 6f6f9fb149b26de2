using System.IO;
using System.IO.Compression;

namespace TradeClient.Utils
{
    public static class Unzip
    {
        /// <summary>
        /// 解压 gzip 数据
        /// </summary>
        public static sbyte[] gunzip(sbyte[] data)
        {
            byte[] bytes = (byte[])(object)data;
            using (GZipStream zip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                zip.CopyTo(output);
                return (sbyte[])(object)output.ToArray();
            }
        }
    }
}
