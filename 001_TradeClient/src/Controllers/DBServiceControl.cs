/*
 * Sends the HTTP business requests, each keyed by a request number, and routes each reply to the
 * delegate field for that number. Callers assign the matching handler field, then call
 * AllHttpRequest. BuildBody turns the parameters into JSON and adds the type byte and a prefix. On
 * success the reply is decompressed and its body JSON extracted. On failure an {"ErrMsg": ...}
 * JSON is produced instead. Either result goes through HandleResult, so a handler left null means
 * the reply is silently dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;
using TradeClient.Model;
using TradeClient.NetWork;
using TradeClient.Utils;
using ZenreRel;
using static TradeClient.NetWork.IPRHttpStruct;

namespace TradeClient.Controllers
{
    /// <summary>
    /// Receives the reply body as a JSON string, or the ErrMsg JSON on failure.
    /// </summary>
    public delegate void ResultJsonStringHandler(string jsonString);

    /// <summary>
    /// 在线申购的请求号
    /// </summary>
    public static class NetRquestType
    {
        /// <summary>
        /// Constants so HandleResult can switch on the online-buy request numbers.
        /// </summary>
        public const int SELECTIONISSUEWARE = IPR_HTTP_REQUESTPACKAGE_WARE_INFO;
        public const int ONLINEBUYINITWARE = REQUESTPACKAGE_ONLINE_WARE;
        public const int SELECTINITWARELIST98 = REQUESTPACKAGE_SOMEONE_SHARE;
        public const int ONLINEBUYDATAACTION = REQUESTPACKAGE_WARE_ONLINE_CANCEL;
        public const int SELECTASSGINDATA = REQUESTPACKAGE_WARE_PEIHAO_LIST;
        public const int BALLOTOBJECTLIST = REQUESTPACKAGE_WARE_BOLLAT_SUM;
    }

    public static class RequestId
    {
        public const int QUERY_SYSMSG = REQUESTPACKAGE_SYSTEM_MESSAGE;
    }

    /// <summary>
    /// /app/tcrun 上的各项 HTTP 业务：按请求号组包体发出，应答 JSON 交给该请求号的结果处理
    /// </summary>
    public class DBServiceControl
    {
        /// <summary>
        /// Each field handles one request number. The same instance keeps its handlers across calls
        /// until they are reassigned.
        /// </summary>
        public ResultJsonStringHandler resultLogin;
        public ResultJsonStringHandler resultCheckVersion;
        public ResultJsonStringHandler resultGetServiceHandler;
        public ResultJsonStringHandler ResultModifyPWDHandler;
        public ResultJsonStringHandler resultSelectUserChartSumHandler;
        public ResultJsonStringHandler resultSelectMsgHandler;
        public ResultJsonStringHandler resultSelectWareSale;
        public ResultJsonStringHandler ResultSelectInitWareListHandler;
        public ResultJsonStringHandler ResultOnlineBuyCancelHandler;
        public ResultJsonStringHandler resultAssginDataHandler;
        public ResultJsonStringHandler resultBallotDetailHandler;
        public ResultJsonStringHandler resultSelectPackageHandler;
        public ResultJsonStringHandler resultSelectHouseHandler;
        public ResultJsonStringHandler resultSelectPackTraderContractHandler;
        public ResultJsonStringHandler resultWarePickupAppHandler;
        /// <summary>
        /// Unlike the other handlers, this one gets the reply already parsed into an
        /// OnlineBuyInitWare.
        /// </summary>
        public Action<OnlineBuyInitWare> ResultOnlineBuyInitWareHandler;

        /// <summary>
        /// 登录前的请求（不经交易核心）不加 "TC" 前缀
        /// </summary>
        private static readonly int[] NoTradeCoreCodes = { REQUEST_LOGIN, REQUESTPACKAGE_VERSION, HTTP_REQUESTPACKAGE_SERVERS, REQUESTPACKAGE_SYSTEM_MESSAGE };

        public void AllHttpRequest(Dictionary<string, object> para, int code)
        {
            HttpManager http = new HttpManager();
            // Only the version check goes to the update URL; every other request uses
            // HTTP_SERVER_URL.
            string url = code == REQUESTPACKAGE_VERSION ? IPRConfig.HTTP_SERVER_URL_CHECK_UPDATE : IPRConfig.HTTP_SERVER_URL;
            http.startHttpRequest(url, Encoding.UTF8.GetString(BuildBody(para, code)));
            // The success path captures code, so each reply is matched to the request that
            // produced it.
            http.OnSuccess += (result, data) => HandleResult(code, IPRUtil.ParseBodyJsonString(IPRUtil.Decompress(data)));
            http.OnFailed += error =>
            {
                // 启动画面检查版本时连不上服务器：转到登录窗口，登录时再检查（IPRLoginWindow.CheckVersionUpdate）
                UserInterface.CheckUpdateWindow splash = DataCenter.AppDataCenter.SharedInstance.CheckUpdateWindow;
                // Only the version check during the splash screen is diverted; everywhere else the
                // failure reaches the normal handler.
                if (code == REQUESTPACKAGE_VERSION && splash != null)
                {
                    splash.HandlerServerErrorException();
                    return;
                }
                // Failures are wrapped as {"ErrMsg": error}, so handlers parse a single JSON shape
                // for both outcomes.
                JsonData json = new JsonData();
                json["ErrMsg"] = error;
                HandleResult(code, json.ToJson());
            };
        }

        /// <summary>
        /// 包体：IPRUtil.BuildBodyAndAddPrefixWithDataAndType(JSON, 请求号, 前缀)。登录、版本、改密按
        /// IPRHttpStruct 的结构组 JSON（密码为 INBAES(MD5 16位) 的 Base64）；只带一个对象参数时为该对象的
        /// JSON，其余为参数组成的 JSON 对象
        /// </summary>
        public byte[] BuildBody(Dictionary<string, object> para, int code)
        {
            // A null para becomes empty. The login, version and password branches index para
            // directly, so their keys must be present or the lookup throws KeyNotFoundException.
            para = para ?? new Dictionary<string, object>();
            object body;
            if (code == REQUEST_LOGIN)
            {
                RequestLogin login = new RequestLogin();
                // string.Format turns a null value into an empty string instead of throwing.
                login.UserName = string.Format("{0}", para["username"]);
                login.Passwd = EncryptPassword(para["password"]);
                login.System_type = (int)IPRConfig.SERVER_TEST_OR_TRUE_TYPE;
                body = login;
            }
            else if (code == REQUESTPACKAGE_VERSION)
            {
                CheckVersion version = new CheckVersion();
                version.OtaVer = string.Format("{0}", para["version"]);
                version.Firmid = Convert.ToInt64(para["currentFirmId"]);
                body = version;
            }
            else if (code == REQUESTPACKAGE_CUSTOM_RESET_PASSWD)
            {
                HTTP_MODIFY_PWD modify = new HTTP_MODIFY_PWD();
                modify.Traderid = Convert.ToInt64(para["traderId"]);
                modify.Nickname = string.Format("{0}", para["nickname"]);
                modify.Oldpwd = EncryptPassword(para["oldpwd"]);
                modify.Nickpwd = EncryptPassword(para["pwd"]);
                // Note the key is "Optype", spelled differently from the OptType property.
                modify.OptType = Convert.ToInt32(para["Optype"]);
                body = modify;
            }
            else if (para.Count == 1 && !(para.Values.First() is string) && !para.Values.First().GetType().IsPrimitive)
            {
                body = para.Values.First();
            }
            else
            {
                body = para;
            }
            byte[] json = Encoding.UTF8.GetBytes(JsonMapper.ToJson(body));
            // The request number is cast to a byte for the packet type.
            return IPRUtil.BuildBodyAndAddPrefixWithDataAndType(json, (byte)code, NoTradeCoreCodes.Contains(code) ? "" : "TC");
        }

        /// <summary>
        /// The password text is reduced to a 16-character MD5, encrypted with INBAES and returned
        /// as Base64. The password change runs both old and new passwords through this.
        /// </summary>
        private static string EncryptPassword(object password)
        {
            return INBAES.EncryptToBase64String(EncryptUtils.ToMD5Encrypt16(string.Format("{0}", password)));
        }

        /// <summary>
        /// Case labels must be distinct constants, so every request number listed here is
        /// different. Codes not listed get no handler, and their replies are dropped.
        /// </summary>
        private void HandleResult(int code, string json)
        {
            ResultJsonStringHandler handler = null;
            switch (code)
            {
                case REQUEST_LOGIN: handler = resultLogin; break;
                case REQUESTPACKAGE_VERSION: handler = resultCheckVersion; break;
                case HTTP_REQUESTPACKAGE_SERVERS: handler = resultGetServiceHandler; break;
                case REQUESTPACKAGE_CUSTOM_RESET_PASSWD: handler = ResultModifyPWDHandler; break;
                case REQUESTPACKAGE_TRADER_ALL_REPORT: handler = resultSelectUserChartSumHandler; break;
                case RequestId.QUERY_SYSMSG: handler = resultSelectMsgHandler; break;
                case NetRquestType.SELECTIONISSUEWARE: handler = resultSelectWareSale; break;
                case NetRquestType.SELECTINITWARELIST98: handler = ResultSelectInitWareListHandler; break;
                case NetRquestType.ONLINEBUYDATAACTION: handler = ResultOnlineBuyCancelHandler; break;
                case NetRquestType.SELECTASSGINDATA: handler = resultAssginDataHandler; break;
                case NetRquestType.BALLOTOBJECTLIST: handler = resultBallotDetailHandler; break;
                case CoreOrderControl.CoreCMDType.WareToHouseSelect: handler = resultSelectPackageHandler; break;
                case CoreOrderControl.CoreCMDType.HousePickupSelect: handler = resultSelectHouseHandler; break;
                case CoreOrderControl.CoreCMDType.PickupContractSelect: handler = resultSelectPackTraderContractHandler; break;
                case CoreOrderControl.CoreCMDType.HousePickupApp: handler = resultWarePickupAppHandler; break;
                case NetRquestType.ONLINEBUYINITWARE:
                    // handler stays null for this code, so the reply is not also passed on as a
                    // string.
                    if (ResultOnlineBuyInitWareHandler != null)
                    {
                        ResultOnlineBuyInitWareHandler(IPRUtil.JsonToObject(json, new OnlineBuyInitWare()));
                    }
                    break;
            }
            if (handler != null)
            {
                handler(json);
            }
        }
    }
}
