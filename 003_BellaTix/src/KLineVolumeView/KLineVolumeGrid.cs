/*
 * Draws a volume panel for a K-line chart: one vertical bar per candle scaled to the largest
 * volume, grid lines, volume labels on the left and percentage labels on the right, a snapped
 * crosshair line, and 5- and 10-period moving averages of volume. Draw runs DrawXY, which reads
 * geometry from the shared view controller, rebuilds the moving-average arrays in m_data, finds
 * the maximum volume, passes each average to GetValueMaxMin, and then paints the grid, labels and
 * bars. DrawUserAnalyTechLines then draws the averages. CalculateRect must run before
 * CalculateMaxVolume, because the latter replaces the price range in m_max and m_min with a volume
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaTix;
using BellaTix.INBKLine.Views;

namespace KLineVolumeView
{
    /// <summary>
    /// K线成交量视图类
    /// </summary>
    class KLineVolumeGrid : PELVONORGrid
    {
        /// <summary>
        /// Moving-average periods: CalculateMA builds the i-th array in m_data from entry i, and
        /// DrawXY skips the first period-1 values of that array.
        /// </summary>
        int[] m_maArr;//移动平均线的周期

        /// <summary>
        /// Largest volume among KlinesModels, set by CalculateMaxVolume. It divides bar heights and
        /// axis labels, and a value of zero stops DrawKlineX from drawing.
        /// </summary>
        long m_maxVolume;//最大成交量

        public KLineVolumeGrid(INBKLineView view) : base(view)
        {
            m_maArr = new int[] { 5, 10 };
        }

        #region 函数
        /// <summary>
        /// 计算显示区域和显示范围
        /// </summary>
        void CalculateRect()
        {
            // The visible range runs from the first shown index through start + count - 1. For
            // example, start 20 with 50 shown items gives 20..69.
            m_pos.m_Begin = PELVONORViewCtl.ShowKLineStartIndex;
            m_pos.m_End = PELVONORViewCtl.ShowKLineStartIndex + PELVONORViewCtl.ShowKLineItems.Count - 1;
            m_pos.m_Ratio = PELVONORViewCtl.ItemSpace;
            m_rc.Height = (int)FrameHeight + 2;
            m_rc.Width = (int)FrameWidth;
            m_rc.X = (int)PELVONORViewCtl.ContentOffsetX;
            m_rc.Y = 1;
            m_iTextH = 0;
            // These price bounds are overwritten with volume bounds by CalculateMaxVolume whenever
            // KlinesModels is not null.
            m_max = PELVONORViewCtl.HighestPrice;
            m_min = PELVONORViewCtl.LowestPrice;
        }
        /// <summary>
        /// 绘制总数据
        /// </summary>
        /// <param name="g"></param>
        public override void Draw(System.Drawing.Graphics g)
        {
            DrawXY(g);
            //画移动平均线，布林带无分类
            DrawUserAnalyTechLines(g);
        }
        /// <summary>
        /// 画横竖坐标线
        /// </summary>
        /// <param name="g">画刷</param>
        void DrawXY(System.Drawing.Graphics g)
        {
            int i;
            CalculateRect();
            Calculate();
            CalculateMaxVolume();
            // Each average has valid values only from index period-1 onward, so that index is the
            // start passed to GetValueMaxMin. The loop stops past the arrays actually built,
            // because CalculateMA adds none when the period exceeds the data length.
            for (i = 0; i < m_maArr.Length; i++)
            {
                if (m_data == null || m_data.Count == 0)
                {
                    break;
                }
                if (i >= m_data.Count)
                {
                    break;
                }
                GetValueMaxMin((float[])m_data[i], m_maArr[i] - 1);
            }

            //画横，竖坐标线
            DrawGridLines(g);
            ShowTimeText(g);
            DrawKlineX(g);
        }

        #endregion
        /// <summary>
        /// 画内容区域矩形
        /// </summary>
        /// <param name="g"></param>
        public override void DrawContentRect (System.Drawing.Graphics g)
        {
            var rc = new System.Drawing.Rectangle();
            rc.X = (int)PELVONORViewCtl.ContentOffsetX;
            rc.Y = (int)PELVONORViewCtl.ContentOffsetY;
            // The horizontal inset is subtracted for both the left and right edges, while the top
            // and bottom use separate insets.
            rc.Width = (int)(FrameWidth - PELVONORViewCtl.ContentOffsetX - PELVONORViewCtl.ContentOffsetX);
            rc.Height = (int)(FrameHeight - PELVONORViewCtl.ContentOffsetY- PELVONORViewCtl.ContentBottomOffsetY);


             g.DrawRectangle(PELVONORGrid.rhColor.clGrid, rc);
        }
        /// <summary>
        /// 画横竖坐标线
        /// </summary>
        /// <param name="g">画刷</param>
        void DrawGridLines(System.Drawing.Graphics g)
        {
            int count;
            int i;
            float y;
            float x;

            // N lines split the height into N+1 bands using integer division. With N 3, height 102
            // and Y 1, the lines sit at y 26, 52 and 77.
            count = PELVONORViewCtl.PolyLineVolHorizontalLineCount + 1;

            for (i = 1; i <= PELVONORViewCtl.PolyLineVolHorizontalLineCount; i++)
            {
                y = m_rc.Y + m_rc.Height * i / count;

                //picturebox的宽度减去个内偏移量再减个右偏移量
                g.DrawLine(PELVONORGrid.rhColor.clGrid, m_rc.X, y, m_rc.X + (m_rc.Width - 2 * PELVONORViewCtl.ContentOffsetX - PELVONORViewCtl.ContentRightOffsetX*2), y);
            }

            // A vertical line falls every TrendGridCount items and extends below the panel by
            // KLineViewOffsetHeight plus 7 pixels.
            for (i = 1; i <= PELVONORViewCtl.PolyLineVerticalLineCount; i++)
            {
                x = m_rc.X + (i * (PELVONORViewCtl.TrendGridCount * GetTrendStepX()));
                g.DrawLine(PELVONORGrid.rhColor.clGrid, x, m_rc.Y, x, m_rc.Y + m_rc.Height + PELVONORViewCtl.KLineViewOffsetHeight + 7);
            }
        }
        /// <summary>
        /// 当前鼠标所在的十字线的垂直线段
        /// </summary>
        /// <param name="g"></param>
        public override void DrawCrossXLine(System.Drawing.Graphics g)
        {
            float flX;
            // A zero coordinate is treated as having no mouse position, so no line is drawn.
            if (MousePoint.X == 0 || MousePoint.Y == 0)
                return;

            //计算当前鼠标对应的十字线位置，鼠标在哪里，十字线就在哪里
            flX  = m_rc.X + TrendContentOffsetX + (int)((((MousePoint.X -m_rc.X)) / GetTrendStepX())) * GetTrendStepX();

            // flX was snapped by truncating the mouse offset to whole steps. With X 10, step 6 and
            // the mouse at 40, it becomes 10 + 30 plus the content offset. It is then clamped
            // between the left edge and the same right edge where the horizontal grid lines end.
            var limitgo = m_rc.X + (m_rc.Width - 2 * PELVONORViewCtl.ContentOffsetX - PELVONORViewCtl.ContentRightOffsetX * 2);

            if (flX >= limitgo)
            {
                flX = limitgo;
            }
            else if (flX <= m_rc.X)
            {
                flX = m_rc.X ;
            }
            g.DrawLine(whitePen, new System.Drawing.PointF(flX, 1), new System.Drawing.PointF(flX, FrameHeight));
        }
        /// <summary>
        /// 显示左右两边的刻度数值
        /// </summary>
        /// <param name="g"></param>
        void ShowTimeText(System.Drawing.Graphics g)
        {
            var pointList1 = new List<string>();
            var pointList = new List<string>();
            int bottom = 0;
            // The step is computed before the zero check, so a zero maximum makes every label 0.
            // Setting m_maxVolume to 1 prevents division by zero in the percentages, and it also
            // means DrawKlineX no longer returns early on its zero check.
            float step = m_maxVolume / ((PELVONORViewCtl.PolyLineVolHorizontalLineCount + 1) * 1f);
            if (m_maxVolume == 0)
                m_maxVolume = 1;
            // Labels are produced from top to bottom, N+2 in all. With maximum 1000 and N 3 the
            // step is 250. The left labels are 500, 375, 250, 125 and 0, the volume halved, and
            // the right labels are 100, 75, 50, 25 and 0 percent.
            for (var j = PELVONORViewCtl.PolyLineVolHorizontalLineCount + 1; j >= 0; j--)
            {
                float volume = bottom + j * step;
                pointList1.Add(string.Format("{0}", volume / 2f));
                float percent = volume / (m_maxVolume * 1f) * 100f;
                pointList.Add(string.Format("{0}", percent));
            }

            for (var j = 0; j < pointList1.Count; j++)
            {
                // Left labels are roughly right-aligned by estimating text width as length times
                // half the font size, plus a 6-pixel gap. Rows are spaced at Height*j/(Count-1)
                // with integer division.
                var x = m_rc.X - pointList1[j].Length * ((int)PELVONORViewCtl.FontSize / 2) - 6;
                g.DrawString(pointList1[j], PELVONORViewCtl.KLineFont, PELVONORGrid.rhColor.clTrendRedBrush, x, m_rc.Height * j / (pointList1.Count - 1) - 2);
            }

            for (var j = 0; j < pointList.Count; j++)
            {
                g.DrawString(pointList[j], font, PELVONORGrid.rhColor.clTrendRedBrush, m_rc.X + (m_rc.Width - 2 * PELVONORViewCtl.ContentOffsetX - PELVONORViewCtl.ContentRightOffsetX * 2) + 4, m_rc.Height * j / (pointList.Count -1)  - 2);
            }
        }

        /// <summary>
        /// 画成交量柱线
        /// </summary>
        /// <param name="g"></param>
        void DrawKlineX(System.Drawing.Graphics g)
        {
            long vol = 0;
            float x;
            int top;
            if (PELVONORViewCtl.KlinesModels == null)
                return;
            if (m_maxVolume == 0)
                return;
            // Bars use the same start and step as the crosshair snap. x advances for every model,
            // including zero-volume ones that draw nothing, so later bars keep their positions.
            x = (float)m_rc.X + TrendContentOffsetX;
            for (int i = 0; i < PELVONORViewCtl.KlinesModels.Count; i++)
            {
                vol = PELVONORViewCtl.KlinesModels[i].Volume;
                if (vol != 0)
                {
                    // The top is measured down from the panel top. With height 100, volume 250 and
                    // maximum 1000, top is 75 and the bar runs from y 76 to 100.
                    top = m_rc.Height - (int)((float)vol / (float)m_maxVolume * m_rc.Height);
                    g.DrawLine(PELVONORGrid.rhColor.clIndicator[1], x, top + 1, x, m_rc.Height);
                }
                x += GetTrendStepX();
            }
        }
        /// <summary>
        /// 计算最大成交量
        /// </summary>
        void CalculateMaxVolume()
        {
            long vol;
            // With no models, m_max and m_min keep the price bounds from CalculateRect, and
            // m_maxVolume keeps its value from the previous draw.
            if (PELVONORViewCtl.KlinesModels == null)
                return;
            // m_min is fixed at 0 so the volume range starts at zero.
            m_max = 0f;
            m_min = 0f;
            vol = 0L;
            m_maxVolume = 0L;
            for (int i = 0; i < PELVONORViewCtl.KlinesModels.Count; i++)
            {
                vol = PELVONORViewCtl.KlinesModels[i].Volume;
                m_maxVolume = Math.Max(vol, m_maxVolume);
                if (PELVONORViewCtl.KlinesModels[i].Volume > m_max)
                    m_max = PELVONORViewCtl.KlinesModels[i].Volume;
            }
        }
        /// <summary>
        /// 计算成交量的移动平均线
        /// </summary>
        /// <param name="index">第几个移动平均线</param>
        void CalculateMA(int index)
        {
            float[] data;
            int count;
            float pre;
            double f;
            if (m_kData == null || m_kData.Count == 0)
                return;
            count = m_maArr[index];
            // A period below 1 or longer than the data adds no array to m_data.
            if (count > m_kData.Count || count < 1)
                return;
            // Entries before index count-1 stay at the array's default of 0.
            m_data.Add(new float[m_kData.Count]);
            data = (float[])m_data[index];
            pre = 0f;
            f = 0;
            // This is a rolling sum: the first count-1 volumes are preloaded, and each later step
            // drops the oldest volume and adds the new one. With period 5 and volumes 1..6, the
            // preload is 10, data[4] is 15/5 = 3, and data[5] is 20/5 = 4.
            for (int i = 0; i < count - 1; i++)
            {
                f += m_kData[i].Volume;
            }
            for (int i = count - 1; i < m_kData.Count; i++)
            {
                f -= pre;
                f += m_kData[i].Volume;
                data[i] = (float)(f / count);
                // pre holds the oldest volume in the current window, which is subtracted on the
                // next step.
                pre = m_kData[i - count + 1].Volume;
            }
        }
        /// <summary>
        /// This override is empty. The grid for this view is drawn by DrawGridLines inside DrawXY.
        /// </summary>
        public override void DrawGrid(System.Drawing.Graphics g)
        {
        }
        /// <summary>
        /// 先计算数据，画那些需要的平均线，将计算出来的数据存储到m_data数组的原因是为了存储以后还能用，只用画就可以了
        /// </summary>
        public override void Calculate()
        {
            // m_data is replaced on every call, so the averages are rebuilt from m_kData each time
            // Draw runs.
            m_data = new System.Collections.ArrayList();
            int count = m_maArr.Length;
            for (int i = 0; i < count; i++)
                CalculateMA(i);
        }
    }
}
