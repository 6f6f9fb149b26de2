/*
 * A WPF page for online subscription of issued wares (申购). It lists the wares on offer, lets the
 * user pick one and enter a quantity, checks that quantity against the ware's limits and the
 * account balance, and opens a confirmation window. Result tabs show subscription records, matched
 * numbers, ballot results and funds. Page_Loaded triggers the sale tab, and the first successful
 * sale-list response fills the ware combobox through InitData. The three paged queries share the
 * condition object and PageIndex, and HandlerPageInfo writes the page labels that More_Click
 * reads. Each request uses a new DBServiceControl whose result delegate is set before the call is
 * sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Text.RegularExpressions;
using LitJson;
using TradeClient.Model;
using TradeClient.Controllers;
using TradeClient.DataCenter;
using TradeClient.UserInterface.CustomViews;
using TradeClient.Utils;
using TradeClient.UserInterface.SelectFunction;
using TradeClient.NetWork;
using INBUI.CustomControl;

namespace TradeClient.UserInterface.InOutManager
{
    /// <summary>
    /// OnlineBuyWarePage.xaml 的交互逻辑
    /// </summary>
    public partial class OnlineBuyWarePage : Page
    {
        /// <summary>
        /// Matches a non-negative number with at most two decimal places: "3" and "12.5" match,
        /// while "1.234" and ".5" do not.
        /// </summary>
        Regex regex = new Regex(@"^(\d+)(\.\d{1,2})?$");

        /// <summary>
        /// Filled only on the first successful sale-list response and then used as the item source
        /// of WareIdCombobox.
        /// </summary>
        List<OnlineBuyInitWare> onlineWareInfoList = new List<OnlineBuyInitWare>();

        /// <summary>
        /// The ware chosen in WareIdCombobox, or null until a choice is made; the key-up, submit
        /// and Submit handlers all refuse to work while it is null.
        /// </summary>
        public OnlineBuyInitWare info = null;
        /// <summary>
        /// Holds the trimmed quantity text that Submit_Buy_Click stores just before it opens the
        /// confirmation window, which is given this page.
        /// </summary>
        public string buyCount = "";

        /// <summary>
        /// The top tab that was clicked last; UpdateButton_Click replays it to refresh the current
        /// view.
        /// </summary>
        CBMarkButton markedBtn = null;
        /// <summary>
        /// 1-based page number. Switching tabs resets it, More_Click advances it, and
        /// HandlerPageInfo overwrites it with the page number the server returns.
        /// </summary>
        int PageIndex = 1;
        int DefultPageSize = 10;
        /// <summary>
        /// Makes InitData run once; a second run would add the wares to the combobox again and
        /// attach a second SelectionChanged handler.
        /// </summary>
        bool isFistLoad = true;

        /// <summary>
        /// One query condition shared by the application, match and ballot queries; each of them
        /// rewrites every field before sending, so the latest dates and page are used.
        /// </summary>
        ChartCondition condition = new ChartCondition { Deal_num = AppDataCenter.SharedInstance.TraderId };

        public OnlineBuyWarePage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range covers the last seven days including today. A load on the 10th
            // gives the 4th to the 10th, sent later as BeginTime/EndTime text.
            StartDate.Text = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
            EndDate.Text = DateTime.Now.ToString("yyyy-MM-dd");

            //选择
            TopButton_Click(SaleButton, null);
        }

        void InitData()
        {

            // Only one buy type is offered, carrying the value 1.
            BuyTypeCombobox.Items.Add(new CustomComboBoxItem("在线申购", 1));
            BuyTypeCombobox.SelectedIndex = 0;

            //选择账户
            if (AppDataCenter.SharedInstance.AccountMoneyList != null && AppDataCenter.SharedInstance.AccountMoneyList.Any() && AppDataCenter.SharedInstance.AccountMoneyList[0] != null)
                BalanceMoneyText.Text = AppDataCenter.SharedInstance.AccountMoneyList[0].M_nCanUseMoney;

            //初始化代码
            foreach (OnlineBuyInitWare ware in onlineWareInfoList)
                WareIdCombobox.Items.Add(new CustomComboBoxItem(ware.Ware_id, ware));

            // Registered only once because InitData is guarded by isFistLoad. The selected item's
            // Value carries the ware record itself.
            WareIdCombobox.SelectionChanged += (a, b) =>
            {
                info = ((CustomComboBoxItem)WareIdCombobox.SelectedItem).Value as OnlineBuyInitWare;
                WareNameText.Text = info.Ware_name;
                // This formatted price text is later parsed with double.Parse in BuyNumText_KeyUp
                // and Submit_Buy_Click, so the displayed format is also the source of the price
                // used in calculations.
                WarePriceText.Text = IPRUtil.GetShowPriceString(info.Issueprice.ToString(), IPRConfig.WARE_PRICE_HAND);
                // Clears the quantity and amount so that an amount worked out with the previous
                // ware's price is not left on screen.
                BuyNumText.Text = "";
                BuyMoneyText.Text = "";
            };
        }

        private void BuyNumText_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The tooltip is only set after a ware is chosen, because the limits come from that
            // ware's record.
            if (null != info)
                BuyNumText.ToolTip = "最小申购量:" + info.Buy_min + ";最大申购量:" + info.Buy_max + ";最小申购单位:" + info.Buy_min_unit;
        }

        /// <summary>
        /// Recalculates the amount as displayed price × typed quantity on each key release. For
        /// example, price "12.5" and quantity "200" give "2500". Empty input clears the amount.
        /// </summary>
        private void BuyNumText_KeyUp(object sender, KeyEventArgs e)
        {
            if (null == info)
            {
                IPRApp.SharedInstance.ShowAlert("请首先选择申购的代码！");
                return;
            }
            string count = BuyNumText.Text.Trim();
            if (string.IsNullOrEmpty(count))
            {
                BuyMoneyText.Text = "";
            }
            else
            {
                if (!string.IsNullOrEmpty(count))
                    if (!IPRUtil.IsNumber(count))
                    {
                        IPRApp.SharedInstance.ShowAlert("申购量只能输入数字！");
                        return;
                    }
                string priceStr = WarePriceText.Text.Trim();
                if (string.IsNullOrEmpty(priceStr))
                {
                    IPRApp.SharedInstance.ShowAlert("申购价格获取失败！");
                    return;
                }
                // Parsing can still throw on text that IsNumber accepts but double.Parse rejects,
                // so any failure is reported instead of crashing the handler.
                try
                {
                    double price = double.Parse(priceStr);
                    double wcount = double.Parse(count);
                    BuyMoneyText.Text = (price * wcount).ToString();
                }
                catch
                {
                    IPRApp.SharedInstance.ShowAlert("计算申购金额失败！");
                }
            }
        }

        /// <summary>
        /// Checks run in this order: a ware is chosen, the balance parses, the quantity is numeric,
        /// it lies within [Buy_min, Buy_max], it is a multiple of Buy_min_unit, and it is
        /// affordable. Only then does the confirmation window open. With min 100, max 1000 and unit
        /// 100, a quantity of 250 fails the unit check (250 % 100 = 50), while 300 passes and at
        /// price 10 needs a balance of at least 3000.
        /// </summary>
        private void Submit_Buy_Click(object sender, RoutedEventArgs e)
        {
            if (null == info)
            {
                IPRApp.SharedInstance.ShowAlert("请首先选择申购的代码！");
                return;
            }
            string moneyStr = BalanceMoneyText.Text.Trim();
            double balanced = 0;
            try
            {
                balanced = double.Parse(moneyStr);
            }
            catch
            {
                IPRApp.SharedInstance.ShowAlert("账户余额获取失败");
                return;
            }
            // Stored in the public field before validation, so the field keeps the last typed text
            // even when a later check rejects it.
            this.buyCount = BuyNumText.Text.Trim();
            if (string.IsNullOrEmpty(buyCount) || !IPRUtil.IsNumber(buyCount))
            {
                IPRApp.SharedInstance.ShowAlert("请输入正确的申购量！");
                return;
            }

            int count = int.Parse(BuyNumText.Text.Trim());
            // The bounds are inclusive, so a quantity equal to Buy_min or Buy_max is accepted.
            if (count < info.Buy_min || count > info.Buy_max)
            {
                IPRApp.SharedInstance.ShowAlert("申购量必须在[" + info.Buy_min + "," + info.Buy_max + "]区间！");
                return;
            }

            if (count % info.Buy_min_unit != 0)
            {
                IPRApp.SharedInstance.ShowAlert("申购量必须为最小申购单位:" + info.Buy_min_unit + "的整数倍！");
                return;
            }
            try
            {
                // The cost is quantity × displayed price text; a price that fails to parse lands
                // in the catch and stops the submission.
                if (balanced < int.Parse(buyCount) * double.Parse(WarePriceText.Text))
                {
                    IPRApp.SharedInstance.ShowAlert("账户余额不足申购当前数量");
                    return;
                }
            }
            catch
            {
                IPRApp.SharedInstance.ShowAlert("获取申购价格失败");
                return;
            }

            // ShowDialog blocks until the window closes; the window is given this page, so it can
            // read info and buyCount and reach the public Submit.
            OnlineBuyConfirmWindow confirmPopup = new OnlineBuyConfirmWindow(this);
            confirmPopup.ShowDialog();
        }

        /// <summary>
        /// Reads the quantity from the text box again rather than from buyCount and requires it to
        /// be a positive integer. It then sends a new subscription record for the selected ware
        /// with today's date and the ware's issue price.
        /// </summary>
        public void Submit()
        {
            string count = BuyNumText.Text.Trim();
            if (!IPRUtil.IsNumber(count) || int.Parse(count) <= 0)
            {
                IPRApp.SharedInstance.ShowAlert("申购量必须为大于0的整数！");
            }
            else
            {
                DBServiceControl db = new DBServiceControl();
                // The handler is assigned before the request goes out so that it is in place when
                // the result arrives. On success the new balance is the first account's usable
                // money minus the amount the server returns; for example, 5000 − 1200 shows 3800.
                // A money refresh is also requested.
                db.ResultOnlineBuyInitWareHandler = delegate(OnlineBuyInitWare result)
                {
                    if (IPRUtil.IsResultStatusSuccess(result))
                    {
                        IPRApp.SharedInstance.ShowAlert("在线申购成功!");

                        string bMoney = "";
                        try
                        {
                            double b1 = double.Parse(AppDataCenter.SharedInstance.AccountMoneyList[0].M_nCanUseMoney);
                            double b2 = double.Parse(result.BuyInitWareOfMoney);
                            bMoney = (Convert.ToDouble(b1) - b2).ToString();
                            //刷新界面
                            CoreMoneyControl.GetInstance.SelectMoneyByTraderId(AppDataCenter.SharedInstance.TraderId);
                        }
                        catch
                        {
                            // If either amount fails to parse, the alert is shown and the balance
                            // text keeps its old value.
                            IPRApp.SharedInstance.ShowAlert("转换余额异常");
                            return;
                        }
                        this.BalanceMoneyText.Text = bMoney;
                    }
                };

                // This local info shadows the field: the fields set below belong to the outgoing
                // record, while this.info is still the selected ware.
                OnlineBuyInitWare info = new OnlineBuyInitWare();
                info.Id = 0;
                info.Traderid = AppDataCenter.SharedInstance.TraderId;
                info.Ware_id = this.info.Ware_id;
                info.Warenum = int.Parse(count);
                // Today's date as an eight-digit yyyyMMdd integer, made by removing the dashes
                // from the formatted date.
                info.Initdate = int.Parse(DateTime.Now.ToString("yyyy-MM-dd").Replace("-", ""));
                info.Locked = 0;
                info.Activityid = 0;
                info.Issueprice = this.info.Issueprice;
                info.Base = 0;
                info.Donate = 0;
                info.Cont_type = 0;
                db.AllHttpRequest(new Dictionary<string, object> { 
                      { "onlineBuyInitWare", info }
                }, NetRquestType.ONLINEBUYINITWARE);
            }
        }

        /// <summary>
        /// 顶部按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopButton_Click(object sender, RoutedEventArgs e)
        {
            // Only CBMarkButton senders are handled. All marks and grids are reset first, so that
            // exactly one grid is visible and one button is marked afterwards.
            if (sender != null && sender is CBMarkButton)
            {
                markedBtn = sender as CBMarkButton;

                SaleButton.Marked = false;
                MoneyButton.Marked = false;
                MatchButton.Marked = false;
                SelectedButton.Marked = false;
                AppButton.Marked = false;

                AppGrid.Visibility = Visibility.Collapsed;
                SaleGrid.Visibility = Visibility.Collapsed;
                SelectedGrid.Visibility = Visibility.Collapsed;
                MatchGrid.Visibility = Visibility.Collapsed;
                MoneyGrid.Visibility = Visibility.Collapsed;
                // Each tab switch starts from the first page, so a page number from another tab is
                // not carried over.
                PageIndex = 1;

                if (markedBtn.Equals(SaleButton))//代销
                {
                    SaleGrid.Visibility = Visibility.Visible;
                    SelectWareSaleInfo();
                }
                else if (markedBtn.Equals(MoneyButton))//资金表
                {
                    MoneyGrid.Visibility = Visibility.Visible;
                    // This is the only tab that passes the page itself along with the trader id;
                    // HandleSelectMoney is the page's entry point for a money list.
                    CoreMoneyControl.GetInstance.SelectMoneyByTraderId(this, AppDataCenter.SharedInstance.TraderId);

                }
                else if (markedBtn.Equals(AppButton))//申购查询
                {
                    AppGrid.Visibility = Visibility.Visible;
                    SelectAppInfo();
                }
                else if (markedBtn.Equals(MatchButton))//配号查询
                {
                    MatchGrid.Visibility = Visibility.Visible;
                    SelectMatchInfo();
                }
                else if (markedBtn.Equals(SelectedButton)) //摇号查询
                {
                    SelectedGrid.Visibility = Visibility.Visible;
                    SelectSelectedInfo();
                }

                markedBtn.Marked = true;
            }

        }

        /// <summary>
        /// Refreshes by replaying the current tab, which also resets paging to page 1.
        /// </summary>
        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            if (null != markedBtn)
            {
                TopButton_Click(markedBtn, null);
            }
        }

        /// <summary>
        /// 更多查询
        /// </summary>
        private void More_Click(object sender, RoutedEventArgs e)
        {
            // totalCountLabel holds the page count written by HandlerPageInfo, not a record count.
            // With labels showing page 3 of 3, the next page would be 4, which is past 3, so the
            // alert is shown.
            int pageIndex = Int32.Parse(pageIndexLabel.Content.ToString()) + 1;
            int totalCount = Int32.Parse(totalCountLabel.Content.ToString());
            if (pageIndex > totalCount)
            {
                IPRApp.SharedInstance.ShowAlert("已到末页!");
                return;
            }
            else
            {
                this.PageIndex = pageIndex;
                // Only the three query tabs are paged; on the sale or money tab PageIndex changes
                // but nothing is requested.
                if (AppButton.Marked) SelectAppInfo();
                else if (MatchButton.Marked) SelectMatchInfo();
                else if (SelectedButton.Marked) SelectSelectedInfo();
            }
        }

        /// <summary>
        /// 请求代销详情数据
        /// </summary>
        void SelectWareSaleInfo()
        {
            // The busy indicator is started only if it is not already running.
            if (!busyCtrl.IsBusy) IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");
            DBServiceControl db = new DBServiceControl();
            db.resultSelectWareSale = delegate(string jsonString)
            {
                IPRUtil.HandlerResultWaitLoading(busyCtrl);
                // The grid is cleared before the success check, so a failed response leaves the
                // sale grid empty.
                SaleDataGrid.ItemsSource = null;
                if (IPRUtil.IsJsonStringSuccess(jsonString))
                {
                    if (isFistLoad)
                    {
                        isFistLoad = false;

                        // The same JSON is deserialized twice, giving the combobox source and the
                        // grid two separate lists.
                        this.onlineWareInfoList = IPRUtil.JsonToObject(jsonString, new List<OnlineBuyInitWare>());
                        InitData();

                    }
                    this.SaleDataGrid.ItemsSource = IPRUtil.JsonToObject(jsonString, new List<OnlineBuyInitWare>());
                    this.SaleDataGrid.Items.Refresh();
                }
            };
            Dictionary<string, object> para = new Dictionary<string, object> { 
                {"state",1}
            };
            db.AllHttpRequest(para, NetRquestType.SELECTIONISSUEWARE);
        }

        /// <summary>
        /// WPF controls may only be touched on their owning thread, so the grid update is posted to
        /// the UI thread through IPRUtil.
        /// </summary>
        internal void HandleSelectMoney(List<AccountMoneyResult> moneyList)
        {
            IPRUtil.DoBeginInvokeInUIThread(delegate()
            {
                MoneyDataGrid.ItemsSource = moneyList;
                MoneyDataGrid.Items.Refresh();
            });
        }


        #region 申购查询
        /// <summary>
        /// 请求申请数据
        /// </summary>
        void SelectAppInfo()
        {
            // Copies the current trader, page, size and date text into the shared condition just
            // before sending.
            condition.Deal_num = AppDataCenter.SharedInstance.TraderId;
            condition.PageIndex = this.PageIndex;
            condition.PageSize = this.DefultPageSize;
            condition.BeginTime = StartDate.Text.Trim();
            condition.EndTime = EndDate.Text.Trim();
            // Unlike the match and ballot queries, this one starts the busy indicator without
            // checking IsBusy first.
            IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");
            DBServiceControl db = new DBServiceControl();
            db.ResultSelectInitWareListHandler = delegate(string jsonString)
            {
                IPRUtil.HandlerResultWaitLoading(busyCtrl);
                if (IPRUtil.IsJsonStringSuccess(jsonString))
                {

                    // The response carries paging data under "Page" and the rows under
                    // "ShareWares".
                    JsonData json = JsonMapper.ToObject(jsonString);
                    HandlerPageInfo(IPRUtil.JsonToObject(json["Page"].ToJson(), new PageInfo()));
                    AppDataGrid.ItemsSource = IPRUtil.JsonToObject(json["ShareWares"].ToJson(), new List<OnlineBuyInitWare>());
                }
            };
            Dictionary<string, object> para = new Dictionary<string, object> { 
                {"issueOrPriorQuery",condition}
            };
            db.AllHttpRequest(para, NetRquestType.SELECTINITWARELIST98);
        }
        /// <summary>
        /// 撤销
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancels the selected application row after the user confirms. The whole row record
            // is sent with ONLINEBUYDATAACTION. On success the list is queried again and the
            // server's message is shown.
            if (sender is Button)
            {
                OnlineBuyInitWare info = AppDataGrid.SelectedItem as OnlineBuyInitWare;
                if (info != null)
                {
                    if (IPRApp.SharedInstance.ShowConfirm("确认撤销?", "提示框"))
                    {
                        IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");
                        DBServiceControl db = new DBServiceControl();
                        db.ResultOnlineBuyCancelHandler = delegate(string jsonString)
                        {
                            IPRUtil.HandlerResultWaitLoading(busyCtrl);
                            ResultStatus status = IPRUtil.JsonToObject(jsonString, new ResultStatus());
                            if (IPRUtil.IsResultStatusSuccess(status))
                            {
                                SelectAppInfo();
                                IPRApp.SharedInstance.ShowAlert(status.SuccMsg);
                            }
                        };
                        db.AllHttpRequest(new Dictionary<string, object> {
                              { "onlineBuyInitWare", info }
                        }, NetRquestType.ONLINEBUYDATAACTION);
                    }
                }
            }
        }

        /// <summary>
        /// Clears any old menu first, so that rows which cannot be cancelled get no stale menu. It
        /// then selects the row under the pointer and offers a cancel entry only while Ex_flag is
        /// below 2, that is, still entrusted or successful.
        /// </summary>
        private void AppDataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.AppDataGrid.ContextMenu = null;
            object element = IPRUtil.GetElementFromPoint(sender as ItemsControl, e.GetPosition(sender as ItemsControl));
            if (element != null)
            {
                AppDataGrid.SelectedItem = element;
                OnlineBuyInitWare selectItem = this.AppDataGrid.SelectedItem as OnlineBuyInitWare;
                //0为委托，1成功，2失败
                if (selectItem.Ex_flag < 2)
                {
                    Dictionary<String, RoutedEventHandler> menuDic = new Dictionary<string, RoutedEventHandler>();
                    // selectItem is captured by this delegate, so the menu cancels the row that
                    // was right-clicked even if the selection changes afterwards.
                    menuDic.Add("申购撤销", delegate(object sender2, RoutedEventArgs e2)
                    {
                        if (IPRApp.SharedInstance.ShowConfirm("确认撤销?", "提示框"))
                        {
                            IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");
                            DBServiceControl db = new DBServiceControl();
                            db.ResultOnlineBuyCancelHandler = delegate(string jsonString)
                            {
                                IPRUtil.HandlerResultWaitLoading(busyCtrl);
                                ResultStatus status = IPRUtil.JsonToObject(jsonString, new ResultStatus());
                                if (IPRUtil.IsResultStatusSuccess(status))
                                {
                                    SelectAppInfo();
                                    IPRApp.SharedInstance.ShowAlert(status.SuccMsg);
                                }
                            };
                            db.AllHttpRequest(new Dictionary<string, object> {
                              { "onlineBuyInitWare", selectItem }
                        }, NetRquestType.ONLINEBUYDATAACTION);
                        }
                    });
                    AppDataGrid.ContextMenu = IPRUtil.CreateContextMenu(menuDic, true);
                }
            }
        }
        #endregion

        #region 配号查询

        /// <summary>
        /// 请求配号数据
        /// </summary>
        void SelectMatchInfo()
        {
            condition.Deal_num = AppDataCenter.SharedInstance.TraderId;
            condition.PageIndex = this.PageIndex;
            condition.PageSize = this.DefultPageSize;
            condition.BeginTime = StartDate.Text.Trim();
            condition.EndTime = EndDate.Text.Trim();
            if (!busyCtrl.IsBusy) IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");
            DBServiceControl db = new DBServiceControl();
            db.resultAssginDataHandler = delegate(string jsonString)
            {
                IPRUtil.HandlerResultWaitLoading(busyCtrl);
                if (IPRUtil.IsJsonStringSuccess(jsonString))
                {
                    // The match response carries paging data under "Page" and the rows under
                    // "Phs".
                    JsonData json = JsonMapper.ToObject(jsonString);
                    HandlerPageInfo(IPRUtil.JsonToObject(json["Page"].ToJson(), new PageInfo()));
                    this.MatchDataGrid.ItemsSource = IPRUtil.JsonToObject(json["Phs"].ToJson(), new List<OnlineBuyInitWare>());
                }
            };
            Dictionary<string, object> para = new Dictionary<string, object> { 
                {"issueOrPriorQuery",condition}
            };
            db.AllHttpRequest(para, NetRquestType.SELECTASSGINDATA);
        }
        #endregion

        #region 摇号详情
        /// <summary>
        /// 刷新摇号信息
        /// </summary>
        void SelectSelectedInfo()
        {
            condition.Deal_num = AppDataCenter.SharedInstance.TraderId;
            condition.PageIndex = this.PageIndex;
            condition.PageSize = this.DefultPageSize;
            condition.BeginTime = StartDate.Text.Trim();
            condition.EndTime = EndDate.Text.Trim();
            if (!busyCtrl.IsBusy) IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");
            DBServiceControl db = new DBServiceControl();
            db.resultBallotDetailHandler = delegate(string jsonString)
            {
                IPRUtil.HandlerResultWaitLoading(busyCtrl);
                if (IPRUtil.IsJsonStringSuccess(jsonString))
                {
                    // The ballot response carries paging data under "Page" and the rows under
                    // "Bsums".
                    JsonData json = JsonMapper.ToObject(jsonString);
                    HandlerPageInfo(IPRUtil.JsonToObject(json["Page"].ToJson(), new PageInfo()));
                    this.SelectedDataGrid.ItemsSource = IPRUtil.JsonToObject(json["Bsums"].ToJson(), new List<OnlineBuyInitWare>());
                }
            };
            Dictionary<string, object> para = new Dictionary<string, object> { 
                {"issueOrPriorQuery",condition}
            };
            db.AllHttpRequest(para, NetRquestType.BALLOTOBJECTLIST);
        }
        #endregion

        /// <summary>
        /// Shows the server's page number and turns the record total into a rounded-up page count.
        /// With a page size of 10, 25 records give 25 / 10 = 2 plus 1 for the remainder 5, so 3
        /// pages; 20 records give 2. Any total of 10 or fewer, including 0, shows 1.
        /// </summary>
        void HandlerPageInfo(PageInfo pageInfo)
        {
            pageIndexLabel.Content = pageInfo.PageIndex.ToString();
            // PageIndex follows the page the server actually returned, so More_Click counts on
            // from there.
            this.PageIndex = pageInfo.PageIndex;

            int totalCount = pageInfo.TotalCount;
            if (totalCount > DefultPageSize)
                totalCountLabel.Content = ((totalCount % DefultPageSize > 0 ? 1 : 0) + (totalCount / DefultPageSize)).ToString();
            else
                totalCountLabel.Content = "1";
        }

        /// <summary>
        /// Runs the active query again with the current dates and PageIndex. PageIndex is not reset
        /// here, so the page that is showing is fetched again.
        /// </summary>
        private void Query_Click(object sender, RoutedEventArgs e)
        {
            if (AppButton.Marked)//申购查询
            {
                SelectAppInfo();
            }
            else if (MatchButton.Marked)//配号查询
            {
                SelectMatchInfo();
            }
            else if (SelectedButton.Marked) //摇号查询
            {
                SelectSelectedInfo();
            }
        }

    }
}
