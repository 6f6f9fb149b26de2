/*
 * Turns one raw cancel record into a display row. Dates and times become text, the ware id is read
 * and named from AppDataCenter, the price is converted for display, and the side and open/close
 * codes become text through OrderText.
 */
using TradeClient.DataCenter;
using TradeClient.Utils;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Model
{
    /// <summary>
    /// 撤单一行（OM_CANCELLATION_QUERY_ANSW.COrder）
    /// </summary>
    public class CancelOrderModel
    {
        public string M_nCancelDate { get; set; }
        public uint M_nCancelSerialNo { get; set; }
        public string M_nDate { get; set; }
        public uint M_nSerialNo { get; set; }
        public string M_cWareID { get; set; }
        public string M_cWareName { get; set; }
        public string M_nPrice { get; set; }
        public int M_nQuotity { get; set; }
        public int M_nCancelNum { get; set; }
        public string M_nTime { get; set; }
        public string M_cBuyOrSal { get; set; }
        public string M_cOpenOrFlat { get; set; }
        public long M_nTrader { get; set; }

        public CancelOrderModel(OM_CANCELLATION_QUERY_ANSW.COrder order)
        {
            // Both the cancel date and the original order date go through the same date conversion
            // to YYYYMMDD text.
            M_nCancelDate = IPRUtil.UInt32DateToYYYYMMDDFromUInt32(order.m_nCancelDate);
            M_nCancelSerialNo = order.m_nCancelSerialNo;
            M_nDate = IPRUtil.UInt32DateToYYYYMMDDFromUInt32(order.m_nDate);
            M_nSerialNo = order.m_nSerialNo;
            M_cWareID = IPRUtil.StringFromCharArray(order.m_cWareID);
            // The name is looked up from the ware id just read, using the ware list held in
            // AppDataCenter.
            M_cWareName = AppDataCenter.SharedInstance.GetWareNameByWareId(M_cWareID);
            M_nPrice = IPRUtil.GetShowPriceString(order.m_nPrice.ToString());
            M_nQuotity = order.m_nQuotity;
            M_nCancelNum = order.m_nCancelNum;
            M_nTime = IPRUtil.StringTimeHHMMSSFromInt(order.m_nTime);
            // OrderText maps the side and open/close codes to display text.
            M_cBuyOrSal = OrderText.BuyOrSale(order.m_cBuyOrSal);
            M_cOpenOrFlat = OrderText.OpenOrFlat(order.m_cOpenOrFlat);
            M_nTrader = order.m_nTrader;
        }
    }
}
