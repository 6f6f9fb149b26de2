/*
 * Smooths closing prices from m_kData into two float buffers in m_data, an exponential average
 * followed by three Average passes that swap between the buffers, and draws them as two lines.
 * Draw recalculates the buffers, scans both for the value range, draws the axes and then the
 * lines. The start indices used for drawing come from the periods in m_params, so Calculate and
 * Draw must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineIndicators
{
    class LineIndicatorGrid : BellaTix.INBKLine.Views.PELVONORGrid
    {
        /// <summary>
        /// Holds an int array of the smoothing period and the signal period, cast back to int[]
        /// wherever it is read.
        /// </summary>
        private object m_params;

        /// <summary>
        /// TRIX: triple smoothing period 12, signal line 9.
        /// </summary>
        public LineIndicatorGrid(BellaTix.INBKLineView view) : base(view)
        {
            m_params = new int[] { 12, 9 };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Draw(System.Drawing.Graphics g)
        {
            if (m_kData == null)
            {
                return;
            }

            Calculate();
            Calculate();

            m_max = -10000.0f;
            m_min = 10000.0f;
            // With periods 12 and 9, the first line is scaled and drawn from index 12*3-3 = 33,
            // and the second from 33+9-1 = 41.
            GetValueMaxMin((float[])m_data[0], ((int[])m_params)[0] * 3 - 3);
            GetValueMaxMin((float[])m_data[1], ((int[])m_params)[0] * 3 - 3 + ((int[])m_params)[1] - 1);
            DrawCoordinate(g, 2, 1);

            DrawLine(g, (float[])m_data[0], ((int[])m_params)[0] * 3 - 3, BellaTix.INBKLine.Views.PELVONORGrid.rhColor.clIndicator[0]);
            DrawLine(g, (float[])m_data[1], ((int[])m_params)[0] * 3 - 3 + ((int[])m_params)[1] - 1, BellaTix.INBKLine.Views.PELVONORGrid.rhColor.clIndicator[1]);

            DrawUserAnalyTechLines(g);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DrawGrid(System.Drawing.Graphics g)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Calculate()
        {
            m_data = new System.Collections.ArrayList();
            for (int i = 0; i < 2; i++)
            {
                m_data.Add(new float[m_kData.Count]);
            }

            if (m_kData == null)
            {
                return;
            }
            if (Enumerable.Count<BellaTix.INBKLineItemModel>(m_kData) <= 0)
            {
                return;
            }

            // The Average calls chain their first arguments 11, 22 and 33, one period minus one
            // apart, and alternate the source and target buffers, so the final results end in
            // data[0] and data[1].
            CalculateEma(((int[])m_params)[0], (float[])m_data[0]);
            Average(((int[])m_params)[0] - 1, m_kData.Count, ((int[])m_params)[0], (float[])m_data[0], (float[])m_data[1]);
            Average(((int[])m_params)[0] * 2 - 2, m_kData.Count, ((int[])m_params)[0], (float[])m_data[1], (float[])m_data[0]);
            Average(((int[])m_params)[0] * 3 - 3, m_kData.Count, ((int[])m_params)[1], (float[])m_data[0], (float[])m_data[1]);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CalculateEma(System.Int32 period, System.Single[] values)
        {
            // For period 12 the factor is 2/13; after closes 10 and 23 the average becomes
            // (23-10)*2/13+10 = 12.
            System.Single factor = 2f / (period + 1);
            // The series is seeded with the first close, so there is no warm-up gap at index 0.
            values[0] = (float)m_kData[0].Close;
            for (int i = 1; i < m_kData.Count; i++)
            {
                values[i] = (((float)m_kData[i].Close - values[i - 1]) * factor) + values[i - 1];
            }
        }
    }
}
