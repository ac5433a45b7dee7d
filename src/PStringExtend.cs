/*
 * String helpers that measure the display length of mixed Chinese and ASCII text and turn text
 * into numbers or bool, logging with Debug.LogError and returning 0 or false instead of throwing
 * when parsing fails.
 */
using System;
using System.Globalization;
using System.Text;//编码需要

using UnityEngine;

public static class PStringExtend{

    public static int GetLength(this string str) {
        // Each Chinese character counts as 2: "中a" has 4 UTF-8 bytes and 1 Chinese character, so
        // the result is 3.
        return Encoding.UTF8.GetByteCount(str) - GetChineseCharCount(str);
    }

    /// <summary>
    /// 去除字符串中的空格
    /// </summary>
    /// <returns>返回去除空格后的字符串</returns>
    public static string TrimSpace(this string str)
    {
        return str.Replace(" ", string.Empty);
    }

    //通过（utf-8编码后字符串字节数）-（字符数）除以2得出中文字符个数
    public static int GetChineseCharCount(this string str) {
        int byteCount = Encoding.UTF8.GetByteCount(str) ;
        int leng = str.Length;
        // Assumes each non-ASCII character takes 3 bytes: "中a" gives (4 - 2) / 2 = 1.
        return (byteCount - leng)/2;
    }

    public static int ToInt(this string str)
    {
        try
        {
            // Null, non-numeric or out-of-range text is caught and gives 0.
            return int.Parse(str);
        }
        catch
        {
            Debug.LogError("ToInt error" + str);
            return 0;
        }
    }

    public static uint ToUint(this string str)
    {
        try
        {
            return uint.Parse(str);
        }
        catch
        {
            Debug.LogError("ToUint error" + str);
            return 0;
        }
    }

    public static float ToFloat(this string str)
    {
        try
        {
            // Dotted text (the tables) is read with the invariant culture whatever the device's
            // settings; other text, such as a number written in the current culture, as
            // JsonData.ToString does, falls back to the current culture.
            float value;
            // "1.5" reads as 1.5 on every device; "1,5" fails here, then the current culture
            // parses it, giving 1.5 where the comma is the decimal separator.
            if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            return float.Parse(str);
        }
        catch
        {
            Debug.LogError("ToFloat error" + str);
            return 0;
        }
    }

    public static double ToDouble(this string str)
    {
        try
        {
            double value;
            if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            return double.Parse(str);
        }
        catch
        {
            Debug.LogError("ToDouble error" + str);
            return 0;
        }
    }

    //string转bool类型
    public static bool ToBool(this string str)
    {
        try
        {
            // bool.Parse accepts only "True" or "False" in any letter case, with surrounding
            // spaces allowed; "1" or "yes" gives false after logging.
            return bool.Parse(str);
        }
        catch
        {
            Debug.LogError("ToBool error" + str);
            return false;
        }
    }

    public static long ToLong(this string str)
    {
        try
        {
            return long.Parse(str);
        }
        catch
        {
            Debug.LogError("ToLong error" + str);
            return 0;
        }
    }
}
