/*
 * Drives the order page: it links the order control, quote panel and entrust list, and refills
 * today's entrusts from CoreOrderControl. It sends a cancel for the selected entrust, and lists
 * and sends pre-stored orders kept in a per-trader XML file. Quote clicks reach the order control
 * through the two setter-only properties. Each page load picks an order type if none is chosen,
 * rereads the XML file and queries entrusts again. preOrderDoc keeps the parsed file so that
 * sending can find the node behind a grid row.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using TradeClient.Controllers;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.Utils;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.UserInterface.CommonTrade
{
    /// <summary>
    /// 下单页：下单控件、五档报价、当日委托（撤单）和预埋单
    /// </summary>
    public partial class IPROrderPage : Page
    {
        public IPROrderPage()
        {
            InitializeComponent();
            quotCtrl.superWindow = this;
            // The entrust list's context menu item cancels the selected entrust, whatever its
            // arguments.
            entrustCtrl.OnContexMenuItemClick = (a, b) => { DoCancleOrderReq(); };
            // 回车依次跳到价格、数量、下单
            orderCtrl.KeyDown += (a, b) =>
            {
                if (b.Key == Key.Return)
                {
                    orderCtrl.UserControl_KeyDown(a, b);
                }
            };
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // 第一次显示时选限价买入：下单控件取价要用 MainWindow.OrderPage，构造时它还没有
            if (OrderTypeComboBox.SelectedIndex < 0)
            {
                OrderTypeComboBox.SelectedIndex = 0;
            }
            LoadXml();
            SelectEntrustOrder();
        }

        /// <summary>
        /// 点击报价盘的价格
        /// </summary>
        public double CurrentSelectedPrice
        {
            set { orderCtrl.SetCurrentSelectPrice(value); }
        }

        /// <summary>
        /// 点击报价盘的数量
        /// </summary>
        public int CurrentSelectedNum
        {
            set { orderCtrl.SetCurrentSelectNum(value); }
        }

        private void OrderTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Combo index 0 maps to DoOrderType value 1, so the XAML item order must follow the
            // enum; for example, index 1 gives type 2.
            orderCtrl.CurrentType = (IPROrderControl.DoOrderType)(OrderTypeComboBox.SelectedIndex + 1);
            orderCtrl.UpdateBindingDataSource();
        }

        private void ListTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from inner selectors such as grids, so the source check
            // stops their selection changes from triggering a query.
            if (e.OriginalSource == ListTabControl && EntrustTab.IsSelected)
            {
                SelectEntrustOrder();
            }
        }

        /// <summary>
        /// 可买可卖数量查询的应答
        /// </summary>
        public void UpdateQuantity()
        {
            orderCtrl.UpdateEntrustQuantity();
        }

        #region 当日委托与撤单

        internal void SelectEntrustOrder()
        {
            // No query is sent while the trader id is 0.
            if (AppDataCenter.SharedInstance.TraderId != 0)
            {
                CoreOrderControl.GetInstance.SelectEntrustOfTodayByTraderId(AppDataCenter.SharedInstance.TraderId, 0, 100, this);
            }
        }

        internal void HandleEntrustOrderList(List<EntrustOrderResult> entrustList)
        {
            // The answer may arrive off the UI thread, so the grid source is set through
            // DoActionInUIThread.
            IPRUtil.DoActionInUIThread(() => { entrustCtrl.EntrustOrderList.ItemsSource = entrustList; });
        }

        /// <summary>
        /// 撤销当日委托中选中的委托单
        /// </summary>
        public void DoCancleOrderReq()
        {
            EntrustOrderResult order = entrustCtrl.EntrustOrderList.SelectedItem as EntrustOrderResult;
            if (order == null)
            {
                IPRApp.SharedInstance.ShowAlert("请先选择要撤销的委托单");
                return;
            }
            TC_ORDER_REQ cancelOrder = new TC_ORDER_REQ();
            cancelOrder.m_nTraderID = AppDataCenter.SharedInstance.TraderId;
            // Dashes are stripped from the displayed date so uint.Parse gets digits only; any
            // other separator would make it throw.
            cancelOrder.m_nDate = uint.Parse(order.M_nDate.Replace("-", ""));
            cancelOrder.m_nSerialNo = order.M_nSerialNo;
            cancelOrder.m_cWare = IPRUtil.CopyToCharArray(order.M_cWareID, 0, MAX_WARE_LEN);
            // A cancel is an order request carrying the cancel flag plus the original date, serial
            // number and ware; price and quantity keep their defaults.
            cancelOrder.m_cBuyOrSal = (char)TC_ORDER_REQ.ENUM_BUSINESS.ORDBT_CANCEL;
            CoreOrderControl.GetInstance.DoOrder(cancelOrder, false);
        }

        #endregion

        /// <summary>
        /// 本交易商当天的预埋单文件
        /// </summary>
        private string PreOrderPath
        {
            // The path is folder plus trader id plus suffix, so each trader has a separate file.
            get { return IPRConfig.PRE_ORDER_LOCAL_FLODER + AppDataCenter.SharedInstance.TraderId + IPRConfig.PRE_ORDER_LOCAL_PATH_END; }
        }

        private XmlDocument preOrderDoc = null;

        /// <summary>
        /// 读入本交易商当天的预埋单文件
        /// </summary>
        public void LoadXml()
        {
            if (!File.Exists(PreOrderPath))
            {
                PreOrderDataGrid.ItemsSource = null;
                return;
            }
            preOrderDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            preOrderDoc.XmlResolver = null;
            preOrderDoc.Load(PreOrderPath);
            // Each order element needs all six child elements read here; a missing one makes the
            // indexer return null and the projection throw.
            PreOrderDataGrid.ItemsSource = preOrderDoc.SelectNodes("orders/order").Cast<XmlNode>().Select(order => new
            {
                WareId = order["wareid"].InnerText,
                BuyOrSal = order["buyOrSal"].InnerText == "B" ? "买入" : "卖出",
                Price = IPRUtil.GetShowPriceString(order["price"].InnerText),
                Quotity = order["quotity"].InnerText,
                Time = order["currenttime"].InnerText,
                Status = order["status"].InnerText == "0" ? "未发送" : "已发送"
            }).ToList();
        }

        /// <summary>
        /// 发送选中的预埋单（价格、数量已是协议值），状态记为 1
        /// </summary>
        private void SendPreOrder_Click(object sender, RoutedEventArgs e)
        {
            if (PreOrderDataGrid.SelectedIndex < 0)
            {
                IPRApp.SharedInstance.ShowAlert("请先选择要发送的预埋单");
                return;
            }
            // The selected row index picks the node at the same position among orders/order, the
            // order in which LoadXml built the rows.
            XmlNode node = preOrderDoc.SelectNodes("orders/order")[PreOrderDataGrid.SelectedIndex];
            TC_ORDER_REQ order = new TC_ORDER_REQ();
            order.m_cWare = IPRUtil.CopyToCharArray(node["wareid"].InnerText, 0, MAX_WARE_LEN);
            order.m_nPrice = uint.Parse(node["price"].InnerText);
            order.m_cBuyOrSal = node["buyOrSal"].InnerText[0];
            order.m_nOrderType = short.Parse(node["orderType"].InnerText);
            order.m_nQuotity = int.Parse(node["quotity"].InnerText);
            order.m_cOpenOrFlat = 'A';
            CoreOrderControl.GetInstance.DoOrder(order, true);
            // The node is marked sent and saved before reloading, so the grid then shows 已发送 for
            // that order.
            node["status"].InnerText = "1";
            preOrderDoc.Save(PreOrderPath);
            LoadXml();
        }
    }
}
