/*
 * Builds trade orders for the selected ware from five panels: limit buy, limit sale, market buy,
 * market sale, and a pre-order panel whose buy or sale orders are saved to a per-trader XML file
 * instead of being sent. _currentType decides which panel is visible, and the ware combo boxes of
 * all panels share one selection, which feeds CurrentWare. Price limits, quantity limits and
 * affordable quantities are derived from CurrentWare. A submit runs CheckInput to fill the shared
 * prepareOrder request. It then either opens a confirmation window whose callback sends the order
 * through CoreOrderControl.DoOrder, or writes a pre-order to XML.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TradeClient.NetWork;
using TradeClient.Controllers;
using static TradeClient.NetWork.IPRCommunication;
using TradeClient.Model;
using TradeClient.Utils;
using System.Security.Cryptography;
using TradeClient.DataCenter;
using System.Windows.Input;
namespace TradeClient.UserInterface.CommonTrade
{
    /// <summary>
    /// IPROderControl.xaml 的交互逻辑
    /// </summary>
    public partial class IPROrderControl : UserControl, INotifyPropertyChanged
    {
        #region 先声明要用到的变量

        /// <summary>
        /// A single request is reused by every submission. CheckInput and the pre-order handlers
        /// overwrite the trader, ware, side, type, price and quantity each time. The header, date,
        /// serial number and the profit, loss and float prices keep these zeros, because this
        /// control never writes them again.
        /// </summary>
        TC_ORDER_REQ prepareOrder = new TC_ORDER_REQ
        {
            //请求头
            m_Head = new HEAD { m_nFlag = 0, m_nType = 0, m_nLen = 0 },
            //交易商ID
            m_nTraderID = 0,
            //日期
            m_nDate = 0,
            //流水号
            m_nSerialNo = 0,
            //价格
            m_nPrice = 0,
            //止盈价格
            m_nProfitPrice = 0,
            //止损价格
            m_nLossPrice = 0,
            //移动止盈止损价格
            m_nFloatPrice = 0,
            m_nQuotity = 0

        };

        //声明一个自动变量: 合同上限
        int m_nMaxOrderQty;
        // 声明一个自动变量: 最小下单单位
        int m_nMinOrderUnit;

        /// <summary>
        /// The minimum price step is copied from the exchange ware record in SetOrderNumLimit,
        /// together with the order unit and maximum quantity fields above.
        /// </summary>
        int m_nMinOrderPrice;

        #endregion

        #region 内部标注要下单的类型，所有显示交给UpdateOrderTypeUI

        /// <summary>
        /// Selects the active order panel; every switch in this control branches on it, and
        /// EntrustBuy is the starting value.
        /// </summary>
        public enum DoOrderType
        {
            EntrustBuy = 1,
            EntrustSale,
            MarketBuy,
            MarketSale,
            PreOrder
        }
        DoOrderType _currentType = DoOrderType.EntrustBuy;
        /// <summary>
        /// Setting the type only swaps panel visibility through UpdateOrderTypeUI. It does not
        /// refresh CurrentWare, limits or available quantities; UpdateBindingDataSource and
        /// UpdateCurrentWare do that.
        /// </summary>
        public DoOrderType CurrentType { get { return _currentType; } set { _currentType = value; UpdateOrderTypeUI(); } }

        #endregion

        #region 增加选中的邮币卡的属性，便于绑定 [SelectTheWare]

        CoreWareModel _currentWare = null;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the same ware is assigned again, so
        /// bindings re-read it each time.
        /// </summary>
        public CoreWareModel CurrentWare { get { return _currentWare; } set { _currentWare = value; OnChangedProperties("CurrentWare"); } }

        #endregion

        #region 属性改变的通知

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property; with no subscriber the event is null and
        /// nothing is raised.
        /// </summary>
        public void OnChangedProperties(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// 下单确认窗口
        /// </summary>
        public IPROrderConfirmWindow ConfirmWindow { get; set; }

        #region 初始化

        /// <summary>
        /// 初始化
        /// </summary>
        public IPROrderControl()
        {
            InitializeComponent();
            // Each text change in the limit-buy price box recomputes the affordable quantity
            // through UpdateEntrustQuantity. The Loaded handler hooked next fills and selects the
            // ware lists once the control is in the visual tree, and it runs again whenever WPF
            // raises Loaded again.
            entrust_buy_warePrice.onTextChanged += (a, b) => { UpdateEntrustQuantity(); };
            //控件更新绑定数据源
            this.Loaded += (a, b) => { UpdateBindingDataSource(); };
        }

        #region 需要更新的数据源

        /// <summary>
        /// Fills the ten ware combo boxes (an id box and a name box for each of the five panels)
        /// and gives each one a first selection. It then derives CurrentWare from the visible panel
        /// and applies the price and quantity limits for that ware.
        /// </summary>
        internal void UpdateBindingDataSource()
        {
            //刷新数据
            UpdateOrderTypeUI();
            // Handlers are detached first, so setting ItemsSource and SelectedIndex below does not
            // run WareIdSelectionChanged once per box.
            entrust_buy_wareIdComboBox.SelectionChanged -= WareIdSelectionChanged;
            entrust_buy_wareNameComboBox.SelectionChanged -= WareIdSelectionChanged;
            entrust_sale_wareIdComboBox.SelectionChanged -= WareIdSelectionChanged;
            entrust_sale_wareNameComboBox.SelectionChanged -= WareIdSelectionChanged;
            market_buy_wareIdComboBox.SelectionChanged -= WareIdSelectionChanged;
            market_buy_wareNameComboBox.SelectionChanged -= WareIdSelectionChanged;
            market_sale_wareIdComboBox.SelectionChanged -= WareIdSelectionChanged;
            market_sale_wareNameComboBox.SelectionChanged -= WareIdSelectionChanged;
            preorder_wareIdComboBox.SelectionChanged -= WareIdSelectionChanged;
            preorder_wareNameComboBox.SelectionChanged -= WareIdSelectionChanged;
            //初始化数据源      [SelectTheWare] 数据源的刷新上层可以用行情数据源更新到这儿。
            if (!entrust_buy_wareIdComboBox.HasItems)
            {
                // Only an empty box gets a source, so a repeated call keeps the existing list and
                // selection. Index wares are filtered out; the Where query is deferred and is
                // enumerated by the combo box rather than here.
                entrust_buy_wareIdComboBox.ItemsSource = CoreQuotControl.GetInstance.MarketWaresList.Where(a => a.IsIndexMarketWare == false);
            }
            if (!entrust_buy_wareNameComboBox.HasItems)
            {
                entrust_buy_wareNameComboBox.ItemsSource = CoreQuotControl.GetInstance.MarketWaresList.Where(a => a.IsIndexMarketWare == false);
            }

            if (!entrust_sale_wareIdComboBox.HasItems)
            {
                entrust_sale_wareIdComboBox.ItemsSource = CoreQuotControl.GetInstance.MarketWaresList.Where(a => a.IsIndexMarketWare == false);
            }
            if (!entrust_sale_wareNameComboBox.HasItems)
            {
                entrust_sale_wareNameComboBox.ItemsSource = CoreQuotControl.GetInstance.MarketWaresList.Where(a => a.IsIndexMarketWare == false);
            }

            if (!market_buy_wareIdComboBox.HasItems)
            {
                market_buy_wareIdComboBox.ItemsSource = CoreQuotControl.GetInstance.MarketWaresList.Where(a => a.IsIndexMarketWare == false);
            }
            if (!market_buy_wareNameComboBox.HasItems)
            {
                market_buy_wareNameComboBox.ItemsSource = CoreQuotControl.GetInstance.MarketWaresList.Where(a => a.IsIndexMarketWare == false);
            }

            if (!market_sale_wareIdComboBox.HasItems)
            {
                market_sale_wareIdComboBox.ItemsSource = CoreQuotControl.GetInstance.MarketWaresList.Where(a => a.IsIndexMarketWare == false);
            }
            if (!market_sale_wareNameComboBox.HasItems)
            {
                market_sale_wareNameComboBox.ItemsSource = CoreQuotControl.GetInstance.MarketWaresList.Where(a => a.IsIndexMarketWare == false);
            }

            if (!preorder_wareIdComboBox.HasItems)
            {
                preorder_wareIdComboBox.ItemsSource = CoreQuotControl.GetInstance.MarketWaresList.Where(a => a.IsIndexMarketWare == false);
            }
            if (!preorder_wareNameComboBox.HasItems)
            {
                preorder_wareNameComboBox.ItemsSource = CoreQuotControl.GetInstance.MarketWaresList.Where(a => a.IsIndexMarketWare == false);
            }

            // Selects index 0 only where a box has items and no selection. For example, a fresh
            // list gets its first ware, while a box already on index 7 keeps it.
            ChangeComboBoxSelectedIndex(entrust_buy_wareIdComboBox);
            ChangeComboBoxSelectedIndex(entrust_buy_wareNameComboBox);
            ChangeComboBoxSelectedIndex(entrust_sale_wareIdComboBox);
            ChangeComboBoxSelectedIndex(entrust_sale_wareNameComboBox);
            ChangeComboBoxSelectedIndex(market_buy_wareIdComboBox);
            ChangeComboBoxSelectedIndex(market_buy_wareNameComboBox);
            ChangeComboBoxSelectedIndex(market_sale_wareIdComboBox);
            ChangeComboBoxSelectedIndex(market_sale_wareNameComboBox);
            ChangeComboBoxSelectedIndex(preorder_wareIdComboBox);
            ChangeComboBoxSelectedIndex(preorder_wareNameComboBox);

            // Re-attached after the defaults are set. The earlier detach keeps exactly one
            // subscription per box, even when this method runs on every Loaded.
            entrust_buy_wareIdComboBox.SelectionChanged += WareIdSelectionChanged;
            entrust_buy_wareNameComboBox.SelectionChanged += WareIdSelectionChanged;
            entrust_sale_wareIdComboBox.SelectionChanged += WareIdSelectionChanged;
            entrust_sale_wareNameComboBox.SelectionChanged += WareIdSelectionChanged;
            market_buy_wareIdComboBox.SelectionChanged += WareIdSelectionChanged;
            market_buy_wareNameComboBox.SelectionChanged += WareIdSelectionChanged;
            market_sale_wareIdComboBox.SelectionChanged += WareIdSelectionChanged;
            market_sale_wareNameComboBox.SelectionChanged += WareIdSelectionChanged;
            preorder_wareIdComboBox.SelectionChanged += WareIdSelectionChanged;
            preorder_wareNameComboBox.SelectionChanged += WareIdSelectionChanged;


            //当前选中的邮币卡
            switch (_currentType)
            {
                // CurrentWare is taken from the id box of the visible panel only.
                case DoOrderType.EntrustBuy:
                    CurrentWare = entrust_buy_wareIdComboBox.SelectedItem as CoreWareModel;
                    break;
                case DoOrderType.EntrustSale:
                    CurrentWare = entrust_sale_wareIdComboBox.SelectedItem as CoreWareModel;
                    break;
                case DoOrderType.MarketBuy:
                    CurrentWare = market_buy_wareIdComboBox.SelectedItem as CoreWareModel;
                    break;
                case DoOrderType.MarketSale:
                    CurrentWare = market_sale_wareIdComboBox.SelectedItem as CoreWareModel;
                    break;
                case DoOrderType.PreOrder:
                    // The pre-order branch reads SelectionBoxItem, the item shown in the closed
                    // box, where the other branches read SelectedItem.
                    CurrentWare = preorder_wareIdComboBox.SelectionBoxItem as CoreWareModel;
                    break;
                default:
                    break;
            }

            // Runs after CurrentWare is set, because both limit setters do nothing while it is
            // null.
            SetPriceLimit();
            //设置可选手数， 本地下单撤单不支持界面控件，后台控制就OK；
            SetOrderNumLimit();
        }

        #endregion

        #region 更新下单相关UI

        /// <summary>
        /// 更新下单相关UI
        /// </summary>
        internal void UpdateOrderTypeUI()
        {
            // Exactly one of the five panel grids is visible for each enum value; a value outside
            // the enum leaves visibility as it was.
            switch (_currentType)
            {
                case DoOrderType.EntrustBuy:
                    entrust_buy_grid.Visibility = Visibility.Visible;
                    entrust_sale_grid.Visibility = Visibility.Collapsed;
                    market_buy_grid.Visibility = Visibility.Collapsed;
                    market_sale_grid.Visibility = Visibility.Collapsed;
                    preorder_grid.Visibility = Visibility.Collapsed;
                    break;
                case DoOrderType.EntrustSale:
                    entrust_buy_grid.Visibility = Visibility.Collapsed;
                    entrust_sale_grid.Visibility = Visibility.Visible;
                    market_buy_grid.Visibility = Visibility.Collapsed;
                    market_sale_grid.Visibility = Visibility.Collapsed;
                    preorder_grid.Visibility = Visibility.Collapsed;
                    break;
                case DoOrderType.MarketBuy:
                    entrust_buy_grid.Visibility = Visibility.Collapsed;
                    entrust_sale_grid.Visibility = Visibility.Collapsed;
                    market_buy_grid.Visibility = Visibility.Visible;
                    market_sale_grid.Visibility = Visibility.Collapsed;
                    preorder_grid.Visibility = Visibility.Collapsed;
                    break;
                case DoOrderType.MarketSale:
                    entrust_buy_grid.Visibility = Visibility.Collapsed;
                    entrust_sale_grid.Visibility = Visibility.Collapsed;
                    market_buy_grid.Visibility = Visibility.Collapsed;
                    market_sale_grid.Visibility = Visibility.Visible;
                    preorder_grid.Visibility = Visibility.Collapsed;
                    break;
                case DoOrderType.PreOrder:
                    entrust_buy_grid.Visibility = Visibility.Collapsed;
                    entrust_sale_grid.Visibility = Visibility.Collapsed;
                    market_buy_grid.Visibility = Visibility.Collapsed;
                    market_sale_grid.Visibility = Visibility.Collapsed;
                    preorder_grid.Visibility = Visibility.Visible;
                    break;
            }
        }

        #endregion 更新下单相关UI

        /// <summary>
        /// 更新可以下单最大手数
        /// </summary>
        internal void UpdateEntrustQuantity()
        {
            // With no ware selected nothing is recomputed, and the labels keep their previous
            // text.
            if (CurrentWare != null)
            {
                decimal balance = 0;
                string availableMoney = "0";
                // Available funds are read as a string from the first account entry. A value that
                // does not parse as a decimal counts as zero, so every affordable figure then
                // shows 0.
                if (AppDataCenter.SharedInstance.AccountMoneyList != null)//可用余额
                {
                    availableMoney = AppDataCenter.SharedInstance.AccountMoneyList.First().M_nCanUseMoney;
                }
                if (!decimal.TryParse(availableMoney, out balance))
                {
                    balance = 0;
                }

                // The ware is looked up again in the data center by id, and sale quantities come
                // from that copy. If no entry is found, the figures show 0.
                CoreWareModel warenew = AppDataCenter.SharedInstance.GetWareModelWithWareId(CurrentWare.M_cWare);
                switch (CurrentType)
                {
                    case DoOrderType.EntrustBuy://实际价格，，限价下单
                        decimal price = entrust_buy_warePrice.Value;
                        // Affordable hands are the funds divided by the typed price, truncated
                        // toward zero: 10000 / 3.30 = 3030.30 shows 3030. A zero price yields 0
                        // instead of dividing by zero. The pre-order buy label gets the same
                        // figure.
                        decimal num = price == 0 ? 0 : (balance / price);
                        entrust_buy_available_buy_num.Text = ((long)num).ToString();
                        entrust_buy_available_bunds.Text = availableMoney;
                        preorder_buy_available_buy_num.Text = ((long)num).ToString();
                        break;
                    case DoOrderType.EntrustSale:
                        // Sale panels show the ware's M_nSaleQuantity text directly, or 0 when the
                        // data center has no such ware.
                        entrust_sale_available_sale_num.Text = warenew == null ? "0" : warenew.M_nSaleQuantity;
                        preorder_sale_available_buy_num.Text = warenew == null ? "0" : warenew.M_nSaleQuantity;
                        break;
                    case DoOrderType.MarketBuy:
                        decimal balance1 = 0;
                        if (!decimal.TryParse(availableMoney, out balance1))
                        {
                            balance1 = 0;
                        }
                        // Divides M_nOfferPrice1_Double by 1000 and truncates the funds over the
                        // result. For example, 25000 gives 25, and funds of 1010 give 40. A zero
                        // quotient shows 0.
                        market_buy_available_buy_num.Text = warenew == null ? "0" : (warenew.M_nOfferPrice1_Double / 1000 == 0 ? "0" : (long)(((double)balance1) / (warenew.M_nOfferPrice1_Double / 1000)) + "");
                        market_buy_available_bunds.Text = availableMoney;
                        break;
                    case DoOrderType.MarketSale:
                        market_sale_available_buy_num.Text = warenew == null ? "0" : warenew.M_nSaleQuantity;
                        break;
                    case DoOrderType.PreOrder:
                        // The pre-order case uses the pre-order buy price box and also refreshes
                        // the pre-order sale label from the ware's sale quantity.
                        decimal preOrderPrice = preorder_buy_warePrice.Value;
                        decimal preOrderNum = preOrderPrice == 0 ? 0 : (balance / preOrderPrice);
                        preorder_buy_available_buy_num.Text = ((long)preOrderNum).ToString();
                        preorder_sale_available_buy_num.Text = warenew == null ? "0" : warenew.M_nSaleQuantity;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 更新更新选择的邮币卡信息
        /// </summary>
        internal void UpdateCurrentWare()
        {
            // Re-reads CurrentWare from the visible panel's id box. Except for pre-orders, it
            // passes the ware id and a price converted by IPRUtil.GetPriceFormValue to
            // CoreQuotControl.SelectCurrentWareQuantity.
            switch (_currentType)
            {
                case DoOrderType.EntrustBuy:
                    CurrentWare = entrust_buy_wareIdComboBox.SelectedItem as CoreWareModel;
                    if (CurrentWare != null)
                    {
                        // Limit panels pass the price currently typed in their own price box.
                        int quot = (int)IPRUtil.GetPriceFormValue(entrust_buy_warePrice.ValueString);
                        CoreQuotControl.GetInstance.SelectCurrentWareQuantity(CurrentWare.M_cWare, quot);
                    }
                    break;
                case DoOrderType.EntrustSale:
                    CurrentWare = entrust_sale_wareIdComboBox.SelectedItem as CoreWareModel;
                    if (CurrentWare != null)
                    {
                        int quot = (int)IPRUtil.GetPriceFormValue(entrust_sale_warePrice.ValueString);
                        CoreQuotControl.GetInstance.SelectCurrentWareQuantity(CurrentWare.M_cWare, quot);
                    }
                    break;
                case DoOrderType.MarketBuy:
                    CurrentWare = market_buy_wareIdComboBox.SelectedItem as CoreWareModel;
                    if (CurrentWare != null)
                    {
                        // Market panels have no price box, so the ware's quoted price is passed
                        // instead: M_nBidPrice1 for a market buy, M_nOfferPrice1 for a market
                        // sale.
                        int quot = (int)IPRUtil.GetPriceFormValue(CurrentWare.M_nBidPrice1);
                        CoreQuotControl.GetInstance.SelectCurrentWareQuantity(CurrentWare.M_cWare, quot);
                    }
                    break;
                case DoOrderType.MarketSale:
                    CurrentWare = market_sale_wareIdComboBox.SelectedItem as CoreWareModel;
                    if (CurrentWare != null)
                    {
                        int quot = (int)IPRUtil.GetPriceFormValue(CurrentWare.M_nOfferPrice1);
                        CoreQuotControl.GetInstance.SelectCurrentWareQuantity(CurrentWare.M_cWare, quot);
                    }
                    break;
                case DoOrderType.PreOrder:
                    CurrentWare = preorder_wareIdComboBox.SelectedItem as CoreWareModel;
                    break;
                default:
                    // A type outside the enum clears the selection.
                    CurrentWare = null;
                    break;
            }
        }

        #region 选择邮币卡
        /// <summary>
        /// 当选择一个商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void WareIdSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes are ignored while the trader id is 0. CurrentWare and the
            // affordable figures are left as they were.
            if (AppDataCenter.SharedInstance.TraderId == 0)
            {
                return;
            }
            //设置Qot控件
            //设置 更新成交明细、行情走势
            UpdateCurrentWare();
            // isExeWareIdSelectionChanged is false while MakeSelectWare is itself changing
            // selections. The events it causes still refresh CurrentWare, but they do not start
            // another round of syncing. For a user change, the chosen ware is pushed to all ten
            // boxes, and the main window's lower section and time span button are set for it.
            if (sender != null && sender is ComboBox && isExeWareIdSelectionChanged)
            {
                // The sender's item replaces the one UpdateCurrentWare took from the visible
                // panel, so a choice made in a name box still sets CurrentWare.
                CurrentWare = (sender as ComboBox).SelectedItem as CoreWareModel;
                if (CurrentWare != null)
                {
                    MakeSelectWare(CurrentWare.M_cWare);
                    AppDataCenter.SharedInstance.MainWindow.IsDownSectionDown = true;
                    //设置主页面的时间段为服务器默认值
                    AppDataCenter.SharedInstance.MainWindow.GetAndSetSelectedTimeSpanButton(CurrentWare.M_cWare);
                }
            }
            // Runs for every selection change, including those caused by MakeSelectWare, so the
            // figures follow each intermediate selection.
            SetDoOrderArgs();
        }

        /// <summary>
        /// 可操作手数(参数一) 除以 合同手数(参数二) : 约等于 可用现金(参数三为交易商金额)
        /// </summary>
        internal void SetDoOrderArgs()
        {
            // Unlike UpdateEntrustQuantity, refreshes the affordable and sellable figures of every
            // panel at once, whatever the current type. It runs even when CurrentWare is null; the
            // market and sale figures then show 0, while the limit figures still use the typed
            // prices.
            decimal balance = 0;
            string availableMoney = "0";
            //可用余额
            if (AppDataCenter.SharedInstance.AccountMoneyList != null)
            {
                availableMoney = AppDataCenter.SharedInstance.AccountMoneyList.First().M_nCanUseMoney;
            }
            if (!decimal.TryParse(availableMoney, out balance))
            {
                balance = 0;
            }

            entrust_buy_available_bunds.Text = availableMoney;
            market_buy_available_bunds.Text = availableMoney;
            CoreWareModel ware = null;
            if (CurrentWare != null)
            {
                ware = AppDataCenter.SharedInstance.GetWareModelWithWareId(CurrentWare.M_cWare);
            }
            decimal price = entrust_buy_warePrice.Value;
            entrust_buy_available_buy_num.Text = ((long)(price == 0 ? 0 : (balance / price))).ToString();
            // Same arithmetic as the market-buy branch of UpdateEntrustQuantity: funds over
            // M_nOfferPrice1_Double / 1000, truncated. The result is 0 when there is no ware or
            // the quotient is 0.
            market_buy_available_buy_num.Text = ware == null ? "0" : (ware.M_nOfferPrice1_Double / 1000) == 0 ? "0" : (long)(((double)balance) / (ware.M_nOfferPrice1_Double / 1000)) + "";
            preorder_buy_available_buy_num.Text = (long)(preorder_buy_warePrice.Value == 0 ? 0 : (balance / preorder_buy_warePrice.Value)) + "";
            // A null sale quantity shows 0 rather than an empty label.
            entrust_sale_available_sale_num.Text = ware == null ? "0" : ware.M_nSaleQuantity == null ? "0" : "" + ware.M_nSaleQuantity;// 显示还是使用ware.M_nSaleQuantity
            market_sale_available_buy_num.Text = ware == null ? "0" : ware.M_nSaleQuantity == null ? "0" : "" + ware.M_nSaleQuantity;
            preorder_sale_available_buy_num.Text = ware == null ? "0" : ware.M_nSaleQuantity == null ? "0" : "" + ware.M_nSaleQuantity;
        }

        /// <summary>
        /// Re-entry guard. MakeSelectWare clears it while changing the ten selections and sets it
        /// back afterwards; WareIdSelectionChanged only syncs the boxes while it is true.
        /// </summary>
        private bool isExeWareIdSelectionChanged = true;

        /// <summary>
        /// 主动选择了Ware(不用回调函数了)SelectTheWare
        /// </summary>
        /// <param name="wareId"></param>
        internal void MakeSelectWare(string wareId)
        {
            // A null id changes nothing. Each selection below raises SelectionChanged, which still
            // updates CurrentWare and the figures, but the cleared flag stops those events from
            // calling back into this method.
            if (wareId != null)
            {
                isExeWareIdSelectionChanged = false;
                SelectItemsControlWithItemWareId(entrust_buy_wareIdComboBox, wareId);
                SelectItemsControlWithItemWareId(entrust_buy_wareNameComboBox, wareId);

                SelectItemsControlWithItemWareId(entrust_sale_wareIdComboBox, wareId);
                SelectItemsControlWithItemWareId(entrust_sale_wareNameComboBox, wareId);

                SelectItemsControlWithItemWareId(market_buy_wareIdComboBox, wareId);
                SelectItemsControlWithItemWareId(market_buy_wareNameComboBox, wareId);

                SelectItemsControlWithItemWareId(market_sale_wareIdComboBox, wareId);
                SelectItemsControlWithItemWareId(market_sale_wareNameComboBox, wareId);

                SelectItemsControlWithItemWareId(preorder_wareIdComboBox, wareId);
                SelectItemsControlWithItemWareId(preorder_wareNameComboBox, wareId);

                // Limits are applied once, after all boxes show the same ware, rather than once
                // per box.
                if (CurrentWare != null)
                {
                    SetPriceLimit();
                    //设置可选手数
                    SetOrderNumLimit();
                }
                // Re-enables syncing for the next user selection.
                isExeWareIdSelectionChanged = true;
            }
        }
        private void ChangeComboBoxSelectedIndex(ComboBox cmb)
        {
            // Boxes that have no items, or that already have a selection, are left untouched.
            if (cmb.Items.Count > 0 && cmb.SelectedIndex == -1)
            {
                cmb.SelectedIndex = 0;
            }
        }

        #endregion

        #region 手数，价格约束
        /// <summary>
        /// 设定价格
        /// </summary>
        internal void SetPriceLimit()
        {
            // Seeds the price box of the visible limit or pre-order panel from the order page's
            // quotation control. Buys start from the content of Sale_First_Price_Label, sales from
            // Buy_First_Price_Label. Market panels have no price box, so nothing happens for them.
            if (CurrentWare != null)
            {
                IPRExchangeQuotation  quot = AppDataCenter.SharedInstance.MainWindow.OrderPage.quotCtrl;
                double price = 0;
                //单价
                switch (_currentType)
                {
                    case DoOrderType.EntrustBuy:
                        try
                        {
                            // SafeGetNumString extracts the numeric text from the label. Any
                            // failure, including null content, falls back to 0, which
                            // SetPriceWithCurrentWareLimit turns into the down limit for a buy.
                            price = double.Parse(IPRUtil.SafeGetNumString(quot.Sale_First_Price_Label.Content.ToString()));
                        }
                        catch
                        {
                            price = 0;
                        }
                        SetPriceWithCurrentWareLimit(entrust_buy_warePrice, CurrentWare, (decimal)price, true);
                        break;
                    case DoOrderType.EntrustSale:
                        try
                        {
                            // A failed parse becomes 0, which makes the sale price start at the up
                            // limit.
                            price = double.Parse(IPRUtil.SafeGetNumString(quot.Buy_First_Price_Label.Content.ToString()));
                        }
                        catch
                        {
                            price = 0;
                        }
                        SetPriceWithCurrentWareLimit(entrust_sale_warePrice, CurrentWare, (decimal)price, false);
                        break;
                    case DoOrderType.PreOrder:
                        // With neither radio button checked, no pre-order price is set.
                        if (preorderBuyRadio.IsChecked == true)
                        {
                            try
                            {
                                price = double.Parse(IPRUtil.SafeGetNumString(quot.Sale_First_Price_Label.Content.ToString()));
                            }
                            catch
                            {
                                price = 0;
                            }
                            SetPriceWithCurrentWareLimit(preorder_buy_warePrice, CurrentWare, (decimal)price, true);
                        }
                        else if (preorderSaleRadio.IsChecked == true)
                        {
                            try
                            {
                                price = double.Parse(IPRUtil.SafeGetNumString(quot.Buy_First_Price_Label.Content.ToString()));
                            }
                            catch
                            {
                                price = 0;
                            }
                            SetPriceWithCurrentWareLimit(preorder_sale_warePrice, CurrentWare, (decimal)price, false);
                        }

                        break;
                    case DoOrderType.MarketBuy:
                        break;
                    case DoOrderType.MarketSale:
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 根据选择的Ware来设置可买手数
        /// </summary>
        private void SetOrderNumLimit()
        {
            // Without a ware nothing changes, and the previous quantity limits remain.
            if (CurrentWare == null)
            { return; }
            // The order unit, maximum quantity and price step come from the exchange's ware
            // record, not from CurrentWare.
            QC_INIT_WARE_ANSW.Ware ware = AppDataCenter.SharedInstance.GetWareByWareId(CurrentWare.M_cWare);
            m_nMinOrderUnit = ware.m_nMinOrderUnit;//每次交易最小手数
            m_nMaxOrderQty = ware.m_nMaxOrderQty; //每次交易最大手数
            m_nMinOrderPrice = ware.m_nMinOrderPrice; //最小价格步长

            // Each of the six quantity boxes starts at the minimum unit, uses it as its Change
            // amount, and is bounded by the minimum unit and the maximum quantity. For example,
            // unit 5 and maximum 500 give Value 5, Change 5, Minimum 5 and Maximum 500. Selecting
            // a ware therefore resets any quantity already typed.
            entrust_buy_textBoxOrderNum.Value = m_nMinOrderUnit;//初始值
            entrust_buy_textBoxOrderNum.Change = m_nMinOrderUnit;//每次可买交易商可用钱数/warePrice 不能整除时的最小单位,
            entrust_buy_textBoxOrderNum.Maximum = m_nMaxOrderQty;
            entrust_buy_textBoxOrderNum.Minimum = m_nMinOrderUnit;

            entrust_sale_textBoxOrderNum.Value = m_nMinOrderUnit;
            entrust_sale_textBoxOrderNum.Change = m_nMinOrderUnit;//每次可买交易商可用钱数/warePrice 不能整除时的最小单位
            entrust_sale_textBoxOrderNum.Maximum = m_nMaxOrderQty;
            entrust_sale_textBoxOrderNum.Minimum = m_nMinOrderUnit;

            market_buy_textBoxOrderNum.Value = m_nMinOrderUnit;
            market_buy_textBoxOrderNum.Change = m_nMinOrderUnit;//每次可买交易商可用钱数/warePrice 不能整除时的最小单位
            market_buy_textBoxOrderNum.Maximum = m_nMaxOrderQty;
            market_buy_textBoxOrderNum.Minimum = m_nMinOrderUnit;

            market_sale_textBoxOrderNum.Value = m_nMinOrderUnit;
            market_sale_textBoxOrderNum.Change = m_nMinOrderUnit;//每次可买交易商可用钱数/warePrice 不能整除时的最小单位
            market_sale_textBoxOrderNum.Maximum = m_nMaxOrderQty;//可卖总手数
            market_sale_textBoxOrderNum.Minimum = m_nMinOrderUnit;

            preorder_buy_textBoxOrderNum.Value = m_nMinOrderUnit;//初始值
            preorder_buy_textBoxOrderNum.Change = m_nMinOrderUnit;//每次可买交易商可用钱数/warePrice 不能整除时的最小单位
            preorder_buy_textBoxOrderNum.Maximum = m_nMaxOrderQty;
            preorder_buy_textBoxOrderNum.Minimum = m_nMinOrderUnit;

            preorder_sale_textBoxOrderNum.Value = m_nMinOrderUnit;
            preorder_sale_textBoxOrderNum.Change = m_nMinOrderUnit;//每次可买交易商可用钱数/warePrice 不能整除时的最小单位
            preorder_sale_textBoxOrderNum.Maximum = m_nMaxOrderQty;//可卖总手数
            preorder_sale_textBoxOrderNum.Minimum = m_nMinOrderUnit;

            //onGotFocus事件  获得焦点时把主窗口的CurrentViewIndex设置为2

            entrust_buy_textBoxOrderNum.onGotFocus -= textBox_GotFocus;
            // Removing the handler before adding it keeps one handler per box, even though this
            // method runs on every ware change.
            entrust_buy_textBoxOrderNum.onGotFocus += textBox_GotFocus;

            entrust_sale_textBoxOrderNum.onGotFocus -= textBox_GotFocus;
            entrust_sale_textBoxOrderNum.onGotFocus += textBox_GotFocus;

            market_buy_textBoxOrderNum.onGotFocus -= textBox_GotFocus;
            market_buy_textBoxOrderNum.onGotFocus += textBox_GotFocus;

            market_sale_textBoxOrderNum.onGotFocus -= textBox_GotFocus;
            market_sale_textBoxOrderNum.onGotFocus += textBox_GotFocus;

            preorder_buy_textBoxOrderNum.onGotFocus -= textBox_GotFocus;
            preorder_buy_textBoxOrderNum.onGotFocus += textBox_GotFocus;

            preorder_sale_textBoxOrderNum.onGotFocus -= textBox_GotFocus;
            preorder_sale_textBoxOrderNum.onGotFocus += textBox_GotFocus;


            // The four price boxes get the same focus handler; market panels have no price box.
            entrust_buy_warePrice.onGotFocus -= textBox_GotFocus;
            entrust_buy_warePrice.onGotFocus += textBox_GotFocus;
            entrust_sale_warePrice.onGotFocus -= textBox_GotFocus;
            entrust_sale_warePrice.onGotFocus += textBox_GotFocus;

            preorder_buy_warePrice.onGotFocus -= textBox_GotFocus;
            preorder_buy_warePrice.onGotFocus += textBox_GotFocus;

            preorder_sale_warePrice.onGotFocus -= textBox_GotFocus;
            preorder_sale_warePrice.onGotFocus += textBox_GotFocus;

        }
        private void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Whenever a quantity or price box gains focus, the handler logs and sets the main
            // window's CurrentViewIndex to 2, the same value each submit button sets.
            PELVONOR.PELVONORLog.Info("Do Order TextBox_GotFocus...........");
            IPRMainWindow.SharedInstance.CurrentViewIndex = 2;
        }
        /// <summary>
        /// 设定Selector的选中项目
        /// </summary>
        /// <param name="itemsControl"></param>
        /// <param name="wareId"></param>
        private void SelectItemsControlWithItemWareId(System.Windows.Controls.Primitives.Selector itemsControl, string wareId)
        {
            // Walks the items in order and selects the first one whose M_cWare equals wareId. A
            // null item also ends the search and becomes the selection. With no match, the
            // selection stays as it was.
            foreach (CoreWareModel item in itemsControl.Items)
            {
                if (item == null || wareId.Equals(item.M_cWare))
                {
                    itemsControl.SelectedItem = item;
                    break;
                }
            }
        }
        /// <summary>
        /// 设置最低价和最高价
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="ware"></param>
        internal void SetPriceWithCurrentWareLimit(INBUI.CustomControl.TextBoxUpDown textBox, CoreWareModel ware, decimal price, bool isBuy = true)
        {
            // The limits are strings on the ware and must parse as decimals; decimal.Parse throws
            // otherwise. The box is bounded by the down and up limits. Its Change is replaced only
            // by a positive m_nMinOrderPrice, so for a ware without a step the box keeps its
            // previous Change.
            decimal upLimitPrice = decimal.Parse(ware.M_nUpLimitPrice);
            decimal downLimitPrice = decimal.Parse(ware.M_nDwLimitPrice);

            textBox.Minimum = downLimitPrice;
            textBox.Maximum = upLimitPrice;
            if (ware.m_nMinOrderPrice>0)
            {
                textBox.Change = ware.m_nMinOrderPrice;
            }
            // A zero price makes a buy start at the down limit and a sale at the up limit. With
            // limits 9.00 and 11.00, a buy gets 9.00 and a sale 11.00. Any nonzero price is
            // assigned as given.
            if (price == 0)
            {
                if (isBuy)
                {
                    textBox.Value = downLimitPrice;
                }
                else {
                    textBox.Value = upLimitPrice;
                }
            }
            else
            {
                textBox.Value = price;
            }
        }

        #endregion

        #region 外部用来设置信息
        /// <summary>
        /// set current single price
        /// </summary>
        /// <param name="price"></param>
        internal void SetCurrentSelectPrice(double price)
        {
            // Lets other views push a price into the visible panel. Market panels take their price
            // from the quote in CheckInput, so the value is dropped for them, and also for a
            // pre-order with no radio button checked.
            switch (_currentType)
            {
                case DoOrderType.EntrustBuy:
                    entrust_buy_warePrice.Value = (decimal)price;
                    break;
                case DoOrderType.EntrustSale:
                    entrust_sale_warePrice.Value = (decimal)price;
                    break;
                case DoOrderType.PreOrder:
                    if (preorderBuyRadio.IsChecked == true)
                        preorder_buy_warePrice.Value = (decimal)price;
                    else if (preorderSaleRadio.IsChecked == true)
                        preorder_sale_warePrice.Value = (decimal)price;
                    break;
                case DoOrderType.MarketBuy:
                    break;
                case DoOrderType.MarketSale:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// set current num
        /// </summary>
        /// <param name="num"></param>
        internal void SetCurrentSelectNum(int num)
        {
            // Unlike the price setter, market panels also accept the quantity. No bounds check is
            // made here.
            switch (_currentType)
            {
                case DoOrderType.EntrustBuy:
                    entrust_buy_textBoxOrderNum.Value = num;
                    break;
                case DoOrderType.EntrustSale:
                    entrust_sale_textBoxOrderNum.Value = num;
                    break;
                case DoOrderType.MarketBuy:
                    market_buy_textBoxOrderNum.Value = num;
                    break;
                case DoOrderType.MarketSale:
                    market_sale_textBoxOrderNum.Value = num;
                    break;
                case DoOrderType.PreOrder:
                    if (preorderBuyRadio.IsChecked == true)
                    {
                        preorder_buy_textBoxOrderNum.Value = num;
                    }
                    else if (preorderSaleRadio.IsChecked == true)
                    {
                        preorder_sale_textBoxOrderNum.Value = num;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
        #endregion

        #region 下委托单         XML解析，读取数据，传递给下单处理！


        /// <summary>
        /// 下单入口! 准备下单数据
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            // Fails with an alert when no ware is selected. Otherwise it returns true, because
            // price and quantity are not range-checked here.
            if (CurrentWare == null || string.IsNullOrEmpty(CurrentWare.M_cWare))
            {
                IPRApp.SharedInstance.ShowAlert("当前还没选择邮币卡,请首先选择要下单的邮币卡！");
                return false;
            }
            prepareOrder.m_nTraderID = AppDataCenter.SharedInstance.TraderId;
            // The ware id is copied into a character array of MAX_WARE_LEN for the request.
            prepareOrder.m_cWare = IPRUtil.CopyToCharArray(CurrentWare.M_cWare, 0, MAX_WARE_LEN);

            // m_cOpenOrFlat is set to 'A' for every order built here.
            prepareOrder.m_cOpenOrFlat = 'A';
            switch (_currentType)
            {
                case DoOrderType.EntrustBuy:
                    // Limit panels send the typed price text, with m_nOrderType 0 for a limit
                    // order and 1 for a market order, as the inline notes say. Quantities are in
                    // hands at this point. They are multiplied by the ware's hand size only when
                    // the order is confirmed or saved.
                    prepareOrder.m_nPrice = IPRUtil.GetPriceFormValue(entrust_buy_warePrice.Text);
                    prepareOrder.m_cBuyOrSal = 'B';
                    prepareOrder.m_nOrderType = 0;//区分限价单
                    prepareOrder.m_nQuotity = IPRUtil.GetAmountFormValue(entrust_buy_textBoxOrderNum.Text);
                    break;
                case DoOrderType.EntrustSale:
                    prepareOrder.m_nPrice = IPRUtil.GetPriceFormValue(entrust_sale_warePrice.Text);
                    prepareOrder.m_cBuyOrSal = 'S';
                    prepareOrder.m_nOrderType = 0;//区分限价单
                    prepareOrder.m_nQuotity = IPRUtil.GetAmountFormValue(entrust_sale_textBoxOrderNum.Text);
                    break;
                case DoOrderType.MarketBuy:
                    // Market buys are priced at CurrentWare's M_nOfferPrice1 and market sales at
                    // M_nBidPrice1, as held when the check runs.
                    prepareOrder.m_nPrice = IPRUtil.GetPriceFormValue(CurrentWare.M_nOfferPrice1);
                    prepareOrder.m_cBuyOrSal = 'B';
                    prepareOrder.m_nOrderType = 1;//区分市价单
                    prepareOrder.m_nQuotity = IPRUtil.GetAmountFormValue(market_buy_textBoxOrderNum.Text);
                    break;
                case DoOrderType.MarketSale:
                    prepareOrder.m_nPrice = IPRUtil.GetPriceFormValue(CurrentWare.M_nBidPrice1);
                    prepareOrder.m_cBuyOrSal = 'S';
                    prepareOrder.m_nOrderType = 1;//区分市价单
                    prepareOrder.m_nQuotity = IPRUtil.GetAmountFormValue(market_sale_textBoxOrderNum.Text);
                    break;
                case DoOrderType.PreOrder:
                    // For pre-orders only the type is set. The pre-order click handlers fill
                    // price, side and quantity after this returns, so until then those fields hold
                    // the previous submission's values.
                    prepareOrder.m_nOrderType = 0;//区分限价单
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// 限价下单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EntrustBuyButtonClick(object sender, RoutedEventArgs e)
        {
            // CurrentViewIndex is set before the check, so it changes even when the check fails.
            IPRMainWindow.SharedInstance.CurrentViewIndex = 2;
            // e is null when UserControl_KeyDown calls this handler directly.
            if (e != null)
            {
                e.Handled = false;
            }
            //检查
            if (!CheckInput())
            {
                return;
            }

            //弹出确认窗体
            CreateConfirmWindowFromOrder();
            // The callback is attached to the window just created, so each window carries one
            // callback. On confirm, the quantity in hands is multiplied by the exchange hand size
            // (3 hands of 100 become 300) and the request is sent. On cancel nothing is sent.
            ConfirmWindow.onConfirmAction += (isConfirm) =>
            {
                if (isConfirm)
                {
                    QC_INIT_WARE_ANSW.Ware warewith = AppDataCenter.SharedInstance.GetWareByWareId(CurrentWare.M_cWare);
                    prepareOrder.m_nQuotity = prepareOrder.m_nQuotity * warewith.m_nQuantityHand;
                    CoreOrderControl.GetInstance.DoOrder(prepareOrder, false);
                }
            };
            // The window is shown modeless and topmost, so this method returns before the user
            // decides.
            ConfirmWindow.Topmost = true;
            ConfirmWindow.Show();

        }

        /// <summary>
        /// 限价卖出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EntrustSaleButtonClick(object sender, RoutedEventArgs e)
        {
            IPRMainWindow.SharedInstance.CurrentViewIndex = 2;
            if (e != null)
            {
                e.Handled = false;
            }
            // Same flow as EntrustBuyButtonClick; CheckInput fills side 'S' and this panel's typed
            // price and quantity.
            if (!CheckInput())
            {
                return;
            }

            //弹出确认窗体
            CreateConfirmWindowFromOrder();
            ConfirmWindow.onConfirmAction += (isConfirm) =>
            {
                if (isConfirm)
                {
                    QC_INIT_WARE_ANSW.Ware warewith = AppDataCenter.SharedInstance.GetWareByWareId(CurrentWare.M_cWare);
                    prepareOrder.m_nQuotity = prepareOrder.m_nQuotity * warewith.m_nQuantityHand;
                    CoreOrderControl.GetInstance.DoOrder(prepareOrder, false);
                }
            };
            ConfirmWindow.Topmost = true;
            ConfirmWindow.Show();

        }

        /// <summary>
        /// 市价买入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MarketBuyButtonClick(object sender, RoutedEventArgs e)
        {
            IPRMainWindow.SharedInstance.CurrentViewIndex = 2;
            if (e != null)
            {
                e.Handled = false;
            }
            //检查
            if (!CheckInput())
            {
                return;
            }

            //弹出确认窗体
            CreateConfirmWindowFromOrder();
            // Market orders are confirmed the same way; the price sent is the quote read in
            // CheckInput.
            ConfirmWindow.onConfirmAction += (isConfirm) =>
            {
                if (isConfirm)
                {
                    QC_INIT_WARE_ANSW.Ware warewith = AppDataCenter.SharedInstance.GetWareByWareId(CurrentWare.M_cWare);
                    prepareOrder.m_nQuotity = prepareOrder.m_nQuotity * warewith.m_nQuantityHand;
                    CoreOrderControl.GetInstance.DoOrder(prepareOrder, false);
                }
            };
            ConfirmWindow.Topmost = true;
            ConfirmWindow.Show();
        }

        /// <summary>
        /// 市价卖出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MarketSaleButtonClick(object sender, RoutedEventArgs e)
        {
            IPRMainWindow.SharedInstance.CurrentViewIndex = 2;
            if (e != null)
            {
                e.Handled = false;
            }
            //检查
            if (!CheckInput())
            {
                return;
            }

            //弹出确认窗体
            CreateConfirmWindowFromOrder();
            // Same confirm-then-send flow, with side 'S' and the ware's M_nBidPrice1 as price.
            ConfirmWindow.onConfirmAction += (isConfirm) =>
            {
                if (isConfirm)
                {
                    QC_INIT_WARE_ANSW.Ware warewith = AppDataCenter.SharedInstance.GetWareByWareId(CurrentWare.M_cWare);
                    prepareOrder.m_nQuotity = prepareOrder.m_nQuotity * warewith.m_nQuantityHand;
                    CoreOrderControl.GetInstance.DoOrder(prepareOrder, false);
                }
            };
            ConfirmWindow.Topmost = true;
            ConfirmWindow.Show();
        }
        /// <summary>
        /// 预埋买单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreOrderBuyButtonClick(object sender, RoutedEventArgs e)
        {
            IPRMainWindow.SharedInstance.CurrentViewIndex = 2;
            if (e != null)
            {
                e.Handled = false;
            }
            if (!CheckInput())
            {
                return;
            }
            // Fills the fields CheckInput leaves for pre-orders from this panel's price and
            // quantity boxes.
            prepareOrder.m_nPrice = IPRUtil.GetPriceFormValue(preorder_buy_warePrice.ValueString);
            prepareOrder.m_cBuyOrSal = 'B';
            prepareOrder.m_nQuotity = IPRUtil.GetAmountFormValue(preorder_buy_textBoxOrderNum.ValueString);
            // No confirmation window is shown, and nothing is sent. The order is only saved
            // locally, and on success the order page reloads its XML list.
            if (CreateAndWriteXml())
            {
                IPRApp.SharedInstance.ShowAlert("保存预埋单成功");
                AppDataCenter.SharedInstance.MainWindow.OrderPage.LoadXml();
            }
        }

        /// <summary>
        /// 预埋卖单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreOrderSaleButtonClick(object sender, RoutedEventArgs e)
        {
            IPRMainWindow.SharedInstance.CurrentViewIndex = 2;
            if (e != null)
            {
                e.Handled = false;
            }
            if (!CheckInput())
            {
                return;
            }
            // Sale counterpart of PreOrderBuyButtonClick, with side 'S' and the sale price and
            // quantity boxes.
            prepareOrder.m_nPrice = IPRUtil.GetPriceFormValue(preorder_sale_warePrice.ValueString);
            prepareOrder.m_cBuyOrSal = 'S';
            prepareOrder.m_nQuotity = IPRUtil.GetAmountFormValue(preorder_sale_textBoxOrderNum.ValueString);
            if (CreateAndWriteXml())
            {
                IPRApp.SharedInstance.ShowAlert("保存预埋单成功");
                AppDataCenter.SharedInstance.MainWindow.OrderPage.LoadXml();
            }
        }

        #region 预埋单本地预埋处理相关


        /// <summary>
        /// 创建该用户对于的XML文档，若无则新建，若有则修改，并把数据即委托单数据进行保存
        /// </summary>
        /// <returns></returns>
        private bool CreateAndWriteXml()
        {
            // Each trader gets a folder named PRE_ORDER_LOCAL_FLODER plus the trader id, holding
            // one file whose name ends in PRE_ORDER_LOCAL_PATH_END.
            var folderPath = IPRConfig.PRE_ORDER_LOCAL_FLODER + AppDataCenter.SharedInstance.TraderId;
            var path = folderPath + IPRConfig.PRE_ORDER_LOCAL_PATH_END;
            try
            {
                //创建目录文件夹
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                //创建XML文档
                XmlDocument xmlDoc = new XmlDocument();
                // With a null XmlResolver, the document resolves no external DTDs or entities when
                // the saved file is loaded.
                xmlDoc.XmlResolver = null;
                // For the first order of this trader, a new file is written with an XML
                // declaration, an orders root and one order element.
                if (!File.Exists(path))
                {
                    XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    // With a null DocumentElement, InsertBefore places the declaration as the
                    // first child of the empty document.
                    xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
                    //创建根节点
                    XmlElement root = xmlDoc.CreateElement("orders");
                    xmlDoc.AppendChild(root);
                    //创建order节点
                    XmlElement newOrder = xmlDoc.CreateElement("order");
                    XmlAttribute orderAtt = xmlDoc.CreateAttribute("id");
                    // The id is the current time as yyyyMMddHHmmss followed by the millisecond
                    // padded to five digits; for example, 7 ms gives the suffix 00007.
                    orderAtt.InnerText = DateTime.Now.ToString("yyyyMMddHHmmss") + DateTime.Now.Millisecond.ToString("00000");
                    newOrder.Attributes.Append(orderAtt);
                    //创建order节点下的子节点
                    SetOrderChildElement(xmlDoc, newOrder);
                    root.AppendChild(newOrder);
                    xmlDoc.Save(path);
                    return true;
                }
                // For an existing file, the document is loaded and its orders root is looked up.
                xmlDoc.Load(path);
                // SelectSingleNode("orders") matches only a root element named orders; if none is
                // found, a new orders element is appended.
                XmlElement xmlRoot = (XmlElement)xmlDoc.SelectSingleNode("orders");
                if (xmlRoot == null)
                {
                    xmlRoot = xmlDoc.CreateElement("orders");
                    xmlDoc.AppendChild(xmlRoot);
                }
                //创建order节点
                XmlElement newOrder1 = xmlDoc.CreateElement("order");
                XmlAttribute orderAtt1 = xmlDoc.CreateAttribute("id");
                orderAtt1.InnerText = DateTime.Now.ToString("yyyyMMddHHmmss") + DateTime.Now.Millisecond.ToString("00000");
                newOrder1.Attributes.Append(orderAtt1);
                //创建order节点下的子节点
                SetOrderChildElement(xmlDoc, newOrder1);
                // New orders are prepended, so an existing file lists orders newest first.
                xmlRoot.PrependChild(newOrder1);
                xmlDoc.Save(path);
                return true;
            }
            catch (Exception e)
            {
                // Any failure in creating the folder, loading, parsing or saving is shown in a
                // message box and reported as false. The caller then shows no success alert and
                // does not reload.
                MessageBox.Show(e.Message);
                return false;
            }
        }
        /// <summary>
        /// 设置order节点下的子节点
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="parent"></param>
        private void SetOrderChildElement(XmlDocument doc, XmlElement parent)
        {
            //创建子节点
            XmlElement xmlTraderId = doc.CreateElement("traderid");
            // Writes one child per field, in a fixed order: trader id, ware id, price, side, order
            // type, quantity, status, remark and time.
            xmlTraderId.InnerText = this.prepareOrder.m_nTraderID.ToString();
            XmlElement xmlWareId = doc.CreateElement("wareid");
            xmlWareId.InnerText = CurrentWare.M_cWare;
            XmlElement xmlPrice = doc.CreateElement("price");
            // Price is stored as the value returned by GetPriceFormValue, not as typed.
            xmlPrice.InnerText = this.prepareOrder.m_nPrice.ToString();
            XmlElement xmlBuyOrSal = doc.CreateElement("buyOrSal");
            xmlBuyOrSal.InnerText = this.prepareOrder.m_cBuyOrSal.ToString();
            XmlElement xmlOrderType = doc.CreateElement("orderType");
            xmlOrderType.InnerText = this.prepareOrder.m_nOrderType.ToString();
            XmlElement xmlQuotity = doc.CreateElement("quotity");

            // Converts hands to units. The quantity in prepareOrder is multiplied by the exchange
            // hand size, and the product is both stored back and written; for example, 2 hands of
            // 50 store 100.
            QC_INIT_WARE_ANSW.Ware warewith = AppDataCenter.SharedInstance.GetWareByWareId(CurrentWare.M_cWare);
            prepareOrder.m_nQuotity = prepareOrder.m_nQuotity * warewith.m_nQuantityHand;
            xmlQuotity.InnerText = prepareOrder.m_nQuotity.ToString();

            XmlElement xmlStatus = doc.CreateElement("status");
            // New entries start with status 0, an empty remark, and the time of day as HH:mm:ss.
            xmlStatus.InnerText = "0";
            XmlElement xmlRemark = doc.CreateElement("remark");
            xmlRemark.InnerText = "";
            XmlElement xmlCurrent = doc.CreateElement("currenttime");
            xmlCurrent.InnerText = DateTime.Now.ToString("HH:mm:ss");

            //加入节点
            parent.AppendChild(xmlTraderId);
            parent.AppendChild(xmlWareId);
            parent.AppendChild(xmlPrice);
            parent.AppendChild(xmlBuyOrSal);
            parent.AppendChild(xmlOrderType);
            parent.AppendChild(xmlQuotity);
            parent.AppendChild(xmlStatus);
            parent.AppendChild(xmlRemark);
            parent.AppendChild(xmlCurrent);
        }
        #endregion



        internal void CloseConfirmWindow()
        {
            // Closing and clearing lets a new order replace an open confirmation window; the old
            // window's callback goes with it.
            if (ConfirmWindow != null)
            {
                ConfirmWindow.Close();
                ConfirmWindow = null;
            }
        }

        /// <summary>
        /// 用来个提示信息窗口赋值
        /// </summary>
        private void CreateConfirmWindowFromOrder()
        {
            // At most one confirmation window from this control is open at a time, because any
            // previous one is closed first.
            CloseConfirmWindow();
            ConfirmWindow = new IPROrderConfirmWindow();
            // The direction label follows the side character: 'B' buy, 'S' sale, 'C' cancel;
            // anything else gets the invalid-type label.
            switch (prepareOrder.m_cBuyOrSal)
            {
                case 'B':
                    ConfirmWindow.OrderDirString = "买入";
                    break;
                case 'S':
                    ConfirmWindow.OrderDirString = "卖出";
                    break;
                case 'C':
                    ConfirmWindow.OrderDirString = "撤单";
                    break;
                default:
                    ConfirmWindow.OrderDirString = "非法类型";
                    break;
            }
            QC_INIT_WARE_ANSW.Ware ware = AppDataCenter.SharedInstance.GetWareByWareId(CurrentWare.M_cWare);
            string bkg = null;
            // m_nBrokerageValue is divided by 1000 in both branches. Flag 'A' shows a fixed fee
            // per deal, and any other flag a percentage; for example, 1500 shows 1.50 or 1.50%.
            if (ware.m_cBrokerageFlag == 'A')
            {
                float brger = ((float)(ware.m_nBrokerageValue)) / (1000.0f);
                bkg = string.Format("每笔成交将收取 {0:0.00} 手续费", brger);
            }
            else
            {
                float brger = ((float)(ware.m_nBrokerageValue)) / (1000.0f);
                bkg = string.Format("将按比例 {0:0.00}% 收取手续费", brger);
            }
            ConfirmWindow.BrokenString = bkg;
            // The ware id shown is read back from the request's character array, so it matches
            // what would be sent.
            ConfirmWindow.OrderWareIdString = IPRUtil.StringFromCharArray(prepareOrder.m_cWare);
            ConfirmWindow.OrderWareNameString = CurrentWare.M_nWareName;
            ConfirmWindow.TraderIdString = AppDataCenter.SharedInstance.UserName;
            // Limit orders show the request price formatted by GetShowPriceString. Market orders
            // show a market-order label and keep the window's own title. Pre-orders never open
            // this window.
            switch (CurrentType)
            {
                case DoOrderType.EntrustBuy:
                case DoOrderType.EntrustSale:
                    ConfirmWindow.OrderTypeTitleString = "下单价格：";
                    ConfirmWindow.OrderTypeString = IPRUtil.GetShowPriceString(this.prepareOrder.m_nPrice.ToString());
                    break;
                case DoOrderType.MarketBuy:
                case DoOrderType.MarketSale:
                    ConfirmWindow.OrderTypeString = "市价单";
                    break;
            }
            // Shows the quantity in hands, as entered, because the hand-size multiplication only
            // happens after confirmation.
            ConfirmWindow.OrderNumString = "" + prepareOrder.m_nQuotity;
            ConfirmWindow.Owner = IPRMainWindow.SharedInstance;
        }
        #endregion

        #region 键盘Tab键定位
        /// <summary>
        /// 通过tab键定位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Each call moves focus one step through the visible panel: price box, then quantity
            // box, then submit; market panels skip the price step. The key in e is not inspected.
            // When the quantity box already has focus, the panel's click handler is called with
            // null arguments, and focus returns to the ware id box.
            switch (_currentType)
            {
                case DoOrderType.EntrustBuy:
                    if (!entrust_buy_warePrice.textBox.IsFocused && !entrust_buy_textBoxOrderNum.textBox.IsFocused)
                    {
                        entrust_buy_warePrice.textBox.Focus();
                        // Selecting all the text lets typing replace the old value.
                        entrust_buy_warePrice.textBox.Select(0, entrust_buy_warePrice.textBox.Text.Length);
                    }
                    else if (!entrust_buy_textBoxOrderNum.textBox.IsFocused)
                    {
                        entrust_buy_textBoxOrderNum.textBox.Focus();
                        entrust_buy_textBoxOrderNum.textBox.Select(0, entrust_buy_textBoxOrderNum.textBox.Text.Length);
                    }
                    else
                    {
                        EntrustBuyButton.Focus();
                        EntrustBuyButtonClick(null, null);
                        entrust_buy_wareIdComboBox.Focus();
                    }
                    break;
                case DoOrderType.EntrustSale:
                    if (!entrust_sale_warePrice.textBox.IsFocused && !entrust_sale_textBoxOrderNum.textBox.IsFocused)
                    {
                        entrust_sale_warePrice.textBox.Focus();
                        entrust_sale_warePrice.textBox.Select(0, entrust_sale_warePrice.textBox.Text.Length);
                    }
                    else if (!entrust_sale_textBoxOrderNum.textBox.IsFocused)
                    {
                        entrust_sale_textBoxOrderNum.textBox.Focus();
                        entrust_sale_textBoxOrderNum.textBox.Select(0, entrust_sale_textBoxOrderNum.textBox.Text.Length);
                    }
                    else
                    {
                        EntrustSaleButton.Focus();
                        EntrustSaleButtonClick(null, null);
                        entrust_sale_wareIdComboBox.Focus();
                    }
                    break;
                case DoOrderType.MarketBuy:
                    if (!market_buy_textBoxOrderNum.textBox.IsFocused)
                    {
                        market_buy_textBoxOrderNum.textBox.Focus();
                        market_buy_textBoxOrderNum.textBox.Select(0, market_buy_textBoxOrderNum.textBox.Text.Length);
                    }
                    else
                    {
                        MarketBuyButton.Focus();
                        MarketBuyButtonClick(null, null);
                        market_buy_wareIdComboBox.Focus();
                    }
                    break;
                case DoOrderType.MarketSale:
                    if (!market_sale_textBoxOrderNum.textBox.IsFocused)
                    {
                        market_sale_textBoxOrderNum.textBox.Focus();
                        market_sale_textBoxOrderNum.textBox.Select(0, market_sale_textBoxOrderNum.textBox.Text.Length);
                    }
                    else
                    {
                        MarketSaleButton.Focus();
                        MarketSaleButtonClick(null, null);
                        market_sale_wareIdComboBox.Focus();
                    }
                    break;
                case DoOrderType.PreOrder:
                    // Pre-orders follow the same cycle in whichever sub-panel's radio button is
                    // checked; with neither checked, nothing happens.
                    if (preorderBuyRadio.IsChecked == true)
                    {
                        if (!preorder_buy_warePrice.textBox.IsFocused && !preorder_buy_textBoxOrderNum.textBox.IsFocused)
                        {
                            preorder_buy_warePrice.textBox.Focus();
                            preorder_buy_warePrice.textBox.Select(0, preorder_buy_warePrice.textBox.Text.Length);
                        }
                        else if (!preorder_buy_textBoxOrderNum.textBox.IsFocused)
                        {
                            preorder_buy_textBoxOrderNum.textBox.Focus();
                            preorder_buy_textBoxOrderNum.textBox.Select(0, preorder_buy_textBoxOrderNum.textBox.Text.Length);
                        }
                        else
                        {
                            PreOrderBuyButton.Focus();
                            PreOrderBuyButtonClick(null, null);
                            preorder_wareIdComboBox.Focus();
                        }
                    }
                    else if (preorderSaleRadio.IsChecked == true)
                    {
                        if (!preorder_sale_warePrice.textBox.IsFocused && !preorder_sale_textBoxOrderNum.textBox.IsFocused)
                        {
                            preorder_sale_warePrice.textBox.Focus();
                            preorder_sale_warePrice.textBox.Select(0, preorder_sale_warePrice.textBox.Text.Length);
                        }
                        else if (!preorder_sale_textBoxOrderNum.textBox.IsFocused)
                        {
                            preorder_sale_textBoxOrderNum.textBox.Focus();
                            preorder_sale_textBoxOrderNum.textBox.Select(0, preorder_sale_textBoxOrderNum.textBox.Text.Length);
                        }
                        else
                        {
                            PreOrderSaleButton.Focus();
                            PreOrderSaleButtonClick(null, null);
                            preorder_wareIdComboBox.Focus();
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 更新可用余额和德邮币卡可交易手数
        /// </summary>
        internal void UpdateAvailableMoney()
        {
            // Recomputes the visible panel's affordable figure first, then re-reads CurrentWare
            // and passes it to the quote control.
            UpdateEntrustQuantity();
            UpdateCurrentWare();
        }
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Shows the buy or sale sub-grid of the pre-order panel to match the checked radio
            // button, and colours the ware labels red for buy and blue for sale. Price and
            // quantity limits are not reapplied here.
            if (sender is RadioButton)
            {
                if (preorderBuyRadio.IsChecked == true)
                {
                    preorder_wareIdLabel.Foreground = Brushes.Red;
                    preorder_wareNameLabel.Foreground = Brushes.Red;
                    preorder_buy_grid.Visibility = Visibility.Visible;
                    preorder_sale_grid.Visibility = Visibility.Collapsed;
                }
                else if (preorderSaleRadio.IsChecked == true)
                {
                    preorder_wareIdLabel.Foreground = Brushes.Blue;
                    preorder_wareNameLabel.Foreground = Brushes.Blue;
                    preorder_buy_grid.Visibility = Visibility.Collapsed;
                    preorder_sale_grid.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
