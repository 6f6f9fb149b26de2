/*
 * Confirmation dialog showing an operation label and value. OK raises onConfirmEventHandler with
 * the button's sender and arguments and then closes, while Cancel closes without raising it.
 */
using System.Windows;
using System.Windows.Controls;
using TradeClient.Utils;
using TradeClient.UserInterface.CustomViews;

namespace TradeClient.UserInterface.InOutManager
{
    /// <summary>
    /// OperaConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OperaConfirmWindow : CBHeaderWindow
    {

        public event RoutedEventHandler onConfirmEventHandler;

        /// <summary>
        /// This constructor leaves both labels unset.
        /// </summary>
        public OperaConfirmWindow()
        {
            InitializeComponent();
        }

               public OperaConfirmWindow(string typeText, string value)
        {
            InitializeComponent();
            operaTypeText.Content = typeText;
            operaValueText.Content =  value;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Subscribers run before Close, so they can still read the window; with no subscriber,
            // OK simply closes it.
            if (onConfirmEventHandler != null)
                onConfirmEventHandler(sender, e);
            this.Close();
        }


    }
}
