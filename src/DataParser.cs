/*
 * Converts between typed collections and delimited text. Records are split by a pair separator
 * ('|' by default), then a key separator ('='), then a list separator (','). Each piece is
 * converted by TryParsePropertis, which handles only int, float, long, string, double and byte.
 * Each writer has a matching reader, and the byte-array overloads wrap the text forms in UTF-8.
 * Malformed records are skipped rather than thrown, some with an error logged through
 * EditorDebugError, so a reader returns whatever did parse.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Object = UnityEngine.Object;


public class DataParser
{
    /// <summary>
    /// These are the default separators. The method parameters repeat the same characters as
    /// literal defaults instead of referring to these constants.
    /// </summary>
    public const char DefSprtBetweenValues = '|';
    public const char DefSprtBetweenListValues = ',';
    public const char DefSprtBetweenKeyValue = '=';

    #region [ParseWithPair]
    /// <summary>
    /// Method that allows you to parse data in the format "key = value1, value2; key2 = value3, value4" and so on
    /// </summary>
    /// <typeparam name="T1">Key type</typeparam>
    /// <typeparam name="T2">Value type</typeparam>
    /// <param name="data">String in format "key = value1, value2; key2 = value3, value4" and so on</param>
    /// <param name="separatorSumbols">An optional parameter, the separator character between the different values. By default |</param>
    /// <param name="separatorBetweenKeyValue">An optional parameter, a separator character between the key and values. By default =</param>
    /// <param name="separatorBetweenListValues">An optional parameter, a separator character between the values. By default ,</param>
    public static Dictionary<T1, List<T2>> ParseListPairValue<T1, T2>(ref string data, char separatorBetweenListValues = ',', char separatorBetweenKeyValue = '=', char separatorSumbols = '|')
    {
        // With int keys and int values, "1=2,3|4=5" yields {1:[2,3], 4:[5]}. data is passed by ref
        // but is only read.
        var result = new Dictionary<T1, List<T2>>();
        if (!string.IsNullOrEmpty(data))
        {
            var arrStr = data.Split(new[] { separatorSumbols });
            foreach (var s in arrStr)
            {
                var keyValue = s.Split(new[] { separatorBetweenKeyValue });
                // A record with no '=' or with more than one is logged and skipped.
                if (keyValue.Length != 2)
                {
                    EditorDebugError.ErrorMore(typeof(DataParser), "record(key=value) is null", false);
                    continue;
                }
                // An empty value part, as in "4=", is skipped without a log. A key that was
                // written with an empty list therefore does not come back.
                if (string.IsNullOrEmpty(keyValue[1])) continue;
                var key = default(T1);
                bool parsed = TryParsePropertis(keyValue[0], ref key);
                // The first occurrence of a key wins. Later duplicates, and keys that fail to
                // parse, are dropped silently.
                if (!parsed || result.ContainsKey(key)) continue;
                var strValues = keyValue[1].Split(new[] { separatorBetweenListValues });
                var lenValues = strValues.Length;
                if (lenValues == 0) continue;
                var values = new List<T2>(lenValues);
                // The key is added before its values are parsed, and values that fail are simply
                // left out. For example, "1=a" with int values gives key 1 with an empty list.
                result.Add(key, values);
                for (int i = 0; i < lenValues; i++)
                {
                    var value = default(T2);
                    parsed = TryParsePropertis(strValues[i], ref value);
                    if (parsed) values.Add(value);
                }
            }
        }

        return result;
    }

    public static string ToStringListPairValue<T1, T2>(Dictionary<T1, List<T2>> data, char separatorBetweenListValues = ',', char separatorBetweenKeyValue = '=', char separatorBetweenPairData = '|')
    {
        if (data != null && data.Count != 0)
        {
            var sb = new StringBuilder();
            // Writes the key, '=', then each value followed by ','. The trailing comma is removed
            // only when the list had values, so {1:[2,3], 4:[]} becomes "1=2,3|4=". Values use
            // their own ToString, so float text follows the current culture, as the float parse
            // does.
            foreach (var key in data.Keys)
            {
                sb.Append(key);
                sb.Append(separatorBetweenKeyValue);
                var values = data[key];
                foreach (var value in values)
                {
                    sb.Append(value);
                    sb.Append(separatorBetweenListValues);
                }
                if (values.Count > 0) sb.Remove(sb.Length - 1, 1);
                sb.Append(separatorBetweenPairData);
            }
            // Drops the final pair separator. data is non-empty here, so the builder always holds
            // at least one character.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// [1,2,3] gives "1|2|3"; null or empty input gives an empty string.
    /// </summary>
    public static string ToStringArray<T>(T[] data, char separator = '|')
    {
        if (data != null && data.Length != 0)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i]);
                sb.Append(separator);
            }
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Keeps one element per field so positions line up. A field that fails to parse stays
    /// default(T); for example, "1||x|4" as int gives [1,0,0,4].
    /// </summary>
    public static T[] ParseArray<T>(ref string str, char separatorBetweenListValues = '|')
    {
        if (!string.IsNullOrEmpty(str))
        {
            var fields = str.Split(new[] { separatorBetweenListValues });
            var result = new T[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                var value = default(T);
                TryParsePropertis(fields[i], ref value);
                result[i] = value;
            }
            return result;
        }
        return new T[] { };
    }
    #endregion


    /// <summary>
    /// Pars str to int. 
    /// </summary>
    /// <param name="source">Input str</param>
    /// <param name="defValue">Default value. In not sucsessed parsed</param>
    public static int ParseInt(string source, int defValue)
    {
        int res;
        // Returns defValue when source is null, empty, not a whole number, or out of int range.
        return int.TryParse(source, out res) ? res : defValue;
    }

    /// <summary>
    /// Pars str to float. 
    /// </summary>
    /// <param name="source">Input str</param>
    /// <param name="defValue">Default value. In not sucsessed parsed</param>
    public static float ParseFloat(string source, float defValue)
    {
        float res;
        // Parses with the current culture, so which decimal separator is accepted depends on the
        // machine's settings.
        return float.TryParse(source, out res) ? res : defValue;
    }

    /// <summary>
    /// Pars str to long. 
    /// </summary>
    /// <param name="source">Input str</param>
    /// <param name="defValue">Default value. In not sucsessed parsed</param>
    public static long ParseLong(string source, long defValue)
    {
        long res;
        // Uses the same fallback rule as ParseInt, over the long range.
        return long.TryParse(source, out res) ? res : defValue;
    }

    /// <summary>
    /// Try pars from string to type T
    /// </summary>
    /// <typeparam name="T">Must be int, float, long, string, double or byte</typeparam>
    /// <param name="str">Input string</param>
    /// <param name="res">Result value</param>
    /// <returns>true - if parsed correctly need to type T</returns>
    public static bool TryParsePropertis<T>(string str, ref T res)
    {
        // Returns false and leaves res untouched for null or empty text, for a failed conversion,
        // and for any T other than the six handled types. Callers rely on this to keep their
        // default(T).
        if (string.IsNullOrEmpty(str)) return false;
        if (typeof(T) == typeof(int))
        {
            int intRes;
            if (int.TryParse(str, out intRes))
            {
                // Boxing through object lets the concrete result be cast to the generic T, which a
                // direct cast would not compile.
                res = (T)((object)intRes);
                return true;
            }
        }
        else
        if (typeof(T) == typeof(float))
        {
            float floatRes;
            if (float.TryParse(str, out floatRes))
            {
                res = (T)((object)floatRes);
                return true;
            }
        }
        else
        if (typeof(T) == typeof(long))
        {
            long longRes;
            if (long.TryParse(str, out longRes))
            {
                res = (T)((object)longRes);
                return true;
            }
        }
        else
        if (typeof(T) == typeof(string))
        {
            if (!string.IsNullOrEmpty(str))
            {
                res = (T)((object)str);
                return true;
            }
        }
        else
        if (typeof(T) == typeof(double))
        {
            double doubRes;
            if (double.TryParse(str, out doubRes))
            {
                res = (T)((object)doubRes);
                return true;
            }
        }
        else
        if (typeof(T) == typeof(byte))
        {
            byte byteRes;
            if (byte.TryParse(str, out byteRes))
            {
                res = (T)((object)byteRes);
                return true;
            }
        }
        return false;
    }

    private static bool TryParsePair<T1, T2>(Dictionary<T1, T2> result, string keyText, string valueText)
    {
        var key = default(T1);
        // Duplicate keys are rejected before the value is parsed. On any failure, result is left
        // unchanged.
        if (!TryParsePropertis(keyText, ref key) || result.ContainsKey(key)) return false;
        var value = default(T2);
        if (!TryParsePropertis(valueText, ref value)) return false;
        result.Add(key, value);
        return true;
    }
    #region [ParseDictionaryWithPair]
    /// <summary>
    /// Each '|' record must contain exactly one '='. For example, "a=1|b=2|a=3" with string keys
    /// and int values gives {a:1, b:2} and logs the third record as BAD.
    /// </summary>
    public static Dictionary<T1, T2> ParsePairValues<T1, T2>(string data, char separatorBetweenKeyValue = '=', char separatorBetweenValues = '|')
    {
        var result = new Dictionary<T1, T2>();
        if (!string.IsNullOrEmpty(data))
        {
            var arrStr = data.Split(new[] { separatorBetweenValues });
            foreach (var s in arrStr)
            {
                var keyValue = s.Split(new[] { separatorBetweenKeyValue });
                if (keyValue.Length != 2) EditorDebugError.ErrorMore(typeof(DataParser), "record(key=value) is null", false);
                else if(!TryParsePair(result, keyValue[0], keyValue[1])) EditorDebugError.ErrorMore(typeof(DataParser), "record(key=value) is BAD", false);
            }
        }
        return result;
    }

    /// <summary>
    /// Despite its name, this overload writes text: {a:1, b:2} becomes "a=1|b=2", the inverse of
    /// the string overload. The capacity of 100 is only an initial size.
    /// </summary>
    public static string ParsePairValues<T1, T2>(Dictionary<T1, T2> values, char separatorBetweenKeyValue = '=', char separatorBetweenValues = '|')
    {
        if (values != null && values.Count != 0)
        {
            var sb = new StringBuilder(100);
            foreach (var key in values.Keys)
            {
                sb.Append(key);
                sb.Append(separatorBetweenKeyValue);
                sb.Append(values[key]);
                sb.Append(separatorBetweenValues);
            }
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        return string.Empty;
    }

    public static byte[] ParsePairValuesToByte<T1, T2>(Dictionary<T1, T2> values, char separatorBetweenKeyValue = '=', char separatorBetweenValues = '|')
    {
        // A null or empty dictionary gives an empty string and therefore an empty byte array.
        return Encoding.UTF8.GetBytes(ParsePairValues(values, separatorBetweenKeyValue, separatorBetweenValues));
    }

    public static Dictionary<T1, T2> ParsePairBytes<T1, T2>(byte[] values, char separatorBetweenKeyValue = '=', char separatorBetweenValues = '|')
    {
        // Null or empty bytes become an empty string, which yields an empty dictionary.
        var text = values != null && values.Length != 0 ? Encoding.UTF8.GetString(values) : string.Empty;
        return ParsePairValues<T1, T2>(text, separatorBetweenKeyValue, separatorBetweenValues);
    }


    #endregion


    #region [Parsing]
    /// <summary>
    /// Method that allows you to get bytes from the input data
    /// </summary>
    public static byte[] ParseToByte(ref string data)
    {
        // Encoding.GetBytes throws ArgumentNullException for a null string. The ref parameter is
        // never reassigned.
        return Encoding.UTF8.GetBytes(data);
    }

    /// <summary>
    /// Method allows you to get the target object obtained from bytes
    /// </summary>
    public static string ParseFromByte(byte[] array)
    {
        // Encoding.GetString throws for a null array; ParsePairBytes checks for null before
        // decoding.
        return Encoding.UTF8.GetString(array);
    }
    #endregion
}
