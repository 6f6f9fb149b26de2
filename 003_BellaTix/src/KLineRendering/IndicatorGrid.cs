/*
 * Computes MACD (DIF, DEA and their difference) from closing prices with periods 12, 26 and 9, and
 * draws it as two lines over a histogram. Draw calls DrawGrid only when IsShowGrid is set, and
 * that override draws nothing. The private DrawCoordinate then recalculates all three series and
 * resets the value range. It widens that range over each series from its first meaningful bar,
 * draws the axis, and then draws DIF, DEA and the bars. Each moving average is seeded with the
 * simple mean of its first values and then updated exponentially.
 */
using System.Drawing;
using System.Windows.Forms;
using BellaTix.INBKLine.Views;

namespace KLineRendering
{
    /// <summary>
    /// 显示MACD指标图层
    /// </summary>
    internal class IndicatorGrid : PELVONORGrid
    {
        private object m_oOption1;
        private object m_oOption2;
        private object m_oOption3;
        private int[] m_nParams;

        /// <summary>
        /// MACD：快线12，慢线26，DEA 9
        /// </summary>
        public IndicatorGrid(BellaTix.INBKLineView view) : base(view)
        {
            m_nParams = new int[] { 12, 26, 9 };
        }

        public override void Draw(Graphics graphic)
        {
            if (IsShowGrid)
            {
                DrawGrid(graphic);
            }

            DrawCoordinate(graphic);
        }

        private void DrawCoordinate(Graphics graphic)
        {
            Calculate();
            // The range is reset before every scan, so it covers only the current data.
            m_max = 0f;
            m_min = 10000f;
            // Calculate returns before creating m_data when there is no K-line data.
            if (m_data == null) return;
            // DIF has a value only from index 25 (26-1); DEA and the histogram only from index 33
            // (26+9-2).
            GetValueMaxMin(m_data[0] as float[], m_nParams[1] - 1);
            GetValueMaxMin(m_data[1] as float[], m_nParams[1] + m_nParams[2] - 2);
            GetValueMaxMin(m_data[2] as float[], m_nParams[1] + m_nParams[2] - 2);
            DrawCoordinate(graphic, 2, 1000);

            DrawLine(graphic, m_data[0] as float[], m_nParams[1] - 1, rhColor.clIndicator[0]);
            DrawLine(graphic, m_data[1] as float[], m_nParams[1] + m_nParams[2] - 2, rhColor.clIndicator[1]);
            DrawBar(graphic, m_data[2] as float[], m_nParams[1] + m_nParams[2] - 2, rhColor.clIncrease, rhColor.clDecrease);
            DrawUserAnalyTechLines(graphic);
        }

        public override void DrawGrid(Graphics graphic) { }

        public override void Calculate()
        {
            float[] fDif, fDea, fMacd;
            float fClose = 0, fShort = 0, fLong = 0;
            float[] fFactor, fSum;
            int[] nDay;

            if (m_kData == null) return;

            m_data = new System.Collections.ArrayList();
            for (int i = 0; i < 3; i++)
                m_data.Add(new float[m_kData.Count]);

            for (int i = 0; i < 3; i++)
            {
                // Any period above the bar count or below 1 leaves all three arrays zero-filled,
                // and they are still drawn.
                if (m_nParams[i] > m_kData.Count || m_nParams[i] < 1) return;
            }

            fDif = m_data[0] as float[];
            fDea = m_data[1] as float[];
            fMacd = m_data[2] as float[];

            fFactor = new float[3];
            fSum = new float[3];
            nDay = new int[3];
            for (int i = 0; i < 3; i++)
            {
                nDay[i] = m_nParams[i];
                // Smoothing factor 2/(n+1): 2/13≈0.154 for 12, 2/27≈0.074 for 26, 2/10=0.2 for 9.
                fFactor[i] = 2f / (nDay[i] + 1);
                fSum[i] = 0f;
            }

            int nCount = m_kData.Count;
            for (int i = 0; i < nCount; i++)
            {
                fClose = (float)m_kData[i].Close;

                // For the first n closes the sum grows and the average stays 0; at index n-1 it is
                // seeded with sum/n, and later bars apply (close-prev)*factor+prev.
                if (i < nDay[0])
                {
                    fSum[0] += fClose;
                    fShort = i == nDay[0] - 1 ? fSum[0] / nDay[0] : 0f;
                }
                else
                    fShort = (fClose - fShort) * fFactor[0] + fShort;

                if (i < nDay[1])
                {
                    fSum[1] += fClose;
                    fLong = i == nDay[1] - 1 ? fSum[1] / nDay[1] : 0f;
                }
                else
                    fLong = (fClose - fLong) * fFactor[1] + fLong;

                // DIF stays 0 until both averages are seeded, that is up to index 24.
                fDif[i] = (i < nDay[0] - 1 || i < nDay[1] - 1) ? 0f : fShort - fLong;

                // Sums DIF over indices 0 through 33; at index 33 the sum is divided by 9 to seed
                // DEA.
                if (i < nDay[1] + nDay[2] - 1)
                {
                    fSum[2] += fDif[i];
                    fDea[i] = i == nDay[1] + nDay[2] - 2 ? fSum[2] / nDay[2] : 0f;
                }
                else
                    fDea[i] = (float)((fDif[i] - fDea[i - 1]) * fFactor[2]) + fDea[i - 1];

                fMacd[i] = fDif[i] - fDea[i];
            }
        }

        private void DrawBar(Graphics graphic, float[] fData, int nStart, Pen penIncrease, Pen penDecrease)
        {
            if (fData == null) return;
            // Guards the per-pixel division below against a zero or inverted range or height.
            if (m_max - m_min <= 0f) return;
            if (m_rc.Height - m_iTextH <= 0) return;

            // Starts at the later of the first visible bar and the first valid histogram bar.
            int nBegin = m_pos.m_Begin <= nStart ? nStart : m_pos.m_Begin;
            int nEnd = m_pos.m_End;
            if (nBegin > nEnd) return;

            // Centres each bar in its slot: half a slot width plus one slot for each bar skipped
            // from the visible start.
            float fX = m_rc.X + m_pos.m_Ratio / 2f + (nBegin - m_pos.m_Begin) * m_pos.m_Ratio;
            // Value per pixel; a range of 2 over 100 pixels gives 0.02.
            float fUnit = (m_max - m_min) / (m_rc.Height - m_iTextH);
            // Every bar grows from the y of value 0 toward its own value.
            int nZeroY = m_rc.Y + m_iTextH + (int)((m_max - 0f) / fUnit);

            for (int i = nBegin; i <= nEnd; i++)
            {
                int nY = m_rc.Y + m_iTextH + (int)((m_max - fData[i]) / fUnit);
                // Positive values use the increase pen; zero and negative values use the decrease
                // pen.
                if (fData[i] > 0f)
                    graphic.DrawLine(penIncrease, (int)fX, nZeroY, (int)fX, nY);
                else
                    graphic.DrawLine(penDecrease, (int)fX, nZeroY, (int)fX, nY);
                fX += m_pos.m_Ratio;
            }
        }
    }
}
