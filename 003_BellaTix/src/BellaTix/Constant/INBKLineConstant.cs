/*
 * Shared chart constants and formatters: static brushes, the indicator panel name prefix, pen
 * width tables, and helpers that turn packed integer times, dates and prices into display strings.
 * Each time or date helper first checks the decimal digit count and returns an empty string when
 * it does not match. The brushes are static fields, so every user of the class shares the same
 * instances.
 */
using System;
using System.Windows.Media;

namespace BellaTix.Constant
{
    public partial class INBKLineConstant
    {
        /// <summary>
        /// 红色
        /// </summary>
        public static System.Windows.Media.Brush RedBrush = new SolidColorBrush(Colors.Red);

        /// <summary>
        /// 绿色
        /// </summary>
        public static System.Windows.Media.Brush GreenBrush = new SolidColorBrush(Colors.Green);

        /// <summary>
        /// 蓝色
        /// </summary>
        public static System.Windows.Media.Brush BlueBrush = new SolidColorBrush(Colors.Blue);

        /// <summary>
        /// 指标面板的行名、控件名前缀
        /// </summary>
        public const string NAME_TECH = "TechGrid";

        /// <summary>
        /// Eleven rows of twelve factors, one row per style named in the trailing comments, with
        /// the ninth row all zeros.
        /// </summary>
        public static float[,] MT4ITEMWIDTHRATE_bak = { 
            {0.6f, 0.8f, 1f, 1.3f, 1.6f, 2.0f, 2.6f, 3.3f, 4.6f, 6.3f, 8.6f, 12.0f}, //黑色
            {0.5f, 0.6f, 0.8f, 1.0f, 1.2f, 1.5f, 2.0f, 2.7f, 3.7f, 4.5f, 6.0f, 9.0f},//买牛
            {0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 1.0f, 1.3f, 1.6f, 2.2f, 3.5f, 5.2f, 7.5f}, //卖熊
            {0.6f, 0.8f, 1f, 1.3f, 1.6f, 2.0f, 2.6f, 3.3f, 4.6f, 6.3f, 8.6f, 12.0f}, //line
            {0.6f, 0.8f, 1f, 1.3f, 1.6f, 2.0f, 2.6f, 3.3f, 4.6f, 6.3f, 8.6f, 12.0f}, //上方竖线
            {0.6f, 0.8f, 1f, 1.3f, 1.6f, 2.0f, 2.6f, 3.3f, 4.6f, 6.3f, 8.6f, 12.0f}, //下方竖线
            {0.5f, 0.6f, 0.8f, 1.0f, 1.2f, 1.5f, 2.0f, 2.7f, 3.7f, 4.5f, 6.0f, 9.0f},//买牛十字型
            {0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 1.0f, 1.3f, 1.6f, 2.2f, 3.5f, 5.2f, 7.5f},//卖熊十字型
            {0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f},
            {0.6f, 0.8f, 1f, 1.3f, 1.6f, 2.0f, 2.6f, 3.3f, 4.6f, 6.3f, 8.6f, 12.0f},//tick
            {0.6f, 0.8f, 1f, 1.3f, 1.6f, 2.0f, 2.6f, 3.3f, 4.6f, 6.3f, 8.6f, 12.0f},//粗line
        };

        /// <summary>
        /// 画笔宽度从1-12
        /// </summary>
        public static float[] MT4ITEMWIDTHRATE = {
            0.8f, 1.0f, 1.6f, 2.2f, 3.2f, 4.4f, 6.2f, 8.8f, 12.2f, 17.6f, 25.0f, 35.4f
        };

        /// <summary>
        /// Formats a six-digit HHMMSS value as HH:MM, e.g. 143015 gives "14:30"; five-digit values
        /// such as 93000 give an empty string.
        /// </summary>
        public static string TimeToHHMMStringFromUInt32(uint n_time)//转换成的时间
        {
            string string_time = string.Format("{0}", n_time);
            if (string_time.Length != 6)
            {
                return "";
            }
            string result = string_time.Substring(0, 2) + ":" + string_time.Substring(2, 2);
            return result;
        }

        /// <summary>
        /// Same digit check as above, but keeps seconds: 143015 becomes "14:30:15".
        /// </summary>
        public static string TimeToHHMMSSssFromUInt32(uint n_time)//转换成的时间
        {
            String sFiveMinuteTime = string.Format("{0}", n_time);
            if (sFiveMinuteTime.Length != 6)
            {
                return "";
            }
            String[] vstr = new String[5];
            vstr[0] = sFiveMinuteTime.Substring(0, 2);
            vstr[1] = ":";
            vstr[2] = sFiveMinuteTime.Substring(2, 2);
            vstr[3] = ":";
            vstr[4] = sFiveMinuteTime.Substring(4, 2);
            return String.Concat(vstr);
        }

        /// <summary>
        /// Expects eight digits YYYYMMDD and splits them 4-2-2 with dashes; any other length yields
        /// an empty string.
        /// </summary>
        public static string DateToYYYYMMDDFromUInt32(uint n_time)//转换成的时间
        {
            String dateString = String.Concat(n_time);
            if (dateString.Length != 8)
            {
                return "";
            }
            String[] vstr = new String[5];
            vstr[0] = dateString.Substring(0, 4);
            vstr[1] = "-";
            vstr[2] = dateString.Substring(4, 2);
            vstr[3] = "-";
            vstr[4] = dateString.Substring(6, 2);
            String result = String.Concat(vstr);
            return result;
        }

        /// <summary>
        /// Uses the same eight-digit check but keeps only the month and day digits, joined by a
        /// dash.
        /// </summary>
        public static string DateToMMDDFromUInt32(uint n_time)//转换成的时间
        {
            String dateString = String.Concat(n_time);
            if (dateString.Length != 8)
            {
                return "";
            }
            string result = dateString.Substring(4, 2) + "-" + dateString.Substring(6, 2);
            return result;
        }

        /// <summary>
        /// Parses a price string and divides it by 1000 for display, e.g. "12345" gives "12.345";
        /// null or unparsable input gives "0".
        /// </summary>
        public static string GetShowPriceString(String priceValue)
        {
            Double Value = 0.0, FValue;
            if (priceValue == null)
            {
                return String.Format("{0}", Value);
            }

            Double parsedValue;
            // An empty string is tested as "0.0", so it passes and later shows as 0 instead of
            // taking the failure branch.
            if (!Double.TryParse(priceValue.Length == 0 ? "0.0" : priceValue, out parsedValue))
            {
                return String.Format("{0}", Value);
            }

            if (priceValue.Length == 0)
            {
                priceValue = "0.0";
            }
            // Parse cannot fail here because the same text already passed TryParse above, and both
            // use the current culture.
            FValue = Double.Parse(priceValue);
            // Formatting uses the current culture, so the decimal separator in the result follows
            // the machine's settings.
            return String.Format("{0}", (FValue / 1000));
        }
    }
}
