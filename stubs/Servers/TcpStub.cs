// Stand-in for the trade and quote servers' sockets, for local runs on loopback only.
// Packets are HEAD {byte m_nFlag; byte m_nType; ushort m_nLen (whole packet)} + body, the client's structs in native layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using TradeClient.NetWork;
using TradeClient.Utils;

namespace StubServers
{
    public class Conn
    {
        public Socket Socket;

        /// <summary>
        /// 交易连接上登录的交易商
        /// </summary>
        public long TraderId;

        /// <summary>
        /// 行情连接订阅的商品
        /// </summary>
        public HashSet<string> Wares = new HashSet<string>();

        public void Send(byte[] data)
        {
            lock (this)
            {
                try
                {
                    Socket.Send(data);
                }
                catch (Exception)
                {
                }
            }
        }
    }

    public static class TcpStub
    {
        public static void Listen(int port, Action<Conn, byte[]> onPacket, Action<Conn> onClose)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Background(() =>
            {
                while (true)
                {
                    Conn conn = new Conn { Socket = listener.AcceptSocket() };
                    Background(() => Read(conn, onPacket, onClose));
                }
            });
        }

        public static void Background(ThreadStart work)
        {
            new Thread(work) { IsBackground = true }.Start();
        }

        private static void Read(Conn conn, Action<Conn, byte[]> onPacket, Action<Conn> onClose)
        {
            try
            {
                byte[] head = new byte[IPRCommunication.HEAD_LEN];
                while (ReadAll(conn.Socket, head, 0, head.Length))
                {
                    int len = BitConverter.ToUInt16(head, 2);
                    if (len < head.Length)
                    {
                        break;
                    }
                    byte[] data = new byte[len];
                    Array.Copy(head, data, head.Length);
                    if (!ReadAll(conn.Socket, data, head.Length, len - head.Length))
                    {
                        break;
                    }
                    try
                    {
                        lock (Program.Lock)
                        {
                            onPacket(conn, data);
                        }
                    }
                    catch (Exception e)
                    {
                        Program.Log("包 " + data[1] + " 处理出错：" + e);
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (Program.Lock)
            {
                onClose(conn);
            }
            conn.Socket.Close();
        }

        private static bool ReadAll(Socket socket, byte[] buf, int offset, int count)
        {
            while (count > 0)
            {
                int n = socket.Receive(buf, offset, count, SocketFlags.None);
                if (n <= 0)
                {
                    return false;
                }
                offset += n;
                count -= n;
            }
            return true;
        }

        public static T Parse<T>(byte[] data)
        {
            return (T)IPRUtil.BytesToStruct(data, typeof(T));
        }

        /// <summary>
        /// 定长结构体 + 各条记录（结构体或已排好的字节）+ 尾部字节，包头填上类型和整包长度
        /// </summary>
        public static byte[] Frame(IPRConsts.Packet type, object fixedPart, IEnumerable records = null, byte[] tail = null)
        {
            MemoryStream stream = new MemoryStream();
            stream.Write(IPRUtil.StructToBytes(fixedPart));
            if (records != null)
            {
                foreach (object record in records)
                {
                    stream.Write(record as byte[] ?? IPRUtil.StructToBytes(record));
                }
            }
            if (tail != null)
            {
                stream.Write(tail);
            }
            byte[] data = stream.ToArray();
            data[0] = GlobalSetting.IPRUID;
            data[1] = (byte)type;
            BitConverter.GetBytes((ushort)data.Length).CopyTo(data, 2);
            return data;
        }

        /// <summary>
        /// 含中文的 char[] 字段按客户端的 ANSI 代码页（GBK）写入
        /// </summary>
        public static byte[] WithAnsiText(object record, string field, string text)
        {
            byte[] data = IPRUtil.StructToBytes(record);
            int offset = (int)Marshal.OffsetOf(record.GetType(), field);
            int size = ((MarshalAsAttribute)record.GetType().GetField(field).GetCustomAttributes(typeof(MarshalAsAttribute), false)[0]).SizeConst;
            byte[] bytes = Encoding.GetEncoding(936).GetBytes(text ?? "");
            Array.Clear(data, offset, size);
            Array.Copy(bytes, 0, data, offset, Math.Min(bytes.Length, size - 1));
            return data;
        }

        public static char[] Chars(string text, int length)
        {
            return IPRUtil.CopyToCharArray(text, 0, length);
        }
    }
}
