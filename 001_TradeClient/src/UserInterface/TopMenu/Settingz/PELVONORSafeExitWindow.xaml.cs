/*
 * Exit dialog: on confirm, it either minimizes the owner window and closes itself when the hidden
 * option is chosen, or ends the whole process.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using TradeClient.UserInterface.CustomViews;
using PELVONOR;
using TradeClient.DataCenter;

namespace TradeClient.UserInterface.TopMenu.Settingz
{
    /// <summary>
    /// PELVONORSafeExitWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PELVONORSafeExitWindow : CBHeaderWindow
    {
        public PELVONORSafeExitWindow()
        {
            InitializeComponent();
        }
        private void CancelClick(object sender, RoutedEventArgs e) {
            this.Close();
        }
        private void ConfirmClick(object sender, RoutedEventArgs e) {
            if (HiddenRadio.IsChecked.Value) {
                // Owner must have been set by the caller before this runs.
                Owner.WindowState = WindowState.Minimized;
                this.Close();
            } else {
                // Kill ends the process at once, so no normal application shutdown runs.
                Process.GetCurrentProcess().Kill();
            }
        }
    }
}
