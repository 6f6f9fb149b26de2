/*
 * Sends requests to and dispatches answers from three servers (trade, quote and mini quote), with
 * one socket per instance and one lazily created static instance per server role. Every request
 * fills a fixed-layout struct whose HEAD carries the client flag, a packet-type byte and a length,
 * serializes it with IPRUtil and sends it synchronously on the calling thread. Incoming packets
 * enter socketDataArrivalHandler, which switches on the HEAD type byte and, for types that several
 * servers share, on the instance's port. The handlers parse a fixed answer struct followed by
 * counted fixed-size records, then pass the results to AppDataCenter, AppDataCenter2 or a
 * controller, often on the UI thread. A disconnect sets bReConnect, so the next successful connect
 * sends a re-login, and the login answer is routed to the re-login handler, which clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using ZenreRel;
using TradeClient.Utils;
using TradeClient.DataCenter;
using PELVONOR;
using static TradeClient.NetWork.IPRCommunication;
using PELVONOR.UI;
using BellaTix.DataSource;
using ZenraTra;
using System.Net;

namespace TradeClient.NetWork
{
    /// <summary>
    /// An instance knows which server it serves only through the port given to its constructor. The
    /// dispatcher compares that port with the static port fields to choose between the trade, quote
    /// and mini-quote handlers, so those statics must hold the same values the instance was built
    /// with.
    /// </summary>
    public class IPRRequstManager
    {
        /// <summary>
        /// Callback signature for connection results that are not part of an automatic reconnect.
        /// </summary>
        public delegate void OnConnected(bool isConnected);
        /// <summary>
        /// Raised by socketConnected for every connect result except a successful connect while
        /// bReConnect is set. That covers the first connection and any failed attempt.
        /// </summary>
        public OnConnected onConnected;

        /// <summary>
        /// Trade port, copied from IPRConfig by UpdateServiceConfig. It is read when the trade
        /// instance is created and again on every incoming packet to decide which handler applies.
        /// </summary>
        private static int PORT_TRADE;

        /// <summary>
        /// Quote port, loaded by UpdateServiceConfig. The dispatcher and socketConnected compare
        /// SERVER_PORT against it to pick the quote-side handlers.
        /// </summary>
        private static int PORT_QUOT;

        /////////交易服务器/////////////
        private static string TRADE_SERVER_URL;
        /////////行情服务器/////////////
        private static string QUOT_SERVER_URL;

        /// <summary>
        /// Mini-quote host, either as given in IPRConfig or resolved to an IP string when the
        /// configured name ends in "com" or "cn".
        /// </summary>
        private static string MINI_QUOT_SERVER_URL;

        /// <summary>
        /// Mini-quote port. It is the third value SERVER_PORT is compared against, and it is
        /// checked after the trade and quote ports.
        /// </summary>
        private static int MINI_PORT_QUOT;

        /// <summary>
        /// 标记当前请求是行情请求还是下单请求
        /// </summary>
        private int SERVER_PORT;

        /// <summary>
        /// Set when the socket drops. The next successful connect then sends a re-login instead of
        /// raising onConnected. The flag also sends the next login answer to the re-login handler,
        /// which clears it again.
        /// </summary>
        private bool bReConnect = false;

        /// <summary>
        /// Quote instance, created on first access to SharedQuotRequestManager. QSShutDown sets it
        /// back to null, so the next access builds a new instance from freshly read configuration.
        /// </summary>
        private static IPRRequstManager _sharedQuotRequestManager = null;

        /// <summary>
        /// Trade instance, created by SharedTraderRequestManager and cleared by TSShutDown. The
        /// same re-creation rule applies as for the quote instance.
        /// </summary>
        private static IPRRequstManager _sharedTraderRequestManager = null;

        /// <summary>
        /// 微型行情请求
        /// </summary>
        private static IPRRequstManager _sharedMiniQuotRequestManager = null;

        /// <summary>
        /// Static flag, shared by all instances. SendGetQSTime sends the begin-time request only
        /// while it is true.
        /// </summary>
        private static bool isRequest = true;

        #region SharedRequestManager 无主线程

        /// <summary>
        /// Per-instance lock. The quote record handlers hold it around their RunOnUIThread call, so
        /// two socket callbacks on the same instance cannot queue quote work at the same moment.
        /// </summary>
        private object lockObj_ = new object();

        #endregion

        /// <summary>
        /// Holds the login type last passed to TradeLogin.
        /// </summary>
        private int tradeLoginType = 1;

        /// <summary>
        /// The connection this instance owns. The constructor creates it and the shutdown methods
        /// set it back to null.
        /// </summary>
        private PELVONORSocket socketManager = null;

        /// <summary>
        /// Size of the quote answer header. Added to quotSize, it gives the threshold
        /// HandleQuotWareRecord uses to tell a selection reply from a pushed update.
        /// </summary>
        private int packSize = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW));

        /// <summary>
        /// Size of one quote record inside a quote answer.
        /// </summary>
        private int quotSize = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW.WareQuot));

        /// <summary>
        /// Same header size as packSize, used by HandleQuotWareRecord2, which compares with &gt;=
        /// instead of &gt;.
        /// </summary>
        private int packSize2 = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW));

        /// <summary>
        /// Same record size as quotSize. It gives the mini-quote threshold of header plus one
        /// record.
        /// </summary>
        private int quotSize2 = IPRUtil.SizeOfStruct(typeof(QC_WARE_QUOT_ANSW.WareQuot));

        /// <summary>
        /// Lets only the first mini-quote answer that is big enough go down the selection path.
        /// Later answers go to the push path. Nothing in this class sets it back to true.
        /// </summary>
        private bool IsSelectFirst = true;

        /// <summary>
        /// Builds the socket and wires it up but does not connect; StartConnectToServer has to be
        /// called for that. The handlers are attached before any connect, so no event from the
        /// first connection is missed.
        /// </summary>
        public IPRRequstManager(string serverURL, int port)
        {
            if (socketManager == null)
            {
                // The port is recorded before the socket is created. The dispatcher compares it
                // against the static ports on every packet.
                SERVER_PORT = port;
                socketManager = new PELVONORSocket(serverURL, port);
                // BULL_SOCKET_BUFFER_LEN is static, so this setting applies to every PELVONORSocket,
                // not just this one.
                PELVONORSocket.BULL_SOCKET_BUFFER_LEN = IPR_SOCKET_BUFFER_LEN;
                // The heartbeat bytes are built once, from the IPRUID value at construction time.
                // A later change to GlobalSetting.IPRUID does not reach this buffer.
                socketManager.HeartBeatBuff = GetHeartBeatBuff();
                // Every received packet goes through socketDataArrivalHandler, on whatever thread
                // the socket raises the event.
                socketManager.socketDataArrival += socketDataArrivalHandler;
                socketManager.socketDisconnected += socketDisconnectedHandler;
                socketManager.socketConnected += socketConnected;
            }
        }

        /// <summary>
        /// 心跳包数据
        /// </summary>
        /// <returns></returns>
        private byte[] GetHeartBeatBuff()
        {
            // The idle packet is a bare HEAD with type PTYPE_IDLE. These are the same bytes
            // HeartBeat builds and sends.
            HEAD head;
            head.m_nFlag = GlobalSetting.IPRUID;
            head.m_nType = (byte)IPRConsts.Packet.PTYPE_IDLE;
            head.m_nLen = (ushort)Marshal.SizeOf(typeof(HEAD));
            byte[] data = IPRUtil.StructToBytes(head);
            return data;
        }

        /// <summary>
        /// 包中实际能容纳的记录条数
        /// </summary>
        private static int EntryCount(byte[] data, int iStart, int iLen, long count)
        {
            // Caps a record count announced by the server at the number of whole records that fit
            // after iStart. For example, with a 100-byte packet, iStart 20, iLen 16 and count 10,
            // (100-20)/16 = 5, so 5 is returned. A negative count gives 0, and so does a start at
            // or past the end. The result never exceeds data.Length, so the cast to int cannot
            // overflow.
            if (iLen <= 0 || data.Length <= iStart)
            {
                return 0;
            }
            // Integer division drops a trailing partial record. With 85 bytes after iStart and
            // iLen 16, only 5 records are read and the last 5 bytes are ignored.
            return (int)Math.Max(0, Math.Min(count, (data.Length - iStart) / iLen));
        }

        #region 行情 SharedQuotRequestManager
        /// <summary>
        /// Creates the quote instance on first use. UpdateServiceConfig runs before the
        /// constructor, so the host and port come from IPRConfig as it stands at that moment.
        /// </summary>
        public static IPRRequstManager SharedQuotRequestManager
        {
            get
            {
                if (_sharedQuotRequestManager == null)
                {
                    // This reloads all three hosts and ports, including DNS lookups, and a failed
                    // lookup throws out of this getter. Existing instances of the other roles keep
                    // their sockets, but the static ports they are compared against are
                    // overwritten.
                    UpdateServiceConfig();
                    _sharedQuotRequestManager = new IPRRequstManager(QUOT_SERVER_URL, PORT_QUOT);
                }

                return _sharedQuotRequestManager;
            }
        } 
        #endregion

        #region 交易 SharedTraderRequestManager
        /// <summary>
        /// Creates the trade instance on first use, with the same configuration reload as the quote
        /// getter.
        /// </summary>
        public static IPRRequstManager SharedTraderRequestManager
        {
            get
            {
                if (_sharedTraderRequestManager == null)
                {
                    UpdateServiceConfig();
                    _sharedTraderRequestManager = new IPRRequstManager(TRADE_SERVER_URL, PORT_TRADE);
                }

                return _sharedTraderRequestManager;
            }
        }
        #endregion

        #region 行情 SharedQuotRequestManager
        /// <summary>
        /// Creates the mini-quote instance on first use, with the same configuration reload.
        /// </summary>
        public static IPRRequstManager SharedMiniQuotRequestManager
        {
            get
            {
                if (_sharedMiniQuotRequestManager == null)
                {
                    UpdateServiceConfig();
                    _sharedMiniQuotRequestManager = new IPRRequstManager(MINI_QUOT_SERVER_URL, MINI_PORT_QUOT);
                }

                return _sharedMiniQuotRequestManager;
            }
        } 
        #endregion


        /// <summary>
        /// These shut the shared sockets down through QSShutDown, TSShutDown and QSShutDown2,
        /// which also drop the references.
        /// </summary>
        public static void SetIPRequestManagerNull()
        {
            // Clears only the trade and quote instances. The mini-quote instance is cleared
            // separately by SetMiniIPRequestManagerNull.
            if (_sharedQuotRequestManager != null)
                _sharedQuotRequestManager.QSShutDown();
            _sharedQuotRequestManager = null;

            if (_sharedTraderRequestManager != null)
                _sharedTraderRequestManager.TSShutDown();
            _sharedTraderRequestManager = null;
        }

        /// <summary>
        /// Shuts down and clears the mini-quote instance only.
        /// </summary>
        public static void SetMiniIPRequestManagerNull()
        {
            if (_sharedMiniQuotRequestManager != null)
                _sharedMiniQuotRequestManager.QSShutDown2();
            _sharedMiniQuotRequestManager = null;
        }

        /// <summary>
        /// Copies the three ports from IPRConfig, then sets each host. A host name ending in "com"
        /// or "cn" is resolved by DNS and the first address found is used. Any other value, such as
        /// a dotted IP address, is used exactly as configured.
        /// </summary>
        internal static void UpdateServiceConfig()
        {
            PORT_TRADE = IPRConfig.SOCKET_PORT_TRADE;
            PORT_QUOT = IPRConfig.SOCKET_PORT_QUOT;

            MINI_PORT_QUOT = IPRConfig.SOCKET_PORT_QUOT_MINI;

            // Dns.GetHostEntry blocks the calling thread and throws when the name cannot be
            // resolved. AddressList[0] can be an IPv4 or an IPv6 address, depending on what the
            // resolver returns first.
            if (IPRConfig.SOCKET_SERVER_TRADE_URL.EndsWith("com")||IPRConfig.SOCKET_SERVER_TRADE_URL.EndsWith("cn"))
            {
                IPHostEntry ipHostInfo = Dns.GetHostEntry(IPRConfig.SOCKET_SERVER_TRADE_URL);
                IPAddress ipAddress = ipHostInfo.AddressList[0];
                TRADE_SERVER_URL = ipAddress.ToString();
            }
            else
            {
                TRADE_SERVER_URL = IPRConfig.SOCKET_SERVER_TRADE_URL;
            }
            if (IPRConfig.SOCKET_SERVER_QUOT_URL.EndsWith("com") || IPRConfig.SOCKET_SERVER_QUOT_URL.EndsWith("cn"))
            {
                IPHostEntry ipHostInfo = Dns.GetHostEntry(IPRConfig.SOCKET_SERVER_QUOT_URL);
                IPAddress ipAddress = ipHostInfo.AddressList[0];
                QUOT_SERVER_URL = ipAddress.ToString();
            }
            else
            {
                QUOT_SERVER_URL = IPRConfig.SOCKET_SERVER_QUOT_URL;
            }

            // Same rule for the mini-quote host.
            if (IPRConfig.SOCKET_SERVER_QUOT_URL_MINI.EndsWith("com") || IPRConfig.SOCKET_SERVER_QUOT_URL_MINI.EndsWith("cn"))
            {
                IPHostEntry ipHostInfo = Dns.GetHostEntry(IPRConfig.SOCKET_SERVER_QUOT_URL_MINI);
                IPAddress ipAddress = ipHostInfo.AddressList[0];
                MINI_QUOT_SERVER_URL = ipAddress.ToString();
            }
            else
            {
                MINI_QUOT_SERVER_URL = IPRConfig.SOCKET_SERVER_QUOT_URL_MINI;
            }
        }

        /// <summary>
        /// Starts a new thread for each call and returns at once. The send result is only logged,
        /// so the caller never learns about a failure.
        /// </summary>
        private void _AsynSend(byte[] data)
        {
            Thread thread = new Thread(() =>
            {
                bool result = socketManager.Send2(data);
                if (!result)
                {
                    CCLog.Info("====IPRRequstManager===94行============发送失败！！");
                }
                else
                {
                    CCLog.Info("发送请求包成功.");
                }
            });

            thread.Start();
        }

        /// <summary>
        /// Sends on the calling thread and blocks until Send2 returns. Every request builder here
        /// uses this method, and a failed send is only logged, never reported to the caller.
        /// </summary>
        private void _SynSend(byte[] data)
        {
            bool result = socketManager.Send2(data);
            if (!result)
            {
                CCLog.Info("====IPRRequstManager===108行============发送失败！！");
            }
            else
            {
                CCLog.Info("发送请求包成功.");
            }
        }

        /// <summary>
        /// 发送心跳
        /// </summary>
        /// <param name="span"></param>
        public void HeartBeat(TimeSpan span)
        {
            // Builds the idle packet again instead of reusing socketManager.HeartBeatBuff, and
            // sends it synchronously on the calling thread.
            HEAD head;
            head.m_nFlag = GlobalSetting.IPRUID;
            head.m_nType = (byte)IPRConsts.Packet.PTYPE_IDLE;
            // The idle packet is a bare HEAD, so the length field is the HEAD size.
            head.m_nLen = (ushort)Marshal.SizeOf(typeof(HEAD));
            byte[] data = IPRUtil.StructToBytes(head);

            _SynSend(data);
        }

        /// <summary>
        /// 处理心跳
        /// </summary>
        /// <returns></returns>
        private Int32 HandleHeartBeat(HEAD pHead, byte[] data)
        {
            // Idle echoes from either server need no processing. Receiving them is enough for the
            // dispatcher.
            return 0;
        }

        /// <summary>
        /// 处理行情服务端回执，作时间校验
        /// </summary>
        /// <param name="pHead"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private Int32 HandleQsHeartBeat(HEAD pHead, byte[] data)
        {
            // Parsing and state updates both happen inside the UI-thread action. The packet's
            // m_nTime is cast to int and then shifted right by 8 bits; for example 0x00123456
            // becomes 0x1234. The result is both appended through AppendIdleWareQuot and stored as
            // CurrentQSTime.
            IPRUtil.DoActionInUIThread(() =>
            {
                TC_IDLE idle = (TC_IDLE)IPRUtil.BytesToStruct(data, typeof(TC_IDLE));

                // The cast binds before the shift, so the shift works on a signed int.
                int tstage = (int)idle.m_nTime >> 8;
                AppDataCenter.SharedInstance.AppendIdleWareQuot(tstage);
                AppDataCenter.SharedInstance.CurrentQSTime = tstage;

                TradeClient.Controllers.CoreQuotControl.GetInstance.UpdateCurrentQSTime();
            });
            return 0;
        }

        /// <summary>
        /// 获取行情启动时间
        /// </summary>
        public void SendGetQSTime()
        {
            // Sends a bare HEAD of type PTYPE_BEGIN_TIME. The answer is dispatched to
            // HandleGetQsTime.
            if (isRequest)
            {
                HEAD head;
                head.m_nFlag = GlobalSetting.IPRUID;
                head.m_nType = (byte)IPRConsts.Packet.PTYPE_BEGIN_TIME;
                head.m_nLen = (ushort)Marshal.SizeOf(typeof(HEAD));
                byte[] data = IPRUtil.StructToBytes(head);
                _SynSend(data);
            }
            else
            {
                isRequest = false;
            }
        }

        /// <summary>
        /// 处理交易启动时间
        /// </summary>
        /// <param name="pHead"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private Int32 HandleGetQsTime(HEAD pHead, byte[] data)
        {
            // Same time update as HandleQsHeartBeat, but the packet is read with the QC_IDLE
            // layout. Both paths write the same CurrentQSTime, so whichever packet arrives last
            // sets it.
            IPRUtil.DoActionInUIThread(() =>
            {
                QC_IDLE idle = (QC_IDLE)IPRUtil.BytesToStruct(data, typeof(QC_IDLE));

                int tstage = (int)idle.m_nTime >> 8;
                AppDataCenter.SharedInstance.AppendIdleWareQuot(tstage);
                AppDataCenter.SharedInstance.CurrentQSTime = tstage;

                TradeClient.Controllers.CoreQuotControl.GetInstance.UpdateCurrentQSTime();
            });
            return 0;
        }

        #region 交易服务器
        /// <summary>
        /// 连接交易服务器主方法
        /// </summary>
        public void StartConnectToServer()
        {
            // The connect result arrives later through socketConnected. On the first connect
            // bReConnect is false, so onConnected is raised.
            socketManager.StartConnectToServer();
        }
        /// <summary>
        /// 交易登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userPasswd"></param>
        public void TradeLogin(string userName, string userPasswd, int tradeLoginType)
        {
            // The login type is stored before sending. The password is first reduced by
            // ToMD5Encrypt16 and then encrypted by INBAES, so the plain password is never put into
            // the packet. The answer goes to HandleTradeLogin, or to HandleTradeReLogin if
            // bReConnect is set when it arrives.
            this.tradeLoginType = tradeLoginType;
            TC_LOGIN_REQ req;
            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_LOGIN_REQ;
            // m_nLen covers the whole fixed-size struct, header included.
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_LOGIN_REQ));
            req.m_nUser = IPRUtil.CopyToByteArray(userName, IPRConsts.UserNameLen);
            req.m_cPassword = INBAES.EncryptWithString(EncryptUtils.ToMD5Encrypt16(userPasswd));//数据库中对应 密码 md5 32位  取中间16位
            req.m_nStype = IPRConsts.UserSType.SType_PC;
            req.m_bFlag = 0;
            // The reserve field is filled from a string of spaces, cut or padded by
            // CopyToByteArray to SIZE_USER_RESERVE bytes.
            req.m_cReserve = IPRUtil.CopyToByteArray("        ", IPRConsts.UserRevery.SIZE_USER_RESERVE);

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// Runs on the socket's thread and passes the parsed answer straight to the login
        /// controller, with no UI-thread marshalling and no check of the error code here.
        /// </summary>
        private Int32 HandleTradeLogin(byte[] data)
        {
            CCLog.Info("============ 交易核心登录响应 ================");
            TC_LOGIN_ANSW answ = (TC_LOGIN_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_LOGIN_ANSW));
            TradeClient.Controllers.CoreLoginControl.SharedLoginControl.HandleCoreTradeLogin(answ);
            return 0;
        }

        /// <summary>
        /// 交易断开后再次登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userPasswd"></param>
        public void TradeReLogin(string userName, string userPasswd)
        {
            // Builds the same packet as TradeLogin but leaves tradeLoginType unchanged.
            // socketConnected calls it with the user name and password stored in AppDataCenter.
            TC_LOGIN_REQ req;
            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_LOGIN_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_LOGIN_REQ));
            req.m_nUser = IPRUtil.CopyToByteArray(userName, IPRConsts.UserNameLen);
            req.m_cPassword = INBAES.EncryptWithString(EncryptUtils.ToMD5Encrypt16(userPasswd));
            req.m_nStype = IPRConsts.UserSType.SType_PC;
            req.m_bFlag = 0;
            req.m_cReserve = IPRUtil.CopyToByteArray("        ",IPRConsts.UserRevery.SIZE_USER_RESERVE);

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// Only logs the outcome: m_nErr 0 means success, anything else is logged as an error. The
        /// login controller is not told about the re-login.
        /// </summary>
        private Int32 HandleTradeReLogin(byte[] data)
        {
            CCLog.Info("==========处理重新连接交易核心登录请求了。。。。=============");
            TC_LOGIN_ANSW answ = (TC_LOGIN_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_LOGIN_ANSW));

            if (answ.m_nErr == 0)
            {
                CCLog.Info("连接核心交易服务成功！");
            }
            else
            {
                CCLog.Info("连接核心交易服务有误！");
            }

            return 0;
        }
        #endregion

        #region 行情服务

        /// <summary>
        /// 行情登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userPasswd"></param>
        public void QuotLogin(string userName, string userPasswd)
        {
            // Unlike the trade login, the password goes into the packet as given, copied into a
            // UserPwdMD5Len-byte field. The caller must pass it already in the form the server
            // expects. The service type is DCTYPE_HQ.
            QC_LOGIN_REQ req;
            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_LOGIN_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(QC_LOGIN_REQ));
            req.m_nUser = IPRUtil.CopyToByteArray(userName, IPRConsts.UserNameLen);
            req.m_cPassword = IPRUtil.CopyToByteArray(userPasswd, IPRConsts.UserPwdMD5Len);
            req.m_nStype = IPRConsts.DataCtrlType.DCTYPE_HQ;
            req.m_cReserve = IPRUtil.CopyToCharArray("    ", 0, IPRConsts.UserRevery.SIZE_QC_RESERVE);

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// A QC_LOGIN_ANSW header is followed by m_nSectionCount TradingSection records, and each
        /// one is logged and added to the shared TradeSectionList. If the server announces 3
        /// sections but only 2 fit in the packet, EntryCount limits the loop to 2. Existing list
        /// entries are kept; new ones are appended after them. After the sections, the answer goes
        /// to the login controller to start market initialisation.
        /// </summary>
        private Int32 HandleQuotLogin(byte[] data)
        {
            CCLog.Info("==========处理行情登录请求了。。。。=============");
            QC_LOGIN_ANSW answ = (QC_LOGIN_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_LOGIN_ANSW));

            int iStart = IPRUtil.SizeOfStruct(typeof(QC_LOGIN_ANSW));
            int iLen = IPRUtil.SizeOfStruct(typeof(QC_LOGIN_ANSW.TradingSection));

            StringBuilder builder = new StringBuilder("行情交易节信息：");
            int sectionCount = EntryCount(data, iStart, iLen, answ.m_nSectionCount);
            for (int i = 0; i < sectionCount; i++)
            {
                byte[] buf = new byte[iLen];
                // Each record is copied into its own buffer because BytesToStruct reads from the
                // start of the array it is given.
                Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                QC_LOGIN_ANSW.TradingSection tradeSection = (QC_LOGIN_ANSW.TradingSection)IPRUtil.BytesToStruct(buf, typeof(QC_LOGIN_ANSW.TradingSection));

                PELVONORTradeSection section = new PELVONORTradeSection();
                section.StartTime = tradeSection.m_nStartTime;
                section.SectMin = tradeSection.m_nSectMin;
                section.SectType = tradeSection.m_nSectType;
                builder.Append("\n" + ObjectDumper.DescriptionDebugObject(section));
                PELVONORDataSourceCenter.SharedInstance.TradeSectionList.Add(section);

            }
            CCLog.Info(builder.ToString());

            TradeClient.Controllers.CoreLoginControl.SharedLoginControl.HandleQuotLoginAndInitMaket(answ);

            return 0;
        }

        /// <summary>
        /// 行情登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userPasswd"></param>
        public void QuotReLogin(string userName, string userPasswd)
        {
            // Sends the ordinary quote login packet. What makes it a re-login is bReConnect, which
            // the dispatcher checks when the answer arrives.
            QuotLogin(userName, userPasswd);
        }

        /// <summary>
        /// Only maps m_nErr to a log line: 0 is success, 1 to 4 each have their own message, and
        /// any other value gets the generic error. The login controller is not called.
        /// </summary>
        private Int32 HandleQuotReLogin(byte[] data)
        {
            CCLog.Info("==========处理重新连接行情登录请求了。。。。=============");
            QC_LOGIN_ANSW answ = (QC_LOGIN_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_LOGIN_ANSW));

            if (answ.m_nErr == 0)
            {
                CCLog.Info("重新连接行情服务成功！");
            }
            else if (answ.m_nErr == 1)
            {
                CCLog.Info("不支持终端");
            }
            else if (answ.m_nErr == 2)
            {
                CCLog.Info("用户名或密码错误");
            }
            else if (answ.m_nErr == 3)
            {
                CCLog.Info("超出用户数量限制");
            }
            else if (answ.m_nErr == 4)
            {
                CCLog.Info("系统未初始化");
            }
            else
            {
                CCLog.Info("连接核心服务有误！");
            }

            return 0;
        }

        /// <summary>
        /// 行情数据初始化(商品和市场)
        /// </summary>
        public void QuotInitData(UInt32 nDate)
        {
            // Asks for the market data for nDate. The wares and the markets come back as two
            // separate answer types, each with its own handler.
            QC_INIT_DATA_REQ req;
            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_INIT_DATA_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(QC_INIT_DATA_REQ));
            req.m_nDate = nDate;

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// An answer whose header length is 8 or less is treated as having no ware list. In that
        /// case WaresDic keeps its old contents, but the login flow still moves on through
        /// HandleInitMarketDataReq.
        /// </summary>
        private Int32 HandleQuotInitWare(byte[] data)
        {
            CCLog.Info("================== 响应商品，初始化数据了 ===================");

            UInt16 length = IPRUtil.ParserPackageLength(data);
            Dictionary<string, QC_INIT_WARE_ANSW.Ware> initWareDic = new Dictionary<string, QC_INIT_WARE_ANSW.Ware>();
            if (length > 8)
            {
                QC_INIT_WARE_ANSW initWareAnser = (QC_INIT_WARE_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_INIT_WARE_ANSW));//解析心
                int iStart = IPRUtil.SizeOfStruct(typeof(QC_INIT_WARE_ANSW));
                int iLen = IPRUtil.SizeOfStruct(typeof(QC_INIT_WARE_ANSW.Ware));
                int count = EntryCount(data, iStart, iLen, initWareAnser.m_nCount);
                for (int i = 0; i < count; i++)
                {
                    byte[] buf = new byte[iLen];
                    Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                    QC_INIT_WARE_ANSW.Ware ware = (QC_INIT_WARE_ANSW.Ware)IPRUtil.BytesToStruct(buf, typeof(QC_INIT_WARE_ANSW.Ware));
                    // Wares are keyed by their ID string, so a repeated ID keeps only the record
                    // that appears last in the packet.
                    initWareDic[IPRUtil.StringFromCharArray(ware.m_cWare)] = ware;
                }

                // The whole dictionary is replaced, not merged, so wares missing from this answer
                // disappear.
                AppDataCenter.SharedInstance.WaresDic = initWareDic;
                Console.WriteLine("=======IPRRQuestManager====AppDataCenter.SharedInstance.WaresDic====count=====" + AppDataCenter.SharedInstance.WaresDic.Count);

                if (initWareDic.Count > 0)
                {
                    // Picks the ware under the first key in enumeration order. Dictionary does not
                    // promise any order, so this is not guaranteed to be the first ware in the
                    // packet. The lookup turns the key back into the same ID string.
                    AppDataCenter.SharedInstance.CurrentShowWareId = IPRUtil.StringFromCharArray(initWareDic[initWareDic.Keys.ElementAt(0)].m_cWare);
                }
            }

            TradeClient.Controllers.CoreLoginControl.SharedLoginControl.HandleInitMarketDataReq();

            return 0;
        }

        /// <summary>
        /// Same header-then-records layout as the ware answer, keyed by m_nMarket, so a repeated
        /// market number keeps its last record. MarketDic is replaced only when the length is above
        /// 8. No controller is notified.
        /// </summary>
        private Int32 HandleQuotInitMarket(byte[] data)
        {
            CCLog.Info("================== 响应市场初始化数据了 ===================");

            UInt16 length = IPRUtil.ParserPackageLength(data);
            Dictionary<int, QC_INIT_MARKET_ANSW.Market> marketDic = new Dictionary<int, QC_INIT_MARKET_ANSW.Market>();
            if (length > 8)
            {
                QC_INIT_MARKET_ANSW initMarketAnser = (QC_INIT_MARKET_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_INIT_MARKET_ANSW));//解析心
                int iStart = IPRUtil.SizeOfStruct(typeof(QC_INIT_MARKET_ANSW));
                int iLen = IPRUtil.SizeOfStruct(typeof(QC_INIT_MARKET_ANSW.Market));
                int count = EntryCount(data, iStart, iLen, initMarketAnser.m_nMarketCount);
                for (int i = 0; i < count; i++)
                {
                    byte[] buf = new byte[iLen];
                    Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                    QC_INIT_MARKET_ANSW.Market market = (QC_INIT_MARKET_ANSW.Market)IPRUtil.BytesToStruct(buf, typeof(QC_INIT_MARKET_ANSW.Market));
                    marketDic[market.m_nMarket] = market;
                }

                AppDataCenter.SharedInstance.MarketDic = marketDic;
            }

            return 0;
        }

        /// <summary>
        /// 请求报价数据
        /// </summary>
        /// <param name="wares"></param>
        /// <param name="wareType"></param>
        public void QuotWareRecord(String[] wares, QC_WARE_QUOT_REQ.QC_QUOT_REQ_TYPE wareType)
        {
            // Builds a variable-length request. The header is followed by one WareIDLen-wide slot
            // per ware, so ware i occupies chars i*WareIDLen up to (i+1)*WareIDLen. An empty array
            // sends a count of 0 and no slots.
            QC_WARE_QUOT_REQ quoetReq;
            quoetReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            quoetReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_WARE_QUOT_REQ;
            quoetReq.m_nWareType = (UInt16)wareType;
            // The cast keeps the low 16 bits, so 65,537 wares would be announced as 1.
            quoetReq.m_nCount = (UInt16)wares.Count();

            int iLen = IPRConsts.WareIDLen;
            char[] warelist = new char[wares.Count() * iLen];

            for (int i = 0; i < wares.Count(); i++)
            {
                char[] temp = IPRUtil.CopyToCharArray(wares[i], 0, iLen);
                int iStart = iLen * i;
                for (int j = 0; j < iLen; j++)
                {
                    warelist[j + iStart] = temp[j];
                }
            }

            quoetReq.m_pData = warelist;
            // The length is left at 0 here. The request is serialized with StructToByteArray, not
            // StructToBytes, because m_pData has a variable size.
            quoetReq.m_Head.m_nLen = 0;
            byte[] data = IPRUtil.StructToByteArray(quoetReq);

            _SynSend(data);
        }

        /// <summary>
        /// A packet longer than the header plus one quote record is treated as the answer to a
        /// selection request. It feeds HandlerSelectQuotData and then refreshes the quote
        /// controller. Anything up to exactly header plus one record goes to HandlePushQuotData.
        /// For example, if the header were 16 bytes and a record 100, a 116-byte packet would be a
        /// push and a 216-byte packet a selection reply.
        /// </summary>
        private Int32 HandleQuotWareRecord(byte[] data)
        {
            try
            {
                lock(lockObj_)
                {
                    INBUIHelper.RunOnUIThread(() =>
                    {
                        if (data.Length > packSize + quotSize)
                        {
                            AppDataCenter.SharedInstance.HandlerSelectQuotData(data);
                            TradeClient.Controllers.CoreQuotControl.GetInstance.HandleSelectWaresQuot();
                        }
                        else
                        {
                            AppDataCenter.SharedInstance.HandlePushQuotData(data);
                        }
                    });
                }
            }catch(Exception e)
            {
                CCLog.Error("HandleQuotWareRecord.Error ===>>"+e.ToString());
            }
            return 0;
        }

        /// <summary>
        /// 请求商品走势 分时走势 k线 
        /// </summary>
        /// <param name="ware"></param>
        /// <param name="period"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        public void QuotWareTrend(String ware, Int16 period, UInt32 start, Int16 count)
        {
            // A null or empty ware ID is logged and nothing is sent. The other arguments go into
            // the packet unchanged, and the answer is handled by HandleQuotWareTrend.
            QC_WARE_TREND_REQ trendReq;
            if (ware == null || ware.Length < 1)
            {
                CCLog.Info("请求k线分时时使用错误的参数:WareID");
                return;
            }
            trendReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            trendReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_WARE_TREND_REQ;
            trendReq.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(QC_WARE_TREND_REQ));

            int iLen = IPRConsts.WareIDLen;
            trendReq.m_cWare = IPRUtil.CopyToCharArray(ware, 0, iLen);
            trendReq.m_nPeriod = period;
            trendReq.m_nCount = count;
            trendReq.m_nStart = start;

            byte[] data = IPRUtil.StructToBytes(trendReq);
            _SynSend(data);
        }

        /// <summary>
        /// All parsing is left to AppDataCenter and done on the UI thread. The socket thread only
        /// queues the work.
        /// </summary>
        private Int32 HandleQuotWareTrend(byte[] data)
        {
            INBUIHelper.RunOnUIThread(() => { AppDataCenter.SharedInstance.HandleQuotWareTrend(data); });

            return 0;
        }

        /// <summary>
        /// 请求历史k线
        /// </summary>
        /// <param name="ware"></param>
        /// <param name="period"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        public void QuotWareTrendHistory(String ware, Int16 period, UInt32 start, Int16 count)
        {
            // Same request struct as QuotWareTrend but with the historical K-line packet type. The
            // arguments are logged before sending.
            QC_WARE_TREND_REQ trendReq;
            if (ware == null || ware.Length < 1)
            {
                CCLog.Info("请求行情时使用错误的参数:WareID");
                return;
            }
            CCLog.Info("请求History KLine:ware=" + ware + ";period=" + period + ";start=" + start + ";count=" + count);
            trendReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            trendReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_KLINE_HIST_REQ;
            trendReq.m_Head.m_nLen = (UInt16)Marshal.SizeOf(typeof(QC_WARE_TREND_REQ));

            int iLen = IPRConsts.WareIDLen;
            trendReq.m_cWare = IPRUtil.CopyToCharArray(ware, 0, iLen);
            trendReq.m_nPeriod = period;
            trendReq.m_nCount = count;
            trendReq.m_nStart = start;

            byte[] data = IPRUtil.StructToBytes(trendReq);
            _SynSend(data);
        }

        private Int32 HandleQuotWareTrendHistory(byte[] data)
        {
            // History answers go to the same AppDataCenter.HandleQuotWareTrend method as live
            // trend answers.
            INBUIHelper.RunOnUIThread(() => { AppDataCenter.SharedInstance.HandleQuotWareTrend(data); });
            return 0;
        }

        /// <summary>
        /// Asks for trade ticks for one ware. direct goes into m_nDirector, and start and count set
        /// the window. A null or empty ID sends nothing.
        /// </summary>
        public void SelectWareTick(String ware, Int16 direct, UInt32 start, Int16 count)
        {
            QC_WARE_TICK_REQ tickReq;
            if (ware == null || ware.Length < 1)
            {
                CCLog.Info("请求成交明细列表时使用错误的参数:WareID");
                return;
            }
            tickReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            tickReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_WARE_TICK_REQ;
            tickReq.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(QC_WARE_TICK_REQ));

            int iLen = IPRConsts.WareIDLen;
            tickReq.m_cWare = IPRUtil.CopyToCharArray(ware, 0, iLen);
            tickReq.m_nDirector = direct;
            tickReq.m_nCount = count;
            tickReq.m_nStart = start;

            byte[] data = IPRUtil.StructToBytes(tickReq);
            _SynSend(data);
        }


        /// <summary>
        /// Tick parsing also happens in AppDataCenter, on the UI thread.
        /// </summary>
        private Int32 HandleWareTickRespond(byte[] data)
        {
            INBUIHelper.RunOnUIThread(() => { AppDataCenter.SharedInstance.HandleWareTickData(data); });

            return 0;
        }

        #endregion

        #region 微型行情服务

        /// <summary>
        /// 行情登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userPasswd"></param>
        public void QuotLogin2(string userName, string userPasswd)
        {
            // Same login packet as QuotLogin. It differs only in going out over the mini-quote
            // instance's socket.
            QC_LOGIN_REQ req;
            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_LOGIN_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(QC_LOGIN_REQ));
            req.m_nUser = IPRUtil.CopyToByteArray(userName, IPRConsts.UserNameLen);
            req.m_cPassword = IPRUtil.CopyToByteArray(userPasswd, IPRConsts.UserPwdMD5Len);
            req.m_nStype = IPRConsts.DataCtrlType.DCTYPE_HQ;
            req.m_cReserve = IPRUtil.CopyToCharArray("    ", 0, IPRConsts.UserRevery.SIZE_QC_RESERVE);

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// Unlike HandleQuotLogin, this does not read any trading sections. It only hands the
        /// answer to the same login controller method the main quote login uses.
        /// </summary>
        private Int32 HandleQuotLogin2(byte[] data)
        {
            CCLog.Info("==========处理行情登录请求了。。。。=============");
            QC_LOGIN_ANSW answ = (QC_LOGIN_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_LOGIN_ANSW));
            TradeClient.Controllers.CoreLoginControl.SharedLoginControl.HandleQuotLoginAndInitMaket(answ);

            return 0;
        }

        /// <summary>
        /// 行情登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userPasswd"></param>
        public void QuotReLogin2(string userName, string userPasswd)
        {
            // Re-login for the mini-quote server. As with QuotReLogin, bReConnect decides which
            // handler sees the answer.
            QuotLogin2(userName, userPasswd);
        }

        /// <summary>
        /// Same error-code-to-log mapping as HandleQuotReLogin, with no further action.
        /// </summary>
        private Int32 HandleQuotReLogin2(byte[] data)
        {
            CCLog.Info("==========处理重新连接行情登录请求了。。。。=============");
            QC_LOGIN_ANSW answ = (QC_LOGIN_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_LOGIN_ANSW));

            if (answ.m_nErr == 0)
            {
                CCLog.Info("重新连接行情服务成功！");
            }
            else if (answ.m_nErr == 1)
            {
                CCLog.Info("不支持终端");
            }
            else if (answ.m_nErr == 2)
            {
                CCLog.Info("用户名或密码错误");
            }
            else if (answ.m_nErr == 3)
            {
                CCLog.Info("超出用户数量限制");
            }
            else if (answ.m_nErr == 4)
            {
                CCLog.Info("系统未初始化");
            }
            else
            {
                CCLog.Info("连接核心服务有误！");
            }

            return 0;
        }

        /// <summary>
        /// 行情数据初始化(商品和市场)
        /// </summary>
        public void QuotInitData2(UInt32 nDate)
        {
            // Mini-quote version of QuotInitData. The packet is identical.
            QC_INIT_DATA_REQ req;
            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_INIT_DATA_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(QC_INIT_DATA_REQ));
            req.m_nDate = nDate;

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// Same parsing as HandleQuotInitWare, but the results go into AppDataCenter2. It still
        /// calls the same CoreLoginControl.HandleInitMarketDataReq as the main quote path.
        /// </summary>
        private Int32 HandleQuotInitWare2(byte[] data)
        {
            CCLog.Info("================== 响应商品，初始化数据了 ===================");

            UInt16 length = IPRUtil.ParserPackageLength(data);
            Dictionary<string, QC_INIT_WARE_ANSW.Ware> initWareDic = new Dictionary<string, QC_INIT_WARE_ANSW.Ware>();
            if (length > 8)
            {
                QC_INIT_WARE_ANSW initWareAnser = (QC_INIT_WARE_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_INIT_WARE_ANSW));//解析心
                int iStart = IPRUtil.SizeOfStruct(typeof(QC_INIT_WARE_ANSW));
                int iLen = IPRUtil.SizeOfStruct(typeof(QC_INIT_WARE_ANSW.Ware));
                int count = EntryCount(data, iStart, iLen, initWareAnser.m_nCount);
                for (int i = 0; i < count; i++)
                {
                    byte[] buf = new byte[iLen];
                    Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                    QC_INIT_WARE_ANSW.Ware ware = (QC_INIT_WARE_ANSW.Ware)IPRUtil.BytesToStruct(buf, typeof(QC_INIT_WARE_ANSW.Ware));
                    initWareDic[IPRUtil.StringFromCharArray(ware.m_cWare)] = ware;
                }

                AppDataCenter2.SharedInstance.WaresDic = initWareDic;

                if (initWareDic.Count > 0)
                {
                    AppDataCenter2.SharedInstance.CurrentShowWareId = IPRUtil.StringFromCharArray(initWareDic[initWareDic.Keys.ElementAt(0)].m_cWare);
                }
            }

            TradeClient.Controllers.CoreLoginControl.SharedLoginControl.HandleInitMarketDataReq();

            return 0;
        }

        /// <summary>
        /// Same parsing as HandleQuotInitMarket, stored in AppDataCenter2.MarketDic.
        /// </summary>
        private Int32 HandleQuotInitMarket2(byte[] data)
        {
            CCLog.Info("================== 响应市场初始化数据了 ===================");

            UInt16 length = IPRUtil.ParserPackageLength(data);
            Dictionary<int, QC_INIT_MARKET_ANSW.Market> marketDic = new Dictionary<int, QC_INIT_MARKET_ANSW.Market>();
            if (length > 8)
            {
                QC_INIT_MARKET_ANSW initMarketAnser = (QC_INIT_MARKET_ANSW)IPRUtil.BytesToStruct(data, typeof(QC_INIT_MARKET_ANSW));//解析心
                int iStart = IPRUtil.SizeOfStruct(typeof(QC_INIT_MARKET_ANSW));
                int iLen = IPRUtil.SizeOfStruct(typeof(QC_INIT_MARKET_ANSW.Market));
                int count = EntryCount(data, iStart, iLen, initMarketAnser.m_nMarketCount);
                for (int i = 0; i < count; i++)
                {
                    byte[] buf = new byte[iLen];
                    Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                    QC_INIT_MARKET_ANSW.Market market = (QC_INIT_MARKET_ANSW.Market)IPRUtil.BytesToStruct(buf, typeof(QC_INIT_MARKET_ANSW.Market));
                    marketDic[market.m_nMarket] = market;
                }

                AppDataCenter2.SharedInstance.MarketDic = marketDic;
            }

            return 0;
        }

        /// <summary>
        /// 请求报价数据
        /// </summary>
        /// <param name="wares"></param>
        /// <param name="wareType"></param>
        public void QuotWareRecord2(String[] wares, QC_WARE_QUOT_REQ.QC_QUOT_REQ_TYPE wareType)
        {
            // Same variable-length ware-list request as QuotWareRecord, sent over the mini-quote
            // socket.
            QC_WARE_QUOT_REQ quoetReq;
            quoetReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            quoetReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_WARE_QUOT_REQ;
            quoetReq.m_nWareType = (UInt16)wareType;
            quoetReq.m_nCount = (UInt16)wares.Count();

            int iLen = IPRConsts.WareIDLen;
            char[] warelist = new char[wares.Count() * iLen];

            for (int i = 0; i < wares.Count(); i++)
            {
                char[] temp = IPRUtil.CopyToCharArray(wares[i], 0, iLen);
                int iStart = iLen * i;
                for (int j = 0; j < iLen; j++)
                {
                    warelist[j + iStart] = temp[j];
                }
            }

            quoetReq.m_pData = warelist;
            quoetReq.m_Head.m_nLen = 0;
            byte[] data = IPRUtil.StructToByteArray(quoetReq);

            _SynSend(data);
        }

        /// <summary>
        /// Compared with the main quote handler, a packet of exactly header plus one record already
        /// counts as a selection reply, and only the first such packet goes that way. For example,
        /// if the header were 16 bytes and a record 100, the first packet of 116 bytes or more
        /// would go to HandlerSelectQuotData and every later one to the push path.
        /// </summary>
        private Int32 HandleQuotWareRecord2(byte[] data)
        {
            try
            {
                lock (lockObj_)
                {
                    INBUIHelper.RunOnUIThread(() =>
                    {
                        if (data.Length >= packSize2 + quotSize2 && IsSelectFirst)
                        {
                            // The flag is cleared inside the UI action, so a second large packet
                            // queued before this action runs is still judged by the old flag
                            // value.
                            IsSelectFirst = false;
                            AppDataCenter2.SharedInstance.HandlerSelectQuotData(data);
                            TradeClient.Controllers.CoreQuotControl.GetInstance.HandleSelectWaresQuot();
                        }
                        else
                        {
                            AppDataCenter2.SharedInstance.HandlePushQuotData(data);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                CCLog.Error("HandleQuotWareRecord.Error ===>>" + e.ToString());
            }

            return 0;

        }

        /// <summary>
        /// 请求商品走势 分时走势 k线 
        /// </summary>
        /// <param name="ware"></param>
        /// <param name="period"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        public void QuotWareTrend2(String ware, Int16 period, UInt32 start, Int16 count)
        {
            // Mini-quote trend request, with the same rules as QuotWareTrend.
            QC_WARE_TREND_REQ trendReq;
            if (ware == null || ware.Length < 1)
            {
                CCLog.Info("请求k线分时时使用错误的参数:WareID");
                return;
            }
            trendReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            trendReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_WARE_TREND_REQ;
            trendReq.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(QC_WARE_TREND_REQ));

            int iLen = IPRConsts.WareIDLen;
            trendReq.m_cWare = IPRUtil.CopyToCharArray(ware, 0, iLen);
            trendReq.m_nPeriod = period;
            trendReq.m_nCount = count;
            trendReq.m_nStart = start;

            byte[] data = IPRUtil.StructToBytes(trendReq);
            _SynSend(data);
        }

        /// <summary>
        /// Queues trend parsing into AppDataCenter2 on the UI thread.
        /// </summary>
        private Int32 HandleQuotWareTrend2(byte[] data)
        {
            INBUIHelper.RunOnUIThread(() => { AppDataCenter2.SharedInstance.HandleQuotWareTrend(data); });

            return 0;
        }

        /// <summary>
        /// 请求历史k线
        /// </summary>
        /// <param name="ware"></param>
        /// <param name="period"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        public void QuotWareTrendHistory2(String ware, Int16 period, UInt32 start, Int16 count)
        {
            // Mini-quote history request, with the same struct and packet type as
            // QuotWareTrendHistory.
            QC_WARE_TREND_REQ trendReq;
            if (ware == null || ware.Length < 1)
            {
                CCLog.Info("请求行情时使用错误的参数:WareID");
                return;
            }
            CCLog.Info("请求History KLine:ware=" + ware + ";period=" + period + ";start=" + start + ";count=" + count);
            trendReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            trendReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_KLINE_HIST_REQ;
            trendReq.m_Head.m_nLen = (UInt16)Marshal.SizeOf(typeof(QC_WARE_TREND_REQ));

            int iLen = IPRConsts.WareIDLen;
            trendReq.m_cWare = IPRUtil.CopyToCharArray(ware, 0, iLen);
            trendReq.m_nPeriod = period;
            trendReq.m_nCount = count;
            trendReq.m_nStart = start;

            byte[] data = IPRUtil.StructToBytes(trendReq);
            _SynSend(data);
        }

        /// <summary>
        /// As on the main quote path, history answers use the same AppDataCenter2 trend method as
        /// live trend answers.
        /// </summary>
        private Int32 HandleQuotWareTrendHistory2(byte[] data)
        {
            INBUIHelper.RunOnUIThread(() => { AppDataCenter2.SharedInstance.HandleQuotWareTrend(data); });

            return 0;
        }

        /// <summary>
        /// Mini-quote tick request, with the same rules as SelectWareTick.
        /// </summary>
        public void SelectWareTick2(String ware, Int16 direct, UInt32 start, Int16 count)
        {
            QC_WARE_TICK_REQ tickReq;
            if (ware == null || ware.Length < 1)
            {
                CCLog.Info("请求成交明细列表时使用错误的参数:WareID");
                return;
            }
            tickReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            tickReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_QC_WARE_TICK_REQ;
            tickReq.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(QC_WARE_TICK_REQ));

            int iLen = IPRConsts.WareIDLen;
            tickReq.m_cWare = IPRUtil.CopyToCharArray(ware, 0, iLen);
            tickReq.m_nDirector = direct;
            tickReq.m_nCount = count;
            tickReq.m_nStart = start;

            byte[] data = IPRUtil.StructToBytes(tickReq);
            _SynSend(data);
        }

        /// <summary>
        /// Queues tick parsing into AppDataCenter2 on the UI thread.
        /// </summary>
        private Int32 HandleWareTickRespond2(byte[] data)
        {
            INBUIHelper.RunOnUIThread(() => { AppDataCenter2.SharedInstance.HandleWareTickData(data); });

            return 0;
        }

        #endregion


        #region 查询订单

        /// <summary>
        /// 查询购买记录
        /// </summary>
        /// <param name="traderId"></param>
        public void QueryOrder(Int64 traderId)
        {
            // Builds the body with the TC_CONTRACT_QUERY_REQ layout but marks it as an order query
            // through the packet type.
            TC_CONTRACT_QUERY_REQ ctqReq;
            ctqReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            ctqReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_ORDER_QUERY_REQ;
            ctqReq.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_CONTRACT_QUERY_REQ));
            ctqReq.m_nTraderID = traderId;
            ctqReq.m_nOldTraderID = 0;

            byte[] data = IPRUtil.StructToBytes(ctqReq);
            _SynSend(data);
        }

        /// <summary>
        /// Answers for a trader other than the current AppDataCenter trader are dropped. Otherwise
        /// up to m_nCount orders are read after the header, limited by EntryCount to what the
        /// packet holds, and their number is logged.
        /// </summary>
        public Int32 HandleQueryOrder(byte[] data)
        {
            UInt16 length = IPRUtil.ParserPackageLength(data);
            List<TC_ORDER_QUERY_ANSW.COrder> orderList = new List<TC_ORDER_QUERY_ANSW.COrder>();
            if (length > 8)
            {
                TC_ORDER_QUERY_ANSW queryOrderAnser = (TC_ORDER_QUERY_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_ORDER_QUERY_ANSW));//解析心
                if (queryOrderAnser.m_nTraderID != AppDataCenter.SharedInstance.TraderId)
                {
                    return 0;
                }

                int iStart = IPRUtil.SizeOfStruct(typeof(TC_ORDER_QUERY_ANSW));
                int iLen = IPRUtil.SizeOfStruct(typeof(TC_ORDER_QUERY_ANSW.COrder));
                int count = EntryCount(data, iStart, iLen, queryOrderAnser.m_nCount);
                for (int i = 0; i < count; i++)
                {
                    byte[] buf = new byte[iLen];
                    Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                    TC_ORDER_QUERY_ANSW.COrder order = (TC_ORDER_QUERY_ANSW.COrder)IPRUtil.BytesToStruct(buf, typeof(TC_ORDER_QUERY_ANSW.COrder));
                    orderList.Add(order);
                }
            }

            CCLog.Info("============== 当日订单响应了 =================== " + orderList.Count);
            return 0;
        }


        /// <summary>
        /// 当日订单分页 
        /// </summary>
        /// <param name="traderId"></param>
        public void QueryPageOrder(Int64 traderId, int nOffset, UInt32 pageSize)
        {
            // nOffset is cast to UInt32, so a negative offset wraps around; for example -1 is sent
            // as 4294967295. pageSize is sent unchanged.
            TC_ORDER_PAGE_QUERY_REQ ctqReq;
            ctqReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            ctqReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_ORDER_PAGE_QUERY_REQ;
            ctqReq.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_ORDER_PAGE_QUERY_REQ));
            ctqReq.m_nTraderID = traderId;
            ctqReq.m_nRes = 0;

            ctqReq.m_nOffset = (UInt32)nOffset;
            ctqReq.m_nCount = pageSize;

            byte[] data = IPRUtil.StructToBytes(ctqReq);
            _SynSend(data);
        }

        /// <summary>
        /// The page header is parsed before the length check, so the controller always receives
        /// m_nTotal and m_nOffset, with an empty list for a short packet. An answer for another
        /// trader returns early, and then the controller is not called at all.
        /// </summary>
        public Int32 HandlePageQueryOrder(byte[] data)
        {
            UInt16 length = IPRUtil.ParserPackageLength(data);
            List<TC_ORDER_QUERY_ANSW.COrder> orderList = new List<TC_ORDER_QUERY_ANSW.COrder>();
            TC_ORDER_PAGE_QUERY_ANSW queryOrderAnser = (TC_ORDER_PAGE_QUERY_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_ORDER_PAGE_QUERY_ANSW));//解析心

            if (length > 8)
            {
                if (queryOrderAnser.m_nTraderID != AppDataCenter.SharedInstance.TraderId)
                {
                    return 0;
                }

                int iStart = IPRUtil.SizeOfStruct(typeof(TC_ORDER_PAGE_QUERY_ANSW));
                int iLen = IPRUtil.SizeOfStruct(typeof(TC_ORDER_QUERY_ANSW.COrder));
                // The records use the plain order-query COrder layout, but they start after the
                // larger page-answer header.
                int count = EntryCount(data, iStart, iLen, queryOrderAnser.m_nCount);
                for (int i = 0; i < count; i++)
                {
                    byte[] buf = new byte[iLen];
                    Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                    TC_ORDER_QUERY_ANSW.COrder order = (TC_ORDER_QUERY_ANSW.COrder)IPRUtil.BytesToStruct(buf, typeof(TC_ORDER_QUERY_ANSW.COrder));
                    orderList.Add(order);
                }
            }

            Controllers.CoreOrderControl.GetInstance.HandleSelectEntrustOfTodayByPage(orderList, (int)queryOrderAnser.m_nTotal, (int)queryOrderAnser.m_nOffset);
            return 0;
        }

        #endregion

        #region 查询合约

        /// <summary>
        /// 查询合约记录
        /// </summary>
        /// <param name="traderId"></param>
        public void QueryContractRecord(Int64 traderId)
        {
            // Requests all open contracts for traderId, with m_nOldTraderID set to 0.
            TC_CONTRACT_QUERY_REQ ctqReq;
            ctqReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            ctqReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_CONTRACT_QUERY_REQ;
            ctqReq.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_CONTRACT_QUERY_REQ));
            ctqReq.m_nTraderID = traderId;
            ctqReq.m_nOldTraderID=0;

            byte[] data = IPRUtil.StructToBytes(ctqReq);
            _SynSend(data);
        }

        /// <summary>
        /// Applies the same trader filter and record count limit as the other query handlers. The
        /// contracts are parsed into a local list.
        /// </summary>
        public Int32 HandleContractRecord(byte[] data)
        {
            CCLog.Info("=================开仓单请求响应了。。。。。。。========================");
            UInt16 length = IPRUtil.ParserPackageLength(data);
            List<TC_CONTRACT_ANSW.CContract> contractList = new List<TC_CONTRACT_ANSW.CContract>();
            if (length > 8)
            {
                TC_CONTRACT_ANSW contractAnser = (TC_CONTRACT_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_CONTRACT_ANSW));//解析心

                if (contractAnser.m_nTraderID != AppDataCenter.SharedInstance.TraderId)
                {
                    return 0;
                }

                int iStart = IPRUtil.SizeOfStruct(typeof(TC_CONTRACT_ANSW));
                int iLen = IPRUtil.SizeOfStruct(typeof(TC_CONTRACT_ANSW.CContract));
                int count = EntryCount(data, iStart, iLen, contractAnser.m_nCount);
                for (int i = 0; i < count; i++)
                {
                    byte[] buf = new byte[iLen];
                    Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                    TC_CONTRACT_ANSW.CContract contract = (TC_CONTRACT_ANSW.CContract)IPRUtil.BytesToStruct(buf, typeof(TC_CONTRACT_ANSW.CContract));
                    contractList.Add(contract);
                }
            }
            return 0;
        }



        /// <summary> 
        /// 分页查询合约记录
        /// </summary>
        /// <param name="traderId"></param>
        public void QueryPageContractRecord(Int64 traderId, int nOffset, UInt32 pageSize)
        {
            // Paged contract query. The offset is cast to UInt32 in the same way as in
            // QueryPageOrder.
            TC_CONTRACT_PAGE_QUERY_REQ ctqReq;
            ctqReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            ctqReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_CONTRACT_PAGE_QUERY_REQ;
            ctqReq.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_CONTRACT_PAGE_QUERY_REQ));
            ctqReq.m_nTraderID = traderId;
            ctqReq.m_nRes = 0;

            ctqReq.m_nOffset = (UInt32)nOffset;
            ctqReq.m_nCount = pageSize;

            byte[] data = IPRUtil.StructToBytes(ctqReq);
            _SynSend(data);
        }

        /// <summary>
        /// Same shape as HandlePageQueryOrder. The header's total and offset always reach the
        /// controller unless the trader ID does not match, in which case nothing is reported.
        /// </summary>
        public Int32 HandlePageContractRecord(byte[] data)
        {
            CCLog.Info("=================开仓单请求响应了。。。。。。。========================");
            UInt16 length = IPRUtil.ParserPackageLength(data);
            List<TC_CONTRACT_ANSW.CContract> contractList = new List<TC_CONTRACT_ANSW.CContract>();
            TC_CONTRACT_PAGE_ANSW contractAnser = (TC_CONTRACT_PAGE_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_CONTRACT_PAGE_ANSW));//解析心

            if (length > 8)
            {
                if (contractAnser.m_nTraderID != AppDataCenter.SharedInstance.TraderId)
                {
                    return 0;
                }

                int iStart = IPRUtil.SizeOfStruct(typeof(TC_CONTRACT_PAGE_ANSW));
                int iLen = IPRUtil.SizeOfStruct(typeof(TC_CONTRACT_ANSW.CContract));
                int count = EntryCount(data, iStart, iLen, contractAnser.m_nCount);
                for (int i = 0; i < count; i++)
                {
                    byte[] buf = new byte[iLen];
                    Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                    TC_CONTRACT_ANSW.CContract contract = (TC_CONTRACT_ANSW.CContract)IPRUtil.BytesToStruct(buf, typeof(TC_CONTRACT_ANSW.CContract));
                    contractList.Add(contract);
                }
            }
            Controllers.CoreOrderControl.GetInstance.HandleSelectOpenOrderOfTodayByPage(contractList, (int)contractAnser.m_nTotal, (int)contractAnser.m_nOffset);
            return 0;
        }
        #endregion

        #region 查询持仓
        /// <summary>
        /// 查询持仓
        /// </summary>
        /// <param name="traderId"></param>
        public void QueryPositionRecord(Int64 traderId)
        {
            // Requests the current positions of traderId.
            TC_POSITION_QUERY_REQ ctqReq;
            ctqReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            ctqReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_POSITION_QUERY_REQ;
            ctqReq.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_POSITION_QUERY_REQ));
            ctqReq.m_nTraderID = traderId;
            ctqReq.m_nOldTraderID = 0;

            byte[] data = IPRUtil.StructToBytes(ctqReq);
            _SynSend(data);
        }

        /// <summary>
        /// The controller gets the list even when it is empty because the packet was 8 bytes or
        /// less. A trader mismatch returns before the controller is called.
        /// </summary>
        public Int32 HandlePositionRecord(byte[] data)
        {
            CCLog.Info("=================持仓单请求响应了。。。。。。。========================");
            UInt16 length = IPRUtil.ParserPackageLength(data);
            List<TC_POSITION_ANSW.CPosition> positionList = new List<TC_POSITION_ANSW.CPosition>();
            if (length > 8)
            {
                TC_POSITION_ANSW positionAnser = (TC_POSITION_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_POSITION_ANSW));//解析心
                if (positionAnser.m_nTraderID != AppDataCenter.SharedInstance.TraderId)
                {
                    return 0;
                }

                int iStart = IPRUtil.SizeOfStruct(typeof(TC_POSITION_ANSW));
                int iLen = IPRUtil.SizeOfStruct(typeof(TC_POSITION_ANSW.CPosition));
                int count = EntryCount(data, iStart, iLen, positionAnser.m_nCount);
                for (int i = 0; i < count; i++)
                {
                    byte[] buf = new byte[iLen];
                    Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                    TC_POSITION_ANSW.CPosition position = (TC_POSITION_ANSW.CPosition)IPRUtil.BytesToStruct(buf, typeof(TC_POSITION_ANSW.CPosition));
                    positionList.Add(position);
                }
            }
            //回调全部订单
            Controllers.CoreOrderControl.GetInstance.HandleSelectPositionOrder(positionList);
            return 0;
        }
        #endregion

        #region 查询已撤单明细
        /// <summary>
        /// The trader ID goes into m_nID. The ware ID, reserve and nickname are sent as zero-filled
        /// char arrays of their fixed sizes. MAX_NICK_NAME_LEN comes from the static import of
        /// IPRCommunication.
        /// </summary>
        public void QueryCancelRecord(Int64 traderId)
        {
            OM_ORDER_QUERY_REQ ctqReq;
            ctqReq.m_Head.m_nFlag = GlobalSetting.IPRUID;
            ctqReq.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_OM_ORDER_QUERY_REQ;
            ctqReq.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(OM_ORDER_QUERY_REQ));

            ctqReq.m_nID = traderId;
            ctqReq.m_nOldID = 0;
            ctqReq.m_nType = OM_ORDER_QUERY_REQ.m_CANCEL_FLAT;  //查询已成交已撤单订单
            ctqReq.m_nAttr = 0;
            ctqReq.m_cWareID = new Char[IPRConsts.WareIDLen];
            ctqReq.m_cReserve = new Char[IPRConsts.UserRevery.SIZE_OM_QUERY_RESERVE];

            ctqReq.m_nOffset = 0;  //页数查询
            // One request covers offset 0 and up to 1024 records. Nothing here asks for further
            // pages.
            ctqReq.m_nCount = 1024;
            ctqReq.m_cNickName = new Char[MAX_NICK_NAME_LEN];

            byte[] data = IPRUtil.StructToBytes(ctqReq);
            _SynSend(data);
        }

        /// <summary>
        /// Filters on the trader ID and caps the record count like the other query handlers. The
        /// controller is called with the resulting list, which may be empty.
        /// </summary>
        public Int32 HandleCancelRecord(byte[] data)
        {
            CCLog.Info("=================已撤单请求响应了。。。。。。。========================");
            UInt16 length = IPRUtil.ParserPackageLength(data);
            List<OM_CANCELLATION_QUERY_ANSW.COrder> cancelOrderList = new List<OM_CANCELLATION_QUERY_ANSW.COrder>();
            if (length > 8)
            {
                OM_CANCELLATION_QUERY_ANSW cancelOrderAnser = (OM_CANCELLATION_QUERY_ANSW)IPRUtil.BytesToStruct(data, typeof(OM_CANCELLATION_QUERY_ANSW));//解析心
                if (cancelOrderAnser.m_nTraderID != AppDataCenter.SharedInstance.TraderId)
                {
                    return 0;
                }

                int iStart = IPRUtil.SizeOfStruct(typeof(OM_CANCELLATION_QUERY_ANSW));
                int iLen = IPRUtil.SizeOfStruct(typeof(OM_CANCELLATION_QUERY_ANSW.COrder));
                int count = EntryCount(data, iStart, iLen, cancelOrderAnser.m_nCount);
                for (int i = 0; i < count; i++)
                {
                    byte[] buf = new byte[iLen];
                    Array.ConstrainedCopy(data, iStart + i * iLen, buf, 0, iLen);
                    OM_CANCELLATION_QUERY_ANSW.COrder order = (OM_CANCELLATION_QUERY_ANSW.COrder)IPRUtil.BytesToStruct(buf, typeof(OM_CANCELLATION_QUERY_ANSW.COrder));
                    cancelOrderList.Add(order);
                }
            }
            Controllers.CoreOrderControl.GetInstance.HandleSelectCancelOrder(cancelOrderList);
            return 0;
        }
        #endregion

        #region  请求客户账户资金
        /// <summary>
        /// 请求客户账户资金
        /// </summary>
        /// <param name="traderId"></param>
        public void RequestMoneyRecord(Int64 traderId)
        {
            // m_nDate and m_nOldTraderID are 0. The reserve field is CopyToCharArray's 4-char
            // result from a string of spaces.
            TC_TRADER_MONEY_REQ req;

            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_TRADER_MONEY_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_TRADER_MONEY_REQ));

            req.m_nTraderID = traderId;
            req.m_nOldTraderID = 0;
            req.m_nDate = 0;
            req.m_cRes = IPRUtil.CopyToCharArray("          ", 0, 4);

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// The whole packet is one TC_TRADER_MONEY_ANSW, with no record list. Only answers for the
        /// current trader reach the money controller, and that happens on the UI thread.
        /// </summary>
        public Int32 HandleMoneyRecord(byte[] data)
        {
            CCLog.Info("==================查询客户账户资金响应了。。。。=================================");
            TC_TRADER_MONEY_ANSW answ = (TC_TRADER_MONEY_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_TRADER_MONEY_ANSW));
            if (answ.m_nTrader != AppDataCenter.SharedInstance.TraderId)
            {
                return 0;
            }
            IPRUtil.DoActionInUIThread(() => { Controllers.CoreMoneyControl.GetInstance.HandleSelectMoney(answ); });
            return 0;
        }
        #endregion

        #region 下单
        /// <summary>
        /// 下单
        /// </summary>
        /// <param name="order"></param>
        public void DoOrder(TC_ORDER_REQ order)
        {
            // Every field of the struct local is set here, so C#'s definite-assignment rule makes
            // a new TC_ORDER_REQ field fail to compile until it is copied too. The caller's header
            // and trader IDs are not used; the trader always comes from AppDataCenter.
            TC_ORDER_REQ req;

            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_ORDER_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_ORDER_REQ));

            req.m_cWare = order.m_cWare;
            req.m_nDate = order.m_nDate;
            req.m_cOpenOrFlat = order.m_cOpenOrFlat;
            req.m_cBuyOrSal = order.m_cBuyOrSal;
            req.m_nPrice = order.m_nPrice;
            req.m_nQuotity = order.m_nQuotity;
            req.m_nSerialNo = order.m_nSerialNo;
            req.m_nOrderType = order.m_nOrderType;
            req.m_nTime = order.m_nTime;
            req.m_nProfitPrice = order.m_nProfitPrice;
            req.m_nLossPrice = order.m_nLossPrice;
            req.m_nFloatPrice = order.m_nFloatPrice;
            req.m_nTraderID = AppDataCenter.SharedInstance.TraderId;
            req.m_nOldTraderID = 0;

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// The order number and m_nRet are logged before the trader filter, so every order answer
        /// is logged. A matching answer is queued to the order controller on the UI thread. The
        /// money refresh is then started on the socket thread without waiting for that UI work.
        /// </summary>
        private Int32 HandleDoOrder(byte[] data)
        {
            TC_ORDER_ANSW answer = (TC_ORDER_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_ORDER_ANSW));

            //判断订单的返回情况
            CCLog.Warn("订单号:" + answer.m_nOrderNo + " 时间或者错误号：" + answer.m_nRet);

            if (answer.m_nTrader != AppDataCenter.SharedInstance.TraderId)
            {
                return 0;
            }

            IPRUtil.DoActionInUIThread(() => { TradeClient.Controllers.CoreOrderControl.GetInstance.HandleDoOrder(answer); });

            Controllers.CoreMoneyControl.GetInstance.SelectMoneyByTraderId(AppDataCenter.SharedInstance.TraderId, null);

            return 0;
        }
        #endregion


        /// <summary>
        /// 一键平仓
        /// </summary>
        /// <param name="traderid"></param>
        /// <param name="cancelType">1表示平盈，2表示平亏，3表示全部平仓</param>
        public void BatCancelOrderReq(Int64 traderid, Int32 cancelType)
        {
            // cancelType is sent exactly as given, with no check against the values listed in its
            // parameter comment.
            TC_CANCEL_ORDER_REQ req;

            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_CANCELLATION_ORDER_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_CANCEL_ORDER_REQ));

            req.m_nTraderID = traderid;
            req.m_nType = cancelType;

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// Unlike HandleDoOrder, this applies no trader filter and does not switch to the UI thread
        /// before calling the order controller.
        /// </summary>
        public void HandlerBatCancelOrderReq(Byte[] data)
        {
            TC_CANCEL_ORDER_ANSW answ = (TC_CANCEL_ORDER_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_CANCEL_ORDER_ANSW));
            Controllers.CoreOrderControl.GetInstance.HandlerBatCancelOrderReq(answ);
        }



        /// <summary>
        /// 请求商品可成交量
        /// </summary>
        /// <param name="wareId"></param>
        internal void SelectWareQuantity(string wareId, int price)
        {
            // The ware ID is fitted to WareIDLen chars, and the trader comes from AppDataCenter.
            // The price is sent as an int, without scaling.
            TC_TRADER_WARE_QUANTITY_QUERY_REQ req;

            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_TRADER_WARE_QUANTITY_QUERY_REQ;
            req.m_Head.m_nLen = (UInt16)Marshal.SizeOf(typeof(TC_TRADER_WARE_QUANTITY_QUERY_REQ));

            req.m_cWare = IPRUtil.CopyToCharArray(wareId, 0, IPRConsts.WareIDLen);
            req.m_nTraderID = AppDataCenter.SharedInstance.TraderId;
            req.m_nOldTraderID = 0;
            req.m_nPrice = price;
            CCLog.Info("查询商品:"+wareId + " 当前价格:" + price);
            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// Logs the buy and sell quantities and passes the answer to the quote controller on the UI
        /// thread. No trader check is made.
        /// </summary>
        Int32 HandleSelectWareQuantity(byte[] data)
        {
            TC_TRADER_WARE_QUANTITY_QUERY_ANSW answer = (TC_TRADER_WARE_QUANTITY_QUERY_ANSW)IPRUtil.BytesToStruct(data, typeof(TC_TRADER_WARE_QUANTITY_QUERY_ANSW));

            CCLog.Info("商品:" + IPRUtil.StringFromCharArray(answer.m_cWare) + " 可买数量:" + answer.m_nBuyQuantity + " 可卖数量：" + answer.m_nSaleQuantity);

            IPRUtil.DoActionInUIThread(() => { TradeClient.Controllers.CoreQuotControl.GetInstance.HandleSelectCurrentWareQuantity(answer); });

            return 0;
        }

        /// <summary>
        /// 查询在线客户端列表
        /// </summary>
        public void SelectOnlineUsers()
        {
            // The request is a bare HEAD with no body.
            OM_ONLINE_REQ req;

            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_OM_ONLINE_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(OM_ONLINE_REQ));

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// Logs that an answer arrived and returns 0.
        /// </summary>
        public Int32 HandleSelectOnlineUsers(byte[] data)
        {
            CCLog.Info("data...data...data");
            return 0;
        }

        /// <summary>
        /// 处理消息
        /// </summary>
        /// <param name="data"></param>
        public Int32 HandleRecvMessage(byte[] data)
        {
            // Everything after the OM_MESSAGE_REQ header is message text. For example, a 120-byte
            // packet with a 40-byte header gives 80 text bytes. A packet no longer than the header
            // gives an empty string.
            CCLog.Info("HandleRecvMessage...");
            OM_MESSAGE_REQ flat = (OM_MESSAGE_REQ)IPRUtil.BytesToStruct(data, typeof(OM_MESSAGE_REQ));

            int iStart = (ushort)Marshal.SizeOf(typeof(OM_MESSAGE_REQ));
            int iLen = Math.Max(0, data.Length - iStart);

            byte[] buf = new byte[iLen];
            if (iLen > 0)
            {
                Array.ConstrainedCopy(data, iStart, buf, 0, iLen);
            }
            try
            {
                string str = "";

                // Inform messages are decoded with Encoding.Default, which is the system ANSI code
                // page on .NET Framework and UTF-8 on .NET Core. Every other message type is
                // decoded as UTF-8.
                if (flat.m_nMsgType == IPRConsts.MessageType.MSG_INFORM ||
                    flat.m_nMsgType == IPRConsts.MessageType.MSG_INFORM_BLACK)
                {
                    str = System.Text.Encoding.Default.GetString(buf);
                }
                else
                {
                    str = System.Text.Encoding.UTF8.GetString(buf);
                }
                INBUIHelper.RunOnUIThread(() => { TradeClient.Controllers.IPRApp.SharedInstance.ShowPublicMesage(flat, str); });
            }
            catch (Exception e)
            {
                PELVONORLog.Info("HandleRecvMessage.....error =>>" + e.Message);
                INBUIHelper.RunOnUIThread(() => { TradeClient.Controllers.IPRApp.SharedInstance.ShowAlert(e.ToString()); });
            }
            return 0;
        }

        #region 模拟注册
        /// <summary>
        /// 模拟注册账户
        /// </summary>
        public void SimulateRegister()
        {
            // Sends a bare registration request with a 4-char zero-filled reserve field.
            TC_SIMULATE_REGISTER_REQ req;
            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_TC_SIMULATE_REGISTER_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(TC_SIMULATE_REGISTER_REQ));
            req.m_cReserve = new Char[4];

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// Parses the answer as OM_SIMULATE_REGISTER_ANSW and hands it to the login controller on
        /// the socket thread.
        /// </summary>
        public Int32 HandleSimulateRegister(byte[] data)
        {
            CCLog.Info("=================== 响应模拟注册 =======================");
            OM_SIMULATE_REGISTER_ANSW answ = (OM_SIMULATE_REGISTER_ANSW)IPRUtil.BytesToStruct(data, typeof(OM_SIMULATE_REGISTER_ANSW));
            TradeClient.Controllers.CoreLoginControl.SharedLoginControl.HandleSimRegister(answ);

            return 0;
        }
        #endregion

        /// <summary>
        /// Sends the local user name, IP and MAC in fixed 24-, 64- and 64-char fields. The client
        /// type is 1 and the date, time and user type are 0.
        /// </summary>
        public void UpLoadLocalInfo(String username, String ip, String mac)
        {
            //发送请求
            SEND_LOGIN_INFO_REQ req;

            req.m_Head.m_nFlag = GlobalSetting.IPRUID;
            req.m_Head.m_nType = (byte)IPRConsts.Packet.PTYPE_SEND_LOGIN_INFO_REQ;
            req.m_Head.m_nLen = (ushort)Marshal.SizeOf(typeof(SEND_LOGIN_INFO_REQ));

            req.m_nClientType = 1;
            req.m_nUserType = 0;
            req.m_nDate = 0;
            req.m_nTime = 0;
            req.m_nUser = IPRUtil.CopyToCharArray(username, 0, 24);
            req.m_cIP = IPRUtil.CopyToCharArray(ip, 0, 64);
            req.m_cMac = IPRUtil.CopyToCharArray(mac, 0, 64);

            byte[] data = IPRUtil.StructToBytes(req);
            _SynSend(data);
        }

        /// <summary>
        /// Writes a separator line to the console.
        /// </summary>
        public void HandlerUpLoadLocalInfo(byte[] data)
        {
            Console.WriteLine("=================");
        }

        /// <summary>
        /// socket返回数据处理总览
        /// </summary>
        /// <param name="data"></param>
        private void socketDataArrivalHandler(byte[] data)
        {
            // Every packet is read as a HEAD from offset 0, and its type byte chooses the handler.
            // Idle and PTYPE_STATIC_9 packets are handled first without logging, while every other
            // type is logged and then dispatched. Where the same answer type can come from more
            // than one server, SERVER_PORT decides which handler runs.
            HEAD pHead = (HEAD)IPRUtil.BytesToStruct(data, typeof(HEAD));

            switch (pHead.m_nType)
            {
                // socket心跳包
                // 服务器回应包
                case (byte)IPRConsts.Packet.PTYPE_IDLE:  //0X04 交易服务端 行情服务端 均返回 本端作通信校验
                    HandleHeartBeat(pHead, data);
                    break;
                // 行情服务端发生回执，本端作时间校验作用
                case (byte)IPRConsts.Packet.PTYPE_STATIC_9:
                    HandleQsHeartBeat(pHead, data);
                    break;
                default:
                    // The type and the length taken from the header are logged for every packet
                    // except the two heartbeat kinds.
                    CCLog.Info("处理接收包{type:" + pHead.m_nType + ";length:" + pHead.m_nLen + "}");
                    int ret = 0;
                    switch (pHead.m_nType)
                    {
                        case (byte)IPRConsts.Packet.PTYPE_TC_LOGIN_ANSW:
                            // Trade, quote and mini-quote login answers all arrive under the trade
                            // login type. The ports are checked in the order trade, quote, mini,
                            // so if two configured ports were equal the earlier branch would win.
                            // A port matching none of them ignores the packet.
                            if (SERVER_PORT == PORT_TRADE)
                            {
                                if (bReConnect)
                                {
                                    ret = HandleTradeReLogin(data);
                                    // The flag is cleared only after the re-login answer has been
                                    // handled. Any later login answer is then treated as a first
                                    // login.
                                    bReConnect = false;
                                }
                                else ret = HandleTradeLogin(data);
                                break;
                            }
                            else if (SERVER_PORT == PORT_QUOT)
                            {
                                if (bReConnect)
                                { 
                                    ret = HandleQuotReLogin(data); 
                                    bReConnect = false;
                                }
                                else ret = HandleQuotLogin(data);
                                break;
                            }
                            else if (SERVER_PORT == MINI_PORT_QUOT)
                            {
                                if (bReConnect)
                                {
                                    ret = HandleQuotReLogin2(data);
                                    bReConnect = false;
                                }
                                else ret = HandleQuotLogin2(data);
                                break;
                            }
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_QC_INIT_WARE_ANSW:
                            // From here on, the quote answer types are handled only on the quote
                            // or mini-quote instance. On the trade instance they fall through with
                            // no handler.
                            if (SERVER_PORT == PORT_QUOT)
                                ret = HandleQuotInitWare(data);
                            else if (SERVER_PORT == MINI_PORT_QUOT)
                                ret = HandleQuotInitWare2(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_QC_INIT_MARKET_ANSW:
                            if (SERVER_PORT == PORT_QUOT)
                                ret = HandleQuotInitMarket(data);
                            else if (SERVER_PORT == MINI_PORT_QUOT)
                                ret = HandleQuotInitMarket2(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_QC_WARE_QUOT_ANSW:
                            if (SERVER_PORT == PORT_QUOT)
                                ret = HandleQuotWareRecord(data);
                            else if (SERVER_PORT == MINI_PORT_QUOT)
                                ret = HandleQuotWareRecord2(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_QC_WARE_TREND_ANSW:
                            if (SERVER_PORT == PORT_QUOT)
                                ret = HandleQuotWareTrend(data);
                            else if (SERVER_PORT == MINI_PORT_QUOT)
                                ret = HandleQuotWareTrend2(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_QC_KLINE_HIST_ANSW:
                            if (SERVER_PORT == PORT_QUOT)
                                ret = HandleQuotWareTrendHistory(data);
                            else if (SERVER_PORT == MINI_PORT_QUOT)
                                ret = HandleQuotWareTrendHistory2(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_QC_TICK_ANSW:
                            if (SERVER_PORT == PORT_QUOT)
                                ret = HandleWareTickRespond(data);
                            else if (SERVER_PORT == MINI_PORT_QUOT)
                                ret = HandleWareTickRespond2(data);
                            break;
                        // Trade answers are not checked against the port, so they are handled on
                        // whichever instance receives them.
                        case (byte)IPRConsts.Packet.PTYPE_TC_ORDER_ANSW:
                            ret = HandleDoOrder(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_TC_TRADER_WARE_QUANTITY_QUERY_ANSW:
                            ret = HandleSelectWareQuantity(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_TC_ORDER_QUERY_ANSW:
                            ret = HandleQueryOrder(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_TC_ORDER_PAGE_QUERY_ANSW:
                            ret = HandlePageQueryOrder(data);
                            break;
                        // 查询已经撤销订单列表
                        case (byte)IPRConsts.Packet.PTYPE_OM_ORDER_QUERY_ANSW:
                            ret = HandleCancelRecord(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_TC_CONTRACT_QUERY_ANSW:
                            ret = HandleContractRecord(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_TC_CONTRACT_PAGE_QUERY_ANSW:
                            ret = HandlePageContractRecord(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_TC_POSITION_QUERY_ANSW:
                            ret = HandlePositionRecord(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_TC_TRADER_MONEY_ANSW:
                            ret = HandleMoneyRecord(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_OM_ONLINE_ANSW:
                            ret = HandleSelectOnlineUsers(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_OM_MESSAGE_ANSW:
                            ret = HandleRecvMessage(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_OM_SIMULATE_REGISTER_ANSW:
                            ret = HandleSimulateRegister(data);
                            break;
                        case (byte)IPRConsts.Packet.PTYPE_SEND_LOGIN_INFO_ANSW:
                            HandlerUpLoadLocalInfo(data);
                            break;
                        // 行情启动时间
                        case (byte)IPRConsts.Packet.PTYPE_BEGIN_TIME:
                            // The begin-time answer is dispatched here, after logging, unlike the
                            // idle packets.
                            HandleGetQsTime(pHead, data);
                            break;
                        // 一键平仓
                        case (byte)IPRConsts.Packet.PTYPE_TC_CANCELLATION_ORDER_ANSW:
                            HandlerBatCancelOrderReq(data);
                            break;
                        default:
                            // Unknown packet types are only logged. Nothing is sent back and the
                            // connection stays open.
                            CCLog.Warn("Socket连接返回数据非法");
                            break;
                    }
                    break;
            }
        }


        /// <summary>
        /// socket断开处理
        /// </summary>
        private void socketDisconnectedHandler(int port)
        {
            CCLog.Warn("socketDisconnectedHandler");
            // Asks the socket to reconnect first and then sets the flag. socketConnected can only
            // tell this reconnect apart from a first connect if the flag is set before the connect
            // result arrives.
            socketManager.Reconnect();  //即使Socket断开 仍然循环连接服务器 确保连上服务器立即登录
            bReConnect = true;
        }

        /// <summary>
        /// socket连接成功回调
        /// </summary>
        /// <param name="isConnected"></param>
        private void socketConnected(bool isConnected)
        {
            // A successful connect with bReConnect set sends a re-login chosen by port, and
            // onConnected is not raised for it. The three checks are separate ifs, not else-ifs,
            // so equal ports would send more than one login.
            if (isConnected &&bReConnect)
            {
                if (SERVER_PORT == PORT_TRADE)
                {
                  TradeReLogin(AppDataCenter.SharedInstance.UserName, AppDataCenter.SharedInstance.PassWord);
                }
                if (SERVER_PORT == PORT_QUOT)
                {
                    // The quote and mini-quote re-logins use fixed quote credentials, not the
                    // trader's stored account.
                    QuotReLogin("hquser", GlobalSetting.NotIOS2_App_BackRunPassWord);
                }
                if (SERVER_PORT == MINI_PORT_QUOT)
                {
                    QuotReLogin2("hquser", GlobalSetting.NotIOS2_App_BackRunPassWord);
                }
            }
            else
            {
                // Raised for the first connect and for every failed connect, so a subscriber must
                // check isConnected.
                if (onConnected != null)
                {
                    onConnected(isConnected);
                }
            }
        }

        #region 交易请求单例方法 关闭、释放资源

        /// <summary>
        /// 请求服务端去 关闭连接
        /// </summary>
        public void TSShutDown()
        {
            // Works on the static shared trade instance, whichever instance it is called on. The
            // finally block clears the static reference even if ShutDownSocket throws, so the next
            // getter access builds a new instance.
            CCLog.Info("将要关闭 交易服务 连接");
            try
            {
                if (_sharedTraderRequestManager != null && _sharedTraderRequestManager.socketManager != null)
                {
                    _sharedTraderRequestManager.socketManager.ShutDownSocket();
                    _sharedTraderRequestManager.socketManager = null;
                }
            }
            catch (Exception e)
            {
                CCLog.Warn("断开连接时错误" + e.ToString());
            }
            finally
            {
                _sharedTraderRequestManager = null;
            }
        }

        /// <summary>
        ///  请求服务端去 关闭连接
        /// </summary>
        internal void QSShutDown()
        {
            // Same pattern for the static quote instance: shut down its socket, set it to null,
            // and always drop the shared reference.
            CCLog.Info("将要关闭 行情服务 连接");
            try
            {
                if (_sharedQuotRequestManager != null && _sharedQuotRequestManager.socketManager != null)
                {
                    _sharedQuotRequestManager.socketManager.ShutDownSocket();
                    _sharedQuotRequestManager.socketManager = null;
                }
            }
            catch (Exception e)
            {
                CCLog.Warn("断开连接时错误" + e.ToString());
            }
            finally
            {
                _sharedQuotRequestManager = null;
            }
        }


        internal void QSShutDown2()
        {
            // Same pattern for the static mini-quote instance. SetMiniIPRequestManagerNull calls
            // it.
            CCLog.Info("将要关闭 行情服务 连接");
            try
            {
                if (_sharedMiniQuotRequestManager != null && _sharedMiniQuotRequestManager.socketManager != null)
                {
                    _sharedMiniQuotRequestManager.socketManager.ShutDownSocket();
                    _sharedMiniQuotRequestManager.socketManager = null;
                }
            }
            catch (Exception e)
            {
                CCLog.Warn("断开连接时错误" + e.ToString());
            }
            finally
            {
                _sharedMiniQuotRequestManager = null;
            }
        }
        #endregion
    }
}
