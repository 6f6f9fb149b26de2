/*
 * Code-behind for the cancel order list control; it only loads the markup and adds no behaviour of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace TradeClient.UserInterface.CommonTrade
{
    /// <summary>
    /// CancelOrderListControl.xaml 的交互逻辑
    /// </summary>
    public partial class IPRCancelOrderListControl : UserControl
    {
        public IPRCancelOrderListControl()
        {
            InitializeComponent();
        }
    }
}
