namespace BellaTix.Constant
{
    public partial class INBKLineConstant
    {
        /// <summary>
        /// 绘制状态
        /// </summary>
        public enum DrawingStatus
        {
            /// <summary>
            /// Uses the same step order as the channel-line status.
            /// </summary>
            None = 0,//空
            Begin,//开始
            During1,//绘制通道线第一条线
            During2,//绘制通道线第二条线
            End,//结束
        }
    }
}
