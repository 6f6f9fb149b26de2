using System.Windows;
using System.Windows.Controls;
using TradeClient.Utils;
using TradeClient.UserInterface.CustomViews;

namespace TradeClient.UserInterface.TopMenu.About
{
    /// <summary>
    /// IPRAboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IPRAboutWindow : CBHeaderWindow
    {
        public IPRAboutWindow()
        {
            InitializeComponent();
            // The version text is read once here, so it will not update while the window stays
            // open.
            VersionLabel.Content = string.Format("版本号：{0}" , IPRUtil.GetEdition());
        }
        private void HomePageBtn_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute hands the address to the shell, which opens it in the default browser.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.tradecenter.example") { UseShellExecute = true });
        }
    }
}
