/*
 * String helpers that collapse whitespace and test for a prefix by comparing characters exactly.
 */
using System;
using System.Text.RegularExpressions;

public static class StringExtension
{
    public static string CollapseWhitespaces(this string str, bool trim)
    {
        // Each run of whitespace, including tabs and newlines, becomes one space, so "a \n\tb"
        // becomes "a b".
        str = Regex.Replace(str, @"\s+", " ");
        return trim ? str.Trim() : str;
    }
    // http://stackoverflow.com/questions/444798/case-insensitive-startswith-in-c-sharp/444818#444818
    public static bool FastStartsWith(this string str, string pattern)
    {
        if (pattern == null) throw new ArgumentNullException();

        // An empty pattern skips the loop and matches any string.
        if (str.Length < pattern.Length) return false;
        for (int i = 0, len = pattern.Length; i < len; i++)
        {
            if (str[i] != pattern[i])
                return false;
        }

        return true;
    }
}
