/*
 * Names three server kinds, numbered 0, 1 and 2 by default.
 */
namespace TradeClient
{
    /// <summary>
    /// 服务器类型
    /// </summary>
    public enum SERVERTYPE
    {
        TESTTYPE,
        NORMALTYPE,
        TRUETYPE
    }
}
