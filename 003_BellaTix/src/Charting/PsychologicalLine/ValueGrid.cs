/*
 * Computes and draws a psychological-line indicator: for periods 12 and 6, each value is the
 * percentage of the last N close-to-close changes that were rises. Draw reruns Calculate on every
 * call, resets the range, lets the base class measure each series, then draws axes, one line per
 * period in the matching indicator colour, and user analysis lines. Calculate fills the shared
 * m_data list slot by slot, in the same order as m_periods, and CalculateUpRatio keeps a sliding
 * count of rises. The static helpers only cast object arguments to list, model and grid types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Collections;
using BellaTix;
using BellaTix.INBKLine.Views;

namespace Charting.PsychologicalLine
{
    class ValueGrid : PELVONORGrid
    {
        /// <summary>
        /// Holds an int[] of look-back lengths; position i picks data slot i in m_data and
        /// indicator colour i when drawing.
        /// </summary>
        private object m_periods;

        /// <summary>
        /// PSY：12日、6日
        /// </summary>
        public ValueGrid(INBKLineView view) : base(view)
        {
            m_periods = new int[] { 12, 6 };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Draw(Graphics graphics)
        {
            int periodIndex, lineIndex;
            if (m_kData == null)
            {
                return;
            }
            // Calculate runs on every draw, so the series always match the current m_kData before
            // the range is measured.
            RecalculateGrid(this);
            // The range is reset to opposite extremes before GetValueMaxMin visits each series;
            // PSY values themselves lie between 0 and 100.
            m_max = -10000;
            m_min = 10000;
            for (periodIndex = 0; periodIndex < ((int[])m_periods).Count<int>(); periodIndex++)
            {
                GetValueMaxMin((float[])m_data[periodIndex], ((int[])m_periods)[periodIndex]);
            }
            DrawCoordinate(graphics, 2, 1);
            for (lineIndex = 0; lineIndex < ((int[])m_periods).Count<int>(); lineIndex++)
            {
                // Entries below index period are never written by CalculateUpRatio and stay zero.
                DrawLine(graphics, (float[])m_data[lineIndex], ((int[])m_periods)[lineIndex], PELVONORGrid.rhColor.clIndicator[lineIndex]);
            }
            DrawUserAnalyTechLines(graphics);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DrawGrid(Graphics graphics)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Calculate()
        {
            int lineIndex, periodIndex;
            // Three zero-filled slots are created for the two periods, each as long as the bar
            // list.
            m_data = new ArrayList();
            for (lineIndex = 0; lineIndex < 3; lineIndex++)
            {
                m_data.Add(new float[CountItems(m_kData)]);
            }
            if (m_kData == null)
            {
                return;
            }
            if (m_kData.Count == 0)
            {
                return;
            }
            for (periodIndex = 0; periodIndex < ((int[])m_periods).Count<int>(); periodIndex++)
            {
                // A period longer than the data, or a non-positive one, leaves its slot as the
                // zero-filled array created above.
                if (((int[])m_periods)[periodIndex] > m_kData.Count)
                {
                    continue;
                }
                if (((int[])m_periods)[periodIndex] <= 0)
                {
                    continue;
                }
                SetDataItem(m_data, periodIndex, new float[m_kData.Count]);
                CalculateUpRatio(((int[])m_periods)[periodIndex], (float[])m_data[periodIndex]);
            }
        }

        /// <summary>
        /// Sliding count of rising closes over the last period changes. Example with period 6: the
        /// warm-up loop counts changes 1..5; at current 6 change 6 is added, covering changes 1..6;
        /// if 4 of them rose, values[6] = 4 / 6 * 100 ≈ 66.67. Change 1 is then removed, so index 7
        /// sees changes 2..7.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CalculateUpRatio(int period, float[] values)
        {
            double upCount;
            int index, current, leaving;
            if (values == null)
            {
                return;
            }
            upCount = 0;
            // Only period - 1 changes are counted here, so adding the change at current completes
            // a window of exactly period changes.
            for (index = 1; index < period; index++)
            {
                if (GetClosePrice(m_kData[index]) > GetClosePrice(m_kData[index - 1]))
                {
                    upCount++;
                }
            }
            for (current = period; current < CountItems(m_kData); current++)
            {
                if (GetClosePrice(m_kData[current]) > GetClosePrice(m_kData[current - 1]))
                {
                    upCount++;
                }
                values[current] = (float)(upCount / period * 100d);
                // The oldest change in this window is dropped after the value is stored, ready for
                // the next bar.
                leaving = current - period + 1;
                if (GetClosePrice(m_kData[leaving]) > GetClosePrice(m_kData[leaving - 1]))
                {
                    upCount--;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void RecalculateGrid(object grid)
        {
            ((PELVONORGrid)grid).Calculate();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDataItem(object list, int index)
        {
            return ((ArrayList)list)[index];
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int CountItems(object items)
        {
            // The argument must be a List<INBKLineItemModel>; any other type makes the cast throw
            // InvalidCastException.
            return ((List<INBKLineItemModel>)items).Count;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int AppendItem(object list, object item)
        {
            return ((ArrayList)list).Add(item);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDataItem(object list, int index, object item)
        {
            ((ArrayList)list)[index] = item;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static uint GetClosePrice(object item)
        {
            return ((INBKLineItemModel)item).Close;
        }
    }
}
