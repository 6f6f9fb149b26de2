/*
 * Unlocks the trading area by re-checking the trader's credentials. On load the account box is
 * prefilled. Confirm, or Enter in either box, validates the input into _account and _password and
 * posts an HTTP login. A reply without an error message passes those same fields and this page to
 * the core trade login. HandlerTradeLogin rebuilds the main window's trade grid and starts
 * follow-up queries, while exit_Click only hides the trading area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TradeClient.Utils;
using TradeClient.Controllers;
using LitJson;

namespace TradeClient.UserInterface.CommonTrade
{
    /// <summary>
    /// LockSystemPage.xaml 的交互逻辑
    /// </summary>
    public partial class IPRLockSystemPage : Page
    {
        /// <summary>
        /// CheckInput sets these and the login reply callback reads them, so when a reply arrives
        /// they hold the last validated values, not necessarily the ones that were sent.
        /// </summary>
        String _account = null;
        String _password = null;

        public IPRLockSystemPage(bool isShowTraderId = false)
        {
            this.InitializeComponent();
            if (isShowTraderId)
            {
                TraderIdStackPanel.Visibility = Visibility.Visible;
            }
        }

        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            InitUserInfo();
        }

        /// <summary>
        /// A user name already held by the data center wins, and the saved file is not read at all;
        /// only the account box is filled, never the password box.
        /// </summary>
        internal void InitUserInfo()
        {
            String userName = DataCenter.AppDataCenter.SharedInstance.UserName;

            //if有用户名就加载
            if (!String.IsNullOrEmpty(userName))
            {
                this.account.Text = userName;
                return;
            }
            //if没有就读取配置文件
            IniFileConfig iniRead = new IniFileConfig("QUAVOZA_client_True.ini");
            var saveTargetNname = iniRead.IniReadValue("USER", "NAME");
            var saveTargetPsw = iniRead.IniReadValue("USER", "PAS");
            // The saved name is stored as Base64 and decoded with the system default code page; an
            // empty value gives an empty name, and a value that is not valid Base64 throws
            // FormatException here.
            byte[] encbuff = Convert.FromBase64String(saveTargetNname);
            saveTargetNname = System.Text.Encoding.Default.GetString(encbuff);
            this.account.Text = saveTargetNname;
        }

        private void confirm_Click(object sender, RoutedEventArgs e)
        {
            if (CheckInput())
            {
                DBServiceControl dbService = new DBServiceControl();
                dbService.resultLogin = new ResultJsonStringHandler((String jsonString) =>
                {
                    JsonData jsonData = JsonMapper.ToObject(jsonString);
                    String errMsg = "";
                    // The key is looked up only when the serialized reply contains the text
                    // ErrMsg, so a reply without it counts as success; an ErrMsg that is present
                    // but empty also goes on to the login.
                    if (jsonData.ToJson().Contains("ErrMsg"))
                    {
                        errMsg = String.Format("{0}", jsonData["ErrMsg"]);
                    }
                    if (!String.IsNullOrEmpty(errMsg))
                    {
                        IPRApp.SharedInstance.ShowAlertNoMainWindow(errMsg);
                    }
                    else
                    {
                        //如果成功则登录
                        Controllers.CoreLoginControl.SharedLoginControl.CoreTradeLoginFromLockWindow(_account, _password, this);
                    }
                });
                // The request body keys are username and password, filled from the trimmed values
                // that CheckInput just stored.
                Dictionary<String, Object> param = new Dictionary<String, Object>();
                param.Add("username", _account);
                param.Add("password", _password);
                dbService.AllHttpRequest(param, NetWork.IPRHttpStruct.REQUEST_LOGIN);
            }
        }

        /// <summary>
        /// Only errorType 0 is acted on; any other value leaves the page and the main window
        /// unchanged, and errMsg is not shown here.
        /// </summary>
        public void HandlerTradeLogin(uint errorType, String errMsg)
        {
            if (errorType == 0)
            {
                // Four columns are appended: 120 px, a 1 px line, a star column that takes the
                // remaining width, and 60 px for the lock area; existing definitions are not
                // removed first.
                ColumnDefinition leftColumn = new ColumnDefinition();
                leftColumn.Width = new GridLength(120);
                ColumnDefinition lineColumn = new ColumnDefinition();
                lineColumn.Width = new GridLength(1);
                ColumnDefinition rightColumn = new ColumnDefinition();
                ColumnDefinition lockColumn = new ColumnDefinition();
                lockColumn.Width = new GridLength(60);
                DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeGrid.ColumnDefinitions.Add(leftColumn);
                DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeGrid.ColumnDefinitions.Add(lineColumn);
                DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeGrid.ColumnDefinitions.Add(rightColumn);
                DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeGrid.ColumnDefinitions.Add(lockColumn);
                //重新装载交易区
                DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeGrid.Children.Clear();
                DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeGrid.Children.Add(DataCenter.AppDataCenter.SharedInstance.MainWindow.leftTree);
                DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeGrid.Children.Add(DataCenter.AppDataCenter.SharedInstance.MainWindow.lineL);
                DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeGrid.Children.Add(DataCenter.AppDataCenter.SharedInstance.MainWindow.rightG);
                DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeGrid.Children.Add(DataCenter.AppDataCenter.SharedInstance.MainWindow.LockGrid);
                // The label shows the trader id from the data center, not the account name typed
                // on this page.
                DataCenter.AppDataCenter.SharedInstance.MainWindow.Login_user_label.Content = " 客户 " + DataCenter.AppDataCenter.SharedInstance.TraderId + " 登录";
                DataCenter.AppDataCenter.SharedInstance.MainWindow.BottomTraderInfo.Visibility = System.Windows.Visibility.Visible;
                DataCenter.AppDataCenter.SharedInstance.MainWindow.BottomQuotGrid.Visibility = Visibility.Collapsed;
                //登录之后查询当前用户信息
                DataCenter.AppDataCenter.SharedInstance.MainWindow.SelectUserInfo(DataCenter.AppDataCenter.SharedInstance.MainWindow.sbSuccHander,DataCenter.AppDataCenter.SharedInstance.MainWindow.sbFailHander);
                //登录之后查询当前用户的资金
                CoreMoneyControl.GetInstance.SelectMoneyByTraderId(DataCenter.AppDataCenter.SharedInstance.TraderId, null);
                // 上传本地信息
                CoreLoginControl.SharedLoginControl.UpLoadLocalInfo(DataCenter.AppDataCenter.SharedInstance.TraderId.ToString(), IPRConfig.LOCAL_OUT_IP, IPRConfig.LOCAL_MAC_IP);
            }
        }

        private void exit_Click(object sender, RoutedEventArgs e)
        {
            // Exit sends no request and does not log out; it collapses the trade row to zero
            // height, hides the splitter and trade grid, and swaps the bottom bar back to quotes,
            // undoing what a successful login shows.
            DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeRowDefinition.Height = new GridLength(0);
            DataCenter.AppDataCenter.SharedInstance.MainWindow.gridSplitter.Visibility = Visibility.Collapsed;
            DataCenter.AppDataCenter.SharedInstance.MainWindow.tradeGrid.Visibility = Visibility.Collapsed;
            DataCenter.AppDataCenter.SharedInstance.MainWindow.BottomTraderInfo.Visibility = System.Windows.Visibility.Collapsed;
            DataCenter.AppDataCenter.SharedInstance.MainWindow.BottomQuotGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Enter here submits exactly like the confirm button; the KeyEventArgs can be passed on
        /// because it derives from RoutedEventArgs.
        /// </summary>
        private void password_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                confirm_Click(sender, e);
            }
        }

        private void account_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                confirm_Click(sender, e);
            }
        }

        /// <summary>
        /// Both fields are trimmed, so surrounding spaces are stripped from the password too; the
        /// account is checked first, so at most one alert appears per attempt.
        /// </summary>
        private Boolean CheckInput()
        {
            _account = account.Text.Trim();
            _password = password.Password.Trim();
            if (_account == "")
            {
                IPRApp.SharedInstance.ShowAlert("请输入交易账号！");
                return false;
            }
            if (_password == "")
            {
                IPRApp.SharedInstance.ShowAlert("请输入密码！");
                return false;
            }
            return true;
        }
    }
}
