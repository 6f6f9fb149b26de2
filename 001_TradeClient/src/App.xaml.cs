using System.Windows;

// CBMarkButton、CBHeaderWindow 的默认样式在本程序集的 Themes/Generic.xaml
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace TradeClient
{
    /// <summary>
    /// 程序入口：启动后打开 CheckUpdateWindow（启动画面）
    /// </summary>
    public partial class App : Application
    {
    }
}
