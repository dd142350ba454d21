/*
 * Lenient conversions that return a fallback instead of throwing.
 */
using System;

namespace AliV2CR
{
    public static class SIString
    {
        /// <summary>
        /// 转为decimal，不能转换时为0
        /// </summary>
        public static decimal TryDec(this string s)
        {
            decimal d;
            // Null becomes empty and spaces are trimmed, so " 12.5 " gives 12.5 and "abc" gives 0;
            // parsing uses the current culture.
            return decimal.TryParse((s ?? "").Trim(), out d) ? d : 0;
        }

        /// <summary>
        /// 转为int，不能转换时为0
        /// </summary>
        public static int TryInt(string s)
        {
            int i;
            // "1.5" is not an int and gives 0.
            return int.TryParse((s ?? "").Trim(), out i) ? i : 0;
        }

        /// <summary>
        /// 转为DateTime，不能转换时为def
        /// </summary>
        public static DateTime TryDateTime(object o, DateTime def)
        {
            DateTime dt;
            if (o is DateTime)
            {
                return (DateTime)o;
            }
            // A DateTime is returned unchanged; anything else is parsed from its ToString text.
            return o != null && DateTime.TryParse(o.ToString(), out dt) ? dt : def;
        }
    }
}
