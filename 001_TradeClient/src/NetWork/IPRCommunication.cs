/*
 * Defines the wire vocabulary of the trading client's network layer. It holds one-byte command
 * codes, length limits and bit masks as constants, fixed-layout structs for request and answer
 * messages, and plain classes that carry registration and signing data as strings. Every top-level
 * message struct has a HEAD as its first field: a flag byte, a type byte and a ushort length.
 * Except for QAHEAD, the structs use the default sequential layout with 8-byte packing and ANSI
 * character marshaling, so each char is one byte and each MarshalAs SizeConst fixes an array's
 * width. Nothing here sends, parses or validates, and the only shared state is the static
 * HEAD_LEN.
 */
namespace TradeClient.NetWork
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Serves only as a container. Every member is a constant, the static HEAD_LEN, an enum or a
    /// nested type, so an instance carries no data of its own.
    /// </summary>
    public class IPRCommunication
    {
        /// <summary>
        /// Computed at type initialization from HEAD's marshaled layout rather than written as a
        /// literal. The byte, byte and ushort fields sit at offsets 0, 1 and 2, which gives 4. The
        /// field is static but not readonly, so an assignment anywhere changes it for every reader,
        /// and changing HEAD's fields changes the computed value too.
        /// </summary>
        public static int HEAD_LEN = Marshal.SizeOf(typeof(HEAD));
        /// <summary>
        /// 0x400 is 1024 bytes, smaller than the 1400-byte IPR_SOCKET_BUFFER_LEN declared further
        /// down.
        /// </summary>
        public const ushort IPR_HTTP_BUFFER_LEN = 0x400;
        /// <summary>
        /// Command codes are bytes, the same width as HEAD.m_nType. The report codes form a
        /// consecutive run: 0x54 open order, 0x55 close order, 0x56 trust deed, then 0x57 and 0x58
        /// for the account serial and status reports declared lower down.
        /// </summary>
        public const byte IPR_HTTP_CLOSEORDER_REPORT = 0x55;
        public const byte IPR_HTTP_OPENORDER_REPORT = 0x54;
        /// <summary>
        /// 30 is also the value of IPR_QUERY_TRADE_LOG and IPR_CHECKUSERNAME. A single switch over
        /// a byte therefore cannot give these three constants separate case labels, because C#
        /// rejects duplicate case values.
        /// </summary>
        public const byte IPR_HTTP_REG_REAL = 30;
        /// <summary>
        /// 0x1d is 29, the same value as IPR_INOUTMONEY_RECORD, so these two names cannot be
        /// separate cases in one switch either.
        /// </summary>
        public const byte IPR_HTTP_REG_SIMULATION = 0x1d;
        /// <summary>
        /// 0x2a and 0x2b are 42 and 43, adjacent codes for the ware-information and contract
        /// request packages.
        /// </summary>
        public const byte IPR_HTTP_REQUESTPACKAGE_WARE_INFO = 0x2a;
        public const byte IPR_HTTP_REQUESTPACKAGE_CONTRACT = 0x2b;
        /// <summary>
        /// 0x9f is 159, and IPR_HTTP_USERINFO below is 0xa5, which is 165. Both exceed 127, so they
        /// fit a byte but would turn negative if read through an sbyte.
        /// </summary>
        public const byte IPR_HTTP_REQUESTPACKAGE_CLIENT_TC = 0x9f;
        public const byte IPR_HTTP_TRUSTDEED_REPORT = 0x56;
        public const byte IPR_HTTP_USERINFO = 0xa5;
        /// <summary>
        /// Among the IPR_ and BULL_ codes, each value from 1 to 22 appears exactly once, spread
        /// over declarations further down. For example, 2 is IPR_MODIFY_PASSWORD, 5 to 10 run from
        /// IPR_SEQNO to IPR_FLAT_RECORD, 14 is BULL_QUOTATION_RECORD, and 16, 17, 19 and 20 fill
        /// the remaining gaps.
        /// </summary>
        public const byte IPR_LOGIN = 1;
        public const byte IPR_LOGOUT = 3;
        /// <summary>
        /// The value 4 is distinct from IPR_QC_IDLE, which is 0x2d (45). The two idle structs below
        /// are also distinct types: TC_IDLE carries only a time, while QC_IDLE carries a date and a
        /// time.
        /// </summary>
        public const byte IPR_IDLE = 4;
        public const byte IPR_QUERY_MONEY = 0x15;
        public const byte IPR_QUERY_ONLINE = 0x16;
        /// <summary>
        /// 11, 12 and 13 are consecutive. IPR_QUOTATION_TEND takes 15 because 14 already belongs to
        /// BULL_QUOTATION_RECORD.
        /// </summary>
        public const byte IPR_QUOTATION_INIT = 11;
        public const byte IPR_QUOTATION_INIT_MARKET = 12;
        public const byte IPR_QUOTATION_INIT_WARE = 13;
        public const byte IPR_QUOTATION_TEND = 15;
        public const byte IPR_SEQNO = 5;
        /// <summary>
        /// 0x12 is 18.
        /// </summary>
        public const byte IPR_TRADE_CLOSE = 0x12;
        /// <summary>
        /// 0x2d is 45.
        /// </summary>
        public const byte IPR_QC_IDLE = 0x2d;
        /// <summary>
        /// 0x578 is 1400 bytes, the same value as BULL_PACKET_MAXLEN. Both are ushort, so either
        /// fits in HEAD.m_nLen.
        /// </summary>
        public const ushort IPR_SOCKET_BUFFER_LEN = 0x578;
        public const byte REQUESTPACKAGE_AGENT = 0x4b;
        public const byte REQUESTPACKAGE_BANK = 0x25;
        public const byte REQUESTPACKAGE_INOUTMONEY_HISTORY = 0x91;
        public const byte REQUESTPACKAGE_INOUTMONEY_LOOK = 0x8a;
        /// <summary>
        /// The signing and in/out-money codes interleave from 0x84 to 0x8b. Here 0x84 and 0x85 are
        /// declared, 0x87 to 0x8b come later, and 0x86 is the one value in that range that no
        /// constant takes.
        /// </summary>
        public const byte REQUESTPACKAGE_SIGN_LOOK_BY_ID = 0x84;
        public const byte REQUESTPACKAGE_SIGN = 0x85;
        public const byte REQUESTPACKAGE_SIGN_OPER = 0x87;
        public const byte REQUESTPACKAGE_SEND_RATE = 0xa2;
        /// <summary>
        /// 0x7e is 126, declared as a byte like HEAD.m_nFlag, the first byte of every header.
        /// </summary>
        public const byte BULL_PACKET_FLAG = 0x7e;
        /// <summary>
        /// At 1400 bytes, this limit is far below MAX_BODY_LEN, which is 65535.
        /// </summary>
        public const ushort BULL_PACKET_MAXLEN = 0x578;
        /// <summary>
        /// NET_TO_HOST is 1 and HOST_TO_NET is 0, so a zero-initialized byte holding one of these
        /// equals HOST_TO_NET. No byte-order conversion happens in this class.
        /// </summary>
        public const byte NET_TO_HOST = 1;
        public const byte HOST_TO_NET = 0;
        /// <summary>
        /// 0xffffffff is uint.MaxValue and MANAGER_ID is one less, the two highest uint values. An
        /// ordinary ID counted up from zero meets them only at the very top of the range.
        /// </summary>
        public const uint QUOTATION_ID = 0xffffffff;
        public const uint MANAGER_ID = 0xfffffffe;
        /// <summary>
        /// MAX_WARE_LEN (12), MAX_NAME_LEN (32) and MAX_NICK_NAME_LEN (16) equal the SizeConst
        /// values on the m_cWare/m_cWareID, m_cWareName and m_cNickName arrays below. Those
        /// attributes use literals, so changing one of these constants does not resize any array.
        /// </summary>
        public const byte MAX_WARE_LEN = 12;
        public const byte MAX_NAME_LEN = 0x20;
        public const byte MAX_NICK_NAME_LEN = 0x10;
        public const byte MAX_KLINE_TYPE = 10;
        /// <summary>
        /// The value is in seconds. Multiply by 1000, giving 30000, where an API expects
        /// milliseconds.
        /// </summary>
        public const int HTTP_TIMEOUT_SECONDS = 30;
        /// <summary>
        /// 0x186a0 is 100000, stored as a uint.
        /// </summary>
        public const uint DELIMITER_TRADER_FIRMER = 0x186a0;
        /// <summary>
        /// 0xffff is 65535, the largest value the ushort HEAD.m_nLen can hold, although this
        /// constant is typed uint.
        /// </summary>
        public const uint MAX_BODY_LEN = 0xffff;
        public const byte IPR_MODIFY_PASSWORD = 2;
        public const byte IPR_FILE_TRANS = 6;
        public const byte IPR_DO_ORDER = 7;
        public const byte IPR_ORDER_RECORD = 8;
        public const byte IPR_CONTRACT_RECORD = 9;
        public const byte IPR_FLAT_RECORD = 10;
        /// <summary>
        /// Written in decimal, 14 is 0x0e. It is the only BULL_ code below 0x30.
        /// </summary>
        public const byte BULL_QUOTATION_RECORD = 14;
        public const byte IPR_MONEY_RECORD = 0x10;
        public const byte IPR_WARE_KLINE = 0x11;
        /// <summary>
        /// 0x5c and 0x5d are 92 and 93, adjacent codes for the paged order and contract records.
        /// </summary>
        public const byte IPR_ORDER_PAGE_RECORD = 0x5c;
        public const byte IPR_CONTRACT_PAGE_RECORD = 0x5d;
        public const byte IPR_MESSAGE = 0x13;
        public const byte IPR_QUERY_OPTIMAL_ORDER = 20;
        /// <summary>
        /// 0x1b and 0x1a are 27 and 26. The update code is declared first but has the larger value.
        /// </summary>
        public const byte IPR_HTTP_REQUESTPACKAGE_CUSTOM_UPDATE = 0x1b;
        public const byte IPR_HTTP_REQUESTPACKAGE_CUSTOM_ADD = 0x1a;
        /// <summary>
        /// 29, equal to IPR_HTTP_REG_SIMULATION.
        /// </summary>
        public const byte IPR_INOUTMONEY_RECORD = 0x1d;
        /// <summary>
        /// The second and third holders of the value 30 are this constant and IPR_CHECKUSERNAME on
        /// the next line.
        /// </summary>
        public const byte IPR_QUERY_TRADE_LOG = 30;
        public const byte IPR_CHECKUSERNAME = 30;
        /// <summary>
        /// 0x30 is 48.
        /// </summary>
        public const byte BULL_SIMULATE_REGISTER = 0x30;
        /// <summary>
        /// 0x66 is 102, which lies outside the 0x33 to 0x43 run that follows.
        /// </summary>
        public const byte BULL_GET_QS_TIME = 0x66;
        /// <summary>
        /// From 0x33 to 0x43 (51 to 67), the BULL_ query codes form a run, and 0x38 is the only
        /// value in it that no constant here takes. BULL_THROW_ORDER is written in decimal as 60,
        /// which is 0x3c and sits inside the run.
        /// </summary>
        public const byte BULL_TRADER_WARE_INFO = 0x33;
        public const byte BULL_QUERY_CANCELLATION = 0x34;
        public const byte BULL_QUERY_QUANTITY_RANKING = 0x35;
        public const byte BULL_QUERY_FIRMER_MONEY = 0x36;
        public const byte BULL_QUERY_MARKET_MONEY = 0x37;
        public const byte BULL_WARE_DATE_KLINE = 0x39;
        public const byte BULL_QC_RECV_TC_FINISH = 0x3a;
        public const byte BULL_POSITION_RECORD = 0x3b;
        public const byte BULL_THROW_ORDER = 60;
        public const byte BULL_QUERY_THROW_ORDER = 0x3d;
        public const byte BULL_QUERY_WARE_QUANTITY = 0x3e;
        public const byte BULL_FLAT_TIME_SPAN_RANKING = 0x3f;
        public const byte BULL_QUERY_WARE_TICK = 0x40;
        public const byte BULL_ORDER_CONT_RECD = 0x41;
        public const byte BULL_CONT_FLAT_RECD = 0x42;
        public const byte BULL_TRADER_CONT_NUM = 0x43;
        /// <summary>
        /// 0x49 and 0x4e are 73 and 78. REQUESTPACKAGE_AGENT, declared earlier at 0x4b (75), falls
        /// between them.
        /// </summary>
        public const byte REQUESTPACKAGE_CRJ_SCALE = 0x49;
        public const byte REQUESTPACKAGE_CLIENT_INOUT_WARES = 0x4e;
        public const byte IPR_HTTP_ACCOUNTSERIAL_REPORT = 0x57;
        public const byte IPR_HTTP_ACCOUNTSTATUS_REPORT = 0x58;
        /// <summary>
        /// 90 is 0x5a, which lies just above the 0x57 and 0x58 report codes.
        /// </summary>
        public const byte BULL_REQUESTPACKAGE_VERSION = 90;
        public const byte REQUESTPACKAGE_FORCE_SIGN_CANCEL = 0x88;
        public const byte BULL_INOUTMONEY_APPLY = 0x89;
        public const byte BULL_INOUTMONEY_LOOK_BY_ID = 0x8b;
        /// <summary>
        /// 0x92 is 146, one above REQUESTPACKAGE_INOUTMONEY_HISTORY at 0x91.
        /// </summary>
        public const byte IPR_FIRMER_LIST = 0x92;
        /// <summary>
        /// 0xb0 is 176, the largest command code in the class. The name keeps its lower-case l and
        /// must be referenced exactly as written.
        /// </summary>
        public const byte BULl_HTTP_SYSTEM_MESSAGE = 0xb0;
        /// <summary>
        /// 0x63 is 99, and BULL_CANCEL_ORDER below is 0x69, which is 105.
        /// </summary>
        public const byte BULL_SEND_LOGIN_INFO = 0x63;
        public const byte BULL_CANCEL_ORDER = 0x69;
        /// <summary>
        /// Typed ushort, unlike the byte command codes around it.
        /// </summary>
        public const ushort MARKET_GOLD = 1;
        /// <summary>
        /// Type and terminal flags can share one byte. TYPE_ values occupy the high four bits,
        /// since TYPE_MASK 240 is 0xF0, and TERM_ values occupy the low four, since TERM_MASK 15 is
        /// 0x0F. For example, 0x44 &amp; TYPE_MASK gives 0x40, which is TYPE_TRADE, and 0x44 &amp;
        /// TERM_MASK gives 4, which is TERM_MOBILE. TYPE_UNKNOW is 0 and sets no bit.
        /// </summary>
        public const byte TYPE_UNKNOW = 0;
        public const byte TYPE_SERVER = 0x10;
        public const byte TYPE_QUOT = 0x20;
        public const byte TYPE_TRADE = 0x40;
        public const byte TYPE_MASK = 240;
        /// <summary>
        /// TERM_QFEP and TERM_MANAGER reuse 1 and 2, the same values as TERM_PC and TERM_WEB, so
        /// the low four bits alone cannot tell those pairs apart.
        /// </summary>
        public const byte TERM_QFEP = 1;
        public const byte TERM_MANAGER = 2;
        public const byte TERM_PC = 1;
        public const byte TERM_WEB = 2;
        /// <summary>
        /// TERM_PC, TERM_WEB and TERM_MOBILE are the separate bits 1, 2 and 4. ORing them stays
        /// within TERM_MASK; for example, 1 | 4 gives 5.
        /// </summary>
        public const byte TERM_MOBILE = 4;
        public const byte TERM_MASK = 15;

        /// <summary>
        /// Mutable holder for registration values. Each property reads and writes one private field
        /// with no checks, so strings start as null and ints as 0 until set, and a getter returns
        /// exactly what was stored.
        /// </summary>
        public class RegFieldBase
        {
            private int usercode;
            private string open;
            private string bank;
            private string account;
            private int broker;
            private string agent;
            private string idNo;
            private int idType;
            private int experience;
            private string address;
            private string qq;
            private string msn;
            private int gender;
            private int firmId;
            private string postCode;
            /// <summary>
            /// Three password strings are kept side by side, and nothing in this class compares
            /// Reg_confirm_passwd with Reg_passwd.
            /// </summary>
            private string passwd;
            private string funPasswd;
            private string confirmPasswd;
            private string email;
            private string trueName;
            private string phone;
            private string verifyCode;
            private int sysType;

            public int Reg_usercode
            {
                get => this.usercode;
                set => (this.usercode) = value;
            }

            public int Reg_gender
            {
                get => this.gender;
                set => (this.gender) = value;
            }

            public string Reg_passwd
            {
                get => this.passwd;
                set => (this.passwd) = value;
            }

            /// <summary>
            /// Backed by funPasswd, a second password kept apart from passwd. The property name
            /// begins with Fun rather than Reg_.
            /// </summary>
            public string FunReg_passwd
            {
                get => this.funPasswd;
                set => (this.funPasswd) = value;
            }

            public string Reg_confirm_passwd
            {
                get => this.confirmPasswd;
                set => (this.confirmPasswd) = value;
            }

            public string Reg_email
            {
                get => this.email;
                set => (this.email) = value;
            }

            public string Reg_true_name
            {
                get => this.trueName;
                set => (this.trueName) = value;
            }

            public string Reg_phone
            {
                get => this.phone;
                set => (this.phone) = value;
            }

            public string Reg_verify_code
            {
                get => this.verifyCode;
                set => (this.verifyCode) = value;
            }

            public string Reg_bank
            {
                get => this.bank;
                set => (this.bank) = value;
            }

            public string Reg_account
            {
                get => this.account;
                set => (this.account) = value;
            }

            public int Reg_broker
            {
                get => this.broker;
                set => (this.broker) = value;
            }

            public string Reg_agent
            {
                get => this.agent;
                set => (this.agent) = value;
            }

            public string Reg_id_no
            {
                get => this.idNo;
                set => (this.idNo) = value;
            }

            public int Reg_id_type
            {
                get => this.idType;
                set => (this.idType) = value;
            }

            public string Reg_open
            {
                get => this.open;
                set => (this.open) = value;
            }

            public int Reg_experience
            {
                get => this.experience;
                set => (this.experience) = value;
            }

            public string Reg_address
            {
                get => this.address;
                set => (this.address) = value;
            }

            public string Reg_qq
            {
                get => this.qq;
                set => (this.qq) = value;
            }

            public string Reg_msn
            {
                get => this.msn;
                set => (this.msn) = value;
            }

            public int Reg_firmId
            {
                get => this.firmId;
                set => (this.firmId) = value;
            }

            public string Reg_postCode
            {
                get => this.postCode;
                set => (this.postCode) = value;
            }

            /// <summary>
            /// Stored like the Reg_ properties but named without that prefix. This class defines no
            /// set of allowed values for it, so an unset object reports 0.
            /// </summary>
            public int Sys_type
            {
                get => this.sysType;
                set => (this.sysType) = value;
            }
        }

        /// <summary>
        /// Adds two file-path strings to the base registration fields. The class only stores the
        /// paths and does not open or check the files.
        /// </summary>
        public class RegReal : IPRCommunication.RegFieldBase
        {
            private string certInfoPath;
            private string certPhotoPath;

            public string Reg_cert_Info_path
            {
                get => this.certInfoPath;
                set => (this.certInfoPath) = value;
            }

            public string Reg_cert_photo_path
            {
                get => this.certPhotoPath;
                set => (this.certPhotoPath) = value;
            }
        }

        /// <summary>
        /// Adds no members to SignSelectReq. It exists as its own type, so a method can take or
        /// overload on it separately from SignWaitReq and SignOperHistoryReq even though all three
        /// hold the same data.
        /// </summary>
        public class SignLookReq : IPRCommunication.SignSelectReq
        {
        }

        /// <summary>
        /// Sign record of sixteen string properties and no behavior. Times such as Apply_for_time
        /// and Sign_time are text, so comparing or sorting them compares strings unless a caller
        /// parses them first.
        /// </summary>
        public class SignLookUser
        {
            private string nickname;
            private string username;
            private string applyForTime;
            private string description;
            private string accountNo;
            private string accountName;
            private string accountType;
            private string signType;
            private string signState;
            private string reason;
            private string ip;
            private string trader;
            private string bankName;
            private string noType;
            private string noId;
            private string signTime;

            public string Apply_for_time
            {
                get => this.applyForTime;
                set => (this.applyForTime) = value;
            }

            public string Account_name
            {
                get => this.accountName;
                set => (this.accountName) = value;
            }

            public string Account_no
            {
                get => this.accountNo;
                set => (this.accountNo) = value;
            }

            public string Account_type
            {
                get => this.accountType;
                set => (this.accountType) = value;
            }

            public string Bank_name
            {
                get => this.bankName;
                set => (this.bankName) = value;
            }

            public string Description
            {
                get => this.description;
                set => (this.description) = value;
            }

            public string Ip
            {
                get => this.ip;
                set => (this.ip) = value;
            }

            public string No_id
            {
                get => this.noId;
                set => (this.noId) = value;
            }

            public string No_type
            {
                get => this.noType;
                set => (this.noType) = value;
            }

            public string Reason
            {
                get => this.reason;
                set => (this.reason) = value;
            }

            public string Nickname
            {
                get => this.nickname;
                set => (this.nickname) = value;
            }

            public string Sign_state
            {
                get => this.signState;
                set => (this.signState) = value;
            }

            public string Sign_time
            {
                get => this.signTime;
                set => (this.signTime) = value;
            }

            public string Sign_type
            {
                get => this.signType;
                set => (this.signType) = value;
            }

            public string Trader
            {
                get => this.trader;
                set => (this.trader) = value;
            }

            public string Username
            {
                get => this.username;
                set => (this.username) = value;
            }
        }

        /// <summary>
        /// Another member-less subclass of SignSelectReq. Only its type distinguishes it.
        /// </summary>
        public class SignOperHistoryReq : IPRCommunication.SignSelectReq
        {
        }

        /// <summary>
        /// Base of the three sign request types, holding a deal number and a begin and end time,
        /// all as strings. Nothing relates BeginTime to EndTime, so an empty or reversed window is
        /// kept as given.
        /// </summary>
        public class SignSelectReq
        {
            private string dealNum;
            private string beginTime;
            private string endTime;

            public string Deal_num
            {
                get => this.dealNum;
                set => (this.dealNum) = value;
            }

            public string BeginTime
            {
                get => this.beginTime;
                set => (this.beginTime) = value;
            }

            public string EndTime
            {
                get => this.endTime;
                set => (this.endTime) = value;
            }
        }

        public class SignWaitReq : IPRCommunication.SignSelectReq
        {
        }

        /// <summary>
        /// Holds the same sixteen strings as SignLookUser plus Account_open, seventeen in all. The
        /// two classes share no base type, so converting one into the other means copying each
        /// property by hand.
        /// </summary>
        public class SignWaitUser
        {
            private string nickname;
            private string username;
            private string accountNo;
            private string accountName;
            private string accountType;
            private string accountOpen;
            private string signTime;
            private string applyForTime;
            private string description;
            private string signState;
            private string trader;
            private string signType;
            private string bankName;
            private string noType;
            private string noId;
            private string reason;
            private string ip;

            public string Account_name
            {
                get => this.accountName;
                set => (this.accountName) = value;
            }

            public string Account_no
            {
                get => this.accountNo;
                set => (this.accountNo) = value;
            }

            public string Account_open
            {
                get => this.accountOpen;
                set => (this.accountOpen) = value;
            }

            public string Account_type
            {
                get => this.accountType;
                set => (this.accountType) = value;
            }

            public string Apply_for_time
            {
                get => this.applyForTime;
                set => (this.applyForTime) = value;
            }

            public string Bank_name
            {
                get => this.bankName;
                set => (this.bankName) = value;
            }

            public string Description
            {
                get => this.description;
                set => (this.description) = value;
            }

            public string Ip
            {
                get => this.ip;
                set => (this.ip) = value;
            }

            public string No_id
            {
                get => this.noId;
                set => (this.noId) = value;
            }

            public string No_type
            {
                get => this.noType;
                set => (this.noType) = value;
            }

            public string Reason
            {
                get => this.reason;
                set => (this.reason) = value;
            }

            public string Nickname
            {
                get => this.nickname;
                set => (this.nickname) = value;
            }

            public string Sign_state
            {
                get => this.signState;
                set => (this.signState) = value;
            }

            public string Sign_time
            {
                get => this.signTime;
                set => (this.signTime) = value;
            }

            public string Sign_type
            {
                get => this.signType;
                set => (this.signType) = value;
            }

            public string Trader
            {
                get => this.trader;
                set => (this.trader) = value;
            }

            public string Username
            {
                get => this.username;
                set => (this.username) = value;
            }
        }

        /// <summary>
        /// EEX_FLAG_DEFAULT is 0 and EEX_FLAG_INVALID is 1, so a zero-initialized field reads as
        /// the default flag.
        /// </summary>
        public enum EEX_EX_FLAG
        {
            EEX_FLAG_DEFAULT,
            EEX_FLAG_INVALID
        }

        /// <summary>
        /// Values run from 0 to 5 in declaration order, with EREMARK_DEFAULT as the zero value.
        /// Inserting a member anywhere but the end would renumber every member after it.
        /// </summary>
        public enum EREMARK
        {
            EREMARK_DEFAULT,
            EREMARK_CREDIT,
            EREMARK_ROLLBACK,
            EREMARK_AFTER_CREDIT,
            EREMARK_MANUAL_FORCE,
            EREMARK_WEARE_CREDIT
        }

        /// <summary>
        /// The nonzero values are 1, 2 and 4, each a separate bit, because EATTR_ORG skips 3. Any
        /// combination of them ORed together stays distinguishable; for example, EATTR_TRADER |
        /// EATTR_ORG is 5.
        /// </summary>
        public enum EREQ_ATTR
        {
            EATTR_DEFAULT,
            EATTR_TRADER,
            EATTR_BROKER,
            EATTR_ORG = 4
        }

        /// <summary>
        /// Values are implicit, from ETYPE_FIRMER at 0 to ETYPE_ORDNO at 4. ETYPE_TRADER is 3, the
        /// value that OM_ORDER_QUERY_REQ.m_CANCEL_FLAT copies, so reordering these members would
        /// change that constant as well.
        /// </summary>
        public enum EREQ_TYPE
        {
            ETYPE_FIRMER,
            ETYPE_GROUP,
            ETYPE_BROKER,
            ETYPE_TRADER,
            ETYPE_ORDNO
        }

        /// <summary>
        /// Twenty-three members numbered 0 to 22 by position, from ETYPE_BROKERAGE to
        /// ETYPE_RAISE_INTERSET. These names carry the same ETYPE_ prefix as EREQ_TYPE, but the
        /// enum name qualifies them, so EWaterType.ETYPE_BROKERAGE and EREQ_TYPE.ETYPE_BROKER do
        /// not clash.
        /// </summary>
        public enum EWaterType
        {
            ETYPE_BROKERAGE,
            ETYPE_PROFITLOSS,
            ETYPE_IN_MONEY,
            ETYPE_OUT_MONEY,
            ETYPE_SET_PROFITLOSS,
            ETYPE_BAIL_MONEY,
            ETYPE_TEMP_BAIL,
            ETYPE_TEMP_COMM,
            ETYPE_INTEREST,
            ETYPE_FLAT_BROKERAGE,
            ETYPE_THROW_PROFITLOSS,
            ETYPE_INSTITUTION_TRANSFER,
            ETYPE_ADJUST_CREDIT,
            ETYPE_WEARE_CREDIT,
            ETYPE_REPLY_BAIL_MONEY,
            ETYPE_REPLY_BROKERAGE,
            ETYPE_APPLY_BROKERAGE,
            ETYPE_APPLY_MONEY,
            ETYPE_ASSIGN_BROKERAGE,
            ETYPE_ASSIGN_MONEY,
            ETYPE_RAISE_BROKERAGE,
            ETYPE_RAISE_MONEY,
            ETYPE_RAISE_INTERSET
        }

        /// <summary>
        /// Four bytes in sequential layout: m_nFlag at offset 0, m_nType at 1 and m_nLen at 2, with
        /// no padding because the ushort is already 2-aligned. HEAD_LEN is derived from this
        /// struct.
        /// </summary>
        public struct HEAD
        {
            public byte m_nFlag;
            public byte m_nType;
            /// <summary>
            /// As a ushort, the length ranges from 0 to 65535, the same ceiling as MAX_BODY_LEN.
            /// </summary>
            public ushort m_nLen;
        }

        /// <summary>
        /// Each value equals TYPE_TRADE ORed with a TERM_ constant. PC is 0x40 | 0x01, which is
        /// 0x41; WEB is 0x40 | 0x02, which is 0x42; MOBILE is 0x40 | 0x04, which is 0x44. Masking a
        /// value with TYPE_MASK or TERM_MASK therefore recovers its two parts, and no member is
        /// zero.
        /// </summary>
        public enum LOGIN_TYPE
        {
            PC = 0x41,
            WEB = 0x42,
            MOBILE = 0x44
        }

        /// <summary>
        /// Marshals to 24 bytes. The 4-byte header and three uints fill offsets 0 to 15, so the
        /// long m_nTraderID starts at 16 without padding.
        /// </summary>
        public struct OM_BANK_SECURITIES_TRANSFER_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nErr;
            public uint m_nDate;
            public uint m_nSerial;
            public long m_nTraderID;
            /// <summary>
            /// Private, so only code inside this struct can name these values. They are 0, 1 and 2
            /// in declaration order, and 0 is MSG_TRANSFER_OK.
            /// </summary>
            private enum ERET
            {
                MSG_TRANSFER_OK,
                MSG_TRADER_NOEXSIST,
                MSG_TRADER_NO_MONEY
            }
        }

        /// <summary>
        /// Marshals to 24 bytes. The uint after the header completes the first 8 bytes, so both
        /// longs start on 8-byte boundaries with no padding. Many structs below use the same
        /// header, uint, then long arrangement.
        /// </summary>
        public struct OM_BANK_SECURITIES_TRANSFER_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldTraderID;
            public long m_nTraderID;
            public long m_nMoney;
        }

        /// <summary>
        /// Marshals to 40 bytes: the header and three uints take 16 bytes, the long takes 8 and the
        /// nickname takes 16. COrder is a nested type declaration rather than a field, so it adds
        /// nothing to that size.
        /// </summary>
        public struct OM_CANCELLATION_QUERY_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nTotal;
            public uint m_nOffset;
            public uint m_nCount;
            public long m_nTraderID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public char[] m_cNickName;

            /// <summary>
            /// Marshals to 104 bytes. The char arrays and the single chars are one byte each, and
            /// m_nRemainder lands at offset 72, already 8-aligned. m_nOrderType fills 90 to 92, so
            /// m_nCancelNum ends at 96 and the final long needs no padding. This COrder differs
            /// from TC_ORDER_QUERY_ANSW.COrder despite the shared name.
            /// </summary>
            public struct COrder
            {
                public uint m_nCancelDate;
                public uint m_nCancelSerialNo;
                public uint m_nDate;
                public uint m_nSerialNo;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
                public char[] m_cWareID;
                public uint m_nOldTrader;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
                public char[] m_nUser;
                public int m_nPrice;
                public int m_nProfitPrice;
                public int m_nLossPrice;
                public int m_nQuotity;
                public int m_nContNum;
                public int m_nTime;
                public uint m_nBrokerage;
                public uint m_nBailMoney;
                public long m_nRemainder;
                public long m_nNetAssets;
                public char m_cBuyOrSal;
                public char m_cOpenOrFlat;
                public short m_nOrderType;
                public int m_nCancelNum;
                public long m_nTrader;
            }
        }

        /// <summary>
        /// Marshals to 32 bytes. The header and four uints reach offset 20, and the two ushorts
        /// bring it to 24, so m_nTraderID starts aligned.
        /// </summary>
        public struct OM_MESSAGE_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldTraderID;
            public uint m_nDate;
            public uint m_nTime;
            public uint m_nCount;
            public ushort m_nReserve;
            public ushort m_nMsgType;
            public long m_nTraderID;
        }

        /// <summary>
        /// Consists of the header alone, so its marshaled size equals HEAD_LEN, which is 4.
        /// </summary>
        public struct OM_ONLINE_REQ
        {
            public IPRCommunication.HEAD m_Head;
        }

        /// <summary>
        /// Marshals to 56 bytes: header 0-4, m_nOldID 4-8, two bytes 8-10, ware ID 10-22, reserve
        /// 22-24, offset and count 24-32, m_nID 32-40 and nickname 40-56. The constant
        /// m_CANCEL_FLAT is not an instance field, so it takes no space.
        /// </summary>
        public struct OM_ORDER_QUERY_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldID;
            /// <summary>
            /// Storing an EREQ_TYPE here needs a cast to byte, as m_CANCEL_FLAT shows, and all five
            /// of its values fit.
            /// </summary>
            public byte m_nType;
            public byte m_nAttr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public char[] m_cWareID;
            /// <summary>
            /// The two reserve chars move the offset from 22 to 24, so m_nOffset is 4-aligned
            /// without hidden padding.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public char[] m_cReserve;
            public uint m_nOffset;
            public uint m_nCount;
            public long m_nID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public char[] m_cNickName;

            /// <summary>
            /// m_nType value: query a trader's filled and cancelled orders.
            /// </summary>
            public const byte m_CANCEL_FLAT = (byte)IPRCommunication.EREQ_TYPE.ETYPE_TRADER;
        }

        /// <summary>
        /// The user and password are byte arrays rather than char arrays, so their marshaling does
        /// not depend on CharSet. The struct totals 4 + 4 + 8 + 16, which is 32 bytes.
        /// </summary>
        public struct OM_SIMULATE_REGISTER_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nTrader;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public byte[] m_cUser;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] m_cPassword;
        }

        /// <summary>
        /// Marshals to 48 bytes: a 4-byte header, a uint error code, a 24-char user and a 16-char
        /// nickname. The private RSEND_ERR lists 0, 1 and 2, with MSG_OK as 0.
        /// </summary>
        public struct OSEND_LOGIN_INFO_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nErr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x18)]
            public char[] m_nUser;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public char[] m_cNickName;
            private enum RSEND_ERR
            {
                MSG_OK,
                MSG_MANAGER_NOEXSIST,
                MSG_TRADER_NOEXSIST
            }
        }

        /// <summary>
        /// The only struct with an explicit layout attribute. Pack=4 caps field alignment at 4, and
        /// CharSet.Auto lets the platform pick the character encoding, which on Windows is two-byte
        /// Unicode. Its char data therefore does not follow the one-byte ANSI width used by the
        /// other structs. m_cData declares a SizeConst of 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4, CharSet=CharSet.Auto)]
        public struct QAHEAD
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0)]
            public char[] m_cData;
        }

        /// <summary>
        /// Marshals to 12 bytes: the header, a uint date and a uint time.
        /// </summary>
        public struct QC_IDLE
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nDate;
            public uint m_nTime;
        }

        /// <summary>
        /// Marshals to 8 bytes: the header and a uint date.
        /// </summary>
        public struct QC_INIT_DATA_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nDate;
        }

        /// <summary>
        /// Marshals to 16 bytes of header and three ints. Market is declared inside but is not a
        /// field, so Marshal.SizeOf of this struct covers none of the market records.
        /// </summary>
        public struct QC_INIT_MARKET_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public int m_nDate;
            public int m_nMarketCount;
            public int m_nTime;

            /// <summary>
            /// Marshals to 40 bytes: a 4-byte market number, a 16-char name, two ints and a 12-char
            /// ware code.
            /// </summary>
            public struct Market
            {
                public int m_nMarket;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
                public char[] m_cName;
                public int m_nWareCount;
                public int m_nConvertFlag;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
                public char[] m_cWare;
            }
        }

        /// <summary>
        /// Marshals to 16 bytes. The 4 reserve chars round the header and two ints up from 12 to
        /// 16.
        /// </summary>
        public struct QC_INIT_WARE_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public int m_nDate;
            public int m_nCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public char[] m_cReserve;

            /// <summary>
            /// Values start at 0x41, so a zero-initialized WP matches no member.
            /// </summary>
            public enum WP
            {
                WP_POINT = 0x41,
                WP_RATIO = 0x42
            }

            /// <summary>
            /// Marshals to 116 bytes. The two char arrays take 44 bytes, and after them every short
            /// comes in a pair or is followed by a short, or sits next to the two one-byte chars.
            /// Every 4-byte field therefore stays aligned, and the struct's 4-byte alignment leaves
            /// no trailing padding.
            /// </summary>
            public struct Ware
            {
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
                public char[] m_cWare;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20)]
                public char[] m_cWareName;
                public uint m_nYDayPrice;
                public uint m_nUpLimitPrice;
                public uint m_nDwLimitPrice;
                public int m_nMaxOrderQty;
                public int m_nMinOrderUnit;
                public int m_nMinOrderPrice;
                public int m_nQuantityHand;
                public int m_nPriceHand;
                public short m_nMinLoss;
                public short m_nMinProfit;
                public int m_nMustMinLoss;
                public int m_nBrokerageValue;
                public int m_nBailValue;
                public int m_nBuyInterest;
                public int m_nSaleInterest;
                public char m_cBrokerageFlag;
                public char m_cBailFlag;
                public short m_nMarket;
                public int m_nFloat;
                public short m_nShowIndex;
                public short m_nPriorityLevel;
                public uint m_nPointDelta;
            }
        }

        /// <summary>
        /// Marshals to 8 bytes: the header, the ushort m_nErr and the ushort m_nSectionCount.
        /// TradingSection is a nested declaration, not part of that size.
        /// </summary>
        public struct QC_LOGIN_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public ushort m_nErr;
            public ushort m_nSectionCount;

            /// <summary>
            /// Numbering starts at 1 with no zero member. Compare m_nErr after casting, because a
            /// value of 0 corresponds to none of these names.
            /// </summary>
            public enum QC_LOGIN_ERR
            {
                NOSUPPORT_TERM = 1,
                ILLEGAL_USR_PWD = 2,
                BEYOND_USER_LIMIT = 3,
                SYS_NOT_INIT = 4
            }

            /// <summary>
            /// Values are 1 to 3, so 0 is not a named section type.
            /// </summary>
            public enum ST_TYPE
            {
                ST_AUCTION = 1,
                ST_BIDDING = 2,
                ST_CLOSE = 3
            }

            /// <summary>
            /// Marshals to 8 bytes: an int start time followed by two shorts.
            /// </summary>
            public struct TradingSection
            {
                public int m_nStartTime;
                public short m_nSectMin;
                public short m_nSectType;
            }
        }

        /// <summary>
        /// Marshals to 44 bytes: 4 + 20 + 16 + 1 + 3. User and password are byte arrays, so the
        /// caller supplies already encoded bytes.
        /// </summary>
        public struct QC_LOGIN_REQ
        {
            public IPRCommunication.HEAD m_Head;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
            public byte[] m_nUser;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] m_cPassword;
            /// <summary>
            /// sbyte ranges from -128 to 127, so byte values above 127 cannot be stored without a
            /// cast that makes them negative.
            /// </summary>
            public sbyte m_nStype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
            public char[] m_cReserve;
        }

        /// <summary>
        /// Marshals to 32 bytes. The header plus the 12-char ware code end at 16, three ints
        /// follow, and 4 reserve chars close the layout.
        /// </summary>
        public struct QC_WARE_DATE_KLINE_REQ
        {
            public IPRCommunication.HEAD m_Head;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public char[] m_cWare;
            public int m_nPeriod;
            public int m_nBeginDate;
            public int m_nEndDate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public char[] m_cReserve;
        }

        /// <summary>
        /// Marshals to 8 bytes. The two nested quotation types are declarations only and add
        /// nothing to that size.
        /// </summary>
        public struct QC_WARE_QUOT_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public int m_nCount;

            /// <summary>
            /// Marshals to 72 bytes. Five uint prices end at 40, so m_nContQty starts 8-aligned
            /// with no padding.
            /// </summary>
            public struct WareIndexQuot
            {
                public uint m_nDate;
                public uint m_nTime;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
                public char[] m_cWare;
                public uint m_nPrePrice;
                public uint m_nOpenPrice;
                public uint m_nHighPrice;
                public uint m_nLowPrice;
                public uint m_nNewPrice;
                public long m_nContQty;
                public long m_nMoney;
                public ushort m_nRiseCount;
                public ushort m_nFallCount;
                public uint m_nTotalStock1;
                public uint m_nDiffEntrust;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
                public char[] m_cReserve;
            }

            /// <summary>
            /// Marshals to 216 bytes. m_nTurnove ends at offset 44, so four padding bytes come
            /// before m_nContQty at 48, unlike WareIndexQuot where that long lands at 40. Each of
            /// the four uint arrays holds 5 entries, 20 bytes each.
            /// </summary>
            public struct WareQuot
            {
                public uint m_nDate;
                public uint m_nTime;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
                public char[] m_cWare;
                public uint m_nPrePrice;
                public uint m_nOpenPrice;
                public uint m_nHighPrice;
                public uint m_nLowPrice;
                public uint m_nNewPrice;
                public int m_nTurnove;
                public long m_nContQty;
                public long m_nMoney;
                public int m_nIncrease;
                public int m_nUpGad;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=5)]
                public uint[] m_nBidPrice;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=5)]
                public uint[] m_nBidQty;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=5)]
                public uint[] m_nOfferPrice;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=5)]
                public uint[] m_nOfferQty;
                public int m_nVolumeRatio;
                public int m_nCommittee;
                public int m_nInner;
                public int m_nOuter;
                public int m_nDiffEntrust;
                public int m_nCurrent;
                public long m_nCirculationShare;
                public long m_nTotalShare;
                public long m_nFlowMarketValue;
                public long m_nTotalMarketValue;
                public int m_nAvgPrice;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
                public char[] m_cReserve;
            }
        }

        /// <summary>
        /// m_pData has no MarshalAs attribute, unlike every other array here, so no fixed width is
        /// declared for it. QC_QUOT_REQ_TYPE takes 1 and 2, leaving 0 unnamed.
        /// </summary>
        public struct QC_WARE_QUOT_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public ushort m_nWareType;
            public ushort m_nCount;
            public char[] m_pData;

            public enum QC_QUOT_REQ_TYPE
            {
                WARE_SEARCH = 1,
                WARE_SUBSCRIBE = 2
            }
        }

        /// <summary>
        /// Marshals to 32 bytes: the header and three uints take 16, the 12-char ware code ends at
        /// 28 and the reserve ends at 32.
        /// </summary>
        public struct QC_WARE_TICK_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nTotal;
            public uint m_nStart;
            public uint m_nCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public char[] m_cWare;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public char[] m_cReserve;

            /// <summary>
            /// Marshals to 24 bytes: five uints followed by 4 reserve chars.
            /// </summary>
            public struct WareTick
            {
                public uint m_nDate;
                public uint m_nTime;
                public uint m_nLastPrice;
                public uint m_nQuantity;
                public uint m_nCount;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
                public char[] m_cReserve;
            }
        }

        /// <summary>
        /// Marshals to 24 bytes. The two shorts after the uint start fill 20 to 24.
        /// </summary>
        public struct QC_WARE_TICK_REQ
        {
            public IPRCommunication.HEAD m_Head;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public char[] m_cWare;
            public uint m_nStart;
            public short m_nCount;
            public short m_nDirector;

            /// <summary>
            /// Forward is 2 and Backwards is 1, declared in the reverse of their numeric order, so
            /// 0 names neither direction.
            /// </summary>
            public enum SELECT_DIR
            {
                Forward = 2,
                Backwards = 1
            }
        }

        /// <summary>
        /// Marshals to 24 bytes: the header and a uint take 8, two ushorts reach 12 and the ware
        /// code ends at 24.
        /// </summary>
        public struct QC_WARE_TREND_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nStart;
            public ushort m_nCount;
            public ushort m_nPeriod;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public char[] m_cWare;

            /// <summary>
            /// Marshals to 64 bytes. Six uints end at 24, so both longs start 8-aligned, and the
            /// four ints end at 56, ahead of m_nTotalShare.
            /// </summary>
            public struct WareTrend
            {
                public uint m_nDate;
                public uint m_nTime;
                public uint m_nOpenPrice;
                public uint m_nHighPrice;
                public uint m_nLowPrice;
                public uint m_nClosePrice;
                public long m_nQuantity;
                public long m_nMoney;
                public int m_nUpGad;
                public int m_nIncrease;
                public int m_nTurnove;
                public int m_nPrePrice;
                public long m_nTotalShare;
            }
        }

        /// <summary>
        /// Marshals to 24 bytes. The shorts m_nPeriod and m_nCount are followed by the uint
        /// m_nStart.
        /// </summary>
        public struct QC_WARE_TREND_REQ
        {
            public IPRCommunication.HEAD m_Head;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public char[] m_cWare;
            public short m_nPeriod;
            public short m_nCount;
            public uint m_nStart;

            /// <summary>
            /// The minute periods equal their length in minutes, from 1 to 60. EK_DAY, EK_WEEK and
            /// EK_MONTH are 1500, 1600 and 1700, which are not minute counts, so these values
            /// cannot be used as durations.
            /// </summary>
            public enum EKLINE_PERIOD
            {
                EK_MIN1 = 1,
                EK_MIN5 = 5,
                EK_MIN15 = 15,
                EK_MIN30 = 30,
                EK_MIN60 = 60,
                EK_DAY = 0x5dc,
                EK_WEEK = 0x640,
                EK_MONTH = 0x6a4
            }
        }

        /// <summary>
        /// Marshals to 168 bytes. The header and two shorts take 8, two ints reach 16, and then
        /// come a 24-char user and two 64-char strings. The private ELOGIN_TYPE numbers its members
        /// 0 to 4.
        /// </summary>
        public struct SEND_LOGIN_INFO_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public short m_nClientType;
            public short m_nUserType;
            public int m_nDate;
            public int m_nTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x18)]
            public char[] m_nUser;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x40)]
            public char[] m_cIP;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x40)]
            public char[] m_cMac;
            private enum ELOGIN_TYPE
            {
                ELOGIN_DEFAULT,
                ELOGIN_PC,
                ELOGIN_IOS,
                ELOGIN_AD,
                ELOGIN_WEB
            }
        }

        /// <summary>
        /// Marshals to 16 bytes. The header and the int error code fill 8, and the long trader ID
        /// follows aligned. The private CANCELERRTYPE uses 0 for CANCEL_OK.
        /// </summary>
        public struct TC_CANCEL_ORDER_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public int m_nErr;
            public long m_nTraderID;
            private enum CANCELERRTYPE
            {
                CANCEL_OK,
                CANCEL_TRADER_NOEXIST,
                ORDCK_SYS_NOALLOW_ORDER
            }
        }

        /// <summary>
        /// Marshals to 16 bytes. The CANCELTYPE values 0 to 4 fit the int m_nType directly once
        /// cast.
        /// </summary>
        public struct TC_CANCEL_ORDER_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public int m_nType;
            public long m_nTraderID;

            public enum CANCELTYPE
            {
                CANCEL_DEFAULT,
                CANCEL_ALL,
                CANCEL_BUY,
                CANCEL_SALE,
                CANCEL_LAST
            }
        }

        /// <summary>
        /// Marshals to 16 bytes of header, count and trader ID. CContract is a nested declaration
        /// only.
        /// </summary>
        public struct TC_CONTRACT_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nCount;
            public long m_nTraderID;

            /// <summary>
            /// Marshals to 88 bytes. Two one-byte chars and the ushort m_nFlatCount fill 60 to 64,
            /// and the 4 reserve chars bring m_nTrader to offset 80, both without padding.
            /// </summary>
            public struct CContract
            {
                public uint m_nDate;
                public uint m_nContNo;
                public uint m_nOrderDate;
                public uint m_nOrderNo;
                public uint m_nBorrowFlag;
                public uint m_nContNum;
                public uint m_nFlatNum;
                public int m_nContPrice;
                public int m_nProfitPrice;
                public int m_nLossPrice;
                public int m_nBailMoney;
                public uint m_nBrokerage;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
                public char[] m_cWareID;
                public char m_cBuyOrSal;
                public char m_cOpenOrFlat;
                public ushort m_nFlatCount;
                public uint m_nTime;
                public uint m_nInterest;
                public uint m_nPositionPrice;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
                public char[] m_cReserve;
                public long m_nTrader;
            }
        }

        /// <summary>
        /// Marshals to 24 bytes. The order is count, total, offset, while TC_ORDER_PAGE_QUERY_ANSW
        /// uses total, offset, count. The sizes match, but reading one with the other's layout
        /// swaps the values.
        /// </summary>
        public struct TC_CONTRACT_PAGE_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nCount;
            public uint m_nTotal;
            public uint m_nOffset;
            public long m_nTraderID;
        }

        /// <summary>
        /// Same shape as TC_ORDER_PAGE_QUERY_REQ: the header, three uints and a long, 24 bytes in
        /// all.
        /// </summary>
        public struct TC_CONTRACT_PAGE_QUERY_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nRes;
            public uint m_nOffset;
            public uint m_nCount;
            public long m_nTraderID;
        }

        /// <summary>
        /// Marshals to 16 bytes, the same shape as TC_ORDER_QUERY_REQ and TC_POSITION_QUERY_REQ.
        /// </summary>
        public struct TC_CONTRACT_QUERY_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldTraderID;
            public long m_nTraderID;
        }

        /// <summary>
        /// Marshals to 8 bytes: the header and a uint time. ETS_SYS_STATE numbers its states 0 to 5
        /// in declaration order.
        /// </summary>
        public struct TC_IDLE
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nTime;

            public enum ETS_SYS_STATE
            {
                ESYS_INITIALIZATION,
                ESYS_AUCTION,
                ESYS_BIDDING,
                ESYS_TEMPORARY_CLOSE,
                ESYS_CLOSE,
                ESYS_SHUTDOWN
            }
        }

        /// <summary>
        /// Marshals to 24 bytes. The header and three 4-byte fields place m_nTraderID at 16.
        /// </summary>
        public struct TC_LOGIN_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nErr;
            public uint m_nOldTraderID;
            public int m_nValidDays;
            public long m_nTraderID;

            /// <summary>
            /// Codes run from 1 to 10 with no zero member.
            /// </summary>
            public enum TC_LOGIN_ERR
            {
                NOSUPPORT_TERM = 1,
                ILLEGAL_USR_PWD = 2,
                USER_LOGINED = 3,
                SYS_NOT_INIT = 4,
                LOGIN_FORBID = 5,
                IP_FORBID = 6,
                ILLEGAL_BROKER = 7,
                USER_DELETED = 8,
                IS_ORGANIZATION = 9,
                OTHER_USER_LOGINED = 10
            }
        }

        /// <summary>
        /// Also marshals to 44 bytes. Compared with QC_LOGIN_REQ, the three reserve chars become
        /// m_bFlag plus two reserve bytes, keeping both login requests the same size.
        /// </summary>
        public struct TC_LOGIN_REQ
        {
            public IPRCommunication.HEAD m_Head;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
            public byte[] m_nUser;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x10)]
            public byte[] m_cPassword;
            public sbyte m_nStype;
            public sbyte m_bFlag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] m_cReserve;
        }

        /// <summary>
        /// Marshals to 24 bytes, with m_nTrader at offset 16.
        /// </summary>
        public struct TC_ORDER_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOrderDate;
            public uint m_nOrderNo;
            public int m_nRet;
            public long m_nTrader;

            /// <summary>
            /// Error codes run without gaps from 1 to 0x22, which is 34. Two of them are written in
            /// decimal, 20 and 30, and neither value is repeated.
            /// </summary>
            public enum ORDER_ERR
            {
                ORDCK_WARE_NOEXIST = 1,
                ORDCK_SYS_NOALLOW_ORDER = 2,
                ORDCK_CANNT_WRITE_FILE = 3,
                ORDCK_TRADER_INVALID = 4,
                ORDCK_FLAT_NOTFOUND_OPEN = 5,
                ORDCK_BUSITYPE_VALID = 6,
                ORDCK_OPENFLAT_VALID = 7,
                ORDCK_CANCEL_VALID = 8,
                ORDCK_QUOTITY_VALID = 9,
                ORDCK_NOT_CHANGE_UNIT_INTEGER = 10,
                ORDCK_NOT_CHANGE_PRICE_INTEGER = 11,
                ORDCK_NOT_IN_EFFECTIVE_PRICE = 12,
                ORDCK_TRANSFERABLE_SHORTAGE = 13,
                ORDCK_TRANSFER_DIRECTION_ERR = 14,
                ORDCK_ALLCONTRACT_CANNT_CANNCEL = 15,
                ORDCK_PROFIT_PRICE_VALID = 0x10,
                ORDCK_LOSS_PRICE_VALID = 0x11,
                ORDCK_ORIGINAL_ORDER_VALID = 0x12,
                ORDCK_MARKET_ORDER_VALID = 0x13,
                ORDCK_TRADER_FORBID = 20,
                ORDCK_TRADER_WARE_FORBID = 0x15,
                ORDCK_TRADER_MONEY_AVAILABLE = 0x16,
                ORDCK_ORDER_EXCHANGED = 0x17,
                ORDCK_OPEN_FORBID = 0x18,
                ORDCK_FLAT_FORBID = 0x19,
                ORDCK_LOSSOPEN_FORBID = 0x1a,
                ORDCK_LOSSFLAT_FORBID = 0x1b,
                ORDCK_OVERDUE = 0x1c,
                ORDCK_OVER_TRADER_CONTQTY = 0x1d,
                ORDCK_OVER_WARE_CONTQTY = 30,
                ORDCK_WARE_NOT_TRADE = 0x1f,
                ORDCK_OVER_WARE_BORROW_QTY = 0x20,
                ORDCK_WARE_NOT_EMPTY = 0x21,
                ORDCK_PRICE_VALID = 0x22
            }
        }

        /// <summary>
        /// Marshals to 24 bytes in the order total, offset, count. TC_CONTRACT_PAGE_ANSW puts count
        /// first.
        /// </summary>
        public struct TC_ORDER_PAGE_QUERY_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nTotal;
            public uint m_nOffset;
            public uint m_nCount;
            public long m_nTraderID;
        }

        public struct TC_ORDER_PAGE_QUERY_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nRes;
            public uint m_nOffset;
            public uint m_nCount;
            public long m_nTraderID;
        }

        /// <summary>
        /// Marshals to 16 bytes. The nested COrder is a declaration only.
        /// </summary>
        public struct TC_ORDER_QUERY_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nCount;
            public long m_nTraderID;

            /// <summary>
            /// Marshals to 72 bytes. The two chars and the short end at 60, and the 4 reserve chars
            /// put m_nTraderID at 64.
            /// </summary>
            public struct COrder
            {
                public uint m_nDate;
                public uint m_nSerialNo;
                public uint m_nBorrowFlag;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
                public char[] m_cWareID;
                public int m_nPrice;
                public int m_nProfitPrice;
                public int m_nLossPrice;
                public int m_nQuotity;
                public int m_nContNum;
                public int m_nTime;
                public uint m_nBrokerage;
                public uint m_nBailMoney;
                public char m_cBuyOrSal;
                public char m_cOpenOrFlat;
                public short m_nOrderType;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
                public char[] m_cReserve;
                public long m_nTraderID;
            }
        }

        public struct TC_ORDER_QUERY_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldTraderID;
            public long m_nTraderID;
        }

        /// <summary>
        /// Marshals to 64 bytes. The ware code ends at 28, four uint prices and the int quantity
        /// reach 48, and the two chars plus the short end at 52. The int time ends at 56, so
        /// m_nTraderID is aligned. Here m_cOpenOrFlat comes before m_cBuyOrSal, the reverse of the
        /// record structs.
        /// </summary>
        public struct TC_ORDER_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldTraderID;
            public uint m_nDate;
            public uint m_nSerialNo;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public char[] m_cWare;
            /// <summary>
            /// Prices are uint here, while the order and contract records report them as int.
            /// </summary>
            public uint m_nPrice;
            public uint m_nProfitPrice;
            public uint m_nLossPrice;
            public uint m_nFloatPrice;
            public int m_nQuotity;
            public char m_cOpenOrFlat;
            public char m_cBuyOrSal;
            public short m_nOrderType;
            public int m_nTime;
            public long m_nTraderID;

            /// <summary>
            /// 0x42, 0x53 and 0x43 are all below 128, so each fits a one-byte ANSI char field once
            /// cast to char.
            /// </summary>
            public enum ENUM_BUSINESS
            {
                ORDBT_BUY = 0x42,
                ORDBT_SALE = 0x53,
                ORDBT_CANCEL = 0x43
            }

            /// <summary>
            /// 0x41 and 0x42 both fit a one-byte char, and 0 is not a member.
            /// </summary>
            public enum ENUM_EXCHANGE
            {
                ORDEC_OPEN = 0x41,
                ORDEC_FLAT = 0x42
            }

            /// <summary>
            /// Values 0 to 6 by position, with ORD_NORMAL as 0. They fit the short m_nOrderType.
            /// </summary>
            public enum ENUM_TYPE
            {
                ORD_NORMAL,
                ORD_MARKET1,
                ORD_MARKET2,
                ORD_EDIT,
                ORD_LIMIT_CAL,
                ORD_ZSPC_CAL,
                ORD_ZYPC_CAL
            }
        }

        /// <summary>
        /// Marshals to 16 bytes. CPosition is nested but is not a field.
        /// </summary>
        public struct TC_POSITION_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nCount;
            public long m_nTraderID;

            /// <summary>
            /// Marshals to 96 bytes. The ware code and three uints end at 24, so the longs
            /// m_nProfit and m_nContMoney start aligned. The uint and seven ints after them end at
            /// 72, ahead of the last three longs.
            /// </summary>
            public struct CPosition
            {
                [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
                public char[] m_cWareID;
                public uint m_nBuyTotal;
                public uint m_nSaleTotal;
                public uint m_nInitTotal;
                public long m_nProfit;
                public long m_nContMoney;
                public uint m_nFrozenTotal;
                public int m_nFrozenBorrowQuantity;
                public int m_nBorrowQuantity;
                public int m_nBackQuantity;
                public int m_nCanUseQuantity;
                public int m_nPositionQuantity;
                public int m_nAvgPrice;
                public int m_nProfitLossRate;
                public long m_nHoldValue;
                public long m_nMarketValue;
                public long m_nFloatProfitLoss;
            }
        }

        /// <summary>
        /// Same 16-byte shape as the order and contract query requests.
        /// </summary>
        public struct TC_POSITION_QUERY_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldTraderID;
            public long m_nTraderID;
        }

        /// <summary>
        /// Marshals to 8 bytes: the header and 4 reserve chars.
        /// </summary>
        public struct TC_SIMULATE_REGISTER_REQ
        {
            public IPRCommunication.HEAD m_Head;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public char[] m_cReserve;
        }

        /// <summary>
        /// Marshals to 216 bytes. m_nOldTrader fills 4 to 8, then twelve longs follow.
        /// m_nLastTradeDate and m_nLastTradeTime together take one 8-byte slot, so the thirteen
        /// longs after them stay aligned with no padding.
        /// </summary>
        public struct TC_TRADER_MONEY_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldTrader;
            public long m_nTrader;
            public long m_nBalance;
            public long m_nCredit;
            public long m_nInterest;
            public long m_nInMoney;
            public long m_nOutMoney;
            public long m_nBailMoney;
            public long m_nBrokerage;
            public long m_nProfitLoss;
            public long m_nFloatProfitLoss;
            public long m_nNetAssets;
            public long m_nTempBrokerage;
            public uint m_nLastTradeDate;
            public uint m_nLastTradeTime;
            public long m_nVirtualMoney;
            public long m_nReplyBailMoney;
            public long m_nReplyBrokerage;
            public long m_nTempBail;
            public long m_nBorrowBailMoney;
            public long m_nRemain;
            public long m_nCanUseMoney;
            public long m_nCanOutMoney;
            public long m_nTotalMarket;
            public long m_nRaiseGoods;
            public long m_nRaiseFunds;
            public long m_nBuyContMoney;
            public long m_nSaleContMoney;
        }

        /// <summary>
        /// Marshals to 24 bytes. The uint date ends at 20 and the 4-char reserve brings the total
        /// to 24.
        /// </summary>
        public struct TC_TRADER_MONEY_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldTraderID;
            public long m_nTraderID;
            public uint m_nDate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public char[] m_cRes;
        }

        /// <summary>
        /// Marshals to 48 bytes. The ware code ends at 28, and the 4 reserve chars move the offset
        /// to 32, so the two quantity longs start aligned.
        /// </summary>
        public struct TC_TRADER_WARE_QUANTITY_QUERY_ANSW
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldTraderID;
            public long m_nTraderID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public char[] m_cWare;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
            public char[] m_cReserve;
            public long m_nBuyQuantity;
            public long m_nSaleQuantity;
        }

        /// <summary>
        /// Marshals to 32 bytes. The ware code ends at 28 and the int m_nPrice fills 28 to 32.
        /// </summary>
        public struct TC_TRADER_WARE_QUANTITY_QUERY_REQ
        {
            public IPRCommunication.HEAD m_Head;
            public uint m_nOldTraderID;
            public long m_nTraderID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=12)]
            public char[] m_cWare;
            public int m_nPrice;
        }
    }
}
