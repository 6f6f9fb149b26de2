/*
 * Builds one fixed set of System.Drawing pens and brushes for the chart panels on a dark
 * background: red for rises, green for falls, white for unchanged bars, dark red for grid lines
 * and silver for numbers. Panels read the public fields directly.
 */
using System.Drawing;

namespace BellaTix.Indicator
{
    /// <summary>
    /// K线各面板共用的画笔和画刷（深色背景）
    /// </summary>
    public class PELVONORColorBrush
    {
        public Pen clBorderGrid;
        public Pen clGrid;
        public Pen clIncrease;
        public Pen clDecrease;
        public Pen clKLineUp;
        public Pen clKLineDown;
        public Pen clKLineEqual;
        public Pen clUSALine;
        public Pen clPolyLine;
        public Pen clTrendGridPen;
        public Pen[] clIndicator;
        public Brush clKLineDownBrush;
        public Brush clKLineEqualBrush;
        public Brush clTrendRedBrush;
        public Brush clTrendGreeBrush;
        public Brush clFlotBackBrush;
        public Brush clNumberBrush;

        /// <summary>
        /// 每个主题都用这一套颜色
        /// </summary>
        public PELVONORColorBrush(int theme)
        {
            clBorderGrid = new Pen(Color.FromArgb(176, 0, 0));
            // The grid and trend grid pens are dotted and darker than the border pen.
            clGrid = new Pen(Color.FromArgb(96, 0, 0)) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot };
            clIncrease = new Pen(Color.Red);
            clDecrease = new Pen(Color.FromArgb(0, 231, 0));
            clKLineUp = new Pen(Color.Red);
            clKLineDown = new Pen(Color.FromArgb(0, 231, 0));
            clKLineEqual = new Pen(Color.White);
            clUSALine = new Pen(Color.White);
            clPolyLine = new Pen(Color.White);
            clTrendGridPen = new Pen(Color.FromArgb(96, 0, 0)) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot };
            // Indexed by series number: IndicatorGrid draws its first and second WR lines white
            // and yellow, and KLineGrid draws the mid, upper and lower bands white, yellow and
            // magenta; the six entries limit how many series a grid can colour this way.
            clIndicator = new Pen[] { new Pen(Color.White), new Pen(Color.Yellow), new Pen(Color.Magenta), new Pen(Color.Lime), new Pen(Color.Cyan), new Pen(Color.Orange) };
            clKLineDownBrush = new SolidBrush(Color.FromArgb(0, 231, 0));
            clKLineEqualBrush = new SolidBrush(Color.White);
            clTrendRedBrush = new SolidBrush(Color.Red);
            clTrendGreeBrush = new SolidBrush(Color.FromArgb(0, 231, 0));
            clFlotBackBrush = new SolidBrush(Color.FromArgb(0, 0, 128));
            clNumberBrush = new SolidBrush(Color.Silver);
        }
    }
}
