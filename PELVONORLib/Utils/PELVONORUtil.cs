/*
 * Extension checks on strings and a local-date helper, each regex check returning false for null.
 */
using System;
using System.Text.RegularExpressions;

namespace PELVONOR.Utils
{
    public static class PELVONORUtil
    {
        /// <summary>
        /// True for an empty string as well as for null.
        /// </summary>
        public static bool IsStringValueNull(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsEmailFormat(this string value)
        {
            return value != null && Regex.IsMatch(value, @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
        }

        /// <summary>
        /// 只含数字和字母
        /// </summary>
        public static bool IsNumOrAZ(this string value)
        {
            return value != null && Regex.IsMatch(value, @"^[0-9A-Za-z]+$");
        }

        /// <summary>
        /// 只含数字（可为空）
        /// </summary>
        public static bool CheckPhoneNo(string value)
        {
            // The * lets an empty string pass, and no length is checked.
            return value != null && Regex.IsMatch(value, @"^[0-9]*$");
        }

        public static string GetCurrentDate()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }
    }
}
