namespace BellaTix.Constant
{
    public partial class INBKLineConstant
    {
        /// <summary>
        /// K线柱的样式
        /// </summary>
        public enum KLineStyle
        {
            /// <summary>
            /// Numbered 0 and 1 by declaration order.
            /// </summary>
            LeftStyle,//左线
            RightStyle,//右线
        }
    }
}
