/*
 * Computes and draws a relative-strength indicator for periods 6, 12 and 24: each value is the
 * share of total close-to-close movement in a sliding window that came from rises, scaled to
 * 0–100. Draw exits when no bar data is set; otherwise DrawIndicator recomputes every series
 * through Calculate, resets the range, lets the base class measure each series, then draws axes,
 * three lines in indicator colours and user analysis lines. Calculate fills m_data slot i for
 * period i through CalculateStrength. The static helpers cast object arguments to list and model
 * types.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using BellaTix;
using BellaTix.INBKLine.Views;

namespace TrendGridCharts
{
    class TrendGrid : PELVONORGrid
    {
        /// <summary>
        /// Holds an int[] of three look-back lengths; the loops below hard-code three entries to
        /// match it, and index i also selects the line colour.
        /// </summary>
        private object m_periods;

        /// <summary>
        /// RSI：6、12、24日
        /// </summary>
        public TrendGrid(INBKLineView view) : base(view)
        {
            m_periods = new int[] { 6, 12, 24 };
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Draw(Graphics graphics)
        {
            if (m_kData == null)
            {
                return;
            }
            DrawIndicator(graphics);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawIndicator(Graphics graphics)
        {
            int periodIndex, lineIndex;
            RecalculateGrid(this);
            // The maximum starts at zero and the minimum high before GetValueMaxMin visits each
            // series; the values lie between 0 and 100.
            m_max = 0;
            m_min = 10000;
            for (periodIndex = 0; periodIndex < 3; periodIndex++)
            {
                GetValueMaxMin((float[])GetDataItem(m_data, periodIndex), ((int[])m_periods)[periodIndex]);
            }
            DrawCoordinate(graphics, 2, 1);
            for (lineIndex = 0; lineIndex < 3; lineIndex++)
            {
                DrawLine(graphics, (float[])GetDataItem(m_data, lineIndex), ((int[])m_periods)[lineIndex], PELVONORGrid.rhColor.clIndicator[lineIndex]);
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
            // One zero-filled slot per period, as long as the bar list, so a skipped period still
            // yields a series of zeros.
            m_data = new ArrayList();
            for (lineIndex = 0; lineIndex < 3; lineIndex++)
            {
                AppendItem(m_data, new float[CountItems(m_kData)]);
            }
            if (m_kData == null)
            {
                return;
            }
            if (CountItems(m_kData) == 0)
            {
                return;
            }
            for (periodIndex = 0; periodIndex < 3; periodIndex++)
            {
                CalculateStrength(((int[])m_periods)[periodIndex], (float[])GetDataItem(m_data, periodIndex));
            }
        }

        /// <summary>
        /// Keeps running sums of rises (gain) and falls (loss) over a sliding window and stores
        /// gain / (gain + loss) * 100. Example with period 6: the warm-up sums changes 1..5 and
        /// writes values[5]; at current 6 the sums cover changes 1..6, so rises totalling 12 and
        /// falls totalling 4 give 12 / 16 * 100 = 75. The change that leaves the window is
        /// subtracted at the start of the next iteration.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CalculateStrength(int period, float[] values)
        {
            float gain, loss;
            int index, current;
            float leavingLoss, leavingGain;
            // Too few bars or a non-positive period leaves the whole series at zero.
            if (period > CountItems(m_kData))
            {
                return;
            }
            if (period < 1)
            {
                return;
            }
            gain = 0;
            loss = 0;
            for (index = 1; index < period; index++)
            {
                // An unchanged close adds a zero loss; each difference is taken larger minus
                // smaller because Close is unsigned and a reversed subtraction would wrap around.
                if (GetClosePrice(m_kData[index]) <= GetClosePrice(m_kData[index - 1]))
                {
                    loss += (float)(GetClosePrice(m_kData[index - 1]) - GetClosePrice(m_kData[index]));
                }
                else
                {
                    gain += (float)(GetClosePrice(m_kData[index]) - GetClosePrice(m_kData[index - 1]));
                }
            }
            if (gain + loss != 0)
            {
                values[period - 1] = gain / (gain + loss) * 100;
            }
            else
            {
                // A warm-up window with no movement has nothing to divide by, so the midpoint 50
                // is written.
                values[period - 1] = 50;
            }
            leavingGain = leavingLoss = 0;
            for (current = period; current < CountItems(m_kData); current++)
            {
                // Removes the change that left the window at the end of the previous iteration; on
                // the first pass both amounts are zero.
                gain -= leavingGain;
                loss -= leavingLoss;
                if (GetClosePrice(m_kData[current]) <= GetClosePrice(m_kData[current - 1]))
                {
                    loss += (float)(GetClosePrice(m_kData[current - 1]) - GetClosePrice(m_kData[current]));
                }
                else
                {
                    gain += (float)(GetClosePrice(m_kData[current]) - GetClosePrice(m_kData[current - 1]));
                }
                if (gain + loss != 0)
                {
                    values[current] = gain / (gain + loss) * 100;
                }
                else
                {
                    // With no movement in the window the previous value is carried forward instead
                    // of dividing by zero.
                    values[current] = values[current - 1];
                }
                leavingGain = leavingLoss = 0;
                // The change at current - period + 1 is the oldest one now in the window; it is
                // saved here and subtracted next iteration, before the new change is added.
                if (GetClosePrice(m_kData[current - period + 1]) <= GetClosePrice(m_kData[current - period]))
                {
                    leavingLoss = (float)(GetClosePrice(m_kData[current - period]) - GetClosePrice(m_kData[current - period + 1]));
                }
                else
                {
                    leavingGain = (float)(GetClosePrice(m_kData[current - period + 1]) - GetClosePrice(m_kData[current - period]));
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
        internal static uint GetClosePrice(object item)
        {
            return ((INBKLineItemModel)item).Close;
        }
    }
}
