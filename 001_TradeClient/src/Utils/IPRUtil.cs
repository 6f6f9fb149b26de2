/*
 * General helpers in the partial IPRUtil for the network and display layers. Binary packets are
 * built and read by marshalling structs to and from bytes in their native layout, with fixed-width
 * text fields padded or cut. HTTP requests are either form bodies or a header, prefix and data
 * packet sent as Base64 text. Responses are decompressed past the header, and the JSON after the
 * header is checked for ErrMsg. Other helpers convert protocol prices, amounts, dates and times to
 * and from display text. The service helpers pick a front-end line from AppDataCenter and point
 * every IPRConfig endpoint at it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LitJson;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.NetWork;
using TradeClient.UserInterface;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Utils
{
    /// <summary>
    /// 通用工具：结构体与字节、字符串、HTTP 包体、JSON、数值与日期格式
    /// </summary>
    public static partial class IPRUtil
    {
        #region 结构体与字节

        public static int SizeOfStruct(Type type)
        {
            // Marshal.SizeOf gives the unmanaged (marshalled) size, which is what the packet
            // layout uses.
            return Marshal.SizeOf(type);
        }

        /// <summary>
        /// 按本机布局把结构体写成字节
        /// </summary>
        public static byte[] StructToBytes(object structObj)
        {
            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            // The unmanaged buffer is freed in finally, so it is released even if marshalling
            // throws.
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structObj, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        /// <summary>
        /// 从字节读出结构体；数据不足结构体长度时其余按 0
        /// </summary>
        public static object BytesToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            byte[] buf = new byte[size];
            // Input shorter than the struct leaves the rest zero; bytes beyond the struct size are
            // ignored.
            Array.Copy(bytes, buf, Math.Min(size, bytes.Length));
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(buf, 0, ptr, size);
                return Marshal.PtrToStructure(ptr, type);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// 报价请求：定长部分后接商品列表（每个 WareIDLen 字节），包头长度为整包长度
        /// </summary>
        public static byte[] StructToByteArray(QC_WARE_QUOT_REQ req)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // Fields are written in order; BinaryWriter writes numbers little-endian.
            writer.Write(StructToBytes(req.m_Head));
            writer.Write(req.m_nWareType);
            writer.Write(req.m_nCount);
            if (req.m_pData != null)
            {
                // Each char is cast to byte, keeping only its low 8 bits.
                writer.Write(req.m_pData.Select(c => (byte)c).ToArray());
            }
            byte[] data = stream.ToArray();
            // Writes the finished packet's length into bytes 2–3, where this code keeps the header
            // length; a length above 65535 wraps in the ushort cast.
            BitConverter.GetBytes((ushort)data.Length).CopyTo(data, 2);
            return data;
        }

        /// <summary>
        /// 包头中的包长度
        /// </summary>
        public static UInt16 ParserPackageLength(byte[] data)
        {
            // Input shorter than HEAD is zero-padded by BytesToStruct, so the missing length bytes
            // read as zero.
            return ((HEAD)BytesToStruct(data, typeof(HEAD))).m_nLen;
        }

        #endregion

        #region 字符串

        /// <summary>
        /// 取 str 从 start 起的字符，补 '\0' 或截断到 length
        /// </summary>
        public static char[] CopyToCharArray(string str, int start, int length)
        {
            char[] chars = new char[length];
            if (str != null && start < str.Length)
            {
                // Example: ("ABCDEF", 2, 3) gives C, D, E; ("AB", 0, 4) gives A, B and two '\0'. A
                // null string or a start past the end gives all '\0'.
                str.CopyTo(start, chars, 0, Math.Min(length, str.Length - start));
            }
            return chars;
        }

        /// <summary>
        /// UTF-8 字节，补 0 或截断到 length
        /// </summary>
        public static byte[] CopyToByteArray(string str, int length)
        {
            byte[] bytes = new byte[length];
            if (str != null)
            {
                byte[] src = Encoding.UTF8.GetBytes(str);
                Array.Copy(src, bytes, Math.Min(length, src.Length));
            }
            return bytes;
        }

        public static string StringFromCharArray(char[] chars)
        {
            if (chars == null)
            {
                return "";
            }
            string str = new string(chars);
            // Text stops at the first '\0'. Example: "AB\0\0" gives "AB".
            int end = str.IndexOf('\0');
            return end < 0 ? str : str.Substring(0, end);
        }

        public static string StringFromByteArray(byte[] bytes)
        {
            if (bytes == null)
            {
                return "";
            }
            // Decodes UTF-8 up to the first zero byte, or the whole array if there is none.
            int end = Array.IndexOf(bytes, (byte)0);
            return Encoding.UTF8.GetString(bytes, 0, end < 0 ? bytes.Length : end);
        }

        public static bool IsStringValueNull(string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool IsNumber(string str)
        {
            return PELVONOR.Utils.ValidatorHelper.IsNumeric(str);
        }

        #endregion

        #region HTTP 包体

        /// <summary>
        /// 表单包体 key=value
        /// </summary>
        public static byte[] BuildBodyWithKeyValue(string key, string value)
        {
            return BuildBodyWithKeyValue(new Dictionary<string, string> { { key, value } });
        }

        public static byte[] BuildBodyWithKeyValue(Dictionary<string, string> keyValues)
        {
            // Only values are URL-encoded, keys as given; WebUtility.UrlEncode turns a space into
            // '+', so { a: "1 2" } gives "a=1+2".
            return Encoding.UTF8.GetBytes(string.Join("&", keyValues.Select(kv => kv.Key + "=" + WebUtility.UrlEncode(kv.Value))));
        }

        /// <summary>
        /// /app/tcrun 的包体：IPRHttpStruct.HEAD（Type 为请求号，Length 为整包长度）+ 前缀 + 数据，
        /// 整包以 Base64 文本发送（调用方会把它转成字符串）
        /// </summary>
        public static byte[] BuildBodyAndAddPrefixWithDataAndType(byte[] data, byte type, string prefix)
        {
            // A null prefix is treated as empty.
            byte[] prefixBytes = Encoding.ASCII.GetBytes(prefix ?? "");
            IPRHttpStruct.HEAD head = new IPRHttpStruct.HEAD();
            head.Type = type;
            // Length counts the header, prefix and data before Base64 encoding.
            head.Length = (uint)(IPRHttpStruct.HEADER_LENGTH + prefixBytes.Length + data.Length);
            byte[] packet = StructToBytes(head).Concat(prefixBytes).Concat(data).ToArray();
            // The returned bytes are the ASCII Base64 text, about 4/3 the length of the packet.
            return Encoding.ASCII.GetBytes(Convert.ToBase64String(packet));
        }

        /// <summary>
        /// 应答包：包头后的数据为 gzip 或 zlib 压缩时解压，返回包头 + 解压后数据；否则原样返回
        /// </summary>
        public static byte[] Decompress(byte[] data)
        {
            int h = IPRHttpStruct.HEADER_LENGTH;
            // Too short to hold two bytes after the header, so nothing can be checked.
            if (data == null || data.Length < h + 2)
            {
                return data;
            }
            Stream input = new MemoryStream(data, h, data.Length - h);
            // 0x1f 0x8b is the gzip magic number; 0x78 is the usual first byte of a zlib stream.
            // Any other body is returned untouched.
            if (data[h] == 0x1f && data[h + 1] == 0x8b)
            {
                input = new GZipStream(input, CompressionMode.Decompress);
            }
            else if (data[h] == 0x78)
            {
                input = new ZLibStream(input, CompressionMode.Decompress);
            }
            else
            {
                return data;
            }
            using (MemoryStream output = new MemoryStream())
            {
                // The header bytes are copied unchanged ahead of the decompressed body.
                output.Write(data, 0, h);
                input.CopyTo(output);
                return output.ToArray();
            }
        }

        /// <summary>
        /// 应答包包头后的 JSON 文本
        /// </summary>
        public static string ParseBodyJsonString(byte[] data)
        {
            int h = IPRHttpStruct.HEADER_LENGTH;
            if (data == null || data.Length <= h)
            {
                return "";
            }
            // Trailing '\0' padding is trimmed; a packet of header length or less yields "".
            return Encoding.UTF8.GetString(data, h, data.Length - h).TrimEnd('\0');
        }

        #endregion

        #region JSON

        /// <summary>
        /// 有内容且不是错误应答；错误应答的 ErrMsg 提示给用户
        /// </summary>
        public static bool IsJsonStringSuccess(string json)
        {
            // The literal text "null" counts as no content.
            if (string.IsNullOrEmpty(json) || json == "null")
            {
                return false;
            }
            // The cheap substring check avoids parsing every response. Only a top-level object
            // with an ErrMsg key counts as an error, and its message is shown to the user.
            if (json.Contains("\"ErrMsg\""))
            {
                JsonData data = JsonMapper.ToObject(json);
                if (data.IsObject && data.Keys.Contains("ErrMsg"))
                {
                    string errMsg = string.Format("{0}", data["ErrMsg"]);
                    Controllers.IPRApp.SharedInstance.ShowAlert(errMsg);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// JSON 转为 obj 的类型；转换失败时返回 obj
        /// </summary>
        public static T JsonToObject<T>(string json, T obj)
        {
            try
            {
                return JsonMapper.ToObject<T>(json);
            }
            catch (Exception e)
            {
                CCLog.Warn("JsonToObject " + typeof(T).Name + ": " + e.Message);
                return obj;
            }
        }

        public static T JsonToObject<T>(string json, Type type)
        {
            // Failures return default(T), e.g. null for classes.
            return JsonToObject(json, default(T));
        }

        public static bool IsResultStatusSuccess<T>(T status) where T : ResultStatus
        {
            // Success means a non-null status with an empty or null ErrMsg.
            return status != null && string.IsNullOrEmpty(status.ErrMsg);
        }

        public static T DeepCopy<T>(T obj)
        {
            // A JSON round trip, so only what JsonMapper serializes and reads back is kept.
            return JsonMapper.ToObject<T>(JsonMapper.ToJson(obj));
        }

        #endregion

        #region 数值与日期

        /// <summary>
        /// 界面价格转为协议价格（乘 IPRConfig.WARE_PRICE_HAND）；无法解析时为 0
        /// </summary>
        public static uint GetPriceFormValue(string price)
        {
            decimal value;
            // Math.Round rounds halves to even: with a factor of 100, "12.345" becomes 1234.5 and
            // then 1234. A negative result throws OverflowException in the uint cast.
            return decimal.TryParse(price, out value) ? (uint)Math.Round(value * IPRConfig.WARE_PRICE_HAND) : 0;
        }

        public static int GetAmountFormValue(string amount)
        {
            decimal value;
            // The cast truncates toward zero: "3.9" gives 3. A value outside int range throws
            // OverflowException.
            return decimal.TryParse(amount, out value) ? (int)value : 0;
        }

        /// <summary>
        /// 协议价格转为显示价格，如 "12345" → "12.35"（除以 hand）
        /// </summary>
        public static string GetShowPriceString(string value, int hand = IPRConfig.WARE_PRICE_HAND)
        {
            double number;
            // Text that does not parse is returned unchanged.
            return double.TryParse(value, out number) ? (number / hand).ToString("0.00") : value;
        }

        public static double SafeGetDouble(string value)
        {
            return BellaTix.Constant.Common.SafeGetDouble(value);
        }

        /// <summary>
        /// 只留数字、小数点和负号，空时为 "0"
        /// </summary>
        public static string SafeGetNumString(string value)
        {
            // Every '-' and '.' is kept wherever it appears: "1,234.5元" gives "1234.5", but "1-2"
            // stays "1-2".
            string num = new string((value ?? "").Where(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return num.Length == 0 ? "0" : num;
        }

        /// <summary>
        /// 20240105 → "2024-01-05"
        /// </summary>
        public static string UInt32DateToYYYYMMDDFromUInt32(uint date)
        {
            return string.Format("{0:0000}-{1:00}-{2:00}", date / 10000, date / 100 % 100, date % 100);
        }

        public static string UInt32StrDateToYYYYMMDDFromUInt32Str(string date)
        {
            uint value;
            // Non-numeric text is returned unchanged.
            return uint.TryParse(date, out value) ? UInt32DateToYYYYMMDDFromUInt32(value) : date;
        }

        /// <summary>
        /// HHMMSSss（百分之一秒）→ "HH:MM:SS"，如 14302512 → "14:30:25"
        /// </summary>
        public static string TimeToHHMMSSssFromUInt32(uint time)
        {
            // Dividing by 100 drops the hundredths before formatting.
            return StringTimeHHMMSSFromInt((int)(time / 100));
        }

        /// <summary>
        /// HHMMSS → "HH:MM:SS"，如 93005 → "09:30:05"
        /// </summary>
        public static string StringTimeHHMMSSFromInt(int time)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", time / 10000, time / 100 % 100, time % 100);
        }

        #endregion

        #region 版本与配置

        public static string GetCurrentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string GetEdition()
        {
            return GetCurrentVersion();
        }

        /// <summary>
        /// 逐段比较版本号，如 1.0.10.0 → 1.1.0.0 为新版本
        /// </summary>
        public static bool IsNewerVersion(string localVersion, string otaVersion)
        {
            // Missing parts count as 0, so "1.0" and "1.0.0" are equal and give false. A
            // non-numeric part such as "0-beta" makes long.Parse throw.
            string[] localParts = localVersion.Split('.');
            string[] otaParts = otaVersion.Split('.');
            for (int i = 0; i < Math.Max(localParts.Length, otaParts.Length); i++)
            {
                long localPart = i < localParts.Length ? long.Parse(localParts[i]) : 0;
                long otaPart = i < otaParts.Length ? long.Parse(otaParts[i]) : 0;
                if (localPart != otaPart)
                    return localPart < otaPart;
            }
            return false;
        }

        public static bool HasWritePermissionOnDir(string dir)
        {
            try
            {
                // Tests by writing and deleting an empty, randomly named file. Any exception,
                // including one from the delete, gives false.
                string file = Path.Combine(dir, Path.GetRandomFileName());
                File.WriteAllText(file, "");
                File.Delete(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 从前置列表中选下一个未用过且未满的线路；没有时返回 false
        /// </summary>
        public static bool SetServiceConfig()
        {
            List<ServiceInfo> list = AppDataCenter.SharedInstance.FontServiceInfoList;
            // Takes the first line in list order that is unused, has a host, and has room; maxConn
            // 0 means no limit. A null list gives false.
            ServiceInfo service = list == null ? null
                : list.FirstOrDefault(s => !s.IsUsed && !string.IsNullOrEmpty(s.Host) && (s.maxConn == 0 || s.currConn < s.maxConn));
            if (service == null)
            {
                return false;
            }
            SetServiceConfig(service);
            return true;
        }

        /// <summary>
        /// 交易、行情和 HTTP 都指向该线路
        /// </summary>
        public static void SetServiceConfig(ServiceInfo service)
        {
            // Marking the line used makes the next SetServiceConfig() call move on to another
            // line; once all are used it returns false.
            service.IsUsed = true;
            IPRConfig.HTTP_SERVER_IP = service.Host;
            IPRConfig.PORT_HTTP = service.HTTPPort;
            IPRConfig.SOCKET_SERVER_TRADE_URL = service.Host;
            // The port strings are parsed with int.Parse, which throws on non-numeric text;
            // HTTPPort is assigned as it is.
            IPRConfig.SOCKET_PORT_TRADE = int.Parse(service.TradePort);
            IPRConfig.SOCKET_SERVER_QUOT_URL = service.Host;
            IPRConfig.SOCKET_PORT_QUOT = int.Parse(service.QuotPort);
            IPRConfig.SOCKET_SERVER_QUOT_URL_MINI = service.Host;
            IPRConfig.SOCKET_PORT_QUOT_MINI = int.Parse(service.MiniQuotPort);
        }

        #endregion
    }
}
