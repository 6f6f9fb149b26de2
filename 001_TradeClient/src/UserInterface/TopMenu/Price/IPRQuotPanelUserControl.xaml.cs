/*
 * Hosts a tick grid that fills its container, plus arrow paths that step the main window's current
 * ware through the shared market ware list, wrapping at either end.
 */
using System;
using TradeClient.UserInterface.CustomViews;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TradeClient.Controllers;
using TradeClient.DataCenter;
using TradeClient.Model;

namespace TradeClient.UserInterface.TopMenu.Price
{
    /// <summary>
    /// IPRQuotPanelUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class IPRQuotPanelUserControl : UserControl
    {
        private System.Collections.ObjectModel.ObservableCollection<CoreWareModel> wareSourceList = CoreQuotControl.GetInstance.MarketWaresList;
        public TickGrid TicksListGrid = new TickGrid() { CanDoubleClick = true };
        public IPRQuotPanelUserControl()
        {
            InitializeComponent();
            // The grid is added in code, so its size is set by tickPanl_SizeChanged.
            tickPanl.Children.Add(TicksListGrid);
        }

        private void tickPanl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only the hosting panel's own size changes resize the grid.
            if (tickPanl.Equals(sender))
            {
                TicksListGrid.Width = e.NewSize.Width;
                TicksListGrid.Height = e.NewSize.Height;
            }
        }

        private void Path_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender != null
                && sender is System.Windows.Shapes.Path
                && wareSourceList != null
                && wareSourceList.Count > 0)
            {
                // The arrow's Tag is expected to be "Pre" or "Next".
                var path = (sender as System.Windows.Shapes.Path).Tag.ToString();
                // If the current ware is not in the list, IndexOf gives -1, so "Pre" wraps to the
                // last ware and "Next" moves to the first.
                int currentIndex = wareSourceList.IndexOf(AppDataCenter.SharedInstance.MainWindow.CurrentWare);
                if (path == "Pre")
                {
                    currentIndex--;
                    // With 5 wares, stepping back from index 0 gives -1, which wraps to 4.
                    if (currentIndex <= -1)
                        currentIndex = wareSourceList.Count - 1;
                }
                else if (path == "Next")
                {
                    currentIndex++;
                    if (currentIndex == wareSourceList.Count)
                        currentIndex = 0;
                }
                else
                {
                    // Any other Tag leaves the current ware unchanged.
                    return;
                }

                CoreWareModel ware = wareSourceList.ElementAt(currentIndex);
                AppDataCenter.SharedInstance.MainWindow.CurrentWare = ware;
                // Runs after the new ware is set and uses that ware's M_cWare.
                AppDataCenter.SharedInstance.MainWindow.GetAndSetSelectedTimeSpanButton(ware.M_cWare);
            }
        }
    }
}
