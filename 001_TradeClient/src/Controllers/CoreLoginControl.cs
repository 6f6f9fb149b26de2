/*
 * Logs a user into a trading server and then a quote server, and also handles simulated-account
 * registration and a few HTTP requests. One shared instance keeps the credentials, the login mode
 * and the calling windows between asynchronous callbacks. A trade attempt sets its fields,
 * subscribes onConnectedCoreTrade and connects. On connection it sends a login or register
 * request, and HandleCoreTradeLogin receives the answer. On success it calls CoreQuotLogin, whose
 * answer goes to HandleQuotLoginAndInitMaket; that requests initial market data, and
 * HandleInitMarketDataReq finally opens the main window. Fields must be set before
 * StartConnectToServer because the callbacks read them.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;
using TradeClient.Utils;
using PELVONOR.UI;
using TradeClient.NetWork;
using static TradeClient.NetWork.IPRCommunication;
using TradeClient.DataCenter;
using TradeClient.UserInterface;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows;
using BellaTix;
using System.Windows.Shell;
using TradeClient.UserInterface.ModifyInfo;
using TradeClient.UserInterface.CommonTrade;

namespace TradeClient.Controllers
{
    /// <summary>
    /// Holds login state across the trade and quote connection callbacks; it is reached only
    /// through SharedLoginControl.
    /// </summary>
    public class CoreLoginControl
    {
        public IPRModifyInfoPage modifyinfoWindow = null;
        /// <summary>
        /// Set by CoreTradeLogin and CoreLoginOnlyQuot, and set back to null once its busy
        /// indicator is reset or the main window is shown, so later answers leave that window
        /// alone.
        /// </summary>
        IPRLoginWindow loginWindow = null;
        /// <summary>
        /// Decides what onConnectedCoreTrade sends once connected; for the two login modes it is
        /// also passed to TradeLogin as an int.
        /// </summary>
        private TradeLoginType loginType = TradeLoginType.Normal;
        /// <summary>
        /// When non-null, a trade login is a re-login from the lock page, so success is handed to
        /// this page and the quote login is not started.
        /// </summary>
        private IPRLockSystemPage lockWindow = null;
        private IPRSimulationRegWindow simRegWinodw = null;
        /// <summary>
        /// The credentials are kept so a retry after error 12 can resend them and so a successful
        /// login can copy them into AppDataCenter.
        /// </summary>
        private string username = null;
        private string password = null;

        /// <summary>
        /// Kept after a successful trade login so that HandleInitMarketDataReq can read m_nTraderID
        /// later.
        /// </summary>
        private TC_LOGIN_ANSW tradeLoginResult;

        /// <summary>
        /// The values are distinct bits (1, 2, 4) but are only compared for equality; Normal sends
        /// 1 and TradeOnly sends 2 to TradeLogin.
        /// </summary>
        public enum TradeLoginType
        {
            Normal = 1,
            TradeOnly = 1 << 1,
            SimulateRegister = 1 << 2
        }

        /// <summary>
        /// Private so that instances come only from SharedLoginControl.
        /// </summary>
        private CoreLoginControl()
        {
        }

        private static CoreLoginControl _getInstance = null;
        /// <summary>
        /// The instance is created on first read and the same object is returned afterwards.
        /// </summary>
        public static CoreLoginControl SharedLoginControl
        {
            get
            {
                if (_getInstance == null)
                {
                    _getInstance = new CoreLoginControl();
                }
                return _getInstance;
            }
        }

        //网络
        public void CoreTradeLogin(string username, string password, IPRLoginWindow mainWindow)
        {
            // Resets the mode, because an earlier lock-page or register call may have left
            // loginType at another value.
            loginType = TradeLoginType.Normal;
            loginWindow = mainWindow;
            this.username = username;
            this.password = password;
            // Removing before adding keeps a single subscription when this is called again, as on
            // the error-12 retry; otherwise each call would add a handler and each connection
            // would send several login requests.
            IPRRequstManager.SharedTraderRequestManager.onConnected -= onConnectedCoreTrade;
            IPRRequstManager.SharedTraderRequestManager.onConnected += onConnectedCoreTrade;
            IPRRequstManager.SharedTraderRequestManager.StartConnectToServer();
        }

        /// <summary>
        /// Callback for the trade connection; it acts on loginType and the stored credentials.
        /// </summary>
        private void onConnectedCoreTrade(bool isConnected)
        {
            if (isConnected)
            {
                // Normal and TradeOnly send a login with the stored credentials, and
                // SimulateRegister sends a register request; any other value sends nothing.
                if (loginType == TradeLoginType.Normal || loginType == TradeLoginType.TradeOnly)
                {
                    IPRRequstManager.SharedTraderRequestManager.TradeLogin(username, password, (int)loginType);
                }
                else if (loginType == TradeLoginType.SimulateRegister)
                {
                    IPRRequstManager.SharedTraderRequestManager.SimulateRegister();
                }
            }
            else
            {
                // A failed connection is reported on the UI thread to the login window and the
                // main window, if each exists.
                IPRUtil.DoActionInUIThread(() =>
                {
                    if (loginWindow != null)
                    {
                        loginWindow.didFailLoginTradeServer();
                    }
                    IPRMainWindow mainWindow = AppDataCenter.SharedInstance.MainWindow;
                    if (mainWindow != null)
                    {
                        mainWindow.didDisConnectTradeServer();
                    }
                });
                CCLog.Info("======CoreLoginControl中onConnectedCoreTrade==========连结核心服务器失败");
            }
        }

        /// <summary>
        /// Receives the trade server's login answer; code 0 is success, 12 triggers a server
        /// switch, and any other code is shown as an error.
        /// </summary>
        public void HandleCoreTradeLogin(TC_LOGIN_ANSW tradeResult)
        {
            // Code 12 is mapped to the connection-limit text. The trade connection is closed, and
            // SetServiceConfig is asked for another server before retrying.
            if (tradeResult.m_nErr == 12) //连接TS的数量限制
            {
                IPRRequstManager.SharedTraderRequestManager.TSShutDown();

                var b = IPRUtil.SetServiceConfig();
                if (b == true)
                {
                    // The retry goes through CoreTradeLogin, so loginType becomes Normal even when
                    // the attempt began on the lock page; lockWindow is left unchanged.
                    SharedLoginControl.CoreTradeLogin(username, password, this.loginWindow);
                }
                else
                {
                    INBUIHelper.RunOnUIThread(delegate
                    {
                        IPRApp.SharedInstance.ShowAlertNoMainWindow("当前服务器繁忙,没有可以连接的交易服务器！");
                    });
                }
            }
            else
            {
                // The message is built before branching because the success path on the lock page
                // also passes it along.
                string errMsg = GetTSLoginErrString(tradeResult.m_nErr);
                if (tradeResult.m_nErr == 0)
                {
                    // The credentials and trader id are stored globally only on success.
                    AppDataCenter.SharedInstance.UserName = username;
                    AppDataCenter.SharedInstance.PassWord = password;
                    AppDataCenter.SharedInstance.TraderId = tradeResult.m_nTraderID;
                    tradeLoginResult = tradeResult;
                    // On the lock-page path the page is handed the result on the UI thread and
                    // then forgotten; the quote login is not started.
                    if (lockWindow != null)
                    {
                        INBUIHelper.RunOnUIThread(() =>
                        {
                            lockWindow.HandlerTradeLogin(tradeResult.m_nErr, errMsg);
                            lockWindow = null; 
                        });
                    }
                    else
                    {
                        // A normal login goes on to the quote server.
                        CoreQuotLogin();
                    }
                }
                else
                {
                    CCLog.Info("连接已经断开，原因：" + errMsg + loginWindow);
                    INBUIHelper.RunOnUIThread(() =>
                    {
                        // The trade connection is closed on every failure code that reaches this
                        // branch.
                        IPRRequstManager.SharedTraderRequestManager.TSShutDown();
                        if (lockWindow != null)
                        {
                            lockWindow = null;
                            IPRApp.SharedInstance.ShowAlertNoMainWindow(errMsg);
                        }
                        else
                        {
                            if (loginWindow != null)
                            {
                                loginWindow.busyCtrl.IsBusy = false;
                                loginWindow = null;
                            }
                            // Code 14 maps to the "kicked out by the system" text and goes to
                            // HandleUnloadException instead of a plain alert.
                            if (tradeResult.m_nErr == 14)
                                IPRMainWindow.HandleUnloadException(errMsg);
                            else
                            {
                                IPRApp.SharedInstance.ShowAlertNoMainWindow(errMsg);
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Starts the quote half of the login, using the same unsubscribe-then-subscribe pattern as
        /// the trade connection.
        /// </summary>
        public void CoreQuotLogin()
        {
            IPRRequstManager.SharedQuotRequestManager.onConnected -= onConnectedCoreQuot;
            IPRRequstManager.SharedQuotRequestManager.onConnected += onConnectedCoreQuot;
            IPRRequstManager.SharedQuotRequestManager.StartConnectToServer();
        }

        private void onConnectedCoreQuot(bool isConnected)
        {
            if (isConnected)
            {
                // The quote server is logged into with the configured IPRConfig account, not with
                // the user's credentials.
                IPRRequstManager.SharedQuotRequestManager.QuotLogin(IPRConfig.QUOT_USER, IPRConfig.QUOT_PASS);
            }
            else
            {
                // A failed quote connection is only logged; no window is updated.
                CCLog.Info("======CoreLoginControl中onConnectedCoreQuot==========连结行情服务器失败");
            }
        }

        /// <summary>
        /// Receives the quote login answer; code 0 goes on to request initial market data.
        /// </summary>
        public void HandleQuotLoginAndInitMaket(QC_LOGIN_ANSW quotLogin)
        {
            if (quotLogin.m_nErr == 0)
            {
                InitMarketDataReq();
            }
            else
            {
                // Code 3 is mapped to the user-limit text. The quote connection is closed, another
                // server is picked, and the client reconnects with the same steps as
                // CoreQuotLogin.
                if (quotLogin.m_nErr == 3)
                {
                    IPRRequstManager.SharedQuotRequestManager.QSShutDown();
                    var b = IPRUtil.SetServiceConfig();
                    if (b == true)
                    {
                        IPRRequstManager.SharedQuotRequestManager.onConnected -= onConnectedCoreQuot;
                        IPRRequstManager.SharedQuotRequestManager.onConnected += onConnectedCoreQuot;
                        IPRRequstManager.SharedQuotRequestManager.StartConnectToServer();
                    }
                    else
                    {
                        INBUIHelper.RunOnUIThread(delegate
                        {
                            IPRApp.SharedInstance.ShowAlert("当前服务器繁忙,没有可以连接的行情服务器！");
                        });
                    }
                }
                else
                {
                    // Any other non-zero code is turned into text, for example 7 becomes the
                    // default quote-failure text followed by "(Q7)".
                    string errMsg = GetQSLoginErrString(quotLogin.m_nErr);
                    CCLog.Info("连接已经断开，原因：" + errMsg + loginWindow);
                    INBUIHelper.RunOnUIThread(delegate
                    {
                        // Clearing loginWindow stops later answers from resetting its busy state
                        // again; the alert is shown in both branches.
                        if (loginWindow != null)
                        {
                            loginWindow.busyCtrl.IsBusy = false;
                            loginWindow = null;
                            IPRApp.SharedInstance.ShowAlert(errMsg);
                        }
                        else
                        {
                            IPRApp.SharedInstance.ShowAlert(errMsg);
                        }
                    });
                }
            }
        }

        public void InitMarketDataReq()
        {
            IPRRequstManager.SharedQuotRequestManager.QuotInitData(0);
        }

        /// <summary>
        /// This is the last step of the chain. It runs only while loginWindow is still set, so the
        /// lock-page path, which never sets it, does not open a main window.
        /// </summary>
        public void HandleInitMarketDataReq()
        {
            if (loginWindow != null)
            {
                loginWindow.ShowMainWindow(tradeLoginResult.m_nTraderID);
                loginWindow = null ;
            }
        }

        /// <summary>
        /// Connects only to the quote server; loginType, the credentials and tradeLoginResult are
        /// left as they are.
        /// </summary>
        public void CoreLoginOnlyQuot(IPRLoginWindow mainWindow)
        {
            loginWindow = mainWindow;
            IPRRequstManager.SharedQuotRequestManager.onConnected -= onConnectedCoreQuot;
            IPRRequstManager.SharedQuotRequestManager.onConnected += onConnectedCoreQuot;
            IPRRequstManager.SharedQuotRequestManager.StartConnectToServer();
        }

        /// <summary>
        /// Re-login from the lock page uses TradeOnly, so TradeLogin receives 2, and the answer is
        /// routed to lockWindow.
        /// </summary>
        public void CoreTradeLoginFromLockWindow(string username, string password, IPRLockSystemPage lockWindow)
        {
            loginType = TradeLoginType.TradeOnly;
            this.lockWindow = lockWindow;
            this.username = username;
            this.password = password;
            IPRRequstManager.SharedTraderRequestManager.onConnected -= onConnectedCoreTrade;
            IPRRequstManager.SharedTraderRequestManager.onConnected += onConnectedCoreTrade;
            IPRRequstManager.SharedTraderRequestManager.StartConnectToServer();
        }

        /// <summary>
        /// 模拟注册：连上交易服务器后发模拟注册请求，应答交给 window.DidRegisterSuccess
        /// </summary>
        public void CoreSimulateRegister(IPRSimulationRegWindow window)
        {
            // The register mode makes onConnectedCoreTrade send SimulateRegister instead of a
            // login.
            loginType = TradeLoginType.SimulateRegister;
            simRegWinodw = window;
            IPRRequstManager.SharedTraderRequestManager.onConnected -= onConnectedCoreTrade;
            IPRRequstManager.SharedTraderRequestManager.onConnected += onConnectedCoreTrade;
            IPRRequstManager.SharedTraderRequestManager.StartConnectToServer();
        }

        /// <summary>
        /// Answers are ignored unless register mode is active. The user name is read from bytes,
        /// and the password bytes are first decrypted with INBAES and then converted.
        /// </summary>
        internal void HandleSimRegister(OM_SIMULATE_REGISTER_ANSW result)
        {
            if (loginType == TradeLoginType.SimulateRegister)
            {
                var traderId = result.m_nTrader;
                string username = IPRUtil.StringFromByteArray(result.m_cUser);
                string password = IPRUtil.StringFromByteArray(ZenreRel.INBAES.DecryptWithByteArray(result.m_cPassword));
                simRegWinodw.DidRegisterSuccess(traderId, username, password);
                loginType = TradeLoginType.Normal; //再次注册模拟账户必须得修改账户的loginType
            }
        }

        internal void CloseTraderConnect()
        {
            // Closes only the trade connection; the quote connection is left open.
            IPRRequstManager.SharedTraderRequestManager.TSShutDown();
        }

        /// <summary>
        /// A trader id below 1 means no successful trade login has stored an id. In that case the
        /// failure handler is called at once and no request is sent.
        /// </summary>
        internal void SelectUserInfo(HttpManager.OnSuccessEventHandle succHander, HttpManager.OnFailedEventHandle failHander)
        {
            long tId = AppDataCenter.SharedInstance.TraderId;
            if (tId < 1)
            {
                if (failHander != null)
                {
                    failHander("用户未登录或用户id错误" + tId);
                }
                return;
            }
            // Builds a body such as {"Traderid":12345}, encodes it as UTF-8 and adds the
            // IPR_HTTP_USERINFO type prefix with "TC".
            JsonData jsonData = new JsonData();
            jsonData["Traderid"] = AppDataCenter.SharedInstance.TraderId;
            string str = jsonData.ToJson();
            byte[] body = Encoding.UTF8.GetBytes(str);
            var b1 = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(body, IPR_HTTP_USERINFO, "TC");
            HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, System.Text.Encoding.Default.GetString(b1));
            // The handlers are added to events on the shared HttpManager after the request starts,
            // and they are not removed here.
            HttpManager.getHttpManager().OnSuccess += succHander;
            HttpManager.getHttpManager().OnFailed += failHander;
        }

        /// <summary>
        /// Unknown codes keep the default text, and the code is always appended with a T prefix, so
        /// 2 gives the wrong-password text followed by "(T2)" and 20 gives the default text
        /// followed by "(T20)".
        /// </summary>
        internal string GetTSLoginErrString(uint mErr)
        {
            string errMsg = "登录失败";
            switch (mErr)
            {
                case 1:
                    errMsg = "不支持终端！";
                    break;
                case 2:
                    errMsg = "交易账号或密码错误！";
                    break;
                case 3:
                    errMsg = "用户已登录！";
                    break;
                case 4:
                    errMsg = "系统未初始化，暂不能登录！";
                    break;
                case 5:
                    errMsg = "用户被禁止登录！";
                    break;
                case 6:
                    errMsg = "限制IP登录，只能在指定IP登录！";
                    break;
                case 7:
                    errMsg = "非法经纪人";
                    break;
                case 8:
                    errMsg = "用户已被删除";
                    break;
                case 9:
                    errMsg = "机构不能交易";
                    break;
                case 10:
                    errMsg = "用户已在其它地方登录";
                    break;
                case 11:
                    errMsg = "子账号不能登录";
                    break;
                case 12:
                    errMsg = "超出用户连接限制";
                    break;
                case 13:
                    errMsg = "系统繁忙";
                    break;
                case 14:
                    errMsg = "已被系统踢出,请重新登录";
                    break;
            }
            return string.Format("{0}(T{1})", errMsg, mErr);
        }

        /// <summary>
        /// Like the trade version, this appends the code with a Q prefix. Here code 0 has its own
        /// text, because only non-zero codes reach this method from HandleQuotLoginAndInitMaket.
        /// </summary>
        internal string GetQSLoginErrString(uint mErr)
        {
            string errMsg = "行情服务登录失败";
            switch (mErr)
            {
                case 0:
                    errMsg = "行情服务异常";
                    break;
                case 1:
                    errMsg = "不支持终端！";
                    break;
                case 2:
                    errMsg = "行情帐号或密码错误！";
                    break;
                case 3:
                    errMsg = "超出用户数量限制！";
                    break;
                case 4:
                    errMsg = "系统未初始化，暂不能登录！";
                    break;
                case 5:
                    errMsg = "用户被禁止登录！";
                    break;
                case 6:
                    errMsg = "限制IP登录，只能在指定IP登录！";
                    break;
            }
            return string.Format("{0}(Q{1})", errMsg, mErr);
        }

        internal void SendPhoneVerifyCode(string phoneNum, HttpManager.OnSuccessEventHandle succHander, HttpManager.OnFailedEventHandle failHander)
        {
            // The body holds the single key "phone" and is sent as a Default-encoded string.
            var requestStr = Encoding.Default.GetString(IPRUtil.BuildBodyWithKeyValue("phone", phoneNum));
            HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_MESSAGE_VERFIY_URL, requestStr);
            HttpManager.getHttpManager().OnSuccess += succHander;
            HttpManager.getHttpManager().OnFailed += failHander;
        }

        internal void VerifyPhoneCode(string phoneNum, string code, HttpManager.OnSuccessEventHandle succHander,
            HttpManager.OnFailedEventHandle failHander)
        {
            // The body holds both "phone" and "code", built from a dictionary.
            Dictionary<String, String> keyValues = new Dictionary<string, string>();
            keyValues["phone"] = phoneNum;
            keyValues["code"] = code;
            var requestStr = Encoding.Default.GetString(IPRUtil.BuildBodyWithKeyValue(keyValues));
            HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_MESSAGE_VERFIY_CODE_URL, requestStr);
            HttpManager.getHttpManager().OnSuccess += succHander;
            HttpManager.getHttpManager().OnFailed += failHander;
        }

        internal void SelectSystemPublish(HttpManager.OnSuccessEventHandle succHander, HttpManager.OnFailedEventHandle failHander)
        {
            JsonData jsonData = new JsonData();
            // Requests messages with Choosed set to true; the prefix uses the system-message type
            // and an empty tag instead of "TC".
            jsonData["Choosed"] = true;
            string str = jsonData.ToJson();
            byte[] body = Encoding.UTF8.GetBytes(str);
            var b1 = IPRUtil.BuildBodyAndAddPrefixWithDataAndType(body, IPRHttpStruct.REQUESTPACKAGE_SYSTEM_MESSAGE, "");
            HttpManager.getHttpManager().startHttpRequest(IPRConfig.HTTP_SERVER_URL, System.Text.Encoding.Default.GetString(b1));
            HttpManager.getHttpManager().OnSuccess += succHander;
            HttpManager.getHttpManager().OnFailed += failHander;
        }

        public void UpLoadLocalInfo(string username, string ip, string mac)
        {
            // Passes the login name, IP and MAC straight to the trade request manager.
            IPRRequstManager.SharedTraderRequestManager.UpLoadLocalInfo(username, ip, mac);
        }
    }
}
