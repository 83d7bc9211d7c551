/*
 * Extension helpers that pull numbers, bracketed text and percentages out of store display
 * strings; ToNumericString pairs the raw string with the matched number text and its integer
 * value.
 */
using System.Text.RegularExpressions;
using System;


namespace IAP
{
    public class IAPNumericString
    {
        public string Original;
        public string String;
        public int Numeric;
    }

    public static class IAPUtils
    {
        #region Static methods
        
        /// <summary>
        /// 将字符串转化为数值字符串
        /// </summary>
        /// <param name="s">需要转化的字符串</param>
        /// <returns>转化的数值字符串类</returns>
        public static IAPNumericString ToNumericString(this string s)
        {
            var numericString = new IAPNumericString();
            try
            {
                numericString.Original = s;
                // Matches the first digit run with optional commas and decimals; "1,200 coins"
                // gives String "1,200" and Numeric 1200.
                GroupCollection groups = Regex.Match(s, @"((\d)+(,?))+(\.\d+)?").Groups;
                numericString.String = groups[0].Value.Trim();
                // Any exception, from a decimal, an empty match, overflow or null input, is
                // swallowed and leaves Numeric 0; "4.99" keeps String "4.99" but Numeric 0.
                numericString.Numeric = Convert.ToInt32(numericString.String.Replace(",", string.Empty));
            }
            catch { }
            return numericString;
        }

        /// <summary>
        /// 去除字符串中的()
        /// </summary>
        /// <param name="s">原始字符串</param>
        /// <returns>保留的字符串</returns>
        public static string WithoutBrackets(this string s)
        {
            // The match is non-greedy, so "100 Gems (Bonus) (x2)" becomes "100 Gems".
            return new Regex(@"(\(.*?\))", RegexOptions.Singleline | RegexOptions.IgnoreCase).Replace(s, string.Empty).Trim();
        }

        /// <summary>
        /// 从字符串中智能识别赠送信息
        /// </summary>
        /// <param name="s">原始字符串</param>
        /// <returns>赠送信息</returns>
        public static string FreeString(this string s)
        {
            var percentageMatches = Regex.Matches(s, @"\d+%", RegexOptions.None);
            // Only the first percentage counts: "Buy 20% more, 5% off" gives "20%".
            if (percentageMatches.Count > 0) return percentageMatches[0].ToString();
            return string.Empty;
        }
        #endregion Static methods
    }
}
