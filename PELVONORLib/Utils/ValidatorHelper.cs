/*
 * Regex checks that return false for null: a mainland mobile number, and a non-empty run of ASCII
 * digits.
 */
using System.Text.RegularExpressions;

namespace PELVONOR.Utils
{
    public static class ValidatorHelper
    {
        /// <summary>
        /// 中国大陆手机号：1 开头的 11 位数字
        /// </summary>
        public static bool IsMobilePhoneCN(string value)
        {
            // The second digit must be 3 to 9, so "13800000000" passes and "12800000000" fails.
            return value != null && Regex.IsMatch(value, @"^1[3-9][0-9]{9}$");
        }

        public static bool IsNumeric(string value)
        {
            return value != null && Regex.IsMatch(value, @"^[0-9]+$");
        }
    }
}
