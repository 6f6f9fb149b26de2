/*
 * Draws a volume sub-chart: one bar per visible candle, plus lines for moving averages of volume.
 * DrawContent sets the order: read layout and visible range from the view control, build the
 * averages into m_data, and take the vertical range from visible volumes. It then passes each
 * average to GetValueMaxMin and draws axes, bars and lines. All steps share the base fields m_rc,
 * m_pos, m_max, m_min and m_data.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using BellaTix;
using BellaTix.INBKLine.Views;

namespace KLineCharts
{
    internal class KLineGrid : PELVONORGrid
    {
        /// <summary>
        /// Entry k pairs with m_data[k] and indicator colour k. Keep periods ascending: then a
        /// period skipped for lack of data means every later one is skipped too, so m_data[index]
        /// is always the array just added.
        /// </summary>
        private int[] m_periods;

        /// <summary>
        /// Volume and its 5- and 10-day moving averages.
        /// </summary>
        public KLineGrid(INBKLineView view) : base(view)
        {
            m_periods = new int[] { 5, 10 };
        }

        private void InitDrawArea()
        {
            m_rc.X = (int)PELVONORViewCtl.ContentOffsetX;
            m_rc.Y = 1;
            m_rc.Width = (int)FrameWidth;
            m_rc.Height = (int)FrameHeight + 2;
            // m_Begin and m_End are inclusive indices of the visible candles.
            m_pos.m_Begin = PELVONORViewCtl.ShowKLineStartIndex;
            m_pos.m_End = PELVONORViewCtl.ShowKLineStartIndex + PELVONORViewCtl.ShowKLineItems.Count - 1;
            m_pos.m_Ratio = PELVONORViewCtl.ItemSpace;
            // This price range is replaced by CalculateVolumeRange in DrawContent.
            m_max = PELVONORViewCtl.HighestPrice;
            m_min = PELVONORViewCtl.LowestPrice;
            m_iTextH = 0;
        }

        public override void Draw(Graphics g)
        {
            if (m_kData == null)
                return;
            DrawContent(g);
        }

        private void DrawContent(Graphics g)
        {
            InitDrawArea();
            Calculate();
            CalculateVolumeRange();

            if (m_data != null && m_data.Count != 0)
            {
                for (int i = 0; i < m_periods.Count(); i++)
                {
                    // CalculateVolumeAverage adds no array when there are fewer candles than the
                    // period, so m_data can be shorter than m_periods.
                    if (i >= m_data.Count)
                        continue;
                    // Starts at period - 1 because earlier entries are left at zero.
                    GetValueMaxMin((float[])m_data[i], m_periods[i] - 1);
                }
            }

            m_min = m_min < 0 ? 0 : m_min;
            DrawCoordinate(g, 1, 2);
            DrawVolumeBars(g);

            for (int k = 0; k < m_periods.Count(); k++)
            {
                if (k >= m_data.Count)
                    continue;
                DrawLine(g, (float[])m_data[k], m_periods[k] - 1, PELVONORGrid.rhColor.clIndicator[k]);
            }

            DrawUserAnalyTechLines(g);
        }

        private void DrawVolumeBars(Graphics g)
        {
            int nHalfWidth;
            float x;
            float avgV;
            int i;
            int nk;
            if (m_max - m_min == 0)
                return;
            if (m_rc.Height - m_iTextH <= 0)
                return;
            // Bar half-width is a third of the slot, forced odd. For example, a slot of 8 gives (8
            // + 1) / 3 = 3, so the bar is 7 pixels wide.
            if (m_pos.m_Ratio >= 3)
                nHalfWidth = (int)((m_pos.m_Ratio + 1) / 3);
            else
                nHalfWidth = 0;
            if (nHalfWidth % 2 == 0 && nHalfWidth > 0)
                nHalfWidth--;
            x = m_rc.X + m_pos.m_Ratio / 2;
            // Volume units per pixel; the lowest visible volume sits at the bottom.
            avgV = (m_max - m_min) / (m_rc.Height - m_iTextH);
            for (i = m_pos.m_Begin; i <= m_pos.m_End; i++)
            {
                // Top pixel of the bar. For example, max 1000, min 0 and height 100 give avgV 10,
                // so volume 400 lands at Y + 60.
                nk = m_rc.Y + (int)((m_max - m_kData[i].Volume) / avgV);

                if (m_kData[i].Open > m_kData[i].Close)
                {
                    g.FillRectangle(rhColor.clKLineDownBrush, (int)x - nHalfWidth, nk + 2, 2 * nHalfWidth + 1, m_rc.Y + m_rc.Height - nk);
                }
                else if (m_kData[i].Open < m_kData[i].Close)
                {
                    // Rising candles get an outline only; width is one less than the fills because
                    // DrawRectangle covers width + 1 pixels.
                    g.DrawRectangle(rhColor.clKLineUp, (int)x - nHalfWidth, nk + 2, 2 * nHalfWidth, m_rc.Y + m_rc.Height - nk);
                }
                else
                {
                    g.FillRectangle(rhColor.clKLineEqualBrush, (int)x - nHalfWidth, nk + 2, 2 * nHalfWidth + 1, m_rc.Y + m_rc.Height - nk);
                }
                x += m_pos.m_Ratio;
            }
        }

        public override void DrawGrid(Graphics g)
        {
        }

        public override void Calculate()
        {
            m_data = new ArrayList();
            for (var i = 0; i < m_periods.Count(); i++)
                CalculateVolumeAverage(i);
        }

        private void CalculateVolumeRange()
        {
            int i;

            // If no candle is visible, both stay 0 and DrawVolumeBars returns early.
            m_max = 0;
            m_min = 0;
            for (i = m_pos.m_Begin; i <= m_pos.m_End; i++)
            {
                if (i == m_pos.m_Begin)
                {
                    m_max = PELVONORViewCtl.KlinesModels[i].Volume;
                    m_min = PELVONORViewCtl.KlinesModels[i].Volume;
                }
                else
                {
                    if (PELVONORViewCtl.KlinesModels[i].Volume > m_max)
                        m_max = PELVONORViewCtl.KlinesModels[i].Volume;
                    if (PELVONORViewCtl.KlinesModels[i].Volume < m_min)
                        m_min = PELVONORViewCtl.KlinesModels[i].Volume;
                }
            }
        }

        private void CalculateVolumeAverage(int index)
        {
            int i, nbegin;
            float[] v;
            float lbegin;
            double vTotal;

            if (m_kData == null || m_kData.Count == 0)
                return;
            nbegin = m_periods[index];
            if (nbegin > m_kData.Count)
                return;
            if (nbegin < 1)
                return;
            m_data.Add(new float[m_kData.Count]);
            v = (float[])m_data[index];
            lbegin = 0;
            vTotal = 0;

            // Preloads the first period - 1 volumes so the first full window completes at index
            // period - 1.
            for (i = 0; i < nbegin - 1; i++)
            {
                vTotal += m_kData[i].Volume;
            }

            for (i = nbegin - 1; i < m_kData.Count; i++)
            {
                // Sliding window: drop the volume that left the window, then add the current one.
                // For period 5 at i = 5, v0 leaves and v5 joins. The total is kept as a double to
                // limit rounding drift.
                vTotal -= lbegin;
                vTotal += m_kData[i].Volume;
                v[i] = (float)(vTotal / nbegin);
                // Remembers the window's oldest volume, to subtract on the next step.
                lbegin = m_kData[i - nbegin + 1].Volume;
            }
        }
    }
}
