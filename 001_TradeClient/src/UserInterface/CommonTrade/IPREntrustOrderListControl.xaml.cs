/*
 * Relays context menu clicks to an optional public handler and sends cancel button clicks to the
 * main window's order page.
 */
using System.Windows;
using System.Windows.Controls;

namespace TradeClient.UserInterface.CommonTrade
{
    /// <summary>
    /// EntrustOrderListControl.xaml 的交互逻辑
    /// </summary>
    public partial class IPREntrustOrderListControl : UserControl
    {
        /// <summary>
        /// Assigned from outside; while it is null, menu clicks are ignored, and because it is a
        /// plain field only one handler is kept at a time.
        /// </summary>
        public RoutedEventHandler OnContexMenuItemClick = null;

        public IPREntrustOrderListControl()
        {
            this.InitializeComponent();
        }
        void ContexMenuItemClick(object sender, RoutedEventArgs e)
        {
            if (OnContexMenuItemClick != null)
            {
                OnContexMenuItemClick(sender,e);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                DataCenter.AppDataCenter.SharedInstance.MainWindow.OrderPage.DoCancleOrderReq();
            }
        }
    }
}
