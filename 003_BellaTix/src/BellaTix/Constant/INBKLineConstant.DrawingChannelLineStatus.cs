namespace BellaTix.Constant
{
    public partial class INBKLineConstant
    {
        /// <summary>
        /// 通道线状态
        /// </summary>
        public enum DrawingChannelLineStatus
        {
            /// <summary>
            /// Steps run in order: Begin, then the first line, then the second line, then End.
            /// </summary>
            None = 0,//空
            Begin,//开始
            During1,//绘制通道线第一条线
            During2,//绘制通道线第二条线
            End,//结束
        }
    }
}
