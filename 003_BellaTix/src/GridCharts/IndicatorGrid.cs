/*
 * Draws Williams %R lines for windows of 10 and 6 bars over the grid's bars. Each Draw recomputes
 * both series, collects their shared value range, draws the axes, draws each line from its first
 * filled index in its own indicator pen, and then draws the user's analysis lines.
 */
using System;
using System.Collections;
using System.Drawing;
using BellaTix;
using BellaTix.INBKLine.Views;

namespace GridCharts
{
    /// <summary>
    /// 威廉指标（WR）
    /// </summary>
    internal class IndicatorGrid : PELVONORGrid
    {
        private int[] m_periods;

        public IndicatorGrid(INBKLineView view) : base(view)
        {
            m_periods = new int[] { 10, 6 };
        }

        public override void Draw(Graphics g)
        {
            if (m_kData == null)
            {
                return;
            }
            // Calculate must run before the range scan because it rebuilds m_data.
            Calculate();
            // Starting bounds for the range scan; both series share one axis.
            m_max = -10000;
            m_min = 10000;
            for (int i = 0; i < m_periods.Length; i++)
            {
                GetValueMaxMin((float[])m_data[i], m_periods[i] - 1);
            }
            DrawCoordinate(g, 2, 1);
            for (int i = 0; i < m_periods.Length; i++)
            {
                DrawLine(g, (float[])m_data[i], m_periods[i] - 1, rhColor.clIndicator[i]);
            }
            DrawUserAnalyTechLines(g);
        }

        /// <summary>
        /// WR = (N日最高价 - 收盘价) / (N日最高价 - N日最低价) * 100；高低价相同时沿用前值
        /// </summary>
        public override void Calculate()
        {
            m_data = new ArrayList();
            for (int p = 0; p < m_periods.Length; p++)
            {
                int n = m_periods[p];
                float[] wr = new float[m_kData.Count];
                m_data.Add(wr);
                // Bars before n-1 lack a full window and stay 0.
                for (int i = n - 1; i < m_kData.Count; i++)
                {
                    uint high = m_kData[i].High;
                    uint low = m_kData[i].Low;
                    for (int j = i - n + 1; j < i; j++)
                    {
                        high = Math.Max(high, m_kData[j].High);
                        low = Math.Min(low, m_kData[j].Low);
                    }
                    // Example: window high 110, low 100, close 104 gives (110-104)/10*100 = 60. A
                    // flat window reuses the previous value, which is still 0 at i = n-1.
                    wr[i] = high == low ? (i > 0 ? wr[i - 1] : 0) : (float)(high - m_kData[i].Close) / (high - low) * 100;
                }
            }
        }
    }
}
