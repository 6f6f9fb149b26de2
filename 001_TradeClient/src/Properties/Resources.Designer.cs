namespace TradeClient.Properties
{
    /// <summary>
    /// Resources.resx 的强类型访问
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// 清单资源名取自项目根命名空间和文件路径（src/Properties/Resources.resx）
        /// </summary>
        private static readonly global::System.Resources.ResourceManager resourceMan =
            new global::System.Resources.ResourceManager("TradeClient.src.Properties.Resources", typeof(Resources).Assembly);

        internal static string MyAppName
        {
            get { return resourceMan.GetString("MyAppName"); }
        }

        internal static string CURRENT_UPDATE_FIRMER_ID
        {
            get { return resourceMan.GetString("CURRENT_UPDATE_FIRMER_ID"); }
        }
    }
}
