/*
 * Computes and plots the commodity channel index. Draw recomputes the series on every call, sets
 * the vertical range from it, and draws the axes, one CCI line and any user analysis lines.
 * Calculate keeps a rolling N-bar mean of the typical price and scales each bar's distance from it
 * by the window's mean absolute deviation.
 */
using System;
using System.Collections;
using System.Drawing;
using BellaTix.INBKLine.Views;

namespace Charting.CommodityChannel
{
    //顺势指标CCI
    class CommodityChannelView : PELVONORGrid
    {
        private int[] m_iParams;

        public CommodityChannelView(BellaTix.INBKLineView view) : base(view)
        {
            m_iParams = new int[] { 14 };
        }

        override public void Draw(Graphics graphics)
        {
            if(m_kData == null) return;

            Calculate();

            m_max = -10000;
            m_min = 10000;
            // Scanning starts at index N-1, the first bar with a full window, so the unfilled
            // leading zeros do not stretch the range.
            GetValueMaxMin((float[])m_data[0], m_iParams[0] - 1);

            DrawCoordinate(graphics,2,1);

            DrawLine(graphics,(float[])m_data[0], m_iParams[0] - 1, rhColor.clIndicator[0]);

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

            int nCurCount = m_kData.Count;
            if(nCurCount<=0) return;

            int N = m_iParams[0];
            // With fewer bars than N, or N below 2, both series stay all zero.
            if(N > nCurCount) return;
            if(N < 2) return;

            float[] arCci = (float[])m_data[0];
            float[] arMa = (float[])m_data[1];

            //典型价格的N周期平均
            double sum = 0;
            for(int i=0;i<N-1;i++)
                sum += GetTypicalPrice(i);

            float lastPrice = 0;
            // lastPrice holds the oldest price of the previous window and is 0 on the first pass,
            // so after bar i is added the sum covers bars i-N+1..i.
            for(int i=N-1;i<nCurCount;i++)
            {
                sum -= lastPrice;
                sum += GetTypicalPrice(i);
                arMa[i] = (float)(sum / N);
                lastPrice = GetTypicalPrice(i - N + 1);
            }

            // Seeded so that a flat first window, whose deviation is zero, copies 0 instead of
            // dividing by zero.
            arCci[N - 2] = 0;
            for(int i=N-1;i<nCurCount;i++)
            {
                double deviation = 0;
                for(int j=i-N+1;j<=i;j++)
                    deviation += Math.Abs(GetTypicalPrice(j) - arMa[i]);

                // Example with N=14, typical price 10, mean 9 and summed deviation 7: 1 / (0.015 *
                // 7/14) ≈ 133.3.
                if(deviation != 0)
                    arCci[i] = (float)((GetTypicalPrice(i) - arMa[i]) / (0.015 * deviation / N));
                else
                    arCci[i] = arCci[i - 1];
            }
        }

        private float GetTypicalPrice(int index)
        {
            return (float)(m_kData[index].High + m_kData[index].Low + m_kData[index].Close) / 3f;
        }
    }
}
