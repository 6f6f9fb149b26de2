/*
 * Shows the app's modal alerts and confirmations and the server's pushed messages. Each dialog
 * gets the main window as owner once it has been created, otherwise OwnerWindow. VisibleWindow
 * replaces an owner that is closed or not yet shown with null, so the dialog simply opens without
 * one. Alerts and confirmations block until closed.
 */
using System.Windows;
using TalreNor.Views;
using TradeClient.UserInterface;
using TradeClient.UserInterface.CustomViews;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Controllers
{
    /// <summary>
    /// 全局提示：提示框、确认框、服务器推送的消息
    /// </summary>
    public class IPRApp
    {
        private static IPRApp _sharedInstance = null;

        public static IPRApp SharedInstance
        {
            get
            {
                if (_sharedInstance == null)
                {
                    _sharedInstance = new IPRApp();
                }
                return _sharedInstance;
            }
        }

        private IPRApp()
        {
        }

        /// <summary>
        /// 主窗口出现之前提示框的所有者（登录、注册窗口）
        /// </summary>
        public Window OwnerWindow { get; set; }

        /// <summary>
        /// 提示框，有主窗口时在主窗口之上
        /// </summary>
        public void ShowAlert(string content)
        {
            ShowDialog(new MessageDialog(content), MainOrOwnerWindow());
        }

        /// <summary>
        /// 主窗口出现之前的提示框
        /// </summary>
        public void ShowAlertNoMainWindow(string content)
        {
            ShowDialog(new MessageDialog(content), OwnerWindow);
        }

        /// <summary>
        /// 确认框，按了确定返回 true
        /// </summary>
        public bool ShowConfirm(string content, string title)
        {
            MessageBoxWindow window = new MessageBoxWindow(content, title);
            ShowDialog(window, MainOrOwnerWindow());
            // ShowDialog blocks until the window closes, so IsConfirm already holds the user's
            // choice.
            return window.IsConfirm;
        }

        /// <summary>
        /// 交易服务器推送的消息，内容为“标题:正文”
        /// </summary>
        public void ShowPublicMesage(OM_MESSAGE_REQ message, string content)
        {
            // The message box is not shown modally, so this call does not block the caller.
            SystemMsgBox msgBox = new SystemMsgBox();
            msgBox.Owner = VisibleWindow(MainOrOwnerWindow());
            msgBox.ShowMsg(content);
        }

        private Window MainOrOwnerWindow()
        {
            return IPRMainWindow.IsCreatedInstance() ? IPRMainWindow.SharedInstance : OwnerWindow;
        }

        /// <summary>
        /// 关闭了或还没显示的窗口不能做所有者
        /// </summary>
        private static Window VisibleWindow(Window window)
        {
            // WPF throws when Owner is set to a window that has not been shown, so such windows
            // are dropped here.
            return window != null && window.IsVisible ? window : null;
        }

        private static void ShowDialog(Window dialog, Window owner)
        {
            dialog.Owner = VisibleWindow(owner);
            dialog.ShowDialog();
        }
    }
}
