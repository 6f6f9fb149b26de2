/*
 * Shows tick-by-tick trades in a read-only grid with three fixed, bound columns. On double-click,
 * when CanDoubleClick is set, it asks the main window to open the K-line view for the main
 * window's current ware.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.Utils;

namespace TradeClient.UserInterface.CustomViews
{
    /// <summary>
    /// 分笔成交明细，最新的在最上面；CanDoubleClick 时双击打开当前商品的K线
    /// </summary>
    public class TickGrid : DataGrid
    {
        public bool CanDoubleClick { get; set; }

        public TickGrid()
        {
            AutoGenerateColumns = false;
            IsReadOnly = true;
            CanUserAddRows = false;
            HeadersVisibility = DataGridHeadersVisibility.Column;
            Columns.Add(new DataGridTextColumn { Header = "时间", Binding = new Binding("Time") });
            Columns.Add(new DataGridTextColumn { Header = "价格", Binding = new Binding("Price") });
            Columns.Add(new DataGridTextColumn { Header = "现量", Binding = new Binding("Quantity") });
            MouseDoubleClick += (s, e) =>
            {
                IPRMainWindow mainWindow = AppDataCenter.SharedInstance.MainWindow;
                // Double-click does nothing until the main window exists and has a current ware.
                if (CanDoubleClick && mainWindow != null && mainWindow.CurrentWare != null)
                {
                    mainWindow.GetAndSetSelectedTimeSpanButton(mainWindow.CurrentWare.M_cWare);
                }
            };
        }

        public void ShowTicks(WareTickListModel ticks)
        {
            // A null list clears the grid. Otherwise every tick is taken through
            // GetLastTicks(Count) and projected into anonymous rows with formatted time and price,
            // while quantity is left raw.
            ItemsSource = ticks == null ? null : ticks.GetLastTicks(ticks.Count).Select(t => new
            {
                Time = IPRUtil.StringTimeHHMMSSFromInt((int)t.m_nTime),
                Price = IPRUtil.GetShowPriceString(t.m_nLastPrice.ToString()),
                Quantity = t.m_nQuantity
            }).ToList();
        }
    }
}
