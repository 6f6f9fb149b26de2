/*
 * Sets the process-wide culture so short dates read and write as yyyy-MM-dd, then lets WPF
 * continue its normal startup.
 */
using System.Globalization;
using System.Threading;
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
        /// <summary>
        /// 短日期为 yyyy-MM-dd：各查询页按这个格式写入、读出 DatePicker.Text
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // The current culture can be read-only, so a clone is changed instead.
            // DefaultThreadCurrentCulture only reaches threads that start later, so the running UI
            // thread is also set directly.
            CultureInfo culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            culture.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";
            CultureInfo.DefaultThreadCurrentCulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            base.OnStartup(e);
        }
    }
}
