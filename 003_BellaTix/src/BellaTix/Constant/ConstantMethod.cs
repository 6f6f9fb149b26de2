namespace BellaTix.Constant
{
    public class ConstantMethod
    {
        /// <summary>
        /// K线类型名称转周期（INBEKLINE_PERIOD），本组件没有的周期返回0
        /// </summary>
        public static int PaseKlineType(string klineType)
        {
            switch (klineType)
            {
                case "KLINE_M1":
                    return (int)INBKLineConstant.INBEKLINE_PERIOD.EK_MIN1;
                case "KLINE_M5":
                    return (int)INBKLineConstant.INBEKLINE_PERIOD.EK_MIN5;
                case "KLINE_M15":
                    return (int)INBKLineConstant.INBEKLINE_PERIOD.EK_MIN15;
                case "KLINE_M30":
                    return (int)INBKLineConstant.INBEKLINE_PERIOD.EK_MIN30;
                case "KLINE_H1":
                    return (int)INBKLineConstant.INBEKLINE_PERIOD.EK_MIN60;
                case "KLINE_S120":
                    return (int)INBKLineConstant.INBEKLINE_PERIOD.EK_MIN120;
                case "KLINE_S240":
                    return (int)INBKLineConstant.INBEKLINE_PERIOD.EK_MIN240;
                case "KLINE_DAY":
                    return (int)INBKLineConstant.INBEKLINE_PERIOD.EK_DAY;
                case "KLINE_WEEK":
                    return (int)INBKLineConstant.INBEKLINE_PERIOD.EK_WEEK;
                case "KLINE_MON":
                    return (int)INBKLineConstant.INBEKLINE_PERIOD.EK_MONTH;
                default:
                    return 0;
            }
        }
    }
}
