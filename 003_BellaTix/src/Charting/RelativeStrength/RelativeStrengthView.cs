/*
 * Computes and plots two N-bar sentiment ratios, AR and BR, on one shared scale. Calculate
 * allocates both series and passes each one to its own rolling-window routine. Draw recomputes
 * them on every call, sets the range from both, and draws the axes, two lines and any user
 * analysis lines. Each routine adds the newest bar to running up and down sums, writes
 * 100·up/down, then drops the oldest bar.
 */
using System.Collections;
using System.Drawing;
using BellaTix.INBKLine.Views;

namespace Charting.RelativeStrength
{
    //人气指标AR与意愿指标BR
    class RelativeStrengthView : PELVONORGrid
    {
        private int[] m_iParams;

        public RelativeStrengthView(BellaTix.INBKLineView view) : base(view)
        {
            m_iParams = new int[] { 26 };
        }

        override public void Draw(Graphics graphics)
        {
            if(m_kData == null) return;

            Calculate();

            m_max = -10000;
            m_min = 10000;
            // Both series feed one range so the two lines share a scale. Bars before index N+1 are
            // not scanned.
            GetValueMaxMin((float[])m_data[0], m_iParams[0] + 1);
            GetValueMaxMin((float[])m_data[1], m_iParams[0] + 1);

            DrawCoordinate(graphics,2,1);

            DrawLine(graphics,(float[])m_data[0], m_iParams[0] + 1, rhColor.clIndicator[0]);

            DrawLine(graphics,(float[])m_data[1], m_iParams[0] + 1, rhColor.clIndicator[1]);

            DrawUserAnalyTechLines(graphics);
        }
        override public void DrawGrid(Graphics graphics)
        {
        }
        override public void Calculate()
        {
            m_data = new ArrayList();
            if(m_kData == null) return;

            for(int i=0;i<2;i++)
                m_data.Add(new float[m_kData.Count]);

            if(m_kData.Count<=0) return;

            CalculateAr(m_iParams[0], (float[])m_data[0]);
            CalculateBr(m_iParams[0], (float[])m_data[1]);
        }

        /// <summary>
        /// AR for bar i sums High-Open as up and Open-Low as down over bars i-N+1..i. For example,
        /// up 30 and down 20 gives 150. Bar 0 never enters a window, and the first value lands at
        /// index N.
        /// </summary>
        private void CalculateAr(int N, float[] arValue)
        {
            // With fewer than N bars nothing is written. With exactly N bars the main loop never
            // runs, so the series stays zero.
            if(m_kData.Count < N) return;

            float sumUp = 0, sumDown = 0;
            // Primes bars 1..N-1 so that the first pass of the main loop completes a full N-bar
            // window.
            for(int i=1;i<N;i++)
            {
                sumUp += (float)(m_kData[i].High - m_kData[i].Open);
                sumDown += (float)(m_kData[i].Open - m_kData[i].Low);
            }

            float lastValue = 0;
            for(int i=N;i<m_kData.Count;i++)
            {
                sumUp += (float)(m_kData[i].High - m_kData[i].Open);
                sumDown += (float)(m_kData[i].Open - m_kData[i].Low);

                // When the down sum is zero, the previous value is repeated, starting from 0.
                arValue[i] = lastValue;
                if(sumDown != 0)
                    arValue[i] = sumUp / sumDown * 100;
                lastValue = arValue[i];

                int first = i - N + 1;
                sumUp -= (float)(m_kData[first].High - m_kData[first].Open);
                sumDown -= (float)(m_kData[first].Open - m_kData[first].Low);
            }
        }

        /// <summary>
        /// BR compares each bar with the prior close: up adds max(0, High - prior Close) and down
        /// adds max(0, prior Close - Low). For example, prior close 10, High 12 and Low 9 add 2 and
        /// 1.
        /// </summary>
        private void CalculateBr(int N, float[] arValue)
        {
            if(m_kData.Count < N) return;

            float sumUp = 0, sumDown = 0;
            float diff;
            // Starts at 1 because each term reads bar i-1. For the same reason, the removed bar
            // first is never below 1.
            for(int i=1;i<N;i++)
            {
                diff = (float)m_kData[i].High - m_kData[i - 1].Close;
                sumUp += diff > 0 ? diff : 0;
                diff = (float)m_kData[i - 1].Close - m_kData[i].Low;
                sumDown += diff > 0 ? diff : 0;
            }

            float lastValue = 0;
            for(int i=N;i<m_kData.Count;i++)
            {
                diff = (float)m_kData[i].High - m_kData[i - 1].Close;
                sumUp += diff > 0 ? diff : 0;
                diff = (float)m_kData[i - 1].Close - m_kData[i].Low;
                sumDown += diff > 0 ? diff : 0;

                arValue[i] = lastValue;
                if(sumDown != 0)
                    arValue[i] = sumUp / sumDown * 100;
                lastValue = arValue[i];

                int first = i - N + 1;
                diff = (float)m_kData[first].High - m_kData[first - 1].Close;
                sumUp -= diff > 0 ? diff : 0;
                diff = (float)m_kData[first - 1].Close - m_kData[first].Low;
                sumDown -= diff > 0 ? diff : 0;
            }
        }
    }
}
