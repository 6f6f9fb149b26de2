/*
 * Draws Bollinger bands over the main K-line grid. Each Draw first copies the main grid's bars,
 * rectangle, visible range, price bounds and text height, so the three lines share its scale. It
 * then recomputes the bands and draws them with no axes of its own.
 */
using System;
using System.Collections;
using System.Drawing;
using BellaTix.INBKLine.Views;

namespace KLineChartViews
{
    /// <summary>
    /// 布林线（BOLL），按主图的坐标画在主图上
    /// </summary>
    internal class KLineGrid : PELVONORGrid
    {
        private int[] m_params;                 // 周期、标准差倍数
        private PELVONORGrid m_MainGrid;        // 主图

        public KLineGrid(PELVONORGrid mainGrid) : base(mainGrid)
        {
            m_MainGrid = mainGrid;
            m_params = new int[] { 20, 2 };
        }

        public override void Draw(Graphics g)
        {
            // Copied before the null check, so a main grid with no bars also leaves this one
            // empty.
            m_kData = m_MainGrid.m_kData;
            m_rc = m_MainGrid.m_rc;
            m_pos = m_MainGrid.m_pos;
            m_max = m_MainGrid.m_max;
            m_min = m_MainGrid.m_min;
            m_iTextH = m_MainGrid.m_iTextH;
            if (m_kData == null)
            {
                return;
            }
            Calculate();
            for (int i = 0; i < m_data.Count; i++)
            {
                DrawLine(g, (float[])m_data[i], m_params[0] - 1, rhColor.clIndicator[i]);
            }
        }

        /// <summary>
        /// 中轨为收盘价的N日平均，上下轨为中轨加减N日标准差的倍数
        /// </summary>
        public override void Calculate()
        {
            int n = m_params[0];
            float[] mid = new float[m_kData.Count];
            float[] up = new float[m_kData.Count];
            float[] down = new float[m_kData.Count];
            m_data = new ArrayList { mid, up, down };
            // With fewer bars than n, all three series stay zero-filled but still exist for Draw.
            if (m_kData.Count < n)
            {
                return;
            }
            AverageClose(n, mid);
            for (int i = n - 1; i < m_kData.Count; i++)
            {
                double sum = 0;
                for (int j = i - n + 1; j <= i; j++)
                {
                    sum += Math.Pow(m_kData[j].Close - mid[i], 2);
                }
                // Population deviation, divided by n. Example: closes 10, 12, 14 around a mid of
                // 12 give sum 8 and width 2*sqrt(8/3) ≈ 3.27.
                float width = (float)(m_params[1] * Math.Sqrt(sum / n));
                up[i] = mid[i] + width;
                down[i] = mid[i] - width;
            }
        }
    }
}
