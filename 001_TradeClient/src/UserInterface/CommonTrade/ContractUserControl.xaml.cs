/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using TradeClient.UserInterface;
using TradeClient.UserInterface.CustomViews;
using TradeClient.Utils;

namespace TradeClient.UserInterface.CommonTrade
{
    public partial class ContractUserControl : UserControl
    {
        public ContractUserControl()
        {
            InitializeComponent();
        }
    }
}
