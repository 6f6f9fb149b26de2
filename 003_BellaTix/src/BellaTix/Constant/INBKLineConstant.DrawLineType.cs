namespace BellaTix.Constant
{
    public partial class INBKLineConstant
    {
        /// <summary>
        /// 分析线段类型
        /// </summary>
        public enum DrawLineType
        {
            /// <summary>
            /// Values are explicit so that the numbers stay stable if drawings are saved as
            /// integers.
            /// </summary>
            None = 0,//没有
            TrendLine = 1,//线段
            CrossLine = 2,//交叉线
            HorizontalLine = 3,//水平线
            VerticalLine = 4,//垂直线
            AmericaLineType = 5,//手绘线
            ChannelLineType = 6,//通道线
            GoldenSectionLineType = 7,//黄金分割线
            Label = 8,//文字
            FibonacciLine = 9,//斐波拉契线
            AreaAnalysis = 10,//区域分析
            CrossXLine = 11,//射线
        }
    }
}
