/*
 * Shows one system message in an embedded browser window. The constructor that takes a model hooks
 * Loaded, which wires dragging and closing, then navigates to the configured message URL with the
 * message id. Script-error dialogs are silenced after each page load, and the checkbox stores its
 * state and the current date in an INI file.
 */
using System.Windows;
using System.Windows.Controls;
using TradeClient.Model;
using System.Reflection;
using TradeClient.Utils;

namespace TradeClient.UserInterface.CustomViews
{
    /// <summary>
    /// SysMsgWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SysMsgWindow : Window
    {

        private SysMessageModel msgMol = null;

        public SysMsgWindow()
        {
            InitializeComponent();
        }

        public SysMsgWindow(SysMessageModel msgMol)
        {
            InitializeComponent();
            this.msgMol = msgMol;
            // Only this constructor hooks Loaded, so a window built with the parameterless one
            // never navigates.
            this.Loaded += Window_Loaded;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.MouseLeftButtonDown += (a, b) => { DragMove();     };
            this.Cancel.Click += (a,b) =>{ Close();};
            this.WebViewCtrl.LoadCompleted += WebViewCtrl_LoadCompleted;
            // Example: id 42 gives the configured URL followed by ?id=42; the id is appended
            // without escaping.
            string requestUrl = IPRConfig.HTTP_SYS_MESSAGE_URL + "?id=" + msgMol.m_MsgId;
            this.WebViewCtrl.Navigate(requestUrl);
        }
        private void WebViewCtrl_LoadCompleted(object sender,System.Windows.Navigation.NavigationEventArgs e){
            this.SuppressScriptErrors((WebBrowser)sender, true);
        }

        // 屏蔽脚本错误弹窗
        public void SuppressScriptErrors(WebBrowser wb, bool Hide)
        {
            // Uses reflection to read the private field that holds the underlying COM browser,
            // then sets its Silent property; if the field or its value is missing, the method just
            // returns.
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null)
                return;
            object objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null)
                return;
            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { Hide });
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                CheckBox cb_ = sender as CheckBox;

                IniFileConfig configInfo = new IniFileConfig(@"QUAVOZA_sysmessage_True.ini");

                    // IsChecked is a nullable bool, so this writes True or False, or an empty
                    // string when it is null.
                    string isShow = cb_.IsChecked.ToString();
                    configInfo.IniWriteValue("SYS_MESSAGE", "IS_SHOW", isShow);

                    //保存系统设置信息  保存当前日期
                    string date = PELVONOR.Utils.PELVONORUtil.GetCurrentDate();
                    configInfo.IniWriteValue("SYS_MESSAGE", "SETTING_DATE", date);
                
            }
        }
    }
}
