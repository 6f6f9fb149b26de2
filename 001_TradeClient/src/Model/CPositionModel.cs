/*
 * Turns one raw position record into a display row. The ware id is read from its char array, and
 * the name is looked up in AppDataCenter. Counts are copied as they are, and all price and money
 * fields are converted to display strings.
 */
using TradeClient.DataCenter;
using TradeClient.Utils;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Model
{
    /// <summary>
    /// 持仓一行（TC_POSITION_ANSW.CPosition）
    /// </summary>
    public class CPositionModel
    {
        public string M_cWareID { get; set; }
        public string M_cWareName { get; set; }
        public uint M_nBuyTotal { get; set; }
        public uint M_nSaleTotal { get; set; }
        public int M_nPositionQuantity { get; set; }
        public int M_nAvailNum { get; set; }
        public uint M_nFrozenTotal { get; set; }
        public string M_nAvgPrice { get; set; }
        public string M_nHoldValue { get; set; }
        public string M_nMarketValue { get; set; }
        public string M_nFloatProfitLoss { get; set; }
        public string M_nProfit { get; set; }

        public CPositionModel(TC_POSITION_ANSW.CPosition position)
        {
            M_cWareID = IPRUtil.StringFromCharArray(position.m_cWareID);
            // The name depends on the ware list already loaded in AppDataCenter at construction
            // time.
            M_cWareName = AppDataCenter.SharedInstance.GetWareNameByWareId(M_cWareID);
            M_nBuyTotal = position.m_nBuyTotal;
            M_nSaleTotal = position.m_nSaleTotal;
            M_nPositionQuantity = position.m_nPositionQuantity;
            // The available quantity is the record's m_nCanUseQuantity.
            M_nAvailNum = position.m_nCanUseQuantity;
            M_nFrozenTotal = position.m_nFrozenTotal;
            // Each amount passes its decimal text through GetShowPriceString, the same conversion
            // CoreMoneyControl uses for money.
            M_nAvgPrice = IPRUtil.GetShowPriceString(position.m_nAvgPrice.ToString());
            M_nHoldValue = IPRUtil.GetShowPriceString(position.m_nHoldValue.ToString());
            M_nMarketValue = IPRUtil.GetShowPriceString(position.m_nMarketValue.ToString());
            M_nFloatProfitLoss = IPRUtil.GetShowPriceString(position.m_nFloatProfitLoss.ToString());
            M_nProfit = IPRUtil.GetShowPriceString(position.m_nProfit.ToString());
        }
    }
}
