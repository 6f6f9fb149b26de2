namespace BellaTix.DataSource
{
    /// <summary>
    /// 交易节：StartTime、SectMin 为分钟数，SectType 2 为交易时段
    /// </summary>
    public class PELVONORTradeSection
    {
        public int StartTime;
        public int SectMin;
        public int SectType;
    }
}
