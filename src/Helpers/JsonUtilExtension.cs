/*
 * Turns JSON whose nested objects or arrays are stored as escaped, quoted strings into plain
 * nested JSON.
 */
using System;
using System.Text.RegularExpressions;

namespace JalreVo.Helpers
{
    public static class JsonUtilExtension
    {
        public static string ToUnescapedJson(this string json)
        {
            return Regex.Unescape(json).Replace("\\", "").Replace("\"{", "{").Replace("}\"", "}").Replace("\"[", "[").Replace("]\"", "]");
        }
    }
}
