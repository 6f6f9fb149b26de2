using TradeClient.NetWork;

namespace TradeClient.Model
{
    /// <summary>
    /// 注册相关的 HTTP 请求类型（包头 Type），即 IPRCommunication 中的请求号；
    /// 检测登录名与实名注册同为 30，以前缀 "search" 区分
    /// </summary>
    public enum REQUEST_CODE : byte
    {
        REQUEST_CODE_GET_FIRM_LIST = IPRCommunication.IPR_FIRMER_LIST,
        REQUEST_CODE_GET_BANK_LIST = IPRCommunication.REQUESTPACKAGE_BANK,
        REQUEST_CODE_SERVER_UPDATE_CHECK_DATA = IPRCommunication.IPR_CHECKUSERNAME,
        REQUEST_CODE_REGISTER_NEW = IPRCommunication.IPR_HTTP_REG_REAL
    }
}
