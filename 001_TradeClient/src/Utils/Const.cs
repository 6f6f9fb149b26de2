/*
 * Shared string constants for the client.
 */
namespace TradeClient.Utils
{
    public static class Const
    {
        /// <summary>
        /// 请求被取消
        /// </summary>
        public const string NET_CANCELED = "请求已取消";
    }
}
