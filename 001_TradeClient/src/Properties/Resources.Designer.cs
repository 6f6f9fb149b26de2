namespace TradeClient.Properties
{
    /// <summary>
    /// Resources.resx 的强类型访问
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// 清单资源名取自项目根命名空间和文件路径（src/Properties/Resources.resx）。
        /// 直接读资源集：ResourceManager 会遍历程序集特性（含 WPF 的 ThemeInfo），没有 WPF 时无法加载
        /// </summary>
        private static readonly global::System.Resources.ResourceSet resourceMan =
            new global::System.Resources.ResourceSet(typeof(Resources).Assembly.GetManifestResourceStream("TradeClient.src.Properties.Resources.resources"));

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
