/*
 * Converts one raw order record from the order query answer into display-ready values for a list
 * of today's orders. The constructor turns the date, time and money fields into strings through
 * IPRUtil and looks up the ware name for the ware id in AppDataCenter. OrderText maps the buy/sell
 * and open/close flag chars to Chinese text. The serial number, ware id and formatted date stay
 * readable so the order page can build a cancel request from a row.
 */
using TradeClient.DataCenter;
using TradeClient.Utils;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Model
{
    /// <summary>
    /// 当日委托一行（TC_ORDER_QUERY_ANSW.COrder，价格为显示值）
    /// </summary>
    public class EntrustOrderResult
    {
        public string M_nDate { get; set; }
        public uint M_nSerialNo { get; set; }
        public string M_cWareID { get; set; }
        public string M_cWareName { get; set; }
        public string M_nPrice { get; set; }
        public string M_nProfitPrice { get; set; }
        public string M_nLossPrice { get; set; }
        public int M_nQuotity { get; set; }
        public int M_nContNum { get; set; }
        public string M_nTime { get; set; }
        public string M_nBrokerage { get; set; }
        public string M_nBailMoney { get; set; }
        public string M_cBuyOrSal { get; set; }
        public string M_cOpenOrFlat { get; set; }
        public short M_nOrderType { get; set; }
        public long M_nTraderID { get; set; }

        public EntrustOrderResult(TC_ORDER_QUERY_ANSW.COrder order)
        {
            M_nDate = IPRUtil.UInt32DateToYYYYMMDDFromUInt32(order.m_nDate);
            M_nSerialNo = order.m_nSerialNo;
            M_cWareID = IPRUtil.StringFromCharArray(order.m_cWareID);
            // The name comes from AppDataCenter's ware data, not from the order record itself.
            M_cWareName = AppDataCenter.SharedInstance.GetWareNameByWareId(M_cWareID);
            M_nPrice = IPRUtil.GetShowPriceString(order.m_nPrice.ToString());
            M_nProfitPrice = IPRUtil.GetShowPriceString(order.m_nProfitPrice.ToString());
            M_nLossPrice = IPRUtil.GetShowPriceString(order.m_nLossPrice.ToString());
            M_nQuotity = order.m_nQuotity;
            M_nContNum = order.m_nContNum;
            M_nTime = IPRUtil.StringTimeHHMMSSFromInt(order.m_nTime);
            M_nBrokerage = IPRUtil.GetShowPriceString(order.m_nBrokerage.ToString());
            M_nBailMoney = IPRUtil.GetShowPriceString(order.m_nBailMoney.ToString());
            M_cBuyOrSal = OrderText.BuyOrSale(order.m_cBuyOrSal);
            M_cOpenOrFlat = OrderText.OpenOrFlat(order.m_cOpenOrFlat);
            M_nOrderType = order.m_nOrderType;
            M_nTraderID = order.m_nTraderID;
        }
    }

    /// <summary>
    /// 买卖、开平标志的显示文字
    /// </summary>
    internal static class OrderText
    {
        public static string BuyOrSale(char flag)
        {
            // Any flag other than buy or sale, including the cancel flag, shows as 撤单.
            return flag == (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_BUY ? "买入" : flag == (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_SALE ? "卖出" : "撤单";
        }

        public static string OpenOrFlat(char flag)
        {
            // Only the open flag shows 开仓; every other char shows 平仓.
            return flag == (char)TC_ORDER_REQ.ENUM_EXCHANGE.ORDEC_OPEN ? "开仓" : "平仓";
        }
    }
}
