/*
 * Holds a deal number, a yyyy-MM-dd date range and page position for report and paged queries.
 */
namespace TradeClient.Model
{
    /// <summary>
    /// 报表和分页查询条件（IPRHttpStruct.IssueQueryStruct 的字段，日期为 yyyy-MM-dd）
    /// </summary>
    public class ChartCondition
    {
        public long Deal_num { get; set; }
        public string BeginTime { get; set; }
        public string EndTime { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }
}
