/*
 * Computes the KDJ stochastic indicator from the loaded bars and draws its three lines. Draw first
 * calls Calculate to fill three float arrays (K, D, J) in m_data. It then runs GetValueMaxMin over
 * each array, draws the axes, each line in its indicator colour, and the user analysis lines. The
 * three periods in m_params (9, 3, 3) drive both the calculation and the drawing.
 */
using BellaTix.INBKLine.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace KLineCharts2
{
    /// <summary>
    /// KDJ 指标
    /// </summary>
    internal class KLineGrid : PELVONORGrid
    {
        /// <summary>
        /// 绘制 指标KDJ
        /// </summary>
        public override void Draw(Graphics g)
        {
            if (m_kData != null)
            {
                Calculate();
                m_max = 0f;
                // Resets m_max and m_min before GetValueMaxMin runs over the three series.
                m_min = 10000f;
                for (int i = 0; i < 3; i++)
                {
                    GetValueMaxMin((float[])m_data[i], ((int[])m_params)[i]);
                }

                this.DrawCoordinate(g, 2, 1);
                int iColor = 0; //颜色指标
                // m_params holds three periods, so this draws the series at indexes 0 to 2, one
                // colour each.
                while (iColor < ((IEnumerable<int>)m_params).Count())
                {
                    DrawLine(g, (float[])m_data[iColor], ((int[])m_params)[iColor], rhColor.clIndicator[iColor]);
                    iColor++;
                }

                DrawUserAnalyTechLines(g);
            }
        }

        public override void DrawGrid(Graphics g)
        {
        }

        private object m_params;

        /// <summary>
        /// KDJ：RSV周期9，K、D平滑3、3
        /// </summary>
        public KLineGrid(BellaTix.INBKLineView view) : base(view)
        {
            // Index 0 is the RSV window length; indexes 1 and 2 are the K and D smoothing periods.
            m_params = new int[] { 9, 3, 3 };
        }

        public override void Calculate()
        {
            m_data = new ArrayList();
            for (int i = 0; i < 3; i++)
            {
                m_data.Add(new float[m_kData.Count()]);
            }

            int NPeriod = ((int[])m_params)[0];
            int M1Period = ((int[])m_params)[1];
            int M2Period = ((int[])m_params)[2];
            // With fewer bars than NPeriod, or a period below 1, the three arrays stay all zero.
            if (m_kData == null || NPeriod > m_kData.Count() || NPeriod < 1)
                return;

            float[] K = (float[])m_data[0];
            float[] D = (float[])m_data[1];
            float[] J = (float[])m_data[2];

            // A non-positive smoothing period falls back to 3, which keeps the divisions below
            // from dividing by zero.
            int M1 = M1Period > 0 ? M1Period : 3;
            int M2 = M2Period > 0 ? M2Period : 3;

            float highestMax = (float)m_kData[NPeriod - 1].High;
            float lowestMin = (float)m_kData[NPeriod - 1].Low;
            // Seeds the first value from bars 0 to NPeriod-1.
            for (int c = NPeriod - 1; c >= 0; c--)
            {
                if (highestMax < (float)m_kData[c].High)
                    highestMax = (float)m_kData[c].High;
                if (lowestMin > (float)m_kData[c].Low)
                    lowestMin = (float)m_kData[c].Low;
            }

            //高低差为0时，RSV取50
            float RSV;
            // RSV places the close within the window's range, e.g. high 12, low 10, close 11 gives
            // 50.
            if (highestMax <= lowestMin)
                RSV = 50f;
            else
                RSV = ((float)m_kData[NPeriod - 1].Close - lowestMin) / (highestMax - lowestMin) * 100f;
            float lastRSV = RSV;
            K[NPeriod - 1] = D[NPeriod - 1] = J[NPeriod - 1] = RSV;

            // Bars before the first full window are set to zero.
            for (int c = 0; c < NPeriod - 1; c++)
            {
                K[c] = 0f;
                D[c] = 0f;
                J[c] = 0f;
            }

            for (int p = NPeriod; p < m_kData.Count(); p++)
            {
                highestMax = (float)m_kData[p].High;
                lowestMin = (float)m_kData[p].Low;
                // The window covers bar p and the NPeriod-1 bars before it.
                for (int c = p - 1; c > p - NPeriod; c--)
                {
                    if (highestMax < (float)m_kData[c].High)
                        highestMax = (float)m_kData[c].High;
                    if (lowestMin > (float)m_kData[c].Low)
                        lowestMin = (float)m_kData[c].Low;
                }

                //高低差为0时，沿用之前的RSV
                if (highestMax <= lowestMin)
                {
                    // A flat window reuses lastRSV, which is set to the previous RSV just before
                    // each new RSV is computed.
                    RSV = lastRSV;
                }
                else
                {
                    lastRSV = RSV;
                    RSV = ((float)m_kData[p].Close - lowestMin) / (highestMax - lowestMin) * 100f;
                }

                // With M1 = M2 = 3, previous K 50, RSV 80 and previous D 50, K = 60, D = 20 +
                // 33.33 = 53.33 and J = 180 - 106.67 = 73.33.
                K[p] = K[p - 1] * (M1 - 1) / M1 + RSV / M1;
                D[p] = K[p] / M2 + D[p - 1] * (M2 - 1) / M2;
                J[p] = 3f * K[p] - 2f * D[p];
            }
        }
    }
}
