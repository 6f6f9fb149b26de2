namespace TradeClient.Model
{
    /// <summary>
    /// 注册相关的 HTTP 请求类型（包头 Type），与 IPRHttpStruct 中的请求号互不相同
    /// </summary>
    public enum REQUEST_CODE : byte
    {
        REQUEST_CODE_GET_FIRM_LIST = 0x10,
        REQUEST_CODE_GET_BANK_LIST = 0x11,
        REQUEST_CODE_SERVER_UPDATE_CHECK_DATA = 0x12,
        REQUEST_CODE_REGISTER_NEW = 0x13
    }
}
