/*
 * Static helpers that format a double to a chosen precision, parse a double with a zero fallback,
 * and draw a dotted line piece by piece with GDI+; they share no state.
 */
namespace BellaTix.Constant
{
    using System;
    using System.Linq;
    using System.Drawing;

    /// <summary>
    /// Common 类
    /// </summary>
    public class Common
    {
        #region 静态方法

        public static int GetProductType(string strCode)
        {
            // Returns 1 for every input; strCode is not read.
            return 1;
        }

        public static string FloatToString(double f, int iPrecision)
        {
            // Precision zero uses its own looked-up format through string.Format rather than a
            // built one.
            if (iPrecision == 0)
            {
                return string.Format(ResourceTable.Lookup.qJTUhRopRO(0), f);
            }

            string strFormat = ResourceTable.Lookup.qJTUhRopRO(10);
            // Appends one looked-up piece per decimal place, so precision 3 gives the base plus
            // three pieces; a negative precision adds none.
            for (int index = 0; index < iPrecision; index++)
            {
                strFormat += ResourceTable.Lookup.qJTUhRopRO(18);
            }

            return f.ToString(strFormat);
        }

        /// <summary>
        /// 画虚线 DrawPath是无法画单点虚线的，故自己画
        /// </summary>
        /// <param name="g">Graphics对象</param>
        /// <param name="pen">画笔</param>
        /// <param name="x1">起点x坐标</param>
        /// <param name="y1">起点y坐标</param>
        /// <param name="x2">终点x坐标</param>
        /// <param name="y2">终点y坐标</param>
        public static void DrawDotLine(Graphics g, Pen pen, int x1, int y1, int x2, int y2)
        {
            // Length is truncated to whole pixels and halved: (0,0) to (10,0) gives 5 slices, and
            // odd slices 1 and 3 draw 2→4 and 6→8.
            int iTotal = (int)Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
            int iDivide = iTotal / 2;

            // Below 2 pixels iDivide is 0, so the loop never runs and nothing divides by it.
            for (int c = 0; c < iDivide; c++)
            {
                if ((c % 2) == 1)
                {
                    g.DrawLine(pen, x1 + (x2 - x1) * c / iDivide, y1 + (y2 - y1) * c / iDivide, x1 + (x2 - x1) * (c + 1) / iDivide, y1 + (y2 - y1) * (c + 1) / iDivide);
                }
            }
        }

        /// <summary>
        /// 转化为double
        /// </summary>
        /// <param name="str">待转字符串.</param>
        /// <returns>返回结果.</returns>
        public static double SafeGetDouble(string str)
        {
            double reValue = 0.0;
            // Null or unparsable input yields 0.0, the same as a real zero; parsing follows the
            // current culture.
            if (double.TryParse(str, out reValue))
            {
                return reValue;
            }

            return 0.0;
        }
        #endregion
    }
}
