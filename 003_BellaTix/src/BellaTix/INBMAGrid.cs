/*
 * Draws moving-average lines for periods 5, 10, 20 and 30 over the main K-line grid. Draw first
 * copies layout, price range and visible-bar window from PELVONORViewCtl and the main grid. It
 * stops there if the main grid holds no K-line data. Otherwise Calculate fills one float array per
 * period through AverageClose, and each array is drawn as a line in its own indicator colour.
 * DrawTitle reads the same arrays, so it shows values only after Calculate has run.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace BellaTix
{
    /// <summary>
    /// MA线显示模块
    /// </summary>
    public class INBMAGrid : INBKLine.Views.PELVONORGrid
    {
        /// <summary>
        /// Periods in draw order; position i also selects the line colour clIndicator[i] and the
        /// matching m_data array.
        /// </summary>
        private int[] m_nMaDay;                                 // 均线数组 
        private INBKLine.Views.PELVONORGrid m_MainGrid;              // 绘制主图

        public INBMAGrid(INBKLine.Views.PELVONORGrid mainGrid) : base(mainGrid)
        {
            m_MainGrid = mainGrid;
            m_nMaDay = new int[] { 5, 10, 20, 30 };
        }

        public override void Draw(Graphics graphic)
        {
            CalculateRect();
            if (m_MainGrid.m_kData == null || m_MainGrid.m_kData.Count() == 0) return;

            // Rebuilds every array on each draw, so the lines follow the main grid's current data.
            Calculate();
            for (int i = 0; i < m_nMaDay.Count(); i++)
            {
				// Drawing starts at index period-1, so MA5 begins at bar 4 and MA30 at bar 29;
				// clIndicator needs at least as many entries as there are periods.
				DrawLine(graphic, m_data[i] as float[], m_nMaDay[i] - 1, INBKLine.Views.PELVONORGrid.rhColor.clIndicator[i]);
			}
            DrawUserAnalyTechLines(graphic); 
        }

        public override void DrawGrid(Graphics graphic) { }

        public override void Calculate()
        {
            m_data = new System.Collections.ArrayList();
            // m_data is still reset to an empty list here, so DrawTitle draws nothing when there
            // is no data.
            if (m_MainGrid.m_kData == null || m_MainGrid.m_kData.Count() == 0) return;

            for (int i = 0; i < m_nMaDay.Count(); i++)
            {
                // One array per period, sized to the full bar count.
                m_data.Add(new float[m_MainGrid.m_kData.Count()]);
                AverageClose(m_nMaDay[i], m_data[i] as float[]);
            }
        }

        /// <summary>
        /// 在主图左上角写出各均线在 index 处的值
        /// </summary>
        public void DrawTitle(Graphics graphic, int index)
        {
            float x = m_rc.X + 2;
            for (int i = 0; m_data != null && i < m_data.Count; i++)
            {
                float[] values = (float[])m_data[i];
                // Skips a line whose array is shorter than the requested bar.
                if (index >= values.Length) continue;
                // The value is truncated to an integer before formatting, so 12.7 is shown as
                // "12".
                string text = string.Format("MA{0}:{1}", m_nMaDay[i], GetWareShowPriceString(string.Format("{0}", (int)values[index])));
                using (Brush textBrush = new SolidBrush(rhColor.clIndicator[i].Color))
                {
                    graphic.DrawString(text, font, textBrush, x, 0);
                }
                // Each following title starts 4 pixels after the measured width of the previous
                // one.
                x += graphic.MeasureString(text, font).Width + 4;
            }
        }

        private void CalculateRect() 
        {
            m_max = PELVONORViewCtl.HighestPrice;
            m_min = PELVONORViewCtl.LowestPrice;
            m_rc.X = (int)PELVONORViewCtl.ContentOffsetX;
            m_rc.Y = 12;
            m_rc.Width = (int)m_MainGrid.FrameWidth;
            // Subtracts the view offset once for the top and once for the bottom of the frame.
            m_rc.Height = (int)m_MainGrid.FrameHeight - 2 * PELVONORViewCtl.KLineViewOffsetHeight;
            m_kData = m_MainGrid.m_kData;
            
            if (rhColor == null)
              rhColor = new Indicator.PELVONORColorBrush(INBKLineView.DefaultThemeId);
                      

            // The position object is created once and reused on later draws.
            if (m_pos == null) m_pos = new Indicator.PELVONORIndicatorPos();
            m_iTextH = 0;
            m_pos.m_Begin = PELVONORViewCtl.ShowKLineStartIndex;
            // m_End is inclusive: a start of 100 with 50 visible items gives 149.
            m_pos.m_End = PELVONORViewCtl.ShowKLineStartIndex + PELVONORViewCtl.ShowKLineItems.Count() - 1;
            m_pos.m_Ratio = PELVONORViewCtl.ItemSpace; 
        }
    }
}
