/*
 * Shows a web page in a window. Callers set Url and Body before the window loads; the Loaded
 * handler then shows a busy overlay and navigates, and each completed load silences script errors
 * and clears the overlay.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TradeClient.UserInterface.InOutManager
{
    /// <summary>
    /// InMoneyWebWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InMoneyWebWindow : Window
    {
        public InMoneyWebWindow()
        {
            InitializeComponent();
            // Navigation waits for Loaded, so Url and Body set after construction but before
            // showing are used.
            this.Loaded += PELVONORInfoMsgDetailWin_Loaded;
        }

        private string url;
        private byte[] body;

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public byte[] Body
        {
            get { return body; }
            set { body = value; }
        }

        private void PELVONORInfoMsgDetailWin_Loaded(object sender, RoutedEventArgs e)
        {
            busyCtrl.IsBusy = true;
            busyCtrl.Text = "正在加载...";
            WebViewCtrl.LoadCompleted += WebViewCtrl_LoadCompleted;
            // A non-null Body is sent as POST data and a null one gives a plain GET, with no extra
            // headers.
            WebViewCtrl.Navigate(Url, null, Body, null);
        }

        private void WebViewCtrl_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // This runs on every completed load, including later navigations inside the page.
            SuppressScriptErrors((WebBrowser)sender, true);
            busyCtrl.IsBusy = false;
        }

        /// <summary>
        /// Suppress: Causes the Internet Explorer to hide script errors and display a script error icon in the status bar.
        /// </summary>
        public void SuppressScriptErrors(WebBrowser wb, bool Hide)
        {
            System.Reflection.FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // Reflection reads the private COM browser field; if it is absent or not yet created,
            // the method quietly does nothing.
            if (fiComWebBrowser == null) return;
            object objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null) return;
            objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
        }
    }
}
