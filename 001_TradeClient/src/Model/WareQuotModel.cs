/*
 * Copies one ware quotation record into a class. Only the ware code is converted, to a string
 * through IPRUtil; dates, times, prices, volumes and money stay in raw protocol units. Unlike the
 * other models, it exposes public fields rather than properties.
 */
using TradeClient.Utils;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Model
{
    /// <summary>
    /// 一个商品的最新报价（QC_WARE_QUOT_ANSW.WareQuot，商品代码为字符串）
    /// </summary>
    public class WareQuotModel
    {
        public string m_cWare;
        public uint m_nDate;
        public uint m_nTime;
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
        public uint[] m_nBidPrice;
        public uint[] m_nBidQty;
        public uint[] m_nOfferPrice;
        public uint[] m_nOfferQty;
        public long m_nTotalShare;

        public WareQuotModel(QC_WARE_QUOT_ANSW.WareQuot quot)
        {
            m_cWare = IPRUtil.StringFromCharArray(quot.m_cWare);
            m_nDate = quot.m_nDate;
            m_nTime = quot.m_nTime;
            m_nPrePrice = quot.m_nPrePrice;
            m_nOpenPrice = quot.m_nOpenPrice;
            m_nHighPrice = quot.m_nHighPrice;
            m_nLowPrice = quot.m_nLowPrice;
            m_nNewPrice = quot.m_nNewPrice;
            m_nTurnove = quot.m_nTurnove;
            m_nContQty = quot.m_nContQty;
            m_nMoney = quot.m_nMoney;
            m_nIncrease = quot.m_nIncrease;
            m_nUpGad = quot.m_nUpGad;
            // The four depth arrays are assigned, not copied, so this model and the source record
            // share the same array objects.
            m_nBidPrice = quot.m_nBidPrice;
            m_nBidQty = quot.m_nBidQty;
            m_nOfferPrice = quot.m_nOfferPrice;
            m_nOfferQty = quot.m_nOfferQty;
            m_nTotalShare = quot.m_nTotalShare;
        }
    }
}
