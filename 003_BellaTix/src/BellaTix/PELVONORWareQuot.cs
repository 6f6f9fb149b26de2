/*
 * Holds one quote for a ware: id, date, time, latest and previous price, change fields, quantity,
 * money, shares, and bid and offer.
 */
namespace BellaTix
{
    /// <summary>
    /// 一条行情，用来更新各周期的K线
    /// </summary>
    public class PELVONORWareQuot
    {
        public string WareId;
        public int Date;
        public int Time;
        public int NewPrice;
        public int PrePrice;
        public int UpGad;
        public int Increase;
        public int Turnove;
        public long ContQty;
        public long Money;
        public long TotalShare;
        public uint m_nBidPrice;
        public uint m_nOfferPrice;
        public int m_nGapUad;
    }
}
