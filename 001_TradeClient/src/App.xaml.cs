using System.Windows;

namespace TradeClient
{
    /// <summary>
    /// 程序入口：启动后打开 CheckUpdateWindow（启动画面）
    /// </summary>
    public partial class App : Application
    {
    }
}
