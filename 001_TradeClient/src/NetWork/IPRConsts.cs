/*
 * Collects protocol constants: the packet type codes used in packet headers, fixed field lengths,
 * reserved-field sizes, the login source type, the data control type and message kinds. Most
 * request codes reuse IPRCommunication constants, so the two names cannot drift apart. Each answer
 * code is its request code with bit 0x80 set. The nested static classes only group constants;
 * nothing here holds state.
 */
namespace TradeClient.NetWork
{
    /// <summary>
    /// 协议常量：包类型与字段长度。包类型的取值源码里没有，取自 IPRCommunication 中同义的常量，
    /// 其余应答取请求值加 0x80，各值互不相同。
    /// </summary>
    public static class IPRConsts
    {
        /// <summary>
        /// Backed by byte, so every value must fit 0 to 255. OR-ing 0x80 gives a distinct answer
        /// code only when the request code is below 0x80; a code that already has that bit would
        /// map to itself.
        /// </summary>
        public enum Packet : byte
        {
            PTYPE_TC_LOGIN_REQ = IPRCommunication.IPR_LOGIN,
            PTYPE_IDLE = IPRCommunication.IPR_IDLE,
            PTYPE_TC_ORDER_REQ = IPRCommunication.IPR_DO_ORDER,
            PTYPE_TC_ORDER_QUERY_REQ = IPRCommunication.IPR_ORDER_RECORD,
            PTYPE_TC_CONTRACT_QUERY_REQ = IPRCommunication.IPR_CONTRACT_RECORD,
            PTYPE_QC_INIT_DATA_REQ = IPRCommunication.IPR_QUOTATION_INIT,
            PTYPE_QC_INIT_MARKET_ANSW = IPRCommunication.IPR_QUOTATION_INIT_MARKET,
            PTYPE_QC_INIT_WARE_ANSW = IPRCommunication.IPR_QUOTATION_INIT_WARE,
            PTYPE_QC_WARE_QUOT_REQ = IPRCommunication.BULL_QUOTATION_RECORD,
            PTYPE_QC_WARE_TREND_REQ = IPRCommunication.IPR_QUOTATION_TEND,
            PTYPE_TC_TRADER_MONEY_REQ = IPRCommunication.IPR_MONEY_RECORD,
            PTYPE_OM_MESSAGE_ANSW = IPRCommunication.IPR_MESSAGE,
            PTYPE_OM_ONLINE_REQ = IPRCommunication.IPR_QUERY_ONLINE,
            /// <summary>
            /// This is the only code written as a literal rather than taken from an
            /// IPRCommunication constant.
            /// </summary>
            PTYPE_QC_LOGIN_REQ = 0x21,
            PTYPE_STATIC_9 = IPRCommunication.IPR_QC_IDLE,
            PTYPE_TC_SIMULATE_REGISTER_REQ = IPRCommunication.BULL_SIMULATE_REGISTER,
            PTYPE_OM_ORDER_QUERY_REQ = IPRCommunication.BULL_QUERY_CANCELLATION,
            PTYPE_QC_KLINE_HIST_REQ = IPRCommunication.BULL_WARE_DATE_KLINE,
            PTYPE_TC_POSITION_QUERY_REQ = IPRCommunication.BULL_POSITION_RECORD,
            PTYPE_TC_TRADER_WARE_QUANTITY_QUERY_REQ = IPRCommunication.BULL_QUERY_WARE_QUANTITY,
            PTYPE_QC_WARE_TICK_REQ = IPRCommunication.BULL_QUERY_WARE_TICK,
            PTYPE_TC_ORDER_PAGE_QUERY_REQ = IPRCommunication.IPR_ORDER_PAGE_RECORD,
            PTYPE_TC_CONTRACT_PAGE_QUERY_REQ = IPRCommunication.IPR_CONTRACT_PAGE_RECORD,
            PTYPE_SEND_LOGIN_INFO_REQ = IPRCommunication.BULL_SEND_LOGIN_INFO,
            PTYPE_BEGIN_TIME = IPRCommunication.BULL_GET_QS_TIME,
            PTYPE_TC_CANCELLATION_ORDER_REQ = IPRCommunication.BULL_CANCEL_ORDER,

            /// <summary>
            /// For example, a request code of 0x05 gives 0x05 | 0x80 = 0x85 as its answer code.
            /// </summary>
            PTYPE_TC_LOGIN_ANSW = PTYPE_TC_LOGIN_REQ | 0x80,
            PTYPE_TC_ORDER_ANSW = PTYPE_TC_ORDER_REQ | 0x80,
            PTYPE_TC_ORDER_QUERY_ANSW = PTYPE_TC_ORDER_QUERY_REQ | 0x80,
            PTYPE_TC_CONTRACT_QUERY_ANSW = PTYPE_TC_CONTRACT_QUERY_REQ | 0x80,
            PTYPE_QC_WARE_QUOT_ANSW = PTYPE_QC_WARE_QUOT_REQ | 0x80,
            PTYPE_QC_WARE_TREND_ANSW = PTYPE_QC_WARE_TREND_REQ | 0x80,
            PTYPE_TC_TRADER_MONEY_ANSW = PTYPE_TC_TRADER_MONEY_REQ | 0x80,
            PTYPE_OM_ONLINE_ANSW = PTYPE_OM_ONLINE_REQ | 0x80,
            PTYPE_OM_SIMULATE_REGISTER_ANSW = PTYPE_TC_SIMULATE_REGISTER_REQ | 0x80,
            PTYPE_OM_ORDER_QUERY_ANSW = PTYPE_OM_ORDER_QUERY_REQ | 0x80,
            PTYPE_QC_KLINE_HIST_ANSW = PTYPE_QC_KLINE_HIST_REQ | 0x80,
            PTYPE_TC_POSITION_QUERY_ANSW = PTYPE_TC_POSITION_QUERY_REQ | 0x80,
            PTYPE_TC_TRADER_WARE_QUANTITY_QUERY_ANSW = PTYPE_TC_TRADER_WARE_QUANTITY_QUERY_REQ | 0x80,
            PTYPE_QC_TICK_ANSW = PTYPE_QC_WARE_TICK_REQ | 0x80,
            PTYPE_TC_ORDER_PAGE_QUERY_ANSW = PTYPE_TC_ORDER_PAGE_QUERY_REQ | 0x80,
            PTYPE_TC_CONTRACT_PAGE_QUERY_ANSW = PTYPE_TC_CONTRACT_PAGE_QUERY_REQ | 0x80,
            PTYPE_SEND_LOGIN_INFO_ANSW = PTYPE_SEND_LOGIN_INFO_REQ | 0x80,
            PTYPE_TC_CANCELLATION_ORDER_ANSW = PTYPE_TC_CANCELLATION_ORDER_REQ | 0x80
        }

        /// <summary>
        /// Follows IPRCommunication.MAX_WARE_LEN, the same length the order page uses when copying
        /// ware ids into order requests.
        /// </summary>
        public const int WareIDLen = IPRCommunication.MAX_WARE_LEN;
        public const int UserNameLen = 20;
        /// <summary>
        /// 16 bytes matches the length of an MD5 digest.
        /// </summary>
        public const int UserPwdMD5Len = 16;

        public static class UserRevery
        {
            public const int SIZE_USER_RESERVE = 2;
            public const int SIZE_QC_RESERVE = 3;
            public const int SIZE_OM_QUERY_RESERVE = 2;
        }

        public static class UserSType
        {
            /// <summary>
            /// The constant cast to sbyte only compiles if the enum's PC value fits -128 to 127.
            /// </summary>
            public const sbyte SType_PC = (sbyte)IPRCommunication.LOGIN_TYPE.PC;
        }

        public static class DataCtrlType
        {
            /// <summary>
            /// TYPE_QUOT is narrowed to sbyte the same way, checked at compile time.
            /// </summary>
            public const sbyte DCTYPE_HQ = (sbyte)IPRCommunication.TYPE_QUOT;
        }

        public static class MessageType
        {
            public const ushort MSG_INFORM = 1;
            public const ushort MSG_INFORM_BLACK = 2;
        }
    }
}
