/*
 * Shows the page at Url in an embedded WebBrowser with a busy overlay while it loads, and opens a
 * new login window whenever this window closes. Url must be set before the window loads, because
 * the Loaded handler passes it to Navigate. After each load, browser script error dialogs are
 * silenced by reflection on the browser's underlying COM object.
 */
using System.Windows;
using TradeClient.UserInterface.CustomViews;

namespace TradeClient.UserInterface
{
    /// <summary>
    /// NewRegisterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NewRegisterWindow
    {
        public NewRegisterWindow()
        {
            InitializeComponent();
            // Setup is deferred to Loaded, so that Url, set after construction, is already
            // available.
            Loaded += PELVONORInfoMsgDetailWin_Loaded;
        }

        public string Url { get; set; }

        void PELVONORInfoMsgDetailWin_Loaded(object sender, RoutedEventArgs e)
        {
            // Every close, whatever its cause, opens a fresh IPRLoginWindow, run through the
            // UI-thread helper.
            Closing += (a, b) =>
            {
                PELVONOR.UI.INBUIHelper.RunOnUIThread(() =>
                {
                    new IPRLoginWindow().Show();
                });
            };
            busyCtrl.IsBusy = true;
            busyCtrl.Text = "正在加载...";
            // The handler is attached before Navigate, so the first completion is caught.
            WebViewCtrl.LoadCompleted += WebViewCtrl_LoadCompleted;

            WebViewCtrl.Navigate(Url);
        }

        private void WebViewCtrl_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // LoadCompleted fires on every navigation, so Silent is reapplied each time. The cast
            // assumes the sender is the WPF WebBrowser.
            SuppressScriptErrors((System.Windows.Controls.WebBrowser)sender, true);

            busyCtrl.IsBusy = false;
        }

        public void SuppressScriptErrors(System.Windows.Controls.WebBrowser wb, bool Hide)
        {
            // The WPF WebBrowser does not expose Silent, so this reads its non-public field that
            // holds the ActiveX browser object.
            System.Reflection.FieldInfo fiComWebBrowser = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fiComWebBrowser == null)
                return;

            object objComWebBrowser = fiComWebBrowser.GetValue(wb);
            // If the underlying control has not been created yet, the method does nothing.
            if (objComWebBrowser == null)
                return;

            // Late-bound property set through COM. With Hide true, the browser suppresses script
            // error dialogs.
            objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null,
                objComWebBrowser, new object[] { Hide });
        }
    }
}
