/*
 * Computes and draws two bias lines, each giving the percentage by which a bar's close price
 * differs from a per-period base value. Draw calls Calculate on every paint, so the lines always
 * follow the current bar data. Calculate allocates the result arrays in m_data, and CalculateBias
 * fills one array per period. Draw then gathers the value range across both lines, draws the axes,
 * and draws each line in its indicator colour.
 */
using BellaTix.INBKLine.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using BellaTix;
using System.Drawing;
using System.Collections;
namespace IndicatorCharts
{
    class IndicatorGridView:PELVONORGrid
    {
        /// <summary>
        /// Periods for the two lines; index i here matches array i in m_data and colour i in
        /// clIndicator.
        /// </summary>
        private int[] _fieldId;

        /// <summary>
        /// BIAS: 6 and 12 days (Calculate computes only two lines).
        /// </summary>
        public IndicatorGridView(INBKLineView view) : base(view)
        {
            _fieldId = new int[] { 6, 12 };
        }

        public override void Draw(Graphics g)
        {
            if (m_kData == null)
            {
                return;
            }
            RecalculateGrid(this);
            // The range is reset to opposite extremes before GetValueMaxMin gathers it again for
            // the current data.
            m_max = -1e+38f;
            m_min = 1e+38f;
            int indexField = 0;
            while (indexField < Enumerable.Count<int>(_fieldId))
            {
                GetValueMaxMin(GetItemAt(m_data, indexField) as float[], _fieldId[indexField]);
                indexField++;
            }
            DrawCoordinate(g, 2, 1);
            int index = 0;
            while (index < Enumerable.Count<int>(_fieldId))
            {
                DrawLine(g, GetItemAt(m_data, index) as float[], _fieldId[index], rhColor.clIndicator[index]);
                index++;
            }
            DrawUserAnalyTechLines(g);
        }
        public override void DrawGrid(Graphics g)
        {
        }

        void CalculateBias(int period, float[] values)
        {
            if (values == null)
            {
                return;
            }
            AverageClose(period, values);
            // AverageClose runs first, and its result in each slot becomes the base for that bar;
            // slots before period - 1 are left as AverageClose set them.
            values[period - 2] = 0.0F;
            int i = period - 1;
            while (i < GetItemCount(m_kData))
            {
                if (values[i] == 0.0F)
                {
                    // A zero base would divide by zero, so the previous bar's bias is carried
                    // forward instead.
                    values[i] = values[i - 1];
                }
                else
                {
                    // For example, a close of 105 against a base of 100 gives (105 - 100) / 100 *
                    // 100 = 5.
                    values[i] = ((float)GetClosePrice(m_kData[i]) - values[i]) / values[i] * 100.0f;
                }
                i++;
            }
        }

        public override void Calculate()
        {
            if (m_kData == null)
            {
                return;
            }
            m_data = new ArrayList();
            int indexData = 0;
            // Three arrays are allocated, but only the first two are filled.
            while (indexData < 3)
            {
                AddItem(m_data, new float[GetItemCount(m_kData)]);
                indexData++;
            }
            if (m_kData == null || Enumerable.Count<INBKLineItemModel>(m_kData) <= 0)
            {
                return;
            }
            int index = 0;
            while (index < 2)
            {
                // A period longer than the bar count, or not positive, is skipped, so that line
                // stays all zeros.
                if (_fieldId[index] <= GetItemCount(m_kData) && _fieldId[index] > 0)
                {
                    CalculateBias(_fieldId[index], GetItemAt(m_data, index) as float[]);
                }
                index++;
            }
        }

        internal static void RecalculateGrid(object grid)
        {
            ((PELVONORGrid)grid).Calculate();
        }

        internal static object GetItemAt(object list, int index)
        {
            return ((ArrayList)list)[index];
        }

        internal static int GetItemCount(object kData)
        {
            return ((List<INBKLineItemModel>)kData).Count;
        }

        internal static int AddItem(object list, object item)
        {
            return ((ArrayList)list).Add(item);
        }

        internal static uint GetClosePrice(object item)
        {
            return ((INBKLineItemModel)item).Close;
        }
    }
}
