namespace TradeClient.Utils
{
    public static class GlobalSetting
    {
        /// <summary>
        /// 包头标志 HEAD.m_nFlag
        /// </summary>
        public const byte IPRUID = NetWork.IPRCommunication.BULL_PACKET_FLAG;

        /// <summary>
        /// 行情重连登录密码
        /// </summary>
        public static string NotIOS2_App_BackRunPassWord = IPRConfig.QUOT_PASS;
    }
}
