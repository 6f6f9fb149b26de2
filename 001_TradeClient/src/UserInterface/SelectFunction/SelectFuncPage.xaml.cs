/*
 * Drives a query page that shows one of six result grids (funds, today's orders, cancels,
 * positions, deals and history deals), chosen by a row of mark buttons. SelectTypeButtonClick
 * hides every grid, shows the chosen one and sends a request through CoreMoneyControl or
 * CoreOrderControl, passing this page so the controller can call back the matching Handle method.
 * That method binds the returned list inside a delegate given to IPRUtil's UI-thread helper and
 * ends the busy indicator. Today's orders and deals are paged through EntrustUserPage and
 * DealUserPage, whose SendRequest events re-run the query for the chosen page. History deals go
 * over HTTP with a JSON body, and more_Click appends further pages to one list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Documents;
using TradeClient.DataCenter;
using TradeClient.Utils;
using LitJson;
using PELVONOR.Utils;
using TradeClient.Model;
using TradeClient.Controllers;
using INBUI.CustomControl;
using System.Windows.Media.Animation;
using Microsoft.Win32;

namespace TradeClient.UserInterface.SelectFunction
{
    /// <summary>
    /// SelectFuncPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectFuncPage : Page
    {
        /// <summary>
        /// Holds the last non-empty funds list; HandleSelectMoney keeps it when a callback brings
        /// null or no rows, so the grid goes on showing the earlier data.
        /// </summary>
        List<AccountMoneyResult> moneyList = new List<AccountMoneyResult>();
        public List<EntrustOrderResult> entrustList = new List<EntrustOrderResult>();
        /// <summary>
        /// Rows of today's deals for DealUserPage's current page; only a non-empty callback list
        /// replaces it.
        /// </summary>
        private List<OpenOrderResult> openOrderList = new List<OpenOrderResult>();
        /// <summary>
        /// Accumulates history deal rows across pages: a new search clears it, and
        /// DidFinishedRegRequest appends the rows of every page it receives.
        /// </summary>
        List<OpenOrderResult> openOrdersList = new List<OpenOrderResult>();

        /// <summary>
        /// Range of the last validated history search as yyyyMMdd numbers; more_Click fetches
        /// further pages only while the date boxes still parse to these values.
        /// </summary>
        UInt32 startDate = 0, endDate = 0;


        public SelectFuncPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PageIndex sent for a new history search; later pages are requested as the shown index
        /// plus one.
        /// </summary>
        int DefultIdx = 1;
        int DefultIdx_Entrust = 0;
        int DefultIdx_OpenOrder = 0;
        /// <summary>
        /// Rows per history page, sent as PageSize and also used to turn TotalCount into a page
        /// count.
        /// </summary>
        int DefultSize = 100;

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //获取用户游 资金 列表
            HandleSelectMoney(AppDataCenter.SharedInstance.AccountMoneyList);

            //默认选中查询菜单项
            SelectTypeButtonClick(MoneyFen_Button, null);

            //设置日期范围
            StartDate.Text = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
            // The start box is six days back, so with the end box on today the default range
            // covers seven days, both ends included.
            EndDate.Text = DateTime.Now.ToString("yyyy-MM-dd");
            // The paging controls raise SendRequest when the user changes page; each handler reads
            // that control's page Size and Num to build its offset.
            EntrustUserPage.SendRequest += SelectEntrustByPage;
            DealUserPage.SendRequest += SelectOpenOrderByPage;

            //去除右击菜单
            if (OrderDataGrid.EntrustOrderList.ContextMenu != null)
            {
                // The items are cleared and the menu detached so right-clicking the order grid on
                // this page shows no menu; the operation column is hidden for the same view.
                OrderDataGrid.EntrustOrderList.ContextMenu.Items.Clear();
                OrderDataGrid.EntrustOrderList.ContextMenu = null;
            }
            OrderDataGrid.OperateCol.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Button of the category currently shown; UpdateButton_Click replays it to refresh that
        /// category.
        /// </summary>
        CustomViews.CBMarkButton markedBtn = null;
        /// <summary>
        /// 切换查询分类按钮响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectTypeButtonClick(object sender, RoutedEventArgs e)
        {
            // Only a mark button changes the selection; for any other sender the earlier markedBtn
            // is re-marked at the end.
            if (sender is TradeClient.UserInterface.CustomViews.CBMarkButton)
            {
                markedBtn = sender as CustomViews.CBMarkButton;
                MoneyFen_Button.Marked = false;
                TodayOrder_Button.Marked = false;
                TodayDeal_Button.Marked = false;
                HistoryDeal_Button.Marked = false;
                TodayCancel_Button.Marked = false;
                TodayPosition_Button.Marked = false;
                HistoryDeal_Button.Marked = false;
                ((CustomViews.CBMarkButton)sender).Marked = true;
            }
            MoneyFenDataGrid.Visibility = Visibility.Hidden;
            TodayDealDataGrid.Visibility = Visibility.Hidden;
            TodayOrderDataGrid.Visibility = Visibility.Hidden;
            HistoryDealDataGrid.Visibility = Visibility.Hidden;
            TodayCancelDataGrid.Visibility = Visibility.Hidden;
            TodayPositionDataGrid.Visibility = Visibility.Hidden;
            HistoryDealDataGrid.Visibility = Visibility.Hidden;

            // Selecting history deals sends no request, so the indicator waits until the user
            // searches; the IsBusy check avoids starting it twice while a request is running.
            if (!busyCtrl.IsBusy && !HistoryDeal_Button.Equals(sender))
                IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");

            if (MoneyFen_Button.Equals(sender))//资金分查询
            {
                MoneyFenDataGrid.Visibility = Visibility.Visible;

                CoreMoneyControl.GetInstance.SelectMoneyByTraderId(AppDataCenter.SharedInstance.TraderId, this);
            }
            else if (TodayOrder_Button.Equals(sender))//当日委托查询
            {
                TodayOrderDataGrid.Visibility = Visibility.Visible;
                DefultIdx_Entrust = 0;
                // Today's orders and deals go through the paged senders, which take offset and
                // size from their paging control.
                SelectEntrustByPage();
            }
            else if (TodayCancel_Button.Equals(sender))//当日撤单查询
            {
                TodayCancelDataGrid.Visibility = Visibility.Visible;
                CoreOrderControl.GetInstance.SelectCancelOrderByTraderId(this, AppDataCenter.SharedInstance.TraderId);
            }
            else if (TodayPosition_Button.Equals(sender))//当日持仓查询
            {
                TodayPositionDataGrid.Visibility = Visibility.Visible;
                CoreOrderControl.GetInstance.SelectPositionOrderByTraderId(this, AppDataCenter.SharedInstance.TraderId);
            }
            else if (TodayDeal_Button.Equals(sender))//当日成交查询
            {
                TodayDealDataGrid.Visibility = Visibility.Visible;
                DefultIdx_OpenOrder = 0;
                SelectOpenOrderByPage();
            }
            else if (HistoryDeal_Button.Equals(sender))//历史成交查询
            {
                HistoryDealDataGrid.Visibility = Visibility.Visible;
            }
            markedBtn.Marked = true;
        }

        /// <summary>
        /// Re-runs the query of the category now shown; nothing happens if no category was ever
        /// selected.
        /// </summary>
        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            if (markedBtn != null)
            {
                SelectTypeButtonClick(markedBtn, null);
            }

        }

        /// <summary>
        /// 处理查询资金列表接口
        /// </summary>
        /// <param name="list"></param>
        public void HandleSelectMoney(List<AccountMoneyResult> list)
        {
            // Called at load with AppDataCenter's cached list and later as the funds callback.
            // Null or empty input leaves moneyList as it was, so Refresh redraws the previous
            // rows.
            TradeClient.Utils.IPRUtil.DoBeginInvokeInUIThread(delegate
            {
                //请求结果提示
                IPRUtil.HandlerResultWaitLoading(busyCtrl);
                if (list != null && list.Count > 0)
                {
                    moneyList = list;
                }
                //设置资金列表数据源
                accountMoneyList.ItemsSource = moneyList;
                accountMoneyList.Items.Refresh();
            });
        }

        private void SelectEntrustByPage()
        {
            IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");
            // Offset is Size × (Num − 1): with Size 20 on page 3 the request asks for 20 rows
            // starting at row 40.
            TradeClient.Controllers.CoreOrderControl.GetInstance.SelectEntrustOfTodayByTraderId(AppDataCenter.SharedInstance.TraderId, (uint)(EntrustUserPage.page.Size * (EntrustUserPage.page.Num - 1)), (UInt32)(EntrustUserPage.page.Size), this);
        }

        /// <summary>
        ///处理委托数据 
        /// </summary>
        /// <param name="entrustList"></param>
        internal void HandleEntrustOrderList(List<EntrustOrderResult> entrustList, int total, int offset)
        {
            TradeClient.Utils.IPRUtil.DoActionInUIThread(delegate
            {
                IPRUtil.HandlerResultWaitLoading(busyCtrl);
                // The list is replaced even when null or empty, so an empty page clears the grid;
                // PageChange gets the total count to update the paging control.
                this.entrustList = entrustList;
                EntrustUserPage.page = IPRUtil.PageChange(total, EntrustUserPage);
                OrderDataGrid.EntrustOrderList.ItemsSource = this.entrustList;
                OrderDataGrid.EntrustOrderList.Items.Refresh();
            });
        }

        private void SelectOpenOrderByPage()
        {
            IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");
            TradeClient.Controllers.CoreOrderControl.GetInstance.SelectOpenOrderOfTodayByTraderId(AppDataCenter.SharedInstance.TraderId, (uint)(DealUserPage.page.Size * (DealUserPage.page.Num - 1)), (UInt32)(DealUserPage.page.Size), this);
        }

        //当日成交与分页
        internal void HandleOpenOrderListByPage(List<OpenOrderResult> openOrderList, int total, int offset)
        {
            TradeClient.Utils.IPRUtil.DoActionInUIThread(delegate
            {
                IPRUtil.HandlerResultWaitLoading(busyCtrl);
                // A null or empty page leaves the previous rows bound, unlike the order list
                // handler.
                if (openOrderList != null && openOrderList.Count > 0)
                    this.openOrderList = openOrderList;
                DealUserPage.page = IPRUtil.PageChange(total, DealUserPage);
                this.Contract.OpenOrderList.ItemsSource = this.openOrderList;
                Contract.OpenOrderList.Items.Refresh();
            });
        }

        //当日撤单结果
        internal void HandleCancelOrderList(List<CancelOrderModel> list)
        {
            TradeClient.Utils.IPRUtil.DoActionInUIThread(delegate
            {
                IPRUtil.HandlerResultWaitLoading(busyCtrl);
                // Cancels and positions are bound as given with no paging, and a null list is
                // passed straight to ItemsSource.
                cancel_order_datagrid.CancelOrderList.ItemsSource = list;
                cancel_order_datagrid.CancelOrderList.Items.Refresh();
            });
        }

        //当日持仓结果
        internal void HandlePositionOrderList(List<CPositionModel> positionList)
        {
            TradeClient.Utils.IPRUtil.DoActionInUIThread(delegate
            {
                IPRUtil.HandlerResultWaitLoading(busyCtrl);
                position_order_datagrid.PositionOrderList.ItemsSource = positionList;
                position_order_datagrid.PositionOrderList.Items.Refresh();
            });
        }

        //历史成交查询点击事件
        private void SelectHistoryDealOrderClick(object sender, RoutedEventArgs e)
        {
            if (IPRUtil.IsStringValueNull(StartDate.Text))
            {
                IPRApp.SharedInstance.ShowAlert("开始日期不能为空!");
            }
            else if (PELVONORUtil.IsStringValueNull(EndDate.Text))
            {
                IPRApp.SharedInstance.ShowAlert("结束日期不能为空!");
            }
            else
            {
                // Removing the dashes from yyyy-MM-dd text gives an eight-digit yyyyMMdd number,
                // so comparing the numbers compares the dates; text in another form makes
                // uint.Parse throw.
                startDate = uint.Parse(StartDate.Text.Trim().Replace("-", ""));
                endDate = uint.Parse(EndDate.Text.Trim().Replace("-", ""));
                if (startDate > endDate)
                {
                    IPRApp.SharedInstance.ShowAlert("开始日期不能大于结束日期!");
                }
                else
                {
                    // A new search starts the accumulated list over and asks for page DefultIdx.
                    openOrdersList.Clear();
                    httpReqContact(startDate, endDate, DefultIdx);
                }
            }
        }

        private void httpReqContact(UInt32 startDate, UInt32 endDate, int pageIndex)
        {
            if (!busyCtrl.IsBusy)
                IPRUtil.RequestWaitLoading(busyCtrl, "正在加载...");
            // Builds the JSON body with trader id, date range and paging. It is UTF-8 encoded and
            // wrapped by IPRUtil with the contract request type and the "TC" argument.
            JsonData String = new JsonData();
            String["Deal_num"] = AppDataCenter.SharedInstance.TraderId;
            String["BeginTime"] = startDate;
            String["EndTime"] = endDate;
            String["PageIndex"] = pageIndex;
            String["PageSize"] = DefultSize;

            string strJson = String.ToJson();
            byte[] ssData = System.Text.Encoding.UTF8.GetBytes(strJson);
            byte[] buffer = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(ssData, TradeClient.NetWork.IPRCommunication.IPR_HTTP_REQUESTPACKAGE_CONTRACT, "TC");

            // The framed bytes are turned back into a string with the system default encoding
            // before they are sent.
            TradeClient.NetWork.HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, System.Text.Encoding.Default.GetString(buffer));
            // Removing before adding keeps repeated requests from this page from stacking
            // duplicate DidFinishedRegRequest handlers on the shared HttpManager.
            TradeClient.NetWork.HttpManager.getHttpManager().OnSuccess -= DidFinishedRegRequest;
            TradeClient.NetWork.HttpManager.getHttpManager().OnSuccess += DidFinishedRegRequest;
        }

        private void DidFinishedRegRequest(string result, byte[] temp)
        {
            IPRUtil.HandlerResultWaitLoading(busyCtrl);
            // The response bytes are decompressed before the JSON body text is extracted from
            // them.
            temp = IPRUtil.Decompress(temp);

            string JsonString = IPRUtil.ParseBodyJsonString(temp);

            // An empty body or the literal text null counts as failure, and the text is shown in
            // the alert.
            if (PELVONORUtil.IsStringValueNull(JsonString) || JsonString == "null")
            {
                IPRApp.SharedInstance.ShowAlert("请求失败:[" + JsonString + "]");
            }
            else
            {
                JsonData check = JsonMapper.ToObject(JsonString);
                // Any response whose text contains ErrMsg is treated as an error and that field is
                // shown; otherwise OpenOrders and Page are read.
                if (JsonString.Contains("ErrMsg"))
                {
                    string ErrMsg = string.Format("{0}", check["ErrMsg"]);
                    IPRApp.SharedInstance.ShowAlert("请求失败:[" + ErrMsg + "]");
                }
                else
                {
                    // Each OpenOrders entry is copied field by field into an OpenOrderResult, with
                    // numbers parsed from their string form and the buy/sell and open/flat flags
                    // read as single characters.
                    IList openOrderList = check["OpenOrders"];

                    int count = openOrderList.Count;
                    try
                    {
                        for (int i = 0; i < count; i++)
                        {
                            JsonData value = (JsonData)openOrderList[i];

                            OpenOrderResult model = new OpenOrderResult();
                            model.M_cWareID = string.Format("{0}", value["M_cWareID"]);//4
                            model.M_nDate = IPRUtil.UInt32StrDateToYYYYMMDDFromUInt32Str(string.Format("{0}", value["M_nDate"])); ;//5
                            model.M_nContNo = UInt32.Parse(string.Format("{0}", value["M_nContNo"]));//6
                            model.M_nOrderDate = UInt32.Parse(string.Format("{0}", value["M_nOrderDate"]));//7
                            model.M_nOrderNo = UInt32.Parse(string.Format("{0}", value["M_nOrderNo"]));//8
                            model.M_nTrader = long.Parse(string.Format("{0}", value["M_nTrader"]));//9
                            model.M_nContNum = UInt32.Parse(string.Format("{0}", value["M_nContNum"]));//10
                            model.M_nFlatNum = UInt32.Parse(string.Format("{0}", value["M_nFlatNum"])); ;//11

                            model.M_nContPrice = Int32.Parse(string.Format("{0}", value["M_nContPrice"])); ;//12
                            model.M_nProfitPrice = Int32.Parse(string.Format("{0}", value["M_nProfitPrice"]));//13
                            model.M_nLossPrice = Int32.Parse(string.Format("{0}", value["M_nLossPrice"])); ;//14
                            model.M_nBailMoney = UInt32.Parse(string.Format("{0}", value["M_nBailMoney"])); ;//15

                            model.M_nBrokerage = IPRUtil.GetShowPriceString(string.Format("{0}", value["M_nBrokerage"]));//16

                            model.M_cBuyOrSal = Char.Parse(string.Format("{0}", value["M_cBuyOrSal"]));//17
                            model.m_cOpenOrFlat = Char.Parse(string.Format("{0}", value["M_cOpenFlat"]));//18
                            // M_nFlatCount comes from the same M_nFlatNum field as M_nFlatNum,
                            // cast through int to UInt16.
                            model.M_nFlatCount = (UInt16)(int)value["M_nFlatNum"];//19

                            model.M_nTime = IPRUtil.StringTimeHHMMSSFromInt((int)value["M_nTime"]);//20
                            // Rows are appended, so pages loaded by more_Click follow the earlier
                            // ones in the grid.
                            openOrdersList.Add(model);
                        }
                    }
                    catch { }
                    //分页
                    IDictionary page1 = check["Page"];
                    // The labels hold the server's page index and the page count, and more_Click
                    // reads both back to choose the next page.
                    pageIndexLabel.Content = string.Format("{0}", page1["PageIndex"]);
                    int TotalCount = int.Parse(string.Format("{0}", page1["TotalCount"]));
                    // Rounds the page count up: a TotalCount of 250 with DefultSize 100 leaves 250
                    // % 100 = 50, so 2 + 1 = 3 pages, while 200 gives exactly 2.
                    int TempPageCount = TotalCount % DefultSize > 0 ? TotalCount / DefultSize + 1 : (TotalCount / DefultSize);
                    totalCountLabel.Content = string.Format("{0}", TempPageCount);

                    if (openOrdersList != null)
                    {
                        // The grid is rebound to the whole accumulated list, not just the page
                        // received.
                        AccountCollectView.ItemsSource = openOrdersList;
                        AccountCollectView.Items.Refresh();
                    }
                }
            }
        }

        private void more_Click(object sender, RoutedEventArgs e)
        {
            // The next page is the shown index plus one; once it passes the page count, nothing is
            // requested.
            int index = int.Parse(pageIndexLabel.Content.ToString()) + 1;
            int total = int.Parse(totalCountLabel.Content.ToString());
            if (index > total) return;
            UInt32 startDate = uint.Parse(StartDate.Text.Trim().Replace("-", ""));
            UInt32 endDate = uint.Parse(EndDate.Text.Trim().Replace("-", ""));
            // If the date boxes were edited since the last search, the request is dropped so
            // appended pages always belong to one range; a new search is needed first.
            if (startDate != this.startDate || endDate != this.endDate) return;
            httpReqContact(this.startDate, this.endDate, index);
        }
    }
}
