/*
 * Shows one system message: the title comes from the message, and the browser loads
 * SYS_MSG_DETAIL_URL with the message id as the id parameter.
 */
using TradeClient.Model;
using TradeClient.UserInterface.CustomViews;

namespace TradeClient.UserInterface.TopMenu.SysMsg
{
    /// <summary>
    /// 系统消息详情：按消息编号打开详情页，关闭后回到消息列表
    /// </summary>
    public partial class SysMsgDetailWindow : CBHeaderWindow
    {
        public SysMsgDetailWindow(SelectSysMsgWindow superWindow, NewSysMsg msg)
        {
            InitializeComponent();
            this.Title = msg.Title;
            // Returns focus to the list window when this one closes.
            this.Closed += (a, b) => { superWindow.Focus(); };
            WebViewCtrl.Navigate(IPRConfig.SYS_MSG_DETAIL_URL + "?id=" + msg.Id);
        }
    }
}
