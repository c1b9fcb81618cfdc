/*
 * Turns any value into an int through its string form: null, blank, non-numeric or out-of-range
 * text gives 0, e.g. "12.5".
 */
using System;

namespace EvreTix.Common
{
    public static class DataConverter
    {
        /// <summary>
        /// 转为整数，不是数字时为 0
        /// </summary>
        public static int CLng(object value)
        {
            int result;
            return int.TryParse(Convert.ToString(value), out result) ? result : 0;
        }
    }
}
