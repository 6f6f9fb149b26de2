/*
 * Runs the account-money query over the trader connection and the bank-signing and fund-record
 * calls over HTTP. A money query records which page is waiting and sends the request. The reply
 * arrives later at HandleSelectMoney. That method turns the raw amounts into display strings,
 * replaces AppDataCenter.AccountMoneyList, refreshes the order page's available money, and hands
 * the list to each waiting page before clearing it. Each HTTP call wraps its JSON with a request
 * number and the "TC" prefix, then reports back only through the handlers the caller passes.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.NetWork;
using TradeClient.UserInterface;
using TradeClient.UserInterface.InOutManager;
using TradeClient.UserInterface.SelectFunction;
using TradeClient.Utils;
using static TradeClient.NetWork.IPRCommunication;

namespace TradeClient.Controllers
{
    /// <summary>
    /// 资金：账户资金查询（交易服务器），签约、解约、出入金记录（HTTP）
    /// </summary>
    public class CoreMoneyControl
    {
        /// <summary>
        /// Created on the first read of GetInstance and shared by every caller afterwards.
        /// </summary>
        private static CoreMoneyControl _getInstance = null;

        /// <summary>
        /// Page waiting for the next money reply. If a second query is issued before the reply, it
        /// overwrites this, so only the later page is answered.
        /// </summary>
        private SelectFuncPage selectFuncPage = null;

        /// <summary>
        /// Kept apart from selectFuncPage, so one reply can reach both a query page and the
        /// online-buy page.
        /// </summary>
        private OnlineBuyWarePage onlineBuyWarePage = null;

        public static CoreMoneyControl GetInstance
        {
            get
            {
                if (_getInstance == null)
                {
                    _getInstance = new CoreMoneyControl();
                }
                return _getInstance;
            }
        }

        private CoreMoneyControl()
        {
        }

        #region 账户资金

        /// <summary>
        /// 查询资金，结果交给 page（为空时只更新 AppDataCenter.AccountMoneyList）
        /// </summary>
        public void SelectMoneyByTraderId(long traderId, SelectFuncPage page = null)
        {
            // Passing null here also clears any page still waiting, so the next reply only updates
            // AccountMoneyList.
            selectFuncPage = page;
            IPRRequstManager.SharedTraderRequestManager.RequestMoneyRecord(traderId);
        }

        public void SelectMoneyByTraderId(OnlineBuyWarePage page, long traderId)
        {
            // Leaves selectFuncPage untouched, so a query page registered earlier still receives
            // the same reply.
            onlineBuyWarePage = page;
            IPRRequstManager.SharedTraderRequestManager.RequestMoneyRecord(traderId);
        }

        public void HandleSelectMoney(TC_TRADER_MONEY_ANSW answ)
        {
            AccountMoneyResult money = new AccountMoneyResult();
            money.M_nTrader = answ.m_nTrader;
            money.M_nBalance = Money(answ.m_nBalance);
            money.M_nCredit = Money(answ.m_nCredit);
            money.M_nInterest = Money(answ.m_nInterest);
            money.M_nInMoney = Money(answ.m_nInMoney);
            money.M_nOutMoney = Money(answ.m_nOutMoney);
            money.M_nBailMoney = Money(answ.m_nBailMoney);
            money.M_nBrokerage = Money(answ.m_nBrokerage);
            money.M_nProfitLoss = Money(answ.m_nProfitLoss);
            money.M_nFloatProfitLoss = Money(answ.m_nFloatProfitLoss);
            // Total assets come from the reply's net-assets field, not from summing the other
            // amounts.
            money.M_TotalAssets = Money(answ.m_nNetAssets);
            money.M_nTempBrokerage = Money(answ.m_nTempBrokerage);
            money.M_nLastTradeDate = IPRUtil.UInt32DateToYYYYMMDDFromUInt32(answ.m_nLastTradeDate);
            money.M_nLastTradeTime = IPRUtil.StringTimeHHMMSSFromInt((int)answ.m_nLastTradeTime);
            money.M_nVirtualMoney = Money(answ.m_nVirtualMoney);
            money.M_nReplyBailMoney = Money(answ.m_nReplyBailMoney);
            money.M_nReplyBrokerage = Money(answ.m_nReplyBrokerage);
            money.M_nTempBail = Money(answ.m_nTempBail);
            money.M_nBorrowBailMoney = Money(answ.m_nBorrowBailMoney);
            money.M_nRemain = Money(answ.m_nRemain);
            // M_FundBalance and M_AvailableFunds repeat the raw values of M_nRemain and
            // M_nCanUseMoney.
            money.M_FundBalance = Money(answ.m_nRemain);
            money.M_nCanUseMoney = Money(answ.m_nCanUseMoney);
            money.M_AvailableFunds = Money(answ.m_nCanUseMoney);
            money.M_nCanOutMoney = Money(answ.m_nCanOutMoney);
            money.M_nTotalMarket = Money(answ.m_nTotalMarket);
            money.M_nRaiseGoods = Money(answ.m_nRaiseGoods);
            money.M_nRaiseFunds = Money(answ.m_nRaiseFunds);
            money.M_nBuyContMoney = Money(answ.m_nBuyContMoney);
            money.M_nSaleContMoney = Money(answ.m_nSaleContMoney);
            // The user name comes from the data center, because the reply carries only the trader
            // id.
            money.M_cUser = AppDataCenter.SharedInstance.UserName;

            List<AccountMoneyResult> list = new List<AccountMoneyResult> { money };
            // The whole list is replaced with a single entry, so readers always see the latest
            // reply only.
            AppDataCenter.SharedInstance.AccountMoneyList = list;
            // The order page is refreshed only once the main window exists, so replies during
            // login just store the data.
            if (IPRMainWindow.IsCreatedInstance())
            {
                IPRMainWindow.SharedInstance.OrderPage.orderCtrl.UpdateAvailableMoney();
            }
            if (selectFuncPage != null)
            {
                selectFuncPage.HandleSelectMoney(list);
                // Cleared after delivery, so a later reply, such as one from a null-page query,
                // does not reach this page again.
                selectFuncPage = null;
            }
            if (onlineBuyWarePage != null)
            {
                onlineBuyWarePage.HandleSelectMoney(list);
                onlineBuyWarePage = null;
            }
        }

        /// <summary>
        /// Raw amounts go through the same GetShowPriceString conversion as prices, fed with the
        /// number's decimal text.
        /// </summary>
        private static string Money(long value)
        {
            return IPRUtil.GetShowPriceString(value.ToString());
        }

        #endregion

        #region 签约、解约、出入金记录

        /// <summary>
        /// 签约状态
        /// </summary>
        public void SelectSignAccountState(HttpManager.OnSuccessEventHandle succHandler, HttpManager.OnFailedEventHandle failHandler)
        {
            JsonData json = new JsonData();
            // The request body is just {"Trader": id} for the logged-in trader.
            json["Trader"] = AppDataCenter.SharedInstance.TraderId;
            HttpRequest(json.ToJson(), REQUESTPACKAGE_SIGN_LOOK_BY_ID, succHandler, failHandler);
        }

        /// <summary>
        /// 出入金记录：第 pageIndex 页，日期 yyyy-MM-dd
        /// </summary>
        public void ApplyInoutMoney(int pageIndex, int pageSize, string startDate, string endDate, HttpManager.OnSuccessEventHandle succHandler, HttpManager.OnFailedEventHandle failHandler)
        {
            JsonData json = new JsonData();
            // Dates are expected as yyyy-MM-dd strings, the format the App startup gives
            // DatePicker text.
            json["Trader"] = AppDataCenter.SharedInstance.TraderId;
            json["PageIndex"] = pageIndex;
            json["PageSize"] = pageSize;
            json["StartDate"] = startDate;
            json["EndDate"] = endDate;
            HttpRequest(json.ToJson(), REQUESTPACKAGE_INOUTMONEY_HISTORY, succHandler, failHandler);
        }

        /// <summary>
        /// 银行签约
        /// </summary>
        public void SigningIn(SigningIn signingIn, HttpManager.OnSuccessEventHandle succHandler, HttpManager.OnFailedEventHandle failHandler)
        {
            // Overwrites the caller's Trader field with the logged-in trader before serializing,
            // so the passed object is changed.
            signingIn.Trader = AppDataCenter.SharedInstance.TraderId;
            HttpRequest(JsonMapper.ToJson(signingIn), REQUESTPACKAGE_SIGN, succHandler, failHandler);
        }

        /// <summary>
        /// 解约
        /// </summary>
        public void Termination(TermReq termReq, HttpManager.OnSuccessEventHandle succHandler, HttpManager.OnFailedEventHandle failHandler)
        {
            // termReq is serialized as given; no trader id is filled in here.
            HttpRequest(JsonMapper.ToJson(termReq), REQUESTPACKAGE_SIGN_OPER, succHandler, failHandler);
        }

        private void HttpRequest(string json, byte type, HttpManager.OnSuccessEventHandle succHandler, HttpManager.OnFailedEventHandle failHandler)
        {
            // The JSON bytes get the request type and the "TC" prefix, then are turned back into a
            // UTF-8 string, because startHttpRequest takes text.
            byte[] body = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(Encoding.UTF8.GetBytes(json), type, "TC");
            // A new HttpManager per call keeps each request's success and failure handlers
            // separate.
            HttpManager http = new HttpManager();
            http.startHttpRequest(IPRConfig.HTTP_SERVER_URL, Encoding.UTF8.GetString(body));
            http.OnSuccess += succHandler;
            http.OnFailed += failHandler;
        }

        #endregion
    }
}
