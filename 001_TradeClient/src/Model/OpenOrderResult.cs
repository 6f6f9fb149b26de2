/*
 * Holds one executed contract from the contract query answer. The parameterised constructor copies
 * most numeric fields as they arrive, so prices, profit and loss prices and bail money stay in
 * protocol units. Only the ware id, date, brokerage and time become display strings. The empty
 * constructor leaves every field at its default, for callers that fill the properties themselves.
 */
using TradeClient.Utils;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Model
{
    /// <summary>
    /// 成交一行（TC_CONTRACT_ANSW.CContract）
    /// </summary>
    public class OpenOrderResult
    {
        public string M_cWareID { get; set; }
        public string M_nDate { get; set; }
        public uint M_nContNo { get; set; }
        public uint M_nOrderDate { get; set; }
        public uint M_nOrderNo { get; set; }
        public long M_nTrader { get; set; }
        public uint M_nContNum { get; set; }
        public uint M_nFlatNum { get; set; }
        public int M_nContPrice { get; set; }
        public int M_nProfitPrice { get; set; }
        public int M_nLossPrice { get; set; }
        public uint M_nBailMoney { get; set; }
        public string M_nBrokerage { get; set; }
        public char M_cBuyOrSal { get; set; }
        /// <summary>
        /// Unlike the other properties, this one starts with a lower-case m, and binding paths must
        /// use that exact spelling.
        /// </summary>
        public char m_cOpenOrFlat { get; set; }
        public ushort M_nFlatCount { get; set; }
        public string M_nTime { get; set; }

        public OpenOrderResult()
        {
        }

        public OpenOrderResult(TC_CONTRACT_ANSW.CContract contract)
        {
            M_cWareID = IPRUtil.StringFromCharArray(contract.m_cWareID);
            M_nDate = IPRUtil.UInt32DateToYYYYMMDDFromUInt32(contract.m_nDate);
            M_nContNo = contract.m_nContNo;
            M_nOrderDate = contract.m_nOrderDate;
            M_nOrderNo = contract.m_nOrderNo;
            M_nTrader = contract.m_nTrader;
            M_nContNum = contract.m_nContNum;
            M_nFlatNum = contract.m_nFlatNum;
            M_nContPrice = contract.m_nContPrice;
            M_nProfitPrice = contract.m_nProfitPrice;
            M_nLossPrice = contract.m_nLossPrice;
            M_nBailMoney = (uint)contract.m_nBailMoney;
            M_nBrokerage = IPRUtil.GetShowPriceString(contract.m_nBrokerage.ToString());
            M_cBuyOrSal = contract.m_cBuyOrSal;
            m_cOpenOrFlat = contract.m_cOpenOrFlat;
            M_nFlatCount = contract.m_nFlatCount;
            // The time is cast to int because the formatting helper takes an int.
            M_nTime = IPRUtil.StringTimeHHMMSSFromInt((int)contract.m_nTime);
        }
    }
}
