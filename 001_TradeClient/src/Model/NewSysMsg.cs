/*
 * Holds one system message summary row; the main window reads only Id from the first row.
 */
namespace TradeClient.Model
{
    /// <summary>
    /// 系统消息列表一行（HTTP 176 的应答）
    /// </summary>
    public class NewSysMsg
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public string Create_time { get; set; }
    }
}
