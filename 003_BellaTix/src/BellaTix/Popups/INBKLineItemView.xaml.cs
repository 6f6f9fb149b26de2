/*
 * Fills a hover popup with the figures of one chart bar: the date and time, then either price,
 * volume and amount when the owning chart is in trend mode, or open, close, high and low
 * otherwise. The owner must assign INBKLineCtrl before calling UpdateShowModel, because that
 * method reads its line type on every call. The caller also passes the grid that turns raw numbers
 * into price and quantity text. A shared data-source flag decides whether the extra rows for
 * quantity, money, turnover, change and total share are shown and filled, and only then are value
 * labels colored against the previous price.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BellaTix.Constant;
using BellaTix.DataSource;
using BellaTix.INBKLine.Views;

namespace BellaTix.Popups
{
    /// <summary>
    /// INBKLineItemView.xaml 的交互逻辑
    /// </summary>
#pragma warning disable CS1591
    public partial class INBKLineItemView : UserControl
    {
        /// <summary>
        /// Owning chart view, whose line type picks the layout in UpdateShowModel; it must be set
        /// before the first call, or reading it will throw.
        /// </summary>
        public INBKLineView INBKLineCtrl;
        /// <summary>
        /// Brush for values below the reference. Together with riseBrush and white, it makes up the
        /// three-way color scheme used at the end of UpdateShowModel.
        /// </summary>
        private Brush fallBrush;
        private Brush riseBrush;
        public INBKLineItemView()
        {
            InitializeComponent();
            riseBrush = Brushes.Red;
            this.fallBrush = new SolidColorBrush(Color.FromRgb(0, 231, 0));
            // Every optional row starts collapsed, so until UpdateShowModel runs the popup shows
            // only the date and the four price rows.
            Qty.Visibility = System.Windows.Visibility.Collapsed;
            QtyLab.Visibility = System.Windows.Visibility.Collapsed;
            Money.Visibility = System.Windows.Visibility.Collapsed;
            MoneyLab.Visibility = System.Windows.Visibility.Collapsed;
            Inceease.Visibility = System.Windows.Visibility.Collapsed;
            InceeaseGabLab.Visibility = System.Windows.Visibility.Collapsed;
            Turnove.Visibility = System.Windows.Visibility.Collapsed;
            TurnoveLab.Visibility = System.Windows.Visibility.Collapsed;
            UpGabLab.Visibility = System.Windows.Visibility.Collapsed;
            UpGab.Visibility = System.Windows.Visibility.Collapsed;
            MoneyLab.Visibility = System.Windows.Visibility.Collapsed;

            Money.Visibility = System.Windows.Visibility.Collapsed;
            TolShare.Visibility = System.Windows.Visibility.Collapsed;
            TolShareLab.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Rewrites the labels from the hovered bar. Each optional row's visibility is set on every
        /// path, because the same control is reused from bar to bar and a row left untouched would
        /// keep the previous call's state.
        /// </summary>
        public void UpdateShowModel(INBKLineItemModel MouseStayKlineModel, PELVONORGrid grid)
        {
            DateLab.Content = INBKLineConstant.DateToMMDDFromUInt32(MouseStayKlineModel.Date);
            DateTime.Content = INBKLineConstant.TimeToHHMMStringFromUInt32(MouseStayKlineModel.Time);
            // Trend mode reuses the first three label pairs under new captions and returns early.
            // The early return skips every foreground assignment below, so those labels keep
            // whatever color they last had.
            if (this.INBKLineCtrl.KlneViewLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
            {
                Open.Content = "Price";
                OpenLab.Content = grid.GetWareShowPriceString(String.Format("{0}", MouseStayKlineModel.Close));
                Close.Content = "Volume";
                // Volume and amount are halved as floats before formatting. For example, a Volume
                // of 301 becomes 150.5, and that text goes to the grid's quantity formatter.
                CloseLab.Content = grid.GetWareShowQuantityString(String.Format("{0}", MouseStayKlineModel.Volume / 2f));
                High.Content = "Amount";
                HighLab.Content = grid.GetWareShowPriceString(String.Format("{0}", MouseStayKlineModel.Amount / 2f));
                Low.Visibility = System.Windows.Visibility.Collapsed;
                LowLab.Visibility = System.Windows.Visibility.Collapsed;
                Qty.Visibility = System.Windows.Visibility.Collapsed;
                QtyLab.Visibility = System.Windows.Visibility.Collapsed;
                Money.Visibility = System.Windows.Visibility.Collapsed;
                MoneyLab.Visibility = System.Windows.Visibility.Collapsed;
                Turnove.Visibility = System.Windows.Visibility.Collapsed;
                TurnoveLab.Visibility = System.Windows.Visibility.Collapsed;
                UpGab.Visibility = System.Windows.Visibility.Collapsed;
                UpGabLab.Visibility = System.Windows.Visibility.Collapsed;
                Inceease.Visibility = System.Windows.Visibility.Collapsed;
                InceeaseGabLab.Visibility = System.Windows.Visibility.Collapsed;
                TolShare.Visibility = System.Windows.Visibility.Collapsed;
                TolShareLab.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            // The trend branch collapses Low, so it must be made visible again here, or it would
            // stay hidden after switching back from trend mode.
            Low.Visibility = System.Windows.Visibility.Visible;
            LowLab.Visibility = System.Windows.Visibility.Visible;
            // The same flag also gates the filling and coloring further down, so each extra row
            // becomes visible only when its value is about to be written.
            if (PELVONORDataSourceCenter.SharedInstance.IsIPR)
            {
                Qty.Visibility = System.Windows.Visibility.Visible;
                QtyLab.Visibility = System.Windows.Visibility.Visible;
                Money.Visibility = System.Windows.Visibility.Visible;
                MoneyLab.Visibility = System.Windows.Visibility.Visible;
                Turnove.Visibility = System.Windows.Visibility.Visible;
                TurnoveLab.Visibility = System.Windows.Visibility.Visible;
                UpGab.Visibility = System.Windows.Visibility.Visible;
                UpGabLab.Visibility = System.Windows.Visibility.Visible;
                Inceease.Visibility = System.Windows.Visibility.Visible;
                InceeaseGabLab.Visibility = System.Windows.Visibility.Visible;
                TolShare.Visibility = System.Windows.Visibility.Visible;
                TolShareLab.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Qty.Visibility = System.Windows.Visibility.Collapsed;
                QtyLab.Visibility = System.Windows.Visibility.Collapsed;
                Money.Visibility = System.Windows.Visibility.Collapsed;
                MoneyLab.Visibility = System.Windows.Visibility.Collapsed;
                Turnove.Visibility = System.Windows.Visibility.Collapsed;
                TurnoveLab.Visibility = System.Windows.Visibility.Collapsed;
                UpGab.Visibility = System.Windows.Visibility.Collapsed;
                UpGabLab.Visibility = System.Windows.Visibility.Collapsed;
                Inceease.Visibility = System.Windows.Visibility.Collapsed;
                InceeaseGabLab.Visibility = System.Windows.Visibility.Collapsed;
                TolShare.Visibility = System.Windows.Visibility.Collapsed;
                TolShareLab.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Captions are reset on each call because the trend branch overwrites them with Price,
            // Volume and Amount.
            Open.Content = "Open";
            OpenLab.Content = grid.GetWareShowPriceString(String.Format("{0}", MouseStayKlineModel.Open));
            Close.Content = "Close";
            CloseLab.Content = grid.GetWareShowPriceString(String.Format("{0}", MouseStayKlineModel.Close));
            High.Content = "High";
            HighLab.Content = grid.GetWareShowPriceString(String.Format("{0}", MouseStayKlineModel.High));
            Low.Content = "Low";
            LowLab.Content = grid.GetWareShowPriceString(String.Format("{0}", MouseStayKlineModel.Low));
            // Without the flag, the method stops after the four prices, and their foregrounds stay
            // at whatever they last were.
            if (!PELVONORDataSourceCenter.SharedInstance.IsIPR)
            {
                return;
            }

            // This halving has no f suffix; if Volume and Amount are integers it truncates, so 301
            // becomes 150, whereas the trend branch keeps the fraction.
            QtyLab.Content = String.Format("{0}", MouseStayKlineModel.Volume / 2);
            MoneyLab.Content = grid.GetWareShowPriceString(String.Format("{0}", MouseStayKlineModel.Amount / 2));
            // The grid returns a string, and the {0:N2} specifier has no numeric effect on a
            // string, so the label is the grid's text followed by a percent sign.
            TurnoveLab.Content = String.Format("{0:N2}%", grid.GetWareShowPriceString(String.Format("{0}", MouseStayKlineModel.Turnove * 1f)));
            UpGabLab.Content = grid.GetWareShowPriceString(String.Format("{0}", MouseStayKlineModel.UpGad));
            InceeaseGabLab.Content = String.Format("{0:N2}%", grid.GetWareShowPriceString(String.Format("{0}", MouseStayKlineModel.Increase)));
            TolShareLab.Content = String.Format("{0}", MouseStayKlineModel.TotalShare);

            // The sign of UpGad alone decides the color of both the change row and the percentage
            // row: above zero is red, below zero is green, and exactly zero is white.
            if (MouseStayKlineModel.UpGad > 0)
            {
                UpGabLab.Foreground = riseBrush;
                InceeaseGabLab.Foreground = riseBrush;
            }
            else if (MouseStayKlineModel.UpGad < 0)
            {
                UpGabLab.Foreground = this.fallBrush;
                InceeaseGabLab.Foreground = this.fallBrush;
            }
            else
            {
                UpGabLab.Foreground = Brushes.White;
                InceeaseGabLab.Foreground = Brushes.White;
            }

            // Each of the four prices is compared with PrePrice in turn. With PrePrice 10.0, an
            // Open of 10.2 turns red, 9.8 turns green, and 10.0 stays white.
            if (MouseStayKlineModel.Open > MouseStayKlineModel.PrePrice)
            {
                OpenLab.Foreground = riseBrush;
            }
            else if (MouseStayKlineModel.Open < MouseStayKlineModel.PrePrice)
            {
                OpenLab.Foreground = this.fallBrush;
            }
            else
            {
                OpenLab.Foreground = Brushes.White;
            }

            if (MouseStayKlineModel.Close > MouseStayKlineModel.PrePrice)
            {
                CloseLab.Foreground = riseBrush;
            }
            else if (MouseStayKlineModel.Close < MouseStayKlineModel.PrePrice)
            {
                CloseLab.Foreground = this.fallBrush;
            }
            else
            {
                CloseLab.Foreground = Brushes.White;
            }

            if (MouseStayKlineModel.High > MouseStayKlineModel.PrePrice)
            {
                HighLab.Foreground = riseBrush;
            }
            else if (MouseStayKlineModel.High < MouseStayKlineModel.PrePrice)
            {
                HighLab.Foreground = this.fallBrush;
            }
            else
            {
                HighLab.Foreground = Brushes.White;
            }

            // Low is compared the same way as the other prices, so on a bar that never dropped
            // below PrePrice, even the low shows in red.
            if (MouseStayKlineModel.Low > MouseStayKlineModel.PrePrice)
            {
                LowLab.Foreground = riseBrush;
            }
            else if (MouseStayKlineModel.Low < MouseStayKlineModel.PrePrice)
            {
                LowLab.Foreground = this.fallBrush;
            }
            else
            {
                LowLab.Foreground = Brushes.White;
            }
        }
    }
#pragma warning restore CS1591
}
