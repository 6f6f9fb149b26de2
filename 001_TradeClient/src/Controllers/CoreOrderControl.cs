/*
 * Sends order, cancel and query requests through the shared trader request manager, then routes
 * the later replies to whoever asked. Three fields remember the waiting target: the order page,
 * the take-goods window and a query page. The order page and the take-goods window are served
 * once, then cleared, and win over the query page when both are set. The query page stays
 * registered and keeps receiving every later reply of its kinds. Order replies close all
 * confirmation windows, re-query the day's orders and show the result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.NetWork;
using TradeClient.UserInterface.CommonTrade;
using TradeClient.UserInterface.InOutManager;
using TradeClient.UserInterface.SelectFunction;
using TradeClient.Utils;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Controllers
{
    /// <summary>
    /// 订单：下单、一键平仓，当日委托、成交、持仓、撤单查询；结果交给发起查询的页面
    /// </summary>
    public class CoreOrderControl
    {
        /// <summary>
        /// DBServiceControl 的提货请求号
        /// </summary>
        public static class CoreCMDType
        {
            /// <summary>
            /// Constants alias IPRHttpStruct request numbers, so DBServiceControl.HandleResult can
            /// use them as case labels for the pickup handlers.
            /// </summary>
            public const int PickupContractSelect = IPRHttpStruct.REQUESTPACKAGE_TRADER_CONTRACT;
            public const int WareToHouseSelect = IPRHttpStruct.REQUESTPACKAGE_WARE_PACK;
            public const int HousePickupSelect = IPRHttpStruct.REQUESTPACKAGE_WARE_HOUSE;
            public const int HousePickupApp = IPRHttpStruct.REQUESTPACKAGE_WARE_PICKUP_APPLY;
        }

        private static CoreOrderControl _getInstance = null;

        private SelectFuncPage selectFuncPage = null;

        /// <summary>
        /// Served once by HandleSelectPositionOrder, then cleared.
        /// </summary>
        private TakeGoodsAppWindow takeGoodsWindow = null;

        /// <summary>
        /// Served once by HandleSelectEntrustOfTodayByPage, then cleared.
        /// </summary>
        private IPROrderPage orderPage = null;

        public static CoreOrderControl GetInstance
        {
            get
            {
                if (_getInstance == null)
                {
                    _getInstance = new CoreOrderControl();
                }
                return _getInstance;
            }
        }

        private CoreOrderControl()
        {
        }

        #region 下单

        /// <summary>
        /// 下单；isPreOrder 标明来自预埋单
        /// </summary>
        public void DoOrder(TC_ORDER_REQ order, bool isPreOrder)
        {
            // The answer comes back later at HandleDoOrder.
            IPRRequstManager.SharedTraderRequestManager.DoOrder(order);
        }

        /// <summary>
        /// 下单应答：关闭确认窗口并提示结果（有订单号为成功，否则 m_nRet 为错误号）
        /// </summary>
        public void HandleDoOrder(TC_ORDER_ANSW answer)
        {
            // A copy is taken first, so closing windows does not change the collection being
            // enumerated.
            foreach (IPROrderConfirmWindow window in Application.Current.Windows.OfType<IPROrderConfirmWindow>().ToList())
            {
                window.Close();
            }
            // 下单、撤单之后重新查询下单页的当日委托
            AppDataCenter.SharedInstance.MainWindow.OrderPage.SelectEntrustOrder();
            // A non-zero order number means success. With 0, m_nRet carries the error.
            if (answer.m_nOrderNo != 0)
            {
                IPRApp.SharedInstance.ShowAlert("下单成功，订单号：" + answer.m_nOrderNo);
            }
            else
            {
                // The cast prints the ORDER_ERR member name, or the bare number if no member
                // matches, followed by the raw code. For example, m_nRet 5 gives "<name>(5)".
                IPRApp.SharedInstance.ShowAlert("下单失败：" + (TC_ORDER_ANSW.ORDER_ERR)answer.m_nRet + "(" + answer.m_nRet + ")");
            }
        }

        public void HandlerBatCancelOrderReq(TC_CANCEL_ORDER_ANSW answ)
        {
            // Unlike HandleDoOrder, the alert is wrapped in IPRUtil.DoActionInUIThread. m_nErr 0
            // means the close request was submitted; any other value is shown in parentheses.
            IPRUtil.DoActionInUIThread(() =>
            {
                IPRApp.SharedInstance.ShowAlert(answ.m_nErr == 0 ? "平仓请求已提交" : "平仓失败(" + answ.m_nErr + ")");
            });
        }

        #endregion

        #region 查询

        public void SelectEntrustOfTodayByTraderId(long traderId, uint offset, uint pageSize, SelectFuncPage page)
        {
            selectFuncPage = page;
            // offset and pageSize select one page of the day's orders. The reply arrives at
            // HandleSelectEntrustOfTodayByPage.
            IPRRequstManager.SharedTraderRequestManager.QueryPageOrder(traderId, (int)offset, pageSize);
        }

        public void SelectEntrustOfTodayByTraderId(long traderId, uint offset, uint pageSize, IPROrderPage page)
        {
            // This registration takes priority over a query page in the reply handler.
            orderPage = page;
            IPRRequstManager.SharedTraderRequestManager.QueryPageOrder(traderId, (int)offset, pageSize);
        }

        public void SelectOpenOrderOfTodayByTraderId(long traderId, uint offset, uint pageSize, SelectFuncPage page)
        {
            selectFuncPage = page;
            // Open orders are queried as the day's contract records. The reply arrives at
            // HandleSelectOpenOrderOfTodayByPage.
            IPRRequstManager.SharedTraderRequestManager.QueryPageContractRecord(traderId, (int)offset, pageSize);
        }

        public void SelectPositionOrderByTraderId(SelectFuncPage page, long traderId)
        {
            selectFuncPage = page;
            IPRRequstManager.SharedTraderRequestManager.QueryPositionRecord(traderId);
        }

        public void SelectPositionOrderByTraderId(TakeGoodsAppWindow window, long traderId)
        {
            // Positions for the take-goods window share the same request as the query page. The
            // window is served first and only once.
            takeGoodsWindow = window;
            IPRRequstManager.SharedTraderRequestManager.QueryPositionRecord(traderId);
        }

        public void SelectCancelOrderByTraderId(SelectFuncPage page, long traderId)
        {
            selectFuncPage = page;
            IPRRequstManager.SharedTraderRequestManager.QueryCancelRecord(traderId);
        }

        /// <summary>
        /// If the order page is waiting, it alone gets the reply, even when a query page is also
        /// registered.
        /// </summary>
        public void HandleSelectEntrustOfTodayByPage(List<TC_ORDER_QUERY_ANSW.COrder> orders, int total, int offset)
        {
            if (orderPage != null)
            {
                orderPage.HandleEntrustOrderList(orders.Select(o => new EntrustOrderResult(o)).ToList());
                orderPage = null;
            }
            else if (selectFuncPage != null)
            {
                // The query page is not cleared and gets total and offset for its paging controls.
                selectFuncPage.HandleEntrustOrderList(orders.Select(o => new EntrustOrderResult(o)).ToList(), total, offset);
            }
        }

        public void HandleSelectOpenOrderOfTodayByPage(List<TC_CONTRACT_ANSW.CContract> contracts, int total, int offset)
        {
            if (selectFuncPage != null)
            {
                selectFuncPage.HandleOpenOrderListByPage(contracts.Select(c => new OpenOrderResult(c)).ToList(), total, offset);
            }
        }

        public void HandleSelectPositionOrder(List<TC_POSITION_ANSW.CPosition> positions)
        {
            // Models are built before choosing a target, even when nobody is waiting.
            List<CPositionModel> list = positions.Select(p => new CPositionModel(p)).ToList();
            if (takeGoodsWindow != null)
            {
                takeGoodsWindow.HandlePositionOrderList(list);
                takeGoodsWindow = null;
            }
            else if (selectFuncPage != null)
            {
                selectFuncPage.HandlePositionOrderList(list);
            }
        }

        public void HandleSelectCancelOrder(List<OM_CANCELLATION_QUERY_ANSW.COrder> orders)
        {
            // Only the query page can receive cancel records. With none registered, the reply is
            // dropped.
            if (selectFuncPage != null)
            {
                selectFuncPage.HandleCancelOrderList(orders.Select(o => new CancelOrderModel(o)).ToList());
            }
        }

        #endregion
    }
}
