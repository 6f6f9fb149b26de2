/*
 * A confirmation dialog for an order: the caller fills the display fields through the string
 * properties, sets onConfirmAction and shows the window. Confirm passes true to the callback and
 * then shows a busy overlay, leaving the window open. Cancel passes false and then closes the
 * window. Most getters read back the label Content with `as String`, so they return null when the
 * content is not a string.
 */
using PELVONOR.UI;
using System;
using System.ComponentModel;
using System.Windows;

namespace TradeClient.UserInterface.CommonTrade
{
    /// <summary>
    /// IPROrderConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IPROrderConfirmWindow
    {
        /// <summary>
        /// Signature of the result callback: isConfirm is true from the Confirm button and false
        /// from the Cancel button.
        /// </summary>
        public delegate void OrderConfirmAction(bool isConfirm);
        /// <summary>
        /// Optional. When it is null, Confirm still shows the busy overlay and Cancel still closes
        /// the window.
        /// </summary>
        public OrderConfirmAction onConfirmAction = null;
        public IPROrderConfirmWindow()
        {
            InitializeComponent();
        }

        public String BrokenString
        {
            // Unlike the other properties, this one maps to a Text property rather than to a
            // label's Content.
            get { return brokenText.Text; }
            set { brokenText.Text = value; }
        }

        public String OrderDirString
        {
            get { return orderDir.Content as String; }
            set { orderDir.Content = value; }
        }

        public String OrderWareIdString
        {
            get { return orderWareId.Content as String; }
            set { orderWareId.Content = value; }
        }

        public String OrderWareNameString
        {
            get { return orderWareName.Content as String; }
            set { orderWareName.Content = value; }
        }

        public String TraderIdString
        {
            get { return traderId.Content as String; }
            set { traderId.Content = value; }
        }

        public String OrderTypeTitleString
        {
            get { return orderTypeTitle.Content as String; }
            set { orderTypeTitle.Content = value; }
        }

        public String OrderTypeString
        {
            get { return orderType.Content as String; }
            set { orderType.Content = value; }
        }

        public String OrderNumString
        {
            get { return orderNum.Content as String; }
            set { orderNum.Content = value; }
        }

        /// <summary>
        /// Public, unlike the Cancel handler, so code outside the window can run the same confirm
        /// path.
        /// </summary>
        public void Button_Confirm_Click(object sender, RoutedEventArgs e)
        {
            if (null != onConfirmAction)
            {
                // The callback runs before the busy overlay is set. The window is not closed here,
                // so it stays busy until something else closes it.
                onConfirmAction(true);
            }
            busyCtrl.IsBusy = true;
            busyCtrl.Text = "正在提交订单";
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (null != onConfirmAction)
            {
                onConfirmAction(false);
            }
            // Close comes after the callback, so the callback still runs against an open window.
            this.Close();
        }

        private void CBHeaderWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        private void CBHeaderWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void CBHeaderWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The Return key is only logged here. It does not trigger Confirm.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                PELVONOR.PELVONORLog.Info("IPROrderConfirmWindow.....Enter.key.down.....!!!!");
            }
        }
    }
}
