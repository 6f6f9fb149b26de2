/*
 * Carries one system message for display; the main window fills only m_MsgId before opening it.
 */
namespace TradeClient.Model
{
    /// <summary>
    /// 推送的系统消息
    /// </summary>
    public class SysMessageModel
    {
        public string m_MsgId { get; set; }
        public string m_Title { get; set; }
        public string m_Summary { get; set; }
        public string M_DateText { get; set; }
    }
}
