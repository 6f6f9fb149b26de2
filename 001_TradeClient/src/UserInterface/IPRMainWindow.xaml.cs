/*
 * Runs the main trading window as a lazily created singleton. The upper area swaps between the
 * quote list, ranking, index, favourites and K-line pages in one reused frame; the lower area
 * navigates between trade pages or shows a lock page. Setting CurrentWare is the hub that pushes
 * the selected ware to the quote panel, the order page and the tick grid. On load it queries quote
 * time and, when a trader id is set, user info and money; the user info callback then checks the
 * system notice. Closing goes through the safe-exit dialog unless HandleUnloadException has
 * flagged the window as unloaded.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using LitJson;
using PELVONOR.Utils;
using TradeClient.Controllers;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.NetWork;
using TradeClient.UserInterface.CommonTrade;
using TradeClient.UserInterface.CustomViews;
using TradeClient.UserInterface.InOutManager;
using TradeClient.UserInterface.KLine;
using TradeClient.UserInterface.ModifyInfo;
using TradeClient.UserInterface.SelectFunction;
using TradeClient.UserInterface.TopMenu.About;
using TradeClient.UserInterface.TopMenu.KeyBoardSpirit;
using TradeClient.UserInterface.TopMenu.Price;
using TradeClient.UserInterface.TopMenu.Settingz;
using TradeClient.UserInterface.TopMenu.SysMsg;
using TradeClient.Utils;

namespace TradeClient.UserInterface
{
    /// <summary>
    /// 主窗口：上为行情区（TopGrid），下为交易区（tradeGrid），底部为交易商或行情信息
    /// </summary>
    public partial class IPRMainWindow : Window
    {
        /// <summary>
        /// Created on first access to SharedInstance and cleared only in HandleUnloadException, so
        /// the next access after that builds a fresh window.
        /// </summary>
        private static IPRMainWindow _sharedInstance = null;

        public static IPRMainWindow SharedInstance
        {
            get
            {
                if (_sharedInstance == null)
                {
                    _sharedInstance = new IPRMainWindow();
                }
                return _sharedInstance;
            }
        }

        /// <summary>
        /// Lets callers test for the window without the getter creating one.
        /// </summary>
        public static bool IsCreatedInstance()
        {
            return _sharedInstance != null;
        }

        public IPRWareQuotListPage WareQuotListView;
        public IPRWareQuotListPage WareQuotRankListView;
        public IPRWareQuotListPage IndexQuotListView;
        public IPRWareQuotListPage UserFavWareQuotListView;

        public IPROrderPage OrderPage { get; private set; }

        public bool IsDownSectionDown = false;

        /// <summary>
        /// 当前操作的区域，2 为下单
        /// </summary>
        public int CurrentViewIndex = 0;

        /// <summary>
        /// 登录或解锁后查询用户信息的回调：接着查系统公告
        /// </summary>
        public HttpManager.OnSuccessEventHandle sbSuccHander;
        public HttpManager.OnFailedEventHandle sbFailHander;

        /// <summary>
        /// One frame is reused for every upper-area page; ShowInTopGrid puts it back after clearing
        /// TopGrid.
        /// </summary>
        private Frame topFrame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden };

        /// <summary>
        /// Set only when the user is forced out, so OnClosing lets that close through.
        /// </summary>
        private bool isUnload = false;

        /// <summary>
        /// Private, so code outside the class reaches the window through SharedInstance.
        /// </summary>
        private IPRMainWindow()
        {
            InitializeComponent();
            tradeRowDefinition.Height = new GridLength(IPRConfig.TRADER_GRID_HEIGHT);
            WareQuotListView = new IPRWareQuotListPage(this);
            WareQuotRankListView = new IPRWareQuotListPage(this);
            IndexQuotListView = new IPRWareQuotListPage(this);
            UserFavWareQuotListView = new IPRWareQuotListPage(this);
            // The order page is built once and reused by the trade menu, so the same page object
            // is shown each time.
            OrderPage = new IPROrderPage();
            // Both callbacks ignore the user info outcome and go on to the system notice check, so
            // a failed query still leads to the notice.
            sbSuccHander = (result, temp) => { SelectSystemPublish(); };
            sbFailHander = (error) => { SelectSystemPublish(); };
            // TagInfo strings must match the cases in leftTree_Click; an unmatched tag does
            // nothing.
            leftTree.ItemsSource = new List<MyMenuClass>
            {
                new MyMenuClass { ContentName = "委托下单", TagInfo = "Order" },
                new MyMenuClass { ContentName = "查询", TagInfo = "Select" },
                new MyMenuClass { ContentName = "出入金", TagInfo = "InOut" },
                new MyMenuClass { ContentName = "在线申购", TagInfo = "OnlineBuy" },
                new MyMenuClass { ContentName = "提货申请", TagInfo = "TakeGoods" },
                new MyMenuClass { ContentName = "修改信息", TagInfo = "ModifyInfo" },
                new MyMenuClass { ContentName = "用户报表", TagInfo = "UserChart" }
            };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = Properties.Resources.MyAppName;
            Login_user_label.Content = " 客户 " + AppDataCenter.SharedInstance.TraderId + " 登录";
            // Starts on the quote list page; null event args are fine because the handler reads
            // only sender.
            TimeSpanButton_Click(QuotTimeSpanButton, null);
            tradeFrame.Navigate(OrderPage);
            CoreQuotControl.GetInstance.SelectQSTime();
            // With trader id 0, both the user info and money queries are skipped.
            if (AppDataCenter.SharedInstance.TraderId != 0)
            {
                SelectUserInfo(sbSuccHander, sbFailHander);
                CoreMoneyControl.GetInstance.SelectMoneyByTraderId(AppDataCenter.SharedInstance.TraderId, null);
            }
            if (AppDataCenter.SharedInstance.Is_First_Login)
            {
                IPRApp.SharedInstance.ShowAlert(IPRConfig.FIRST_LOGIN_ALERT);
            }
        }

        /// <summary>
        /// 关闭主窗口走安全退出
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling hands closing over to the safe-exit dialog.
            if (!isUnload)
            {
                e.Cancel = true;
                new PELVONORSafeExitWindow { Owner = this }.ShowDialog();
            }
            base.OnClosing(e);
        }

        #region 行情区

        private CoreWareModel currentWare = null;

        /// <summary>
        /// 当前商品，报价盘和下单页的五档报价显示它，下单控件选中它（MakeSelectWare）
        /// </summary>
        public CoreWareModel CurrentWare
        {
            get { return currentWare; }
            set
            {
                // Order matters: the field is set before the panels are rebound, and tick data is
                // requested before UpdateTickGridData. That call shows whatever list already
                // exists, or clears the grid when the ware has none yet.
                currentWare = value;
                QuotPanel.DataContext = value;
                OrderPage.quotCtrl.DataContext = value;
                OrderPage.orderCtrl.MakeSelectWare(value == null ? null : value.M_cWare);
                // 还没有分笔成交时先请求，应答到达后由 AppDataCenter.HandleWareTickData 显示
                if (value != null && AppDataCenter.SharedInstance.GetWareTickListOfWare(value.M_cWare) == null)
                {
                    AppDataCenter.SharedInstance.SelectWareTick(value.M_cWare, 0, 0, IPRConfig.DEAL_DETAIL_REQ_NUM);
                }
                UpdateTickGridData();
            }
        }

        private void TimeSpanButton_Click(object sender, MouseButtonEventArgs e)
        {
            // The K-line button takes its own path because it needs a current ware and builds a
            // new page each time.
            if (sender == KLineTimeSpanButton)
            {
                ShowKLinePage();
                return;
            }
            ClearTimeSpanButtonSelectedState();
            ((IPRButton)sender).IsSelected = true;
            if (sender == QuotTimeSpanButton)
                ShowInTopGrid(WareQuotListView);
            else if (sender == RankTimeSpanButton)
            {
                // 按最新的涨幅重新排行
                WareQuotRankListView.RankWareRefresh();
                ShowInTopGrid(WareQuotRankListView);
            }
            else if (sender == IndexTimeSpanButton)
                ShowInTopGrid(IndexQuotListView);
            else
                ShowInTopGrid(UserFavWareQuotListView);
        }

        /// <summary>
        /// Clears all five top buttons so that the caller can mark exactly one afterwards.
        /// </summary>
        public void ClearTimeSpanButtonSelectedState()
        {
            QuotTimeSpanButton.IsSelected = false;
            RankTimeSpanButton.IsSelected = false;
            IndexTimeSpanButton.IsSelected = false;
            FavTimeSpanButton.IsSelected = false;
            KLineTimeSpanButton.IsSelected = false;
        }

        /// <summary>
        /// 选中商品并显示它的分时/K线
        /// </summary>
        public void GetAndSetSelectedTimeSpanButton(string wareId)
        {
            // An unknown ware id leaves the current ware and the view unchanged.
            CoreWareModel ware = AppDataCenter.SharedInstance.GetWareModelWithWareId(wareId);
            if (ware != null)
            {
                CurrentWare = ware;
                ShowKLinePage();
            }
        }

        private void ShowKLinePage()
        {
            ClearTimeSpanButtonSelectedState();
            KLineTimeSpanButton.IsSelected = true;
            // With no current ware, the K-line button is still marked but the previous page stays
            // shown.
            if (CurrentWare != null)
            {
                ShowInTopGrid(new IPRQuotKLinePage(CurrentWare));
            }
        }

        /// <summary>
        /// 行情区显示 page；不是K线页时K线不再刷新
        /// </summary>
        private void ShowInTopGrid(Page page)
        {
            AppDataCenter.SharedInstance.KLineCtrl = page as IPRQuotKLinePage;
            // Clearing and re-adding the frame removes anything else placed in TopGrid.
            TopGrid.Children.Clear();
            TopGrid.Children.Add(topFrame);
            topFrame.Navigate(page);
        }

        /// <summary>
        /// 行情列表第一次到达：选中第一个商品，下单页装入商品
        /// </summary>
        public void DidFinishSelectWareQuotInfo()
        {
            // Picks the first ware that is not an index ware; if there is none, CurrentWare
            // becomes null and the order control gets a null ware id.
            CurrentWare = CoreQuotControl.GetInstance.MarketWaresList.FirstOrDefault(a => a.IsIndexMarketWare == false);
            OrderPage.orderCtrl.UpdateBindingDataSource();
        }

        public void UpdateTickGridData()
        {
            if (CurrentWare != null)
            {
                QuotPanel.TicksListGrid.ShowTicks(AppDataCenter.SharedInstance.GetWareTickListOfWare(CurrentWare.M_cWare));
            }
        }

        public void UpdateQSTime()
        {
            QSTimeLabel.Content = "行情时间 " + IPRUtil.StringTimeHHMMSSFromInt(AppDataCenter.SharedInstance.CurrentQSTime);
        }

        #endregion

        #region 交易区

        private void leftTree_Click(object sender, MouseButtonEventArgs e)
        {
            MyMenuClass menu = leftTree.SelectedItem as MyMenuClass;
            if (menu == null)
            {
                return;
            }
            // Order reuses the single OrderPage, and other pages are created anew on each click;
            // pickup and report open as separate windows.
            switch (menu.TagInfo)
            {
                case "Order":
                    tradeFrame.Navigate(OrderPage);
                    break;
                case "Select":
                    tradeFrame.Navigate(new SelectFuncPage());
                    break;
                case "InOut":
                    tradeFrame.Navigate(new IPRInOutMoneyPage());
                    break;
                case "OnlineBuy":
                    tradeFrame.Navigate(new OnlineBuyWarePage());
                    break;
                case "ModifyInfo":
                    tradeFrame.Navigate(new IPRModifyInfoPage());
                    break;
                case "TakeGoods":
                    new TakeGoodsAppWindow { Owner = this }.Show();
                    break;
                case "UserChart":
                    new UserChartSumWindow { Owner = this }.Show();
                    break;
            }
        }

        /// <summary>
        /// 交易区换成解锁页；isShowTraderId 时要输入交易账号（行情登录后登录交易）
        /// </summary>
        private void ShowLockPage(bool isShowTraderId)
        {
            // Makes the trade row, splitter and grid visible at the configured height, then
            // replaces every column and child with one frame holding the lock page. This removes
            // leftTree, which LockMenu_Click checks to tell whether trading is unlocked.
            tradeRowDefinition.Height = new GridLength(IPRConfig.TRADER_GRID_HEIGHT);
            gridSplitter.Visibility = Visibility.Visible;
            tradeGrid.Visibility = Visibility.Visible;
            tradeGrid.ColumnDefinitions.Clear();
            tradeGrid.Children.Clear();
            Frame lockFrame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden };
            lockFrame.Navigate(new IPRLockSystemPage(isShowTraderId));
            tradeGrid.Children.Add(lockFrame);
        }

        private void LockMenu_Click(object sender, RoutedEventArgs e)
        {
            // Locks only while leftTree is still in the trade grid; once ShowLockPage has cleared
            // it, the menu does nothing.
            if (tradeGrid.Children.Contains(leftTree))
            {
                CoreLoginControl.SharedLoginControl.CloseTraderConnect();
                ShowLockPage(false);
            }
        }

        private void TradeLogin_Click(object sender, RoutedEventArgs e)
        {
            ShowLockPage(true);
        }

        /// <summary>
        /// 与交易服务器断开且没能重连：锁住交易区，重新登录
        /// </summary>
        public void didDisConnectTradeServer()
        {
            Login_user_label.Content = " 交易服务器连接已断开 ";
            CoreLoginControl.SharedLoginControl.CloseTraderConnect();
            ShowLockPage(false);
        }

        /// <summary>
        /// 被系统踢出：提示后回到登录窗口
        /// </summary>
        public static void HandleUnloadException(string errMsg)
        {
            IPRApp.SharedInstance.ShowAlertNoMainWindow(errMsg);
            // If no window has been created yet, only the alert is shown.
            if (_sharedInstance != null)
            {
                // The login window opens first, and isUnload is set before Close so OnClosing lets
                // the close through. Clearing the static field and the AppDataCenter reference
                // lets a later login build a new main window.
                new IPRLoginWindow().Show();
                _sharedInstance.isUnload = true;
                _sharedInstance.Close();
                _sharedInstance = null;
                AppDataCenter.SharedInstance.MainWindow = null;
            }
        }

        #endregion

        #region 用户信息、银行、系统公告

        /// <summary>
        /// 查询用户信息存入 AppDataCenter.userInfo，再回调
        /// </summary>
        public void SelectUserInfo(HttpManager.OnSuccessEventHandle succHander, HttpManager.OnFailedEventHandle failHander)
        {
            CoreLoginControl.SharedLoginControl.SelectUserInfo((result, temp) =>
            {
                // The response is decompressed and unwrapped before the success check; on failure,
                // userInfo keeps its previous value.
                string jsonStr = IPRUtil.ParseBodyJsonString(IPRUtil.Decompress(temp));
                if (IPRUtil.IsJsonStringSuccess(jsonStr))
                {
                    AppDataCenter.SharedInstance.userInfo = IPRUtil.JsonToObject<UserInfo>(jsonStr, typeof(UserInfo));
                }
                // The caller's callback runs whether or not the JSON reported success.
                succHander(result, temp);
            }, failHander);
        }

        /// <summary>
        /// 查询支持的银行存入 AppDataCenter.SupportBanks，再回调
        /// </summary>
        public void SelectSupportBank(HttpManager.OnSuccessEventHandle succHander, HttpManager.OnFailedEventHandle failHander)
        {
            JsonData jsonData = new JsonData();
            jsonData["Choosed"] = true;
            // The body sends Choosed as true and uses the bank list request code as the header
            // type.
            byte[] body = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(Encoding.UTF8.GetBytes(jsonData.ToJson()), (byte)REQUEST_CODE.REQUEST_CODE_GET_BANK_LIST, "");
            HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, Encoding.Default.GetString(body));
            HttpManager.getHttpManager().OnSuccess += (result, temp) =>
            {
                string jsonStr = IPRUtil.ParseBodyJsonString(IPRUtil.Decompress(temp));
                if (IPRUtil.IsJsonStringSuccess(jsonStr))
                {
                    // Each bank's name fills both the display text and the value of its combo
                    // item.
                    JsonData banks = JsonMapper.ToObject(jsonStr)["Banks"];
                    BindingList<CustomComboBoxItem> bankList = new BindingList<CustomComboBoxItem>();
                    for (int i = 0; i < banks.Count; i++)
                    {
                        bankList.Add(new CustomComboBoxItem(banks[i]["Bank_name"].ToString(), banks[i]["Bank_name"].ToString()));
                    }
                    // The list in AppDataCenter is replaced as a whole, and only on success.
                    AppDataCenter.SharedInstance.SupportBanks = bankList;
                }
                // The success callback runs even when the JSON reports failure.
                succHander(result, temp);
            };
            HttpManager.getHttpManager().OnFailed += failHander;
        }

        /// <summary>
        /// 今天没有勾选“今日不再提示”时，显示最新的系统公告
        /// </summary>
        private void SelectSystemPublish()
        {
            IniFileConfig configInfo = new IniFileConfig(IPRConfig.SYS_MESSAGE_CFG_FILE_NAME);
            // The notice is skipped only when the flag reads exactly "True" and the stored date
            // equals today's; on any other day the query runs again.
            if (configInfo.IniReadValue(IPRConfig.SYS_MESSAGE_SECTION, IPRConfig.SYS_MESSAGE_IS_SHOW) == "True"
                && configInfo.IniReadValue(IPRConfig.SYS_MESSAGE_SECTION, IPRConfig.SYS_MESSAGE_SETTING_DATE) == PELVONORUtil.GetCurrentDate())
            {
                return;
            }
            CoreLoginControl.SharedLoginControl.SelectSystemPublish((result, temp) =>
            {
                string jsonStr = IPRUtil.ParseBodyJsonString(IPRUtil.Decompress(temp));
                if (IPRUtil.IsJsonStringSuccess(jsonStr))
                {
                    List<NewSysMsg> msgList = IPRUtil.JsonToObject<List<NewSysMsg>>(jsonStr, new List<NewSysMsg>());
                    // Only the first message is opened, and only its id is passed on.
                    if (msgList != null && msgList.Count > 0)
                    {
                        new SysMsgWindow(new SysMessageModel { m_MsgId = msgList[0].Id.ToString() }) { Owner = this }.Show();
                    }
                }
            }, null);
        }

        #endregion

        #region 菜单

        private void SafeExitMenu_Click(object sender, RoutedEventArgs e)
        {
            // Opened modally, so the main window waits until the dialog closes.
            new PELVONORSafeExitWindow { Owner = this }.ShowDialog();
        }

        private void KeyBoardSpiritMenu_Click(object sender, RoutedEventArgs e)
        {
            new KeyBoardSpiritWindow { Owner = this }.Show();
        }

        private void SysMsgMenu_Click(object sender, RoutedEventArgs e)
        {
            new SelectSysMsgWindow(this) { Owner = this }.Show();
        }

        private void AboutMenu_Click(object sender, RoutedEventArgs e)
        {
            new IPRAboutWindow { Owner = this }.ShowDialog();
        }

        #endregion
    }
}
