/*
 * Runs the login screen: it takes an account and password, may check for an update first, then
 * logs in over HTTP and passes control to the core trade login. Login_Click checks the input. If
 * the data center's IsNormalUpdate flag is set it calls LoginServer directly; otherwise
 * CheckVersionUpdate runs first and reaches LoginServer only when no newer version exists. Saved
 * credentials are read from an ini file by InitUserInfo and written back by ShowMainWindow0, but
 * only after a normal (non-quote) login. The IsQuotLogin flag set by quot_Click makes
 * ShowMainWindow0 skip saving credentials and hide the main window's trading panes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LitJson;
using TradeClient.Controllers;
using TradeClient.UserInterface.TopMenu.Settingz;
using TradeClient.Utils;
using TradeClient.NetWork;
using INBUI.CustomControl;

namespace TradeClient.UserInterface
{
    /// <summary>
    /// IPRLoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IPRLoginWindow : Window
    {
        /// <summary>
        /// Set only by quot_Click. When true, ShowMainWindow0 neither writes the ini file nor shows
        /// the trading area of the main window.
        /// </summary>
        bool IsQuotLogin = false;

        /// <summary>
        /// Trimmed copies of the input, captured in Login_Click. The login response callback and
        /// ShowMainWindow0 read them later, so they must be set before any request is sent.
        /// </summary>
        string _username = "";
        string _password = "";

        public IPRLoginWindow()
        {
            InitializeComponent();
            // Makes this window the app-wide owner window as soon as it is constructed, before
            // Loaded fires.
            IPRApp.SharedInstance.OwnerWindow = this;
        }

        #region initialization
        /// <summary>
        /// Fills the name and version labels, restores saved credentials, then attaches the
        /// keyboard, mouse and close handlers in code.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.AppName.Content = Properties.Resources.MyAppName;

            VersionLabel.Content = string.Format("客户端v{0}", IPRUtil.GetEdition());

            InitUserInfo();


            this.username.Focus();

            #region UI效果修改
            // Caps Lock is checked on each hover. These handlers only set the tooltip; they do not
            // reset it.
            this.username.MouseEnter += delegate
            {
                if (Console.CapsLock)
                {
                    this.username.ToolTip = "大写已开";
                }
            };
            this.password.MouseEnter += delegate
            {
                if (Console.CapsLock)
                {
                    this.password.ToolTip = "大写已开";

                }
            };
            #endregion


            // Enter in either box takes the same path as the login button. The key event args are
            // passed as the routed args, which Login_Click does not use.
            this.username.KeyDown += (x, y) =>
            {
                if (y.Key == Key.Return)
                    Login_Click(x, y);
            };
            this.password.KeyDown += (x, y) =>
            {
                if (y.Key == Key.Return)
                    Login_Click(x, y);
            };
            // DragMove throws InvalidOperationException when the left button is not held down at
            // the moment of the call. The empty catch keeps a stray click from ending the app.
            this.MouseLeftButtonDown += delegate
            {
                try
                {
                    DragMove();
                }
                catch (Exception)
                {
                }
            };


            // The close button opens a modal exit dialog instead of closing the window directly.
            this.CloseButton.Click += delegate
            {
                PELVONORSafeExitWindow dialog = new PELVONORSafeExitWindow { Owner = this };
                dialog.ShowDialog();
            };


            // Fills the server-type combo from the paired type and name config values, then
            // selects the entry at index 1 as the default.
            IPRUtil.InitComboxOfConfig(SericeTypeBox, IPRConfig.SERVER_TYPE, IPRConfig.SERVER_TYPE_NAME);

            SericeTypeBox.SelectedIndex = 1;

            // Registers this window in the shared data center. ShowMainWindow0 sets the reference
            // back to null before the main window opens.
            DataCenter.AppDataCenter.SharedInstance.IPRLoginWindow = this;
        }

        /// <summary>
        /// NAME is Base64-decoded with the system default encoding. A PAS entry that is present
        /// sets the remember checkbox and is decrypted with INBAES, with NUL characters trimmed
        /// from both ends. An empty NAME decodes to an empty username.
        /// </summary>
        internal void InitUserInfo()
        {

            IniFileConfig iniFileConfig = new IniFileConfig("QUAVOZA_client_True.ini");
            string userName = iniFileConfig.IniReadValue("USER", "NAME");
            string passWord = iniFileConfig.IniReadValue("USER", "PAS");
            userName = System.Text.Encoding.Default.GetString(Convert.FromBase64String(userName));
            // A blank or whitespace-only PAS means the password was not remembered;
            // ShowMainWindow0 writes an empty string in that case.
            if (string.IsNullOrEmpty(passWord) || string.IsNullOrWhiteSpace(passWord))
            {
                RemeberPasswdCheckBox.IsChecked = false;
            }
            else
            {
                RemeberPasswdCheckBox.IsChecked = true;
                passWord = ZenreRel.INBAES.DecryptWithBase64String(passWord).Trim('\0');
            }
            this.username.Text = userName;
            this.password.Password = passWord;
            
        }

        #endregion


        /// <summary>
        /// Only the first missing field is reported, username before password. No request is sent
        /// until both are non-empty after trimming.
        /// </summary>
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            _username = this.username.Text.Trim();
            _password = this.password.Password.Trim();


            if (string.IsNullOrEmpty(_username.Trim()))
            {
                IPRApp.SharedInstance.ShowAlertNoMainWindow("请输入交易账号！");
                return;
            }


            if (string.IsNullOrEmpty(_password.Trim()))
            {
                IPRApp.SharedInstance.ShowAlertNoMainWindow("请输入登录密码！");
                return;
            }
            // When IsNormalUpdate is false, the version check runs first and LoginServer is called
            // only from UpdateMainAppExeIfNeeded.
            if (DataCenter.AppDataCenter.SharedInstance.IsNormalUpdate)
            {
                LoginServer();
            }
            else
            {
                CheckVersionUpdate();
            }
        }

        /// <summary>
        /// Shows the busy indicator and posts the credentials to REQUEST_LOGIN. On success the
        /// indicator stays on until ShowMainWindow0 or a failure handler clears it; it is cleared
        /// here only when ErrMsg is returned.
        /// </summary>
        void LoginServer()
        {

            IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");

            DBServiceControl service = new DBServiceControl();

            service.resultLogin = (string jsonString) =>
            {
                JsonData jsonData = JsonMapper.ToObject(jsonString);

                string url = "";
                // A key's presence is detected by a substring search of the serialized JSON, so
                // the key name appearing anywhere in that text counts as present before the
                // indexer reads it.
                if (jsonData.ToJson().Contains("UpdateAccountUrl"))
                {
                    url = string.Format("{0}", jsonData["UpdateAccountUrl"]);
                }

                string ErrMsg = "";
                if (jsonData.ToJson().Contains("ErrMsg"))
                {
                    ErrMsg = string.Format("{0}", jsonData["ErrMsg"]);
                }


                // A non-empty ErrMsg means failure. If a url is also returned, the account
                // application page opens with the trader id appended and the login window closes.
                // For example, url U and username 123 open U?traderid=123. Without a url, only the
                // message is shown.
                if (!string.IsNullOrEmpty(ErrMsg))
                {
                    IPRUtil.HandlerResultWaitLoading(busyCtrl);
                    if (!string.IsNullOrEmpty(url))
                    {
                        NewRegisterWindow registerWindow = new NewRegisterWindow();

                        registerWindow.Url = url + "?traderid=" + _username;
                        registerWindow.Title = "开户申请";
                        registerWindow.Show();

                        this.Close();
                    }
                    else
                    {
                        IPRApp.SharedInstance.ShowAlertNoMainWindow(ErrMsg);
                    }
                }
                else
                {
                    // Both flags are lowercased and trimmed before bool.Parse, so "True " becomes
                    // true. Any non-boolean text throws FormatException inside this callback.
                    if (jsonData.ToJson().Contains("First_login"))
                        DataCenter.AppDataCenter.SharedInstance.Is_First_Login = bool.Parse(jsonData["First_login"].ToString().ToLower().Trim());//第一次登陆
                    if (jsonData.ToJson().Contains("First_inout"))
                        DataCenter.AppDataCenter.SharedInstance.Is_First_Inout = bool.Parse(jsonData["First_inout"].ToString().ToLower().Trim());//第一次出入金

                    IPRRequstManager.SetIPRequestManagerNull();
                    IPRRequstManager.SetMiniIPRequestManagerNull();

                    // The window is passed to the core login. ShowMainWindow,
                    // didFailLoginTradeServer and NetError are the members here that report the
                    // outcome.
                    CoreLoginControl.SharedLoginControl.CoreTradeLogin(_username, _password, this);
                }

            };

            // The callback is assigned above before the request is issued, so it is in place when
            // the response arrives.
            Dictionary<string, object> para = new Dictionary<string, object>();
            para.Add("username", _username);
            para.Add("password", _password);
            service.AllHttpRequest(para, IPRHttpStruct.REQUEST_LOGIN);

        }

        /// <summary>
        /// Routes through MainThreadInvoke so the window work in ShowMainWindow0 runs on the UI
        /// thread, whatever thread calls this.
        /// </summary>
        public void ShowMainWindow(long traderId)
        {
            IPRUtil.MainThreadInvoke(delegate
            {
                this.ShowMainWindow0(traderId);
            });
        }
        void ShowMainWindow0(long traderId)
        {
            if (!IsQuotLogin)
            {
                // Normal login only: uploads local address info, then saves the Base64 username.
                // The encrypted password is saved only when the checkbox is checked; otherwise PAS
                // is blanked, which matches what InitUserInfo expects. IsChecked is a nullable
                // bool, and null counts as unchecked.
                CoreLoginControl.SharedLoginControl.UpLoadLocalInfo(traderId.ToString(),IPRConfig.LOCAL_OUT_IP,IPRConfig.LOCAL_MAC_IP);
                IniFileConfig iniFileConfig = new IniFileConfig("QUAVOZA_client_True.ini");
                iniFileConfig.IniWriteValue("USER", "NAME", ZenreRel.PELVONORBase64.EncodeBase64(this._username));

                if(RemeberPasswdCheckBox.IsChecked != null && (bool)RemeberPasswdCheckBox.IsChecked)
                    iniFileConfig.IniWriteValue("USER", "PAS",ZenreRel.INBAES.EncryptToBase64String(this._password));
                else
                    iniFileConfig.IniWriteValue("USER", "PAS","");

            }

            DataCenter.AppDataCenter.SharedInstance.IPRLoginWindow = null;
            IPRMainWindow window = IPRMainWindow.SharedInstance;
            DataCenter.AppDataCenter.SharedInstance.MainWindow = window;

            // For a quote-only login, the trade row is collapsed to height 0, the splitter, trade
            // grid and trader info are hidden, and the quote footer is shown.
            if (IsQuotLogin)
            {
                window.tradeRowDefinition.Height = new GridLength(0);
                window.gridSplitter.Visibility = Visibility.Collapsed;
                window.tradeGrid.Visibility = Visibility.Collapsed;
                window.BottomTraderInfo.Visibility = Visibility.Collapsed;
                window.BottomQuotGrid.Visibility = Visibility.Visible;
            }
            // Turns off the busy indicator, then shows the main window, then closes the login
            // window.
            this.busyCtrl.IsBusy = false;
            window.Show();
            Close();
        }

        /// <summary>
        /// Turns on the busy indicator only if it is not already busy, then sends the local version
        /// and firm id. An empty response, an ErrMsg response, or a base directory without write
        /// access shows an alert and exits with code 1. Firmid, TradeDate and Date go through
        /// int.Parse, which throws on non-numeric text. A firm id mismatch stops here with an alert
        /// and no login.
        /// </summary>
        private void CheckVersionUpdate()
        {
            if (!this.busyCtrl.IsBusy)
                IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");

            string localVersion = IPRUtil.GetCurrentVersion();
            DBServiceControl service = new DBServiceControl
            {
                resultCheckVersion = (string jsonString) =>
                {
                    // The busy indicator is cleared first. LoginServer turns it back on if the
                    // flow reaches it.
                    IPRUtil.HandlerResultWaitLoading(busyCtrl);
                    if (string.IsNullOrEmpty(jsonString) || jsonString.Contains("ErrMsg"))
                    {
                        IPRApp.SharedInstance.ShowAlertNoMainWindow("获取更新信息失败");
                        System.Environment.Exit(1);
                        return;
                    };
                    if (!IPRUtil.HasWritePermissionOnDir(AppDomain.CurrentDomain.BaseDirectory))
                    {
                        IPRApp.SharedInstance.ShowAlertNoMainWindow("没有文件读写权限，请右键以管理员身份身份运行！");
                        System.Environment.Exit(1);
                        return;
                    }
                    JsonData jsonData = JsonMapper.ToObject(jsonString);
                    string otaVersion = string.Format("{0}", jsonData["Ota_version"]);
                    string updateUrl = string.Format("{0}", jsonData["Update_url"]);
                    int firmId = int.Parse(string.Format("{0}", jsonData["Firmid"]));
                    int tradeDate = int.Parse(string.Format("{0}", jsonData["TradeDate"]));
                    int currentDate = int.Parse(string.Format("{0}", jsonData["Date"]));
                    DataCenter.AppDataCenter.SharedInstance.CurrentTradeDate = tradeDate;
                    DataCenter.AppDataCenter.SharedInstance.CurrentDate = currentDate;

                    try
                    {
                        // The data source's TraderDate gets the same Date value, or 0 if that
                        // parse fails.
                        BellaTix.DataSource.PELVONORDataSourceCenter.SharedInstance.TraderDate = int.Parse(string.Format("{0}", jsonData["Date"]));
                    }
                    catch
                    {
                        BellaTix.DataSource.PELVONORDataSourceCenter.SharedInstance.TraderDate = 0;
                    }


                    if (firmId != IPRConfig.CURRENT_UPDATE_FIRMER_ID)
                    {
                        IPRApp.SharedInstance.ShowAlertNoMainWindow("当前会员ID与更新会员ID不一致，更新失败");
                        return;
                    };
                    UpdateMainAppExeIfNeeded(localVersion, otaVersion, updateUrl);
                }
            };

            Dictionary<string, object> dic = new Dictionary<string, object>
            {
                {"version",localVersion},
                {"currentFirmId",IPRConfig.CURRENT_UPDATE_FIRMER_ID}
            };
            service.AllHttpRequest(dic, IPRHttpStruct.REQUESTPACKAGE_VERSION);
        }
        /// <summary>
        /// Clears CheckUpdateWindow, then compares versions. If a newer version is confirmed, every
        /// other process with the configured name is killed, AutoUpdateWindow opens with the update
        /// url, and this window closes. If the update is declined, the current process is killed,
        /// so login cannot continue. If the version is not newer, login proceeds.
        /// </summary>
        private void UpdateMainAppExeIfNeeded(string localVersion, string otaVersion, string updateUrl)
        {

            DataCenter.AppDataCenter.SharedInstance.CheckUpdateWindow = null;
            bool IsVersion = IPRUtil.IsNewerVersion(localVersion, otaVersion);
            if (IsVersion)
            {
                string content = "系统检测到有新版本:" + otaVersion + ",如果立即更新则会首先退出所有已打开的该客户端,然后执行更新,确定立即更新?";
                // Comparing with == true means any result other than true takes the decline
                // branch.
                if (IPRUtil.IsConfirm(content, "更新提示") == true)
                {
                    try
                    {
                        //清杀进程
                        Process[] myProcesses = Process.GetProcessesByName(IPRConfig.CHECK_UPDATE_KILL_APPNAME);//获取指定的进程名 
                        foreach (Process myProcess in myProcesses) //获取进程列表 
                        {
                            if (Process.GetCurrentProcess().Id != myProcess.Id)
                            {
                                myProcess.Kill();
                            }


                        }
                    }
                    catch (Exception ex)
                    {
                        // A kill failure is rethrown as a new Exception that keeps only the
                        // original message text.
                        throw new Exception("清杀已打开该客户端出错：" + ex.Message);
                    }

                    AutoUpdateWindow autoUpdateWindow = new AutoUpdateWindow(updateUrl);
                    autoUpdateWindow.Show();
                    Close();
                }
                else
                {
                    Process.GetCurrentProcess().Kill();
                }
            }
            else
            {
                LoginServer();
            }

        }

        /// <summary>
        /// The flag is set before the quote-only login starts so ShowMainWindow0 sees it. No
        /// account or password check is made on this path.
        /// </summary>
        private void quot_Click(object sender, RoutedEventArgs e)
        {
            IsQuotLogin = true;
            CoreLoginControl.SharedLoginControl.CoreLoginOnlyQuot(this);
        }
        /// <summary>
        /// Opens the registration page in NewRegisterWindow and closes the login window.
        /// </summary>
        private void register_Click(object sender, RoutedEventArgs e)
        {
            NewRegisterWindow registerWindow = new NewRegisterWindow();
            registerWindow.Url = IPRConfig.HTTP_REGISTER_USER_URL;
            registerWindow.Title = "开户申请";
            registerWindow.Show();

            this.Close();
        }

        private void RegisterWindow_Click(object sender, RoutedEventArgs e)
        {
            new IPRRegisterWindow().Show();
            this.Close();
        }

        private void SimulationReg_Click(object sender, RoutedEventArgs e)
        {
            new IPRSimulationRegWindow().Show();
            this.Close();
        }

        //登录TRADERSERVER失败
        internal void didFailLoginTradeServer()
        {
            // Unlike NetError, this touches the UI directly, so it has to be called on the UI
            // thread.
            busyCtrl.IsBusy = false;
            IPRApp.SharedInstance.ShowAlertNoMainWindow("登录失败");
        }

        //获取数据失败
        internal void NetError(string msg)
        {
            // Marshals to the UI thread before clearing the busy indicator and showing the
            // message.
            IPRUtil.MainThreadInvoke(delegate
            {
                busyCtrl.IsBusy = false;
                IPRApp.SharedInstance.ShowAlertNoMainWindow(msg);
            });

        }

        #region 页面效果
        /// <summary>
        /// Hover effect for the link labels: blue on enter, white on leave.
        /// </summary>
        private void FirstLogin_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Label)
            {
                Label labelText = sender as Label;
                labelText.Foreground = Brushes.Blue;
            }
        }

        private void FirstLogin_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Label)
            {
                Label labelText = sender as Label;
                labelText.Foreground = Brushes.White;
            }
        }

        /// <summary>
        /// Opens the configured first-login URL page and closes the login window; it reacts only
        /// when the sender is a Label.
        /// </summary>
        private void FirstLogin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Label)
            {
                NewRegisterWindow registerWindow = new NewRegisterWindow();
                registerWindow.Url = IPRConfig.HTTP_FIRST_LOGIN_URL;
                registerWindow.Title = "忘记密码";
                registerWindow.Show();

                this.Close();
            }
        }

        /// <summary>
        /// The button and the label both open the network address settings as a modal dialog.
        /// </summary>
        private void AddressSet_Click(object sender, RoutedEventArgs e)
        {
            NetAddressSetWindow window = new NetAddressSetWindow();
            window.ShowDialog();
        }

        private void AddressSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Label)
            {
                NetAddressSetWindow window = new NetAddressSetWindow();
                window.ShowDialog();
            }
        }

        private void AddressSet_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Label)
            {
                Label labelText = sender as Label;
                labelText.Foreground = Brushes.White;
            }
        }

        private void AddressSet_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Label)
            {
                Label labelText = sender as Label;
                labelText.Foreground = Brushes.Blue;
            }
        }
        #endregion
    }
}
