namespace BellaTix.Constant
{
    public partial class INBKLineConstant
    {
        /// <summary>
        /// k线类型
        /// </summary>
        public enum KLineType
        {
            /// <summary>
            /// Starts at 0 and the following members count up, so inserting a member shifts later
            /// values.
            /// </summary>
            LineType_K = 0,//K线
            LineType_USA,//美国线
            LineType_POLY,//成交量柱状线
            LineType_TREND_POLY,//分时成交量柱状线(红绿)
        }
    }
}
