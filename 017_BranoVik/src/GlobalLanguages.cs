/*
 * Gives BranoVik's language folder and an extension method that looks up one text by key in the
 * json file for the current language.
 */
using DataType;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;

namespace BranoVik.LanguageSetting
{
    /// <summary>
    /// 本模块语言文件所在目录，以及从中读取单条文字的方法
    /// </summary>
    public static class GlobalLanguages
    {
        public static string Lang = "lang\\BranoVik\\";

        /// <summary>
        /// 读取 path + 当前语言 + ".json" 中 key 的文字；该文件不存在时读英文文件
        /// </summary>
        public static string Get(this string path, string key)
        {
            string fullPath = path + new LangStringBase().getLangType() + ".json";
            if (!File.Exists(fullPath))
            {
                fullPath = path + "en-US.json";
            }
            // A key that is absent from the file gives null.
            return (string)JObject.Parse(File.ReadAllText(fullPath, Encoding.UTF8))[key];
        }
    }
}
