/*
 * Code-behind whose only logic is loading the control's XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace TradeClient.UserInterface.CommonTrade
{
    /// <summary>
    /// 当日持仓列表
    /// </summary>
    public partial class IPROpenOrderListControl : UserControl
    {
        public IPROpenOrderListControl()
        {
            InitializeComponent();
        }
    }
}
