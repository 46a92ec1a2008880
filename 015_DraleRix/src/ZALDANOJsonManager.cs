/*
 * Turns objects into JSON text with Json.NET and back; the parse methods never throw and return a
 * fallback instead.
 */
using Newtonsoft.Json;
using System;

namespace DraleRix
{
    /// <summary>
    /// 对象与 JSON 文本互转
    /// </summary>
    public class ZALDANOJsonManager
    {
        public static string SwitchToJSON(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 文本无法解析时返回 default
        /// </summary>
        public static T ParseJSON<T>(string json)
        {
            return ParseJSON<T>(json, default(T));
        }

        /// <summary>
        /// 文本无法解析或为空时返回 t
        /// </summary>
        public static T ParseJSON<T>(string json, T t)
        {
            try
            {
                T t2 = JsonConvert.DeserializeObject<T>(json);
                // A null result, for example from the text null, also gives the fallback.
                return t2 == null ? t : t2;
            }
            catch (Exception)
            {
                return t;
            }
        }
    }
}
