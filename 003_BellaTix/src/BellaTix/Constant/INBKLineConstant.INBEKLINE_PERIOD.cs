namespace BellaTix.Constant
{
    public partial class INBKLineConstant
    {
        /// <summary>
        /// K线分类
        /// </summary>
        public enum INBEKLINE_PERIOD
        {
            /// <summary>
            /// Minute periods hold their length in minutes, so they can be used as a minute count.
            /// </summary>
            EK_MIN1 = 1,//1分钟
            EK_MIN5 = 5,//5分钟
            EK_MIN15 = 15,//15
            EK_MIN30 = 30,//30
            EK_MIN60 = 60,//60分钟
            EK_MIN120 = 120,//120分钟
            EK_MIN240 = 240,//240分钟
            /// <summary>
            /// Day, week and month are codes, not minute counts.
            /// </summary>
            EK_DAY = 1500,//日线
            EK_WEEK = 1600,//周线
            EK_MONTH = 1700,//月线
        }
    }
}
