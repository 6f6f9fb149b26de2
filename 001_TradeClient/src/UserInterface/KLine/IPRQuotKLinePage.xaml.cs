/*
 * Hosts an INBKLineView chart in row 1 of ContentGrid beside a tick-detail grid, and wires the
 * period, line-type, indicator and drawing toolbars to the chart. Period index 0 is the intraday
 * trend; any other index maps to an entry of EKLINE_PERIOD. A period change reconfigures the chart
 * and asks AppDataCenter for bars. The data comes back through the public UpdateKLineControl,
 * which ignores any other ware. The chart itself calls RequestHistoryData and DrawLabelContent
 * through delegates set in the constructor. Tick details are shown by UpdateTickControl and paged
 * by SelectWareTickByPage, which uses tickRequestStart to avoid asking twice for the same offset.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BellaTix;
using BellaTix.DataSource;
using TradeClient.DataCenter;
using TradeClient.Model;
using TradeClient.UserInterface.CustomViews;

namespace TradeClient.UserInterface.KLine
{
    /// <summary>
    /// 分时与K线页：周期、线型、指标、画线工具栏，右侧为分笔成交明细
    /// </summary>
    public partial class IPRQuotKLinePage : Page
    {
        /// <summary>
        /// Created with the page; the constructor places it in row 1 of ContentGrid before any data
        /// is set on it.
        /// </summary>
        public INBKLineView kLineView = new INBKLineView();

        /// <summary>
        /// The ware's M_cWare filters every update method, so this page only redraws for its own
        /// ware.
        /// </summary>
        private CoreWareModel ware;

        /// <summary>
        /// 当前周期（分钟），分时为 1
        /// </summary>
        private short period = 1;

        /// <summary>
        /// Decides whether UpdateKLineControl reads the current-day trend or the history for the
        /// period.
        /// </summary>
        private bool isTrend = true;

        /// <summary>
        /// 上次请求成交明细的起点，没有新记录就不再翻页
        /// </summary>
        private int tickRequestStart = -1;

        /// <summary>
        /// Position in this array is the TechComboBox index that triggers it, so the 13 entries
        /// must stay in the same order as the combo items; a higher index would throw.
        /// </summary>
        private Action[] techActions;

        public IPRQuotKLinePage(CoreWareModel ware)
        {
            InitializeComponent();
            this.ware = ware;
            Grid.SetRow(kLineView, 1);
            ContentGrid.Children.Add(kLineView);
            kLineView.WareId = ware.M_cWare;
            // The view calls this back when it needs older bars; see RequestHistoryData for the
            // offset.
            kLineView.RequestHistoryDataDelegate = RequestHistoryData;
            kLineView.DrawLabelDelegate = DrawLabelContent;
            techActions = new Action[] { kLineView.DrawTechVolume, kLineView.DrawTechMACD, kLineView.DrawTechKDJ, kLineView.DrawTechRSI,
                kLineView.DrawTechWR, kLineView.DrawTechPSY, kLineView.DrawTechBIAS, kLineView.DrawTechBRAR, kLineView.DrawTechCCI,
                kLineView.DrawTechDMI, kLineView.DrawTechCR, kLineView.DrawTechDMA, kLineView.DrawTechTRIX };
            // The trend entry goes first so that combo index i (i ≥ 1) pairs with EKLINE_PERIOD[i
            // - 1] and period name i - 1.
            PeriodComboBox.Items.Add("分时");
            foreach (string name in AppDataCenter.EKLINE_PERIOD_NAMES)
            {
                PeriodComboBox.Items.Add(name);
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Records which ware is on screen in the shared data center.
            AppDataCenter.SharedInstance.CurrentShowWareId = ware.M_cWare;
            WareQuotModel quot = AppDataCenter.SharedInstance.GetWareQuotByWareId(ware.M_cWare);
            // A zero previous close is treated as unknown and leaves the chart's PreClose
            // unchanged.
            if (quot != null && quot.m_nPrePrice != 0)
            {
                kLineView.PreClose = (int)quot.m_nPrePrice;
            }
            // Only on first load: setting index 0 raises SelectionChanged, which draws the trend
            // and requests data; on later loads the chosen period is kept.
            if (PeriodComboBox.SelectedIndex < 0)
            {
                PeriodComboBox.SelectedIndex = 0;
            }
            // 成交明细在主窗口选中商品（CurrentWare）时已请求
            if (AppDataCenter.SharedInstance.GetWareTickListOfWare(ware.M_cWare) == null)
            {
                // With 0 instead of -1, SelectWareTickByPage asks for a next page only after at
                // least one tick has arrived.
                tickRequestStart = 0;
            }
            else
            {
                UpdateTickControl(ware.M_cWare);
            }
        }

        /// <summary>
        /// 切换分时或K线周期，有缓存直接画，没有则向行情服务器请求
        /// </summary>
        private void PeriodComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = PeriodComboBox.SelectedIndex;
            bool wasTrend = isTrend;
            isTrend = index == 0;
            // Example: index 3 selects EKLINE_PERIOD[2]; index 0 forces period 1.
            period = isTrend ? (short)1 : (short)AppDataCenter.SharedInstance.EKLINE_PERIOD[index - 1];
            kLineView.TimeSpan = period;
            // Restarts history paging from the newest bar, with the configured batch size.
            kLineView.ReqKlineStart = 0;
            kLineView.ReqKlineCount = IPRConfig.ReqKLineCount;
            if (isTrend)
            {
                kLineView.DrawTrend();
            }
            else
            {
                kLineView.DrawCandle();
                // 从分时切到K线：分时成交量换成K线成交量
                if (wasTrend)
                {
                    // The volume pane is replaced only when leaving the trend view; switching
                    // between two K-line periods keeps the current indicator.
                    kLineView.DrawTechVolume();
                }
            }
            kLineView.SetTitle(ware.M_nWareName, (string)PeriodComboBox.SelectedItem);
            // The newest ReqKLineCount bars for the new period are requested every time, even if a
            // cached set was just drawn; the answer arrives through UpdateKLineControl.
            AppDataCenter.SharedInstance.QuotWareTrend(ware.M_cWare, period, 0, (short)IPRConfig.ReqKLineCount);
        }

        /// <summary>
        /// K线拖到最左边时取更早的一批
        /// </summary>
        private void RequestHistoryData()
        {
            // Asks for the batch right after the one already held. Example: start 0 and count 200
            // request 200 bars from offset 200.
            AppDataCenter.SharedInstance.QuotWareTrendHistory(ware.M_cWare, period, kLineView.ReqKlineStart + kLineView.ReqKlineCount, (short)kLineView.ReqKlineCount);
        }

        /// <summary>
        /// 标签：询问标签文字后画出，不输入则退出标签模式
        /// </summary>
        private void DrawLabelContent(INBKLineView view)
        {
            // InputBox returns an empty string when the user cancels, which the next check treats
            // as no label.
            string content = Microsoft.VisualBasic.Interaction.InputBox("请输入标签内容", "标签");
            if (string.IsNullOrEmpty(content))
            {
                view.SetDrawStatusNone();
            }
            else
            {
                // The label uses the view's own font size, drawn in white.
                view.DrawLabelWithContent(content, view.FontSize, System.Windows.Media.Colors.White);
            }
        }

        private void LineButton_Click(object sender, RoutedEventArgs e)
        {
            kLineView.DrawKLineTrend();
        }

        private void MAButton_Click(object sender, RoutedEventArgs e)
        {
            kLineView.ShowEMALine();
        }

        private void BOLLButton_Click(object sender, RoutedEventArgs e)
        {
            kLineView.ShowBOLLLine();
        }

        private void TechComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TechComboBox.SelectedIndex >= 0)
            {
                techActions[TechComboBox.SelectedIndex]();
                // Resetting to -1 lets the same indicator be picked again. The SelectionChanged it
                // raises carries index -1, which the check above ignores.
                TechComboBox.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// 行情数据更新后重画本页商品
        /// </summary>
        public void UpdateKLineControl(string wareId)
        {
            if (wareId != ware.M_cWare)
            {
                return;
            }
            // The trend view uses only today's data; K-line periods use the full history for the
            // period.
            List<INBKLineItemModel> items = isTrend ? PELVONORDataSourceCenter.SharedInstance.GetCurrentDayTrend(wareId, period) : PELVONORDataSourceCenter.SharedInstance.GetTrend(wareId, period);
            // A null result keeps the bars already on the chart.
            if (items != null)
            {
                kLineView.KlinesModels = items;
            }
            // 图上的买价、卖价框
            WareQuotModel quot = AppDataCenter.SharedInstance.GetWareQuotByWareId(wareId);
            if (quot != null)
            {
                // Only the first bid and offer levels are copied into the chart's price boxes.
                kLineView.WareQuot.m_nBidPrice = quot.m_nBidPrice[0];
                kLineView.WareQuot.m_nOfferPrice = quot.m_nOfferPrice[0];
                kLineView.WareQuot.m_nGapUad = quot.m_nUpGad;
                kLineView.UpdateWareQuot();
            }
        }

        public void UpdateTickControl(string wareId)
        {
            if (wareId == ware.M_cWare)
            {
                tickGrid.ShowTicks(AppDataCenter.SharedInstance.GetWareTickListOfWare(wareId));
            }
        }

        /// <summary>
        /// 成交明细没取全时取下一页
        /// </summary>
        public void SelectWareTickByPage(string wareId, uint total)
        {
            WareTickListModel ticks = AppDataCenter.SharedInstance.GetWareTickListOfWare(wareId);
            // Requests only when fewer ticks than total are held and the list has grown since the
            // last request. Example: total 120, 50 held, start 0 → request from 50 and start
            // becomes 50. A repeat call with 50 held does nothing, and 100 held requests from 100.
            if (wareId == ware.M_cWare && ticks != null && ticks.Count < total && ticks.Count > tickRequestStart)
            {
                tickRequestStart = ticks.Count;
                AppDataCenter.SharedInstance.SelectWareTick(wareId, 0, (uint)ticks.Count, IPRConfig.DEAL_DETAIL_REQ_NUM);
            }
        }

        /// <summary>
        /// 画线工具栏第 index 个按钮
        /// </summary>
        public void DrawAction(int index)
        {
            // Indexes outside 0–13 do nothing.
            switch (index)
            {
                case 0: kLineView.ShrinkageIn(); break;
                case 1: kLineView.DrawCrossLine(); break;
                case 2: kLineView.DrawGrid(); break;
                // The delete dialog is owned by the window that contains this page.
                case 3: new DeleteSketchWindow { Owner = Window.GetWindow(this) }.ShowWinDialog(); break;
                case 4: kLineView.EnlargeKLine(); break;
                case 5: kLineView.LessenKLine(); break;
                case 6: kLineView.DrawTrendLine(); break;
                case 7: kLineView.DrawChannelLine(); break;
                case 8: kLineView.DrawHorizontalLine(); break;
                case 9: kLineView.DrawVerticalLine(); break;
                case 10: kLineView.DrawGoldenSectionLine(); break;
                case 11: kLineView.DrawLabel(); break;
                case 12: kLineView.DrawCandle(); break;
                case 13: kLineView.DrawAmericaLine(); break;
            }
        }
    }
}
