/*
 * Shows a confirmation dialog for an online purchase entered on an OnlineBuyWarePage. When the
 * window loads, it fills its labels from that page's ware info and typed quantity and computes the
 * total amount. Confirm calls the page's Submit and then closes the window, while Cancel only
 * closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TradeClient.UserInterface.CustomViews;
using TradeClient.DataCenter;
using TradeClient.Utils;

namespace TradeClient.UserInterface.InOutManager
{
    /// <summary>
    /// OnlineBuyConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OnlineBuyConfirmWindow : CBHeaderWindow
    {
        /// <summary>
        /// Read on load and on confirm, so the window must be built with the constructor that takes
        /// the page.
        /// </summary>
        private OnlineBuyWarePage superWindow = null;
        public OnlineBuyConfirmWindow()
        {
            InitializeComponent();
        }
        public OnlineBuyConfirmWindow(OnlineBuyWarePage superWindow)
        {
            this.InitializeComponent();
            this.superWindow = superWindow;
            
        }
        private void CBHeaderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.traderId.Content = AppDataCenter.SharedInstance.TraderId.ToString();
            this.orderWareId.Content = superWindow.info.Ware_id;
            this.orderWareName.Content = superWindow.info.Ware_name;
            this.buyPrice.Content = IPRUtil.GetShowPriceString(superWindow.info.Issueprice.ToString(), IPRConfig.WARE_PRICE_HAND);
            // Int32.Parse throws a FormatException if the trimmed quantity text is empty or not an
            // integer.
            this.orderNum.Content = Int32.Parse(this.superWindow.BuyNumText.Text.Trim());
            // Parses the displayed price string back into a number and multiplies it by the
            // quantity, so a price of "12.50" and a quantity of 3 give "37.50".
            this.buyMoney.Content = (double.Parse(this.buyPrice.Content.ToString())*double.Parse(this.orderNum.Content.ToString())).ToString("0.00");
        }

        private void Button_Confirm_Click(object sender, RoutedEventArgs e)
        {
            
            // The page does the actual submission, and the dialog closes only after Submit
            // returns.
            this.superWindow.Submit();
            this.Close();
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
