/*
 * Draws the main price panel of a chart with GDI+: candlesticks, bar lines, close-price polylines,
 * or an intraday trend view measured against the previous close, plus EMA and Bollinger overlays,
 * a crosshair and two user drawing tools (golden section and parallel channel). Draw is the entry
 * point. It computes the visible price range with GetMaxMin and then branches on m_iLineType; the
 * trend branch recomputes the range with GetTrendMaxMin and draws its own grid and labels. The
 * inherited m_max, m_min, m_pos, m_rc and m_iTextH map prices to pixel rows, so the range must be
 * computed before any series is drawn. A WPF button toggles a quote popup on the same panel, and
 * the popup's order requests are forwarded to the view controller's delegate. The drawing tools
 * read the last record in DrawingsRecordList and the mouse position, and store the computed
 * endpoints in shared point fields before rendering.
 */
namespace BellaTix.INBKLine.Views
{
    using BellaTix.Constant;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Overrides the grid's drawing hooks; m_kData, m_pos, m_rc, font, brush, whitePen,
    /// whiteDashPen and the mouse helpers used below come from PELVONORGrid.
    /// </summary>
    public class INBKLineGrid : PELVONORGrid
    {
        /// <summary>
        /// 划线所处的位置
        /// </summary>
        public INBKLineConstant.DrawingChannelLineStatus DrawChannelLineStatus_ = INBKLineConstant.DrawingChannelLineStatus.None;

        /// <summary>
        /// Created once in the constructor; DrawStayPriceLine uses this pen for the latest-price
        /// line and redBrush for the box behind its label.
        /// </summary>
        private Pen redPen = null;
        private Brush redBrush = null;
        /// <summary>
        /// Mouse-derived anchors of the drawing tools. startPoint is rewritten in the Begin and
        /// During1 states and endPoint in the End and During1 states; IsEndPointSet treats an Index
        /// of 0 or a Price of 0 as not yet set.
        /// </summary>
        private INBKLineConstant.ReferencePoint startPoint = new INBKLineConstant.ReferencePoint();
        private INBKLineConstant.ReferencePoint endPoint = new INBKLineConstant.ReferencePoint();
        /// <summary>
        /// Copy of the first point of the most recent drawing record, refreshed on every
        /// DrawExtendThirdLine call; it anchors both channel lines.
        /// </summary>
        private INBKLineConstant.ReferencePoint channelStartPoint = new INBKLineConstant.ReferencePoint();
        private INBKLineConstant.ReferencePoint _sePoint1 = new INBKLineConstant.ReferencePoint();
        private INBKLineConstant.ReferencePoint _sePoint2 = new INBKLineConstant.ReferencePoint();
        /// <summary>
        /// 第二条平行线的第一个点
        /// </summary>
        private System.Windows.Point _sePoint;
        /// <summary>
        /// 绘图时产生的第二条平行线的第二个点
        /// </summary>
        public System.Windows.Point _end2;

        /// <summary>
        /// 浮动盈亏框
        /// </summary>
        private BellaTix.Popups.PELVONORMonitorQuotView m_QuotView;

        /// <summary>
        /// K线类型
        /// </summary>
        public INBKLineConstant.KLineType m_iLineType;

        /// <summary>
        /// Created lazily on the first DrawEMALine call; DrawCrossXLine skips the MA title while
        /// this is still null.
        /// </summary>
        private INBMAGrid m_MAGrid;

        /// <summary>
        /// Created lazily on the first DrawBOLLLine call and bound to this grid.
        /// </summary>
        private KLineChartViews.KLineGrid m_BollGrid;
        /// <summary>
        /// 放大图片的图标
        /// </summary>
        private System.Windows.Media.ImageBrush _enlargeImg;
        /// <summary>
        /// Brush built from the embedded icon on the first run of the click handler; it is the
        /// button background while the quote popup is visible, and _enlargeImg is used while it is
        /// collapsed.
        /// </summary>
        private System.Windows.Media.ImageBrush _enlargeImgBg;
        private System.Windows.Controls.Button _imgEnlargeBtn;

        /// <summary>
        /// Reset at the start of every Draw so that the highest and lowest price labels appear at
        /// most once per frame, on the first candle that reaches each extreme.
        /// </summary>
        private bool _isMaxPriceDrawn;
        private bool _isMinPriceDrawn;
        /// <summary>
        /// Largest absolute distance of any close from PreClose, in raw integer price units. It
        /// sets half the vertical span of the trend view; 0 means a flat series and selects the
        /// mid-height fallback when lines are plotted.
        /// </summary>
        private int _maxTrendOffset;

        /// <summary>
        /// 建立最新价画笔、放大按钮和行情框
        /// </summary>
        public INBKLineGrid(INBKLineView view) : base(view)
        {
            // Red pen and brush for the latest-price marker; they are kept for the grid's lifetime
            // rather than created per frame.
            redPen = new Pen(Color.Red);
            redBrush = new SolidBrush(Color.Red);
            // Focusable is false so that clicking the icon does not take keyboard focus away from
            // the chart.
            _imgEnlargeBtn = new System.Windows.Controls.Button() { Width = 16, Height = 16, Focusable = false };
            _imgEnlargeBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            _imgEnlargeBtn.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            _imgEnlargeBtn.Click += _imgEnlargeBtn_Click;
            // Z-index 1 keeps the button above the other children of this panel, including the
            // quote popup added later.
            System.Windows.Controls.Panel.SetZIndex(_imgEnlargeBtn, 1);
            Children.Add(_imgEnlargeBtn);
            // Invoking the handler directly runs its first-time path: it loads the icon brush,
            // then creates, positions and adds the quote popup. This must run before the next
            // line, because _enlargeImgBg is null until then.
            _imgEnlargeBtn_Click(_imgEnlargeBtn, null);
            // A second brush over the same image source; the handler alternates between it and
            // _enlargeImgBg as the popup is collapsed or shown.
            _enlargeImg = new System.Windows.Media.ImageBrush(_enlargeImgBg.ImageSource);
        }

        /// <summary>
        /// 设置是否显示行情
        /// </summary>
        public void SetShowAction()
        {
            // m_QuotView exists at this point because the constructor already ran the creation
            // path of the click handler; the popup's price panel follows the controller's
            // IsShowPriceLab flag.
            if (!PELVONORViewCtl.IsShowPriceLab)
            {
                m_QuotView.SetShowPricePanel(false);
            }
            else
            {
                m_QuotView.SetShowPricePanel(true);
            }
        }

        #region 绘图方法
        /// <summary>
        /// 设置标题
        /// </summary>
        public void SetTitle(string wareName, string period)
        {
            // Forwards the ware name and period to the popup's title.
            m_QuotView.SetTitle(wareName, period);
        }

        public void ShowStopTraderLab()
        {
            // A static flag on INBKLineView decides the status label; Collapsed removes the label
            // from layout instead of leaving a blank space.
            if (INBKLineView.IsShowStopTraderLab)
            {
                m_QuotView.StatusLab.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                m_QuotView.StatusLab.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 显示按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _imgEnlargeBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The icon is loaded only once. If loading throws, the exception is swallowed and the
            // brush is built with a null image source, so the button shows no picture.
            if (_enlargeImgBg == null)
            {
                System.Windows.Media.ImageSource imageSource = null;
                try
                {
                    // Pack URI of an image resource compiled into the BellaTix assembly.
                    var imageUri = new Uri("/BellaTix;component/INBKLine/Images/sel_info.png", UriKind.RelativeOrAbsolute);
                    imageSource = new System.Windows.Media.Imaging.BitmapImage(imageUri);
                }
                catch (Exception)
                {
                }
                _enlargeImgBg = new System.Windows.Media.ImageBrush(imageSource);
                _enlargeImgBg.TileMode = System.Windows.Media.TileMode.None;
                _enlargeImgBg.Stretch = System.Windows.Media.Stretch.UniformToFill;
            }

            // First call only: create the popup, attach it to the panel and return without
            // toggling, so the popup starts visible with the _enlargeImgBg background.
            if (m_QuotView == null)
            {
                m_QuotView = new BellaTix.Popups.PELVONORMonitorQuotView();
                m_QuotView.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                m_QuotView.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // This margin is replaced at once by UpdateQuotView on the next lines, which picks
                // the margin by chart style.
                m_QuotView.Margin = new System.Windows.Thickness() { Right = 4, Top = 24 };
                Children.Add(m_QuotView);
                UpdateQuotView();
                _imgEnlargeBtn.Background = _enlargeImgBg;
                // Subscribed only here, on the creation path, so repeated clicks never add the
                // handler twice.
                m_QuotView.DoOrderDelegate += DoOrderHandler;
                return;
            }

            // Later clicks toggle the popup. The background shows _enlargeImg while the popup is
            // collapsed and _enlargeImgBg while it is visible.
            if (m_QuotView.Visibility == System.Windows.Visibility.Visible)
            {
                _imgEnlargeBtn.Background = _enlargeImg;
                m_QuotView.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                _imgEnlargeBtn.Background = _enlargeImgBg;
                m_QuotView.Visibility = System.Windows.Visibility.Visible;
            }
            UpdateQuotView();
        }

        /// <summary>
        /// 更新该行情窗口
        /// </summary>
        public void UpdateQuotView()
        {
            // Guards calls made before the popup exists.
            if (m_QuotView == null)
            {
                return;
            }
            // Passes this grid so the popup can read its current price data.
            m_QuotView.UpdatePriceModel(this);
            // In RightStyle the popup keeps 56 pixels from the right edge, clear of the right-hand
            // price axis; otherwise it sits 2 pixels from the edge.
            if (PELVONORViewCtl.Style == INBKLineConstant.KLineStyle.RightStyle)
            {
                m_QuotView.Margin = new System.Windows.Thickness() { Right = 56, Top = 2 };
            }
            else
            {
                m_QuotView.Margin = new System.Windows.Thickness() { Right = 2, Top = 2 };
            }
        }
        /// <summary>
        /// 委托单里面触发,或者在走势单里面触发
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="qty"></param>
        /// <param name="buyOrsell"></param>
        private void DoOrderHandler(string symbol, float qty, int buyOrsell)
        {
            // When nothing is subscribed to the controller's delegate, the order request from the
            // popup is dropped without any message.
            if (PELVONORViewCtl.DoOrderDelegate != null)
            {
                PELVONORViewCtl.DoOrderDelegate(symbol, qty, buyOrsell);
            }
        }
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="graphic"></param>
        public override void Draw(Graphics graphic)
        {
            // Clear the once-per-frame flags for the max and min labels before any candle is
            // drawn.
            _isMaxPriceDrawn = false;
            _isMinPriceDrawn = false;
            // Grid lines are drawn only when the global switch is on and the size has changed;
            // this class overrides DrawGrid with an empty body, so the call draws nothing here.
            if (PELVONORGrid.IsShowGrid && IsSizeChange)
            {
                DrawGrid(graphic);
            }
            // The visible range is computed before branching; in trend mode GetTrendMaxMin then
            // overwrites m_max and m_min.
            GetMaxMin();
            // Trend mode returns early and skips the coordinate axes, EMA, Bollinger bands and
            // recorded drawings; it draws its own grid, labels and lines and uses the
            // DrawUserAnalyTechLines2 variant.
            if (m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
            {
                GetTrendMaxMin();
                DrawTrend(graphic);
                DrawUserAnalyTechLines2(graphic);
                return;
            }

            // DrawCoordinate is called in two passes, before and after the series, with its two
            // flags swapped; the border rectangle is drawn between them so it lies over the
            // series.
            DrawCoordinate(graphic, m_iPrecision, true, false);
            // LineType_K and any other type not listed fall through to candlesticks.
            switch (m_iLineType)
            {
                case INBKLineConstant.KLineType.LineType_USA:
                    DrawUSALines(graphic);
                    break;
                case INBKLineConstant.KLineType.LineType_POLY:
                    DrawPolyLines(graphic);
                    break;
                default:
                    DrawCandlestick(graphic);
                    break;
            }
            DrawUserAnalyTechLines(graphic);

            // DrawPolyLines clears IsShowEMALine, so in polyline mode this check is false for this
            // frame and for later frames until the flag is set again.
            if (IsShowEMALine)
            {
                DrawEMALine(graphic);
            }
            if (IsShowBOLLALine)
            {
                DrawBOLLLine(graphic);
            }
            if (IsShowDrawUserRecord)
            {
                //画出已经绘制好的线条
                DrawUserRecordLines(graphic);
            }
            DrawCoordinateRect(graphic);
            DrawCoordinate(graphic, m_iPrecision, false, true);
        }
        /// <summary>
        /// 绘制矩形框
        /// </summary>
        /// <param name="graphic"></param>
        public override void DrawContentRect(Graphics graphic)
        {
            Rectangle rc;
            // Trend mode subtracts ContentOffsetX on both sides; the other modes keep twice
            // ContentRightOffsetX on the right for the price axis. Example: FrameWidth 800,
            // ContentOffsetX 50, ContentRightOffsetX 30 gives a width of 700 in trend mode and 690
            // otherwise.
            if (m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
            {
                rc = new Rectangle((int)(PELVONORViewCtl.ContentOffsetX), (int)(PELVONORViewCtl.ContentOffsetY),
                      (int)(FrameWidth - PELVONORViewCtl.ContentOffsetX - PELVONORViewCtl.ContentOffsetX), (int)(FrameHeight - PELVONORViewCtl.ContentOffsetY - PELVONORViewCtl.ContentBottomOffsetY));
            }
            else
            {
                rc = new Rectangle((int)(PELVONORViewCtl.ContentOffsetX), (int)(PELVONORViewCtl.ContentOffsetY),
                      (int)(FrameWidth - PELVONORViewCtl.ContentOffsetX - PELVONORViewCtl.ContentRightOffsetX * 2f), (int)(FrameHeight - PELVONORViewCtl.ContentOffsetY - PELVONORViewCtl.ContentBottomOffsetY));
            }
            graphic.DrawRectangle(PELVONORGrid.rhColor.clBorderGrid, rc);
        }
        #region K线
        /// <summary>
        /// 画k线图
        /// </summary>
        /// <param name="graphic"></param>
        private void DrawCandlestick(Graphics graphic)
        {
            int iBegin = m_pos.m_Begin;
            int iEnd = m_pos.m_End;
            // A zero range would make point_y zero and the divisions below would fail, so nothing
            // is drawn.
            if (m_max - m_min == 0f)
            {
                return;
            }
            // The plot height is the rect height minus the title text band; it must be positive to
            // act as a divisor.
            if (m_rc.Height - m_iTextH <= 0)
            {
                return;
            }
            int iHands;
            // iHands is the half-width of a candle body, taken from the slot width m_Ratio; slots
            // narrower than 3 pixels get bare lines. Examples: ratio 8 gives (8+1)/3 = 3; ratio 5
            // gives 2, which the next step makes 1.
            if (m_pos.m_Ratio >= 3f)
            {
                iHands = (int)((m_pos.m_Ratio + 1f) / 3f);
            }
            else
            {
                iHands = 0;
            }
            // Even half-widths are reduced by one so the body stays an odd width that centres on
            // the wick.
            if (iHands % 2 == 0 && iHands > 0)
            {
                iHands--;
            }
            // The first candle is centred in its slot, half a slot width right of the plot's left
            // edge.
            float point_x = m_rc.X + m_pos.m_Ratio / 2f;
            // Price per pixel. Example: m_max 110, m_min 100 and a plot height of 200 give 0.05,
            // so a price of 105 maps 100 pixels below the top of the plot (m_rc.Y + m_iTextH).
            float point_y = (m_max - m_min) / (m_rc.Height - m_iTextH);

            for (int i = iBegin; i <= iEnd; ++i)
            {
                int x = (int)point_x;
                // Rows grow downward, so a higher price gives a smaller y; m_max maps to the top
                // of the plot.
                int y_open = m_rc.Y + m_iTextH + (int)((m_max - (float)m_kData[i].Open) / point_y);
                int y_high = m_rc.Y + m_iTextH + (int)((m_max - (float)m_kData[i].High) / point_y);
                int y_low = m_rc.Y + m_iTextH + (int)((m_max - (float)m_kData[i].Low) / point_y);
                int y_close = m_rc.Y + m_iTextH + (int)((m_max - (float)m_kData[i].Close) / point_y);

                // A flat candle (open equals close) draws a horizontal tick across the body width
                // plus the full high-low wick.
                if (m_kData[i].Open == m_kData[i].Close)
                {
                    graphic.DrawLine(PELVONORGrid.rhColor.clKLineEqual, x - iHands, y_open, x + iHands, y_close);
                    graphic.DrawLine(PELVONORGrid.rhColor.clKLineEqual, x, y_high, x, y_low);
                }
                else if (m_kData[i].Open <= m_kData[i].Close)
                {
                    // Up candle: a hollow body from the close row (top) down to the open row, with
                    // the upper wick from high to close and the lower wick from open to low only
                    // when the low lies below the open.
                    graphic.DrawLine(PELVONORGrid.rhColor.clKLineUp, x, y_high, x, y_close);
                    if (y_low > y_open)
                    {
                        graphic.DrawLine(PELVONORGrid.rhColor.clKLineUp, x, y_open, x, y_low);
                    }
                    // The body height is at least 1 pixel so very small moves stay visible.
                    graphic.DrawRectangle(PELVONORGrid.rhColor.clKLineUp, x - iHands, y_close, 2 * iHands, y_open - y_close == 0 ? 1 : y_open - y_close);
                }
                else
                {
                    // Down candle: one wick spans high to low, and a filled body 2*iHands+1 wide
                    // runs from the open row down to the close row.
                    graphic.DrawLine(PELVONORGrid.rhColor.clKLineDown, x, y_high, x, y_low);
                    if (y_low >= y_open)
                    {
                        graphic.FillRectangle(PELVONORGrid.rhColor.clKLineDownBrush, x - iHands, y_open, 2 * iHands + 1, y_close - y_open == 0 ? 1 : y_close - y_open);
                    }
                    else
                    {
                        // When the low row lies above the open row, the filled body starts from
                        // the low row instead.
                        graphic.FillRectangle(PELVONORGrid.rhColor.clKLineDownBrush, x - iHands, y_low, 2 * iHands + 1, y_close - y_low);
                    }
                }

                //最高价标注
                if ((float)m_kData[i].High == m_max && !_isMaxPriceDrawn)
                {
                    _isMaxPriceDrawn = true;
                    string maxText = string.Format("{0}", GetWareShowPriceString(string.Format("{0}", m_max)));
                    graphic.DrawString(maxText, font, brush, point_x - 50f, y_high - 5);
                }
                //最低价标注
                if ((float)m_kData[i].Low == m_min && !_isMinPriceDrawn)
                {
                    _isMinPriceDrawn = true;
                    string minText = string.Format("{0}", GetWareShowPriceString(string.Format("{0}", m_min)));
                    graphic.DrawString(minText, font, brush, point_x - 60f, y_low - 5);
                }

                // Advance one slot; the next candle centre is m_Ratio pixels to the right.
                point_x += m_pos.m_Ratio;
            }
        }

        /// <summary>
        /// Bar chart variant: the same range checks, half-width rule and price-to-row mapping as
        /// DrawCandlestick, drawn as a vertical high-low line with an open tick on the left and a
        /// close tick on the right.
        /// </summary>
        private void DrawUSALines(Graphics graphic)
        {
            int iBegin = m_pos.m_Begin;
            int iEnd = m_pos.m_End;
            if (m_max - m_min == 0f)
            {
                return;
            }
            if (m_rc.Height - m_iTextH <= 0)
            {
                return;
            }
            int iHands;
            if (m_pos.m_Ratio >= 3f)
            {
                iHands = (int)((m_pos.m_Ratio + 1f) / 3f);
            }
            else
            {
                iHands = 0;
            }
            if (iHands % 2 == 0 && iHands > 0)
            {
                iHands--;
            }
            float point_x = m_rc.X + m_pos.m_Ratio / 2.0f;
            float priceScalePerPixel = (m_max - m_min) / (m_rc.Height - m_iTextH);

            for (int i = iBegin; i <= iEnd; ++i)
            {
                int y_open = m_rc.Y + m_iTextH + (int)((m_max - (float)m_kData[i].Open) / priceScalePerPixel);
                int y_high = m_rc.Y + m_iTextH + (int)((m_max - (float)m_kData[i].High) / priceScalePerPixel);
                int y_low = m_rc.Y + m_iTextH + (int)((m_max - (float)m_kData[i].Low) / priceScalePerPixel);
                int y_close = m_rc.Y + m_iTextH + (int)((m_max - (float)m_kData[i].Close) / priceScalePerPixel);

                graphic.DrawLine(PELVONORGrid.rhColor.clUSALine, (int)point_x, y_high, (int)point_x, y_low);
                // Example with ratio 8 (iHands 3): the open tick runs from x-3 to x and the close
                // tick from x to x+4.
                graphic.DrawLine(PELVONORGrid.rhColor.clUSALine, (int)point_x - iHands, y_open, (int)point_x, y_open);
                graphic.DrawLine(PELVONORGrid.rhColor.clUSALine, (int)point_x + iHands + 1, y_close, (int)point_x, y_close);

                point_x += m_pos.m_Ratio;
            }
        }

        private void DrawPolyLines(Graphics graphic)
        {
            // Turns EMA drawing off; the flag stays off after this frame.
            IsShowEMALine = false;
            int iBegin = m_pos.m_Begin;
            int iEnd = m_pos.m_End;
            if (m_max - m_min == 0f)
            {
                return;
            }
            if (m_rc.Height - m_iTextH <= 0)
            {
                return;
            }
            float point_x = m_rc.X + m_pos.m_Ratio / 2.0f;
            float priceScalePerPixel = (m_max - m_min) / (m_rc.Height - m_iTextH);
            // -1 marks that no previous point exists, so the first item only records its position
            // and segments start from the second item.
            int x1 = -1;
            int y1 = -1;
            for (int i = iBegin; i <= iEnd; ++i)
            {
                // Only the close is plotted, mapped with the same price-per-pixel scale as the
                // candles.
                int y2 = m_rc.Y + m_iTextH + (int)((m_max - (float)m_kData[i].Close) / priceScalePerPixel);
                if (x1 != -1 && y1 != -1)
                {
                    graphic.DrawLine(PELVONORGrid.rhColor.clPolyLine, x1, y1, (int)point_x, y2);
                }
                x1 = (int)point_x;
                y1 = y2;
                point_x += m_pos.m_Ratio;
            }
        }
        #endregion

        #region 走势线
        /// <summary>
        /// 画走势图
        /// </summary>
        /// <param name="graphic"></param>
        private void DrawTrend(Graphics graphic)
        {
            // Draw order matters: grid and labels first, then the price line and the average line
            // on top. EMA is switched off for trend mode.
            IsShowEMALine = false;
            DrawTrendLines(graphic);
            DrawTrendNumbers(graphic);
            DrawTrendExtras(graphic);
            DrawTrendLines1(graphic);
            DrawTrendAverageLine(graphic);
        }

        /// <summary>
        /// 画走势网格
        /// </summary>
        /// <param name="graphic"></param>
        private void DrawTrendLines(Graphics graphic)
        {
            float x = 0;
            int iVerticalCount = PELVONORViewCtl.PolyLineVerticalLineCount;
            int iHorizontalCount = PELVONORViewCtl.PolyLineHorizontalLineCount;
            int y;
            // Horizontal lines split the height into count+1 equal bands. Example: 3 lines and a
            // height of 400 put them 100, 200 and 300 pixels below m_rc.Y. Their right end stops
            // before both content offsets and twice the right offset.
            for (int i = 1; i <= iHorizontalCount; i++)
            {
                y = m_rc.Y + m_rc.Height * i / (1 + iHorizontalCount);
                graphic.DrawLine(PELVONORGrid.rhColor.clTrendGridPen, m_rc.X, y,
                                 m_rc.X + (m_rc.Width - 2 * PELVONORViewCtl.ContentOffsetX - PELVONORViewCtl.ContentRightOffsetX * 2), y);
            }
            // A vertical line every TrendGridCount data steps; each one extends below the panel by
            // KLineViewOffsetHeight plus 7 pixels.
            for (int i = 1; i <= iVerticalCount; i++)
            {
                x = m_rc.X + i * (PELVONORViewCtl.TrendGridCount * GetTrendStepX());
                graphic.DrawLine(PELVONORGrid.rhColor.clTrendGridPen, x, m_rc.Y,
                    x, m_rc.Y + m_rc.Height + PELVONORViewCtl.KLineViewOffsetHeight + 7);
            }
        }
        /// <summary>
        /// 绘制数字
        /// </summary>
        /// <param name="graphic"></param>
        private void DrawTrendNumbers(Graphics graphic)
        {
            List<string> yPrice = new List<string>();
            List<string> pricePercent = new List<string>();
            // Labels span PreClose ± _maxTrendOffset in raw integer units. Integer division of the
            // step can leave the top label short of PreClose plus the offset.
            int iBottomPrice = PELVONORViewCtl.PreClose - _maxTrendOffset;
            int iStep = _maxTrendOffset * 2 / (PELVONORViewCtl.PolyLineHorizontalLineCount + 1);
            // Built from top to bottom. Example: PreClose 10000, offset 300, 3 lines: step 150,
            // prices 10300, 10150, 10000, 9850, 9700, shown as 10.3 to 9.7 and as 3% down to -3%.
            for (int i = PELVONORViewCtl.PolyLineHorizontalLineCount + 1; i >= 0; i--)
            {
                int price = iBottomPrice + i * iStep;
                yPrice.Add(string.Format("{0}", price / 1000f));
                float percent = (price - PELVONORViewCtl.PreClose) * 100f / PELVONORViewCtl.PreClose;
                pricePercent.Add(string.Format("{0}%", percent));
            }

            for (int i = 0; i < yPrice.Count; i++)
            {
                // The label is right-aligned by estimating its width from character count times
                // font size; one-character labels get a fixed position.
                int x = m_rc.X - yPrice[i].Length * (int)PELVONORViewCtl.FontSize + 18;
                if (yPrice[i].Length == 1)
                {
                    x = m_rc.X - 2 * (int)PELVONORViewCtl.FontSize + 2;
                }
                string preClose = INBKLineConstant.GetShowPriceString(string.Format("{0}", PELVONORViewCtl.PreClose));
                // Each label sits on a grid line, including the top and bottom edges; the integer
                // product is divided before the 2-pixel lift is applied.
                float y = m_rc.Height * i / (yPrice.Count - 1) - 2;
                // Red above the previous close, green below, default brush when equal. The
                // *1000/10*10 factor is positive and applied to both sides, so it does not change
                // the ordering.
                if (Common.SafeGetDouble(yPrice[i]) * 1000d / 10d * 10d > Common.SafeGetDouble(preClose) * 1000d / 10d * 10d)
                {
                    graphic.DrawString(yPrice[i], PELVONORViewCtl.KLineFont, PELVONORGrid.rhColor.clTrendRedBrush, x, y);
                }
                else if (Common.SafeGetDouble(yPrice[i]) * 1000d / 10d * 10d < Common.SafeGetDouble(preClose) * 1000d / 10d * 10d)
                {
                    graphic.DrawString(yPrice[i], PELVONORViewCtl.KLineFont, PELVONORGrid.rhColor.clTrendGreeBrush, x, y);
                }
                else
                {
                    graphic.DrawString(yPrice[i], PELVONORViewCtl.KLineFont, brush, x, y);
                }
            }

            // The percent column starts 4 pixels right of the plot width used by the grid lines.
            float percentX = m_rc.X + (m_rc.Width - 2f * PELVONORViewCtl.ContentOffsetX - PELVONORViewCtl.ContentRightOffsetX * 2f) + 4f;
            for (int i = 0; i < pricePercent.Count; i++)
            {
                // Replacing '%' with '0' makes the text parseable: "1.5%" becomes "1.50" and "-3%"
                // becomes "-30". The value changes, but its sign and zero-ness, which are all the
                // colouring uses, are kept.
                double value = Common.SafeGetDouble(pricePercent[i].Replace('%', '0'));
                float y = m_rc.Height * i / (pricePercent.Count - 1) + 4;
                if (value == 0d)
                {
                    graphic.DrawString(pricePercent[i], PELVONORViewCtl.KLineFont, brush, percentX, y);
                }
                else if (value > 0d)
                {
                    graphic.DrawString(pricePercent[i], PELVONORViewCtl.KLineFont, PELVONORGrid.rhColor.clTrendRedBrush, percentX, y);
                }
                else if (value < 0d)
                {
                    graphic.DrawString(pricePercent[i], PELVONORViewCtl.KLineFont, PELVONORGrid.rhColor.clTrendGreeBrush, percentX, y);
                }
            }
        }

        private void DrawTrendExtras(Graphics graphic)
        {
        }

        /// <summary>
        /// 画走势价格线
        /// </summary>
        /// <param name="g"></param>
        private void DrawTrendLines1(Graphics g)
        {
            if (PELVONORViewCtl.KlinesModels == null)
            {
                return;
            }
            // The line starts at mid-height, so the first segment runs vertically from the centre
            // to the first close.
            float x1 = m_rc.X + TrendContentOffsetX;
            float y1 = m_rc.Height / 2;
            float x2 = x1;
            for (int n = 0; n < PELVONORViewCtl.KlinesModels.Count; n++)
            {
                // Distance of this close from the previous close in raw units; positive values
                // plot above the centre.
                int offset = (int)PELVONORViewCtl.KlinesModels[n].Close - PELVONORViewCtl.PreClose;
                int y2;
                if (_maxTrendOffset != 0)
                {
                    // Scales the offset so that ±_maxTrendOffset reaches ±half the height, using
                    // integer arithmetic. Example: height 400, offset 150, max 300 gives 100
                    // pixels above the centre.
                    y2 = m_rc.Y + (int)PELVONORViewCtl.GridBorderWidth + m_rc.Height / 2 + -(offset * m_rc.Height / 2 / _maxTrendOffset);
                }
                else
                {
                    // A zero maximum offset would divide by zero, so the point falls back to half
                    // the panel height.
                    y2 = m_rc.Height / 2;
                }
                g.DrawLine(PELVONORGrid.rhColor.clPolyLine, x1, y1, x2, y2);
                x1 = x2;
                y1 = y2;
                // Each data point advances by the trend step width.
                x2 += GetTrendStepX();
            }
        }

        /// <summary>
        /// 画走势均价线
        /// </summary>
        /// <param name="g"></param>
        private void DrawTrendAverageLine(Graphics g)
        {
            if (PELVONORViewCtl.KlinesModels == null)
            {
                return;
            }
            float x1 = m_rc.X + TrendContentOffsetX;
            float y1 = m_rc.Height / 2;
            float x2 = x1;
            // Running totals give a cumulative volume-weighted average. Example: volumes 100 then
            // 300 with amounts 1,000,000 then 3,030,000 give 4,030,000/400 = 10075 after the
            // second item, an offset of 75 from a PreClose of 10000.
            long totalVolume = 0L;
            double totalAmount = 0d;
            for (int n = 0; n < PELVONORViewCtl.KlinesModels.Count; n++)
            {
                totalVolume += PELVONORViewCtl.KlinesModels[n].Volume;
                totalAmount += PELVONORViewCtl.KlinesModels[n].Amount;
                int offset;
                // While the cumulative volume is still zero, the offset is 0 and the point plots
                // at the centre.
                if (totalVolume != 0L)
                {
                    offset = (int)(totalAmount / totalVolume - PELVONORViewCtl.PreClose);
                }
                else
                {
                    offset = 0;
                }
                int y2;
                if (_maxTrendOffset != 0)
                {
                    // Same scaling as the price line, so both lines share one vertical axis.
                    y2 = m_rc.Y + (int)PELVONORViewCtl.GridBorderWidth + m_rc.Height / 2 + -(offset * m_rc.Height / 2 / _maxTrendOffset);
                }
                else
                {
                    y2 = m_rc.Height / 2;
                }
                g.DrawLine(PELVONORGrid.rhColor.clIndicator[1], x1, y1, x2, y2);
                x1 = x2;
                y1 = y2;
                x2 += GetTrendStepX();
            }
        }
        #endregion

        /// <summary>
        /// 画左侧刻度
        /// </summary>
        /// <param name="graphic"></param>
        private void DrawScaleY(Graphics graphic)
        {
            // Ticks for i = 1 to ScaleYCnt-1, spaced ScaleYGapY apart; each label is HighestPrice
            // minus i steps, divided by 1000 for display.
            for (int i = 1; i < PELVONORViewCtl.ScaleYCnt; i++)
            {
                PointF start = new PointF(PELVONORViewCtl.ContentOffsetX, PELVONORViewCtl.ScaleYGapY * i);
                PointF end = new PointF(PELVONORViewCtl.ContentOffsetX - PELVONORViewCtl.ScaleSmallXYWidth, PELVONORViewCtl.ScaleYGapY * i);
                graphic.DrawLine(whitePen, start, end);
                string s = string.Format("{0}", (PELVONORViewCtl.HighestPrice - PELVONORViewCtl.StepScaleYPriceVal * i) / 1000f);
                graphic.DrawString(s, PELVONORViewCtl.KLineFont, brush, 2f, PELVONORViewCtl.ScaleYGapY * i - font.Size);
            }
        }

        private void WriteMessage(Graphics graphic)
        {
            string content = "";
            Font messageFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 30, System.Drawing.FontStyle.Bold);
            SolidBrush messageBrush = new SolidBrush(System.Drawing.Color.LightSlateGray);
            graphic.DrawString(content, messageFont, messageBrush, this.FrameWidth / 2f, this.FrameHeight / 2f);
        }

        /// <summary>
        /// 重载DrawGrid方法，设置None
        /// </summary>
        /// <param name="graphic"></param>
        public override void DrawGrid(Graphics graphic)
        {
        }
        #region 最新价
        /// <summary>
        /// 绘制最新价格线及其价格
        /// </summary>
        /// <param name="graphic"></param>
        private void DrawStayPriceLine(Graphics graphic)
        {
            // Without data there is no last price to mark.
            if (PELVONORViewCtl.KlinesModels == null)
            {
                return;
            }
            if (PELVONORViewCtl.KlinesModels.Count <= 0)
            {
                return;
            }
            INBKLineItemModel lastItem = PELVONORViewCtl.KlinesModels.Last();
            float lastPrice = (float)lastItem.Close;
            float highestPrice = PELVONORViewCtl.HighestPrice;
            float lowestPrice = PELVONORViewCtl.LowestPrice;
            float lineStartX = PELVONORViewCtl.ContentOffsetX;
            float lineEndX = FrameWidth - 3f;
            int rectX = 0;
            int rectWidth = (int)PELVONORViewCtl.ContentOffsetX;
            float textX = 2f;
            // A zero highest or lowest price means the range is not known, so no marker is drawn.
            if (highestPrice == 0f || lowestPrice == 0f)
            {
                return;
            }
            string s = GetWareShowPriceString(string.Format("{0}", lastPrice));
            float y = (float)GetPriceStay_Y(lastItem.Close);
            // In RightStyle the line stops before the right axis and the red box sits at the
            // line's end; otherwise the box covers the left margin (x 0, width ContentOffsetX) and
            // the text is right-aligned against the plot.
            if (PELVONORViewCtl.Style == INBKLineConstant.KLineStyle.RightStyle)
            {
                lineEndX = PELVONORViewCtl.FrameWidth - PELVONORViewCtl.ContentRightOffsetX - PELVONORViewCtl.ContentOffsetX;
                rectX = (int)lineEndX - 24;
                rectWidth = (int)PELVONORViewCtl.ContentRightOffsetX + 20;
                textX = lineEndX - 20f;
            }
            else
            {
                int leftX = m_rc.X - s.Length * (int)PELVONORViewCtl.FontSize + 10;
                if (s.Length != 1)
                {
                    textX = leftX;
                }
                else
                {
                    textX = m_rc.X - 2 * (int)PELVONORViewCtl.FontSize + 2;
                }
            }
            // y is clamped to at least 1 so a price at or above the top stays visible on the first
            // row.
            graphic.DrawLine(redPen, new PointF(lineStartX, Math.Max(1f, y)), new PointF(lineEndX, Math.Max(1f, y)));
            // The box and the text are centred vertically on the price row by half the font size.
            graphic.FillRectangle(redBrush, new Rectangle(rectX, (int)(y - PELVONORViewCtl.FontSize / 2f), rectWidth, (int)PELVONORViewCtl.FontSize));
            graphic.DrawString(s, PELVONORViewCtl.KLineFont, brush, textX, y - PELVONORViewCtl.FontSize / 2f);
        }
        #endregion

        #region 技术线
        public override void DrawEMALine(Graphics graphic)
        {
            // The MA grid is bound to this grid and kept between frames.
            if (m_MAGrid == null)
            {
                m_MAGrid = new INBMAGrid(this);
            }
            m_MAGrid.Draw(graphic);
        }

        public void DrawBOLLLine(Graphics graphic)
        {
            if (m_BollGrid == null)
            {
                m_BollGrid = new KLineChartViews.KLineGrid(this);
            }
            m_BollGrid.Draw(graphic);
        }
        #endregion

        #region 十字线
        public override void DrawCrossXLine(Graphics graphic)
        {
            // A zero X or Y coordinate is treated as no mouse position, and no crosshair is drawn.
            if (MousePoint.X == 0d)
            {
                return;
            }
            if (MousePoint.Y == 0d)
            {
                return;
            }
            if (m_iLineType == INBKLineConstant.KLineType.LineType_TREND_POLY)
            {
                // Snaps to the data step. Example: step 2.5, m_rc.X 50, TrendContentOffsetX 0,
                // mouse at 58: (8/2.5) truncates to 3, so x = 57.5.
                float x = m_rc.X + TrendContentOffsetX + (int)((MousePoint.X - m_rc.X) / GetTrendStepX()) * GetTrendStepX();
                float right = m_rc.X + (m_rc.Width - 2f * PELVONORViewCtl.ContentOffsetX - PELVONORViewCtl.ContentRightOffsetX * 2f);
                // Keeps the vertical line between the plot's left edge and the right end of the
                // trend grid.
                if (x >= right)
                {
                    x = right;
                }
                else if (x < m_rc.X)
                {
                    x = m_rc.X;
                }
                graphic.DrawLine(whitePen, new PointF(x, 1f), new PointF(x, FrameHeight));
                graphic.DrawLine(whitePen, new PointF((float)m_rc.X, (float)MousePoint.Y), new PointF(right, (float)MousePoint.Y));
                return;
            }

            // K-line modes: a vertical line through the hovered item and a full-width horizontal
            // line at the mouse row, with the price under the mouse shown in a box near the right
            // edge.
            float mouseX = GetDrawXMousePointStayItem();
            graphic.DrawLine(whitePen, new PointF(mouseX, 1f), new PointF(mouseX, FrameHeight));
            graphic.DrawLine(whitePen, new PointF((float)m_rc.X, (float)MousePoint.Y), new PointF(FrameWidth, (float)MousePoint.Y));
            float price = GetYStay_Price((float)MousePoint.Y);
            string s = GetWareShowPriceString(string.Format("{0}", price));
            graphic.FillRectangle(PELVONORGrid.rhColor.clFlotBackBrush, new Rectangle((int)FrameWidth - 40, (int)MousePoint.Y - 12, 100, (int)PELVONORViewCtl.FontSize));
            graphic.DrawString(s, PELVONORViewCtl.KLineFont, brush, FrameWidth - 40f, (float)MousePoint.Y - 12f);

            int index = GetMousePointStayItemsIndex();
            // A second vertical line at the hovered item's centre: ContentOffsetX plus (index -
            // first shown index) slots plus half a slot, clamped so it never goes left of the
            // content.
            float itemX = PELVONORViewCtl.ContentOffsetX + (index - PELVONORViewCtl.ShowKLineStartIndex) * PELVONORViewCtl.ItemSpace + PELVONORViewCtl.ItemSpace / 2f;
            itemX = Math.Max(itemX, PELVONORViewCtl.ContentOffsetX);
            graphic.DrawLine(whitePen, new PointF(itemX, PELVONORViewCtl.ContentOffsetY), new PointF(itemX, FrameHeight - PELVONORViewCtl.ContentOffsetY));
            // The MA title needs an index inside the data and an existing MA grid.
            if (index < 0)
            {
                return;
            }
            if (PELVONORViewCtl.KlinesModels == null)
            {
                return;
            }
            if (index >= PELVONORViewCtl.KlinesModels.Count)
            {
                return;
            }
            if (m_MAGrid == null)
            {
                return;
            }
            m_MAGrid.DrawTitle(graphic, index);
        }
        #endregion

        #region 绘制自定义画线工具

        /// <summary>
        /// 计算黄金分割线的起止点
        /// </summary>
        /// <returns></returns>
        private bool CalcGoldenSectionPoints()
        {
            // The golden section is anchored on the first point of the most recent drawing record.
            if (PELVONORViewCtl.DrawingsRecordList.Count == 0)
            {
                return false;
            }
            INBKLineConstant.ReferencePoint firstPoint = PELVONORViewCtl.DrawingsRecordList.Last().points[0];
            double _maxPrice = PELVONORViewCtl.HighestPrice;
            double _minPrice = PELVONORViewCtl.LowestPrice;
            double _itemSpace = PELVONORViewCtl.ItemSpace;
            double height = FrameHeight;
            // Equal highest and lowest prices would divide by zero in the row mapping.
            if (_maxPrice == _minPrice)
            {
                return false;
            }
            if (height <= 0d)
            {
                return false;
            }
            int endIndex = 0;
            // In Begin both ends follow the mouse, so the section has zero height; in End only
            // endPoint follows the mouse. In any other state endIndex stays 0 and _ePrice keeps
            // its previous value.
            if (DrawStatus_ == INBKLineConstant.DrawingStatus.Begin)
            {
                startPoint.Price = GetMousePointStayPrice();
                startPoint.Index = GetMousePointStayItemsIndex();
                endIndex = startPoint.Index;
                _ePrice = startPoint.Price;
            }
            else if (DrawStatus_ == INBKLineConstant.DrawingStatus.End)
            {
                endPoint.Price = GetMousePointStayPrice();
                endPoint.Index = GetMousePointStayItemsIndex();
                endIndex = endPoint.Index;
                _ePrice = endPoint.Price;
            }

            double halfSpace = _itemSpace / 2d;
            // Item index to x at the slot centre. Example: ContentOffsetX 40, ItemSpace 10, index
            // 25, first shown index 20 gives 40 + 50 + 5 = 95.
            double startX = PELVONORViewCtl.ContentOffsetX + (firstPoint.Index - PELVONORViewCtl.ShowKLineStartIndex) * _itemSpace + halfSpace;
            double endX = PELVONORViewCtl.ContentOffsetX + (endIndex - PELVONORViewCtl.ShowKLineStartIndex) * _itemSpace + halfSpace;
            // Price to row over the full FrameHeight, truncated to int. Example: max 110, min 100,
            // height 500, price 104 gives 300.
            double startY = (int)((_maxPrice - firstPoint.Price) / (_maxPrice - _minPrice) * height);
            double endY = (int)((_maxPrice - _ePrice) / (_maxPrice - _minPrice) * height);

            // _start and _end are opposite corners of the section box; _se1 and _se2 receive the
            // other two corners.
            _start.X = startX;
            _start.Y = startY;
            _end.X = endX;
            _end.Y = endY;
            _se1.X = startX;
            _se1.Y = endY;
            _se2.X = endX;
            _se2.Y = startY;
            return true;
        }

        /// <summary>
        /// 画黄金分割线
        /// </summary>
        /// <param name="graphic"></param>
        public override void DrawGoldenSectionLine(Graphics graphic)
        {
            // The base drawing runs first; this override then adds the ratio lines while a drawing
            // is in progress.
            base.DrawGoldenSectionLine(graphic);
            if (DrawStatus_ == INBKLineConstant.DrawingStatus.None)
            {
                return;
            }
            if (!CalcGoldenSectionPoints())
            {
                return;
            }
            // The height is negative when the end lies above the start, so the ratios then step
            // upward from the start row.
            float height = (float)(_end.Y - _start.Y);
            float leftX = PELVONORViewCtl.ContentOffsetX;
            float rightX = FrameWidth - PELVONORViewCtl.ContentRightOffsetX;
            int count = PELVONORGrid.GoldScales.Length;
            for (int i = 0; i < count; i++)
            {
                // Each GoldScales ratio gives one level. The line is solid between the two anchor
                // x values and dashed out to the content edges on either side.
                float offset = (float)(height * PELVONORGrid.GoldScales[i]);
                float y = (float)(_start.Y + offset);
                graphic.DrawLine(whiteDashPen, new PointF(leftX, y), new PointF((float)_start.X, y));
                graphic.DrawLine(whitePen, new PointF((float)_start.X, y), new PointF((float)_end.X, y));
                graphic.DrawLine(whiteDashPen, new PointF((float)_end.X, y), new PointF(rightX, y));
                // The label pairs ScalesTips[i] with the price at that row divided by 1000, so
                // ScalesTips needs at least as many entries as GoldScales.
                float price = GetStayPrice(y);
                string tip = string.Format("{0} {1}", PELVONORGrid.ScalesTips[i], price / 1000f);
                graphic.DrawString(tip, font, brush, (float)_start.X, y - font.Size * 2f);
            }
        }

        /// <summary>
        /// 判断第二个点是否已经设置
        /// </summary>
        /// <returns></returns>
        public bool IsEndPointSet()
        {
            // An Index of 0 or a Price of 0 counts as unset, so a real end point at index 0 or at
            // price 0 reads as not set.
            return (!(endPoint.Index.Equals(0) || endPoint.Price.Equals(0f)));
        }

        /// <summary>
        /// 计算平行线的两条线段
        /// </summary>
        /// <returns></returns>
        private bool DrawExtendThirdLine()
        {
            if (PELVONORViewCtl.DrawingsRecordList.Count == 0)
            {
                return false;
            }
            // The live mouse position is read from the shared mouse event relative to this grid;
            // it is used only for the second line's offset.
            System.Windows.Point mousePoint = PELVONORGrid.MouseEvent.GetPosition(this);
            channelStartPoint = PELVONORViewCtl.DrawingsRecordList.Last().points[0];
            double _maxPrice = PELVONORViewCtl.HighestPrice;
            double _minPrice = PELVONORViewCtl.LowestPrice;
            double _hyp = PELVONORViewCtl.ItemSpace;
            double height = FrameHeight;
            double mouseX = mousePoint.X;
            double mouseY = mousePoint.Y;

            // When endPoint is still all zero, the line's far end falls back to startPoint.
            int endIndex = endPoint.Index;
            double endPrice = endPoint.Price;
            if (endIndex == 0 && endPrice == 0d)
            {
                endIndex = startPoint.Index;
                endPrice = startPoint.Price;
            }

            // Begin: both ends follow the mouse, so the first line has zero length.
            if (DrawStatus_ == INBKLineConstant.DrawingStatus.Begin)
            {
                startPoint.Price = GetMousePointStayPrice();
                startPoint.Index = GetMousePointStayItemsIndex();
                endIndex = startPoint.Index;
                endPrice = startPoint.Price;
            }
            else if (DrawStatus_ == INBKLineConstant.DrawingStatus.During1)
            {
                //绘图时，鼠标移动产生的点对应的价格
                startPoint.Price = GetMousePointStayPrice();
                startPoint.Index = GetMousePointStayItemsIndex();
                // During1: the far end comes from the record's second point when it has one,
                // otherwise from the mouse.
                var points = PELVONORViewCtl.DrawingsRecordList.Last().points;
                if (points.Count > 1)
                {
                    endPoint.Price = points[1].Price;
                    endPoint.Index = points[1].Index;
                }
                else
                {
                    endPoint.Price = GetMousePointStayPrice();
                    endPoint.Index = GetMousePointStayItemsIndex();
                }
                endIndex = endPoint.Index;
                endPrice = endPoint.Price;
            }
            else if (DrawStatus_ == INBKLineConstant.DrawingStatus.End)
            {
                var points = PELVONORViewCtl.DrawingsRecordList.Last().points;
                if (points.Count >= 2)
                {
                    endPoint.Price = points[1].Price;
                    endPoint.Index = points[1].Index;
                }
                endIndex = endPoint.Index;
                endPrice = endPoint.Price;
            }

            // An empty or inverted price range, or a zero frame height, would break the row
            // mapping.
            if (_maxPrice <= _minPrice)
            {
                return false;
            }
            if (height == 0d)
            {
                return false;
            }

            // Unlike the golden section, channel x values use the slot's left edge, with no
            // half-slot offset. Example: ContentOffsetX 40, ItemSpace 10, index 25, first shown
            // index 20 gives 90.
            double x1 = PELVONORViewCtl.ContentOffsetX + (channelStartPoint.Index - PELVONORViewCtl.ShowKLineStartIndex) * _hyp;
            double x2 = PELVONORViewCtl.ContentOffsetX + (endIndex - PELVONORViewCtl.ShowKLineStartIndex) * _hyp;
            double y1 = (int)((_maxPrice - channelStartPoint.Price) / (_maxPrice - _minPrice) * height);
            double y2 = (int)((_maxPrice - endPrice) / (_maxPrice - _minPrice) * height);
            _start.X = x1;
            _start.Y = y1;
            _end.X = x2;
            _end.Y = y2;

            // Only During1 recomputes the parallel line; in other states _sePoint and _end2 keep
            // the values from the last During1 call.
            if (DrawStatus_ != INBKLineConstant.DrawingStatus.During1)
            {
                return true;
            }

            // The signed perpendicular distance from the mouse to the first line. It is the mouse
            // offset from the start point projected onto the line's normal. Example: a horizontal
            // line and a mouse 6 pixels below it gives 6 pixels.
            double length = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
            // Unit direction of the first line. When both ends coincide, length is 0 and these
            // become NaN, which carries into the second line's coordinates.
            double sin = (y2 - y1) / length;
            double cos = (x2 - x1) / length;
            double distance = (mouseY - y1) * cos - (mouseX - x1) * sin;

            // Both ends are moved by the signed distance along the line's normal (-sin, cos).
            // Example: a vertical line from (50,0) to (50,100) with the mouse at (40,30) gives sin
            // 1, cos 0, distance 10, so the parallel line runs from (40,0) to (40,100).
            _sePoint.X = x1 - distance * sin;
            _sePoint.Y = y1 + distance * cos;
            _end2.X = x2 - distance * sin;
            _end2.Y = y2 + distance * cos;
            return true;
        }

        /// <summary>
        /// 画平行线
        /// </summary>
        /// <param name="graphic"></param>
        public override void DrawChannelLine(Graphics graphic)
        {
            // The base drawing runs first; nothing more is drawn while no drawing is in progress
            // or when the endpoints cannot be computed.
            base.DrawChannelLine(graphic);
            if (DrawStatus_ == INBKLineConstant.DrawingStatus.None)
            {
                return;
            }
            if (!DrawExtendThirdLine())
            {
                return;
            }
            double bottomPoint = FrameWidth;
            double highPoint = FrameHeight;
            // GetEdgePoint is called with true and false for each line. The first result is joined
            // by a dashed segment to the line's start and the second to its end; zero points are
            // skipped.
            System.Windows.Point p1 = GetEdgePoint(_start, _end, bottomPoint, highPoint, true);
            System.Windows.Point p2 = GetEdgePoint(_start, _end, bottomPoint, highPoint, false);
            System.Windows.Point p3 = GetEdgePoint(_sePoint, _end2, bottomPoint, highPoint, true);
            System.Windows.Point p4 = GetEdgePoint(_sePoint, _end2, bottomPoint, highPoint, false);

            graphic.DrawLine(whitePen, new PointF((float)_start.X, (float)_start.Y), new PointF((float)_end.X, (float)_end.Y));
            if (!IsZeroPoint(p1))
            {
                graphic.DrawLine(whiteDashPen, new PointF((float)p1.X, (float)p1.Y), new PointF((float)_start.X, (float)_start.Y));
            }
            if (!IsZeroPoint(p2))
            {
                graphic.DrawLine(whiteDashPen, new PointF((float)_end.X, (float)_end.Y), new PointF((float)p2.X, (float)p2.Y));
            }
            // The parallel line and its extensions appear only once the end point is set.
            if (IsEndPointSet())
            {
                graphic.DrawLine(whitePen, new PointF((float)_sePoint.X, (float)_sePoint.Y), new PointF((float)_end2.X, (float)_end2.Y));
                if (!IsZeroPoint(p3))
                {
                    graphic.DrawLine(whiteDashPen, new PointF((float)p3.X, (float)p3.Y), new PointF((float)_sePoint.X, (float)_sePoint.Y));
                }
                if (!IsZeroPoint(p4))
                {
                    graphic.DrawLine(whiteDashPen, new PointF((float)p4.X, (float)p4.Y), new PointF((float)_end2.X, (float)_end2.Y));
                }
            }
        }

        #endregion

        #region 最大最小值
        /// <summary>
        /// 主图中的最大最小值
        /// </summary>
        protected void GetMaxMin()
        {
            // Both values start at 0, so an empty window (Begin after End) leaves a zero range,
            // and the drawing methods then return without drawing.
            m_max = 0;
            m_min = 0;
            if (m_pos.m_Begin > m_pos.m_End)
            {
                return;
            }
            for (int i = m_pos.m_Begin; i <= m_pos.m_End; ++i)
            {
                // Candle and bar modes use High and Low. The first item seeds both values
                // unconditionally; later items count only when their High is positive.
                if (m_iLineType == INBKLineConstant.KLineType.LineType_K || m_iLineType == INBKLineConstant.KLineType.LineType_USA)
                {
                    if (i == m_pos.m_Begin)
                    {
                        m_max = (float)m_kData[i].High;
                        m_min = (float)m_kData[i].Low;
                    }
                    else if ((float)m_kData[i].High > 0f)
                    {
                        if ((float)m_kData[i].High > m_max)
                        {
                            m_max = (float)m_kData[i].High;
                        }
                        if ((float)m_kData[i].Low < m_min)
                        {
                            m_min = (float)m_kData[i].Low;
                        }
                    }
                }
                else if ((float)m_kData[i].Close > 0f)
                {
                    if ((float)m_kData[i].Close > m_max)
                    {
                        m_max = (float)m_kData[i].Close;
                    }
                    if (m_min == 0f || (float)m_kData[i].Close < m_min)
                    {
                        m_min = (float)m_kData[i].Close;
                    }
                }
            }
        }

        /// <summary>
        /// 走势的最大最小值
        /// </summary>
        protected void GetTrendMaxMin()
        {
            // With no data the previous range and offset are left unchanged.
            if (PELVONORViewCtl.KlinesModels == null)
            {
                return;
            }
            m_max = 0;
            m_min = 0;
            _maxTrendOffset = 0;
            // The loop runs over the KlinesModels count but also reads m_kData with the same
            // index, so m_kData must hold at least as many items. Example: PreClose 10000 and
            // closes 10120 and 9850 give offsets 120 and 150, so the maximum offset is 150.
            for (int i = 0; i < PELVONORViewCtl.KlinesModels.Count; i++)
            {
                // _maxTrendOffset is the largest distance of any close from the previous close.
                int iMinMax = Math.Abs(PELVONORViewCtl.PreClose - (int)m_kData[i].Close);
                _maxTrendOffset = Math.Max(iMinMax, _maxTrendOffset);
                // m_max becomes the highest positive close; m_min is reset to 0 and left there,
                // since the trend view scales by _maxTrendOffset instead.
                if ((float)PELVONORViewCtl.KlinesModels[i].Close > 0f)
                {
                    if ((float)PELVONORViewCtl.KlinesModels[i].Close > m_max)
                    {
                        m_max = (float)PELVONORViewCtl.KlinesModels[i].Close;
                    }
                }
            }
        }
        /// <summary>
        /// 计算指标
        /// </summary>
        public override void Calculate()
        {
        }
        #endregion
        #endregion
    }
}
