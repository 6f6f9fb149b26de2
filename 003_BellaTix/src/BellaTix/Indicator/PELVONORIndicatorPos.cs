namespace BellaTix.Indicator
{
    /// <summary>
    /// 面板显示的K线范围：m_Begin..m_End（含），每根K线宽 m_Ratio 像素
    /// </summary>
    public class PELVONORIndicatorPos
    {
        public int m_Begin;
        public int m_End;
        public float m_Ratio = 1;

        /// <summary>
        /// 宽 width 的区域显示最后能放下的 count 根中的几根
        /// </summary>
        public void GetScreen(int width, int count)
        {
            m_End = count - 1;
            m_Begin = System.Math.Max(0, count - (int)(width / m_Ratio));
        }
    }
}
