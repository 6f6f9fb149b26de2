/*
 * Holds one bar: date, time, unsigned open, high, low and close, volume and amount as long, change
 * fields, previous price and total share count.
 */
namespace BellaTix
{
    /// <summary>
    /// 一根K线（分时点），字段与 QC_WARE_TREND_ANSW.WareTrend 相同
    /// </summary>
    public class INBKLineItemModel
    {
        public uint Date;
        public uint Time;
        public uint Open;
        public uint High;
        public uint Low;
        public uint Close;
        public long Volume;
        public long Amount;
        public int UpGad;
        public int Increase;
        public int Turnove;
        public int PrePrice;
        public long TotalShare;
    }
}
