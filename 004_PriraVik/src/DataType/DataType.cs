/*
 * Loads localized UI strings from JSON files chosen by a language code. It also reads and writes
 * that code, and an update-tool version, in the executable's appSettings. LangStringBase.Init
 * builds a file name from a path prefix plus getLangType(), falls back to the en-US file, and
 * deserializes through ParseJSON, returning the caller's default object when that yields null.
 * LangTypeMoudules holds a per-language text table and a tree of module entries, each with a
 * tooltip and a title, plus reflection helpers that flatten objects into name/value dictionaries
 * and rebuild them. The Values constants name the appSettings keys shared by the getters and
 * setters.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;

namespace DataType
{
    public class LangStringBase
    {
        /// <summary>
        /// Builds the file name by plain concatenation, so path must end with its own separator;
        /// for example, path "lang\\" with code "ru-RU" reads "lang\\ru-RU.json". When that file is
        /// absent it opens path + "en-US.json" without checking it exists, so a missing en-US file
        /// throws FileNotFoundException. A null from ParseJSON, from malformed JSON or the literal
        /// null, returns t unchanged.
        /// </summary>
        public T Init<T>(T t, string path)
        {
            string fullPath = path + this.getLangType() + ".json";
            if (File.Exists(fullPath))
            {
                StreamReader streamReader = new StreamReader(fullPath, Encoding.UTF8);
                T t2 = (T)LangStringBase.ParseJSON<T>(streamReader.ReadToEnd());
                if (t2 == null)
                {
                    streamReader.Close();
                    return t;
                }
                streamReader.Close();
                return t2;
            }
            else
            {
                StreamReader streamReader = new StreamReader(path + "en-US.json", Encoding.UTF8);
                T t2 = (T)LangStringBase.ParseJSON<T>(streamReader.ReadToEnd());
                if (t2 == null)
                {
                    streamReader.Close();
                    return t;
                }
                streamReader.Close();
                return t2;
            }
        }

        /// <summary>
        /// Returns object rather than T so that failure can be signalled with null; every exception
        /// from Json.NET is swallowed here, and callers cast the result back with (T).
        /// </summary>
        public static object ParseJSON<T>(string json_string)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json_string);
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Always returns one of eight codes: zh-CN, en-US, ru-RU, th-TH, tr-TR, ko-KR, ja-JP or
        /// id-ID. An empty or missing setting is derived from the installed OS UI culture. A
        /// configured value must equal a code exactly (case-sensitive), so "zh-TW" or "en-us"
        /// becomes "en-US".
        /// </summary>
        public string getLangType()
        {
            string langType = ConfigurationManager.AppSettings[Values.语言版本];
            if (langType == null || langType.Equals(""))
            {
                string cultureName = System.Globalization.CultureInfo.InstalledUICulture.Name;
                // Tests run in order with Contains and the first match wins. Most branches need
                // the full region code, but "ko" and "ja" match the bare language, so "ko-KP"
                // gives "ko-KR" while "fr-FR" falls through to "en-US".
                if (cultureName.Contains("zh-CN"))
                {
                    langType = "zh-CN";
                }
                else if (cultureName.Contains("en-US"))
                {
                    langType = "en-US";
                }
                else if (cultureName.Contains("ru-RU"))
                {
                    langType = "ru-RU";
                }
                else if (cultureName.Contains("th-TH"))
                {
                    langType = "th-TH";
                }
                else if (cultureName.Contains("tr-TR"))
                {
                    langType = "tr-TR";
                }
                else if (cultureName.Contains("ko"))
                {
                    langType = "ko-KR";
                }
                else if (cultureName.Contains("ja"))
                {
                    langType = "ja-JP";
                }
                else if (cultureName.Contains("id-ID"))
                {
                    langType = "id-ID";
                }
                else
                {
                    langType = "en-US";
                }
            }
            else
            {
                if (langType.Equals("zh-CN"))
                {
                    langType = "zh-CN";
                }
                else if (langType.Equals("en-US"))
                {
                    langType = "en-US";
                }
                else if (langType.Equals("ru-RU"))
                {
                    langType = "ru-RU";
                }
                else if (langType.Equals("th-TH"))
                {
                    langType = "th-TH";
                }
                else if (langType.Equals("tr-TR"))
                {
                    langType = "tr-TR";
                }
                else if (langType.Equals("ko-KR"))
                {
                    langType = "ko-KR";
                }
                else if (langType.Equals("ja-JP"))
                {
                    langType = "ja-JP";
                }
                else if (langType.Equals("id-ID"))
                {
                    langType = "id-ID";
                }
                else
                {
                    langType = "en-US";
                }
            }
            return langType;
        }

        public void setLangType(string langType)
        {
            // Writes the value to the exe's .config unvalidated; getLangType later maps unknown
            // codes to en-US.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings[Values.语言版本].Value = langType;
            config.Save();
            // Without this refresh, ConfigurationManager.AppSettings keeps returning the cached
            // section and getLangType would still see the old code.
            ConfigurationManager.RefreshSection(Values.appSetting);
        }

        /// <summary>
        /// 获取更新工具的版本号
        /// </summary>
        public string getUpdateExeVersion()
        {
            // Returns the raw setting, null when the key is absent, with no default.
            string updateExeVersion = ConfigurationManager.AppSettings[Values.更新工具版本号];
            return updateExeVersion;
        }

        /// <summary>
        /// 保存更新工具的版本号
        /// </summary>
        public void setUpdateExeVersion(string v)
        {
            // Same save-then-refresh sequence as setLangType, so getUpdateExeVersion sees the new
            // value immediately.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings[Values.更新工具版本号].Value = v;
            config.Save();
            ConfigurationManager.RefreshSection(Values.appSetting);
        }

        /// <summary>
        /// Flattens the runtime type's public instance properties into name to ToString() text.
        /// Nested objects such as ModulesInfo are skipped, and null values are left out rather than
        /// stored as empty strings. Keys are C# property names, not the JsonProperty names.
        /// </summary>
        public Dictionary<string, string> getProperties<T>(T t)
        {
            Dictionary<string, string> tempDict = new Dictionary<string, string>();
            if (t == null)
            {
                return tempDict;
            }
            System.Reflection.PropertyInfo[] pi = t.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            if (pi.Length == 0)
            {
                return tempDict;
            }

            foreach (System.Reflection.PropertyInfo p in pi)
            {
                string name = p.Name; //属性名称
                var value = p.GetValue(t, null);        //属性值

                // The type test is by name prefix, so string passes, and so would any other type
                // whose name starts with "String".
                if (p.PropertyType.IsValueType || p.PropertyType.Name.StartsWith("String"))
                {
                    if (value != null)
                    {
                        tempDict.Add(name, value.ToString());
                    }
                }
            }
            return tempDict;
        }

        /// <summary>
        /// 获取语言类型的数据集合
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> getLangTypeDic()
        {
            // The relative path resolves against the process's current working directory. A
            // missing file gives null rather than an empty dictionary, so callers must check.
            if (File.Exists("langType\\langType.txt"))
            {
                return Read("langType\\langType.txt");
            }
            return null;
        }

        /// <summary>
        /// Parses UTF-8 lines of the form "key,value"; for example, "en-US,English" gives key
        /// "en-US" with value "English".
        /// </summary>
        public Dictionary<string, string> Read(string path)
        {
            StreamReader sr = new StreamReader(path, Encoding.UTF8);
            string line;
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            try
            {
                while ((line = sr.ReadLine()) != null)
                {
                    string[] kvp = line.ToString().Split(',');
                    // Each line must hold a comma; a line without one throws IndexOutOfRangeException,
                    // and a repeated key throws ArgumentException; the reader is closed either way.
                    // Text after a second comma is dropped.
                    keyValuePairs.Add(kvp[0], kvp[1]);
                }
            }
            finally
            {
                sr.Close();
            }
            return keyValuePairs;
        }
    }
    /// <summary>
    /// Holds the language table and the module tree that the JSON deserializes into, and offers
    /// reflection helpers to move between objects and dictionaries.
    /// </summary>
    public class LangTypeMoudules
    {
        private ModudlesLangType _modudlesLangType;

        private ModulesInfo _modulesInfo;

        public ModudlesLangType modudlesLangType { get => _modudlesLangType; set => _modudlesLangType = value; }
        public ModulesInfo modulesInfo { get => _modulesInfo; set => _modulesInfo = value; }

        /// <summary>
        /// Like LangStringBase.getProperties, but null values are not filtered up front. ToString
        /// on a null throws, the catch swallows it, and that property is simply absent from the
        /// result.
        /// </summary>
        public Dictionary<string, string> getProperties<T>(T t)
        {
            Dictionary<string, string> tempDict = new Dictionary<string, string>();
            if (t == null)
            {
                return tempDict;
            }
            System.Reflection.PropertyInfo[] pi = t.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            if (pi.Length == 0)
            {
                return tempDict;
            }

            foreach (System.Reflection.PropertyInfo p in pi)
            {
                string name = p.Name; //属性名称
                var value = p.GetValue(t, null);        //属性值
                try
                {
                    if (p.PropertyType.IsValueType || p.PropertyType.Name.StartsWith("String"))
                    {
                        tempDict.Add(name, value.ToString());
                    }
                }
                catch (Exception)
                {
                }
            }
            return tempDict;
        }

        /// <summary>
        /// Keeps every non-null public property as the object itself, nested objects included, so
        /// the output can be passed back to DicTrunToEntity.
        /// </summary>
        public Dictionary<string, object> getPropertiesForObj<T>(T t)
        {
            Dictionary<string, object> tempDict = new Dictionary<string, object>();
            if (t == null)
            {
                return tempDict;
            }
            System.Reflection.PropertyInfo[] pi = t.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            if (pi.Length == 0)
            {
                return tempDict;
            }

            foreach (System.Reflection.PropertyInfo p in pi)
            {
                string name = p.Name; //属性名称
                var value = p.GetValue(t, null);        //属性值
                if (value != null)
                {
                    tempDict.Add(name, value);
                }
            }
            return tempDict;
        }

        /// <summary>
        /// Reads langType\\langType.json relative to the working directory. Unlike Init, t is
        /// returned only when the file is missing; a parse failure returns null for reference types
        /// instead of t.
        /// </summary>
        public T InitLangType<T>(T t)
        {
                string languageName = "langType\\langType.json";
                if (File.Exists(languageName))
                {
                    StreamReader streamReader = new StreamReader(languageName, Encoding.UTF8);
                    T outobj = (T)LangStringBase.ParseJSON<T>(streamReader.ReadToEnd());
                    streamReader.Close();
                    return outobj;
                }
                else
                {
                    return t;
                }
            }

        /// <summary>
        /// 将Dictionary&lt;string, object&gt;集合转为实体对象
        /// </summary>
        public T DicTrunToEntity<T>(Dictionary<string, object> dic)
        {
            // T needs a public parameterless constructor. Each public property whose name equals a
            // dictionary key (case-sensitive) is set from it; extra keys are ignored, and
            // unmatched properties keep their defaults. SetValue throws ArgumentException when the
            // stored object's type doesn't fit the property, such as an int for a string property.
            T entity = Activator.CreateInstance<T>();
            System.Reflection.PropertyInfo[] pi = entity.GetType().GetProperties();
            if (pi.Length == 0 || dic.Count() <= 0)
            {
                return entity;
            }
            for (int j = 0; j < pi.Length; j++)
            {
                if (dic.ContainsKey(pi[j].Name))
                {
                    pi[j].SetValue(entity, dic[pi[j].Name], null);
                }
            }
            return entity;
        }
    }

    /// <summary>
    /// One text per language. The JsonProperty attributes bind short keys, so "tha" fills ThaiText
    /// and "ida" fills IdaText. turkey and italy carry no attribute and bind by their property
    /// names, which Json.NET matches case-insensitively by default.
    /// </summary>
    public class ModudlesLangType
    {
        private string _zh;

        private string _en;

        private string _ar;

        private string _ru;

        private string _th;

        private string _turkey;

        private string _italy;

        private string _ida;

        [JsonProperty("zh")]
        public string ChineseText { get => _zh; set => _zh = value; }
        [JsonProperty("en")]
        public string EnglishText { get => _en; set => _en = value; }
        [JsonProperty("ar")]
        public string ArabicText { get => _ar; set => _ar = value; }
        [JsonProperty("ru")]
        public string RussianText { get => _ru; set => _ru = value; }
        [JsonProperty("tha")]
        public string ThaiText { get => _th; set => _th = value; }
        public string turkey { get => _turkey; set => _turkey = value; }
        public string italy { get => _italy; set => _italy = value; }
        [JsonProperty("ida")]
        public string IdaText { get => _ida; set => _ida = value; }
    }

    /// <summary>
    /// Each property name doubles as its JSON key, since none carries an attribute. Modules absent
    /// from the JSON stay null, so readers must check before reaching tooltipStr or titleName.
    /// </summary>
    public class ModulesInfo
    {
        private AuthorModule _authorModule;

        private CydeVoModule _cydeVoModule;

        private JmMoudule _jmMoudule;

        /// <summary>
        /// bramenoMoudule reuses the JmMoudule shape, so both read the same tooltip/title layout from
        /// different JSON keys.
        /// </summary>
        private JmMoudule _bramenoMoudule;

        private CheckCodeMoudule _checkCodeMoudule;

        private MyDataMoudule _myDataMoudule;

        private NorviRioModule _norviRioModule;

        private MoreMoudule _moreMoudule;

        public MoreMoudule moreMoudule { get => _moreMoudule; set => _moreMoudule = value; }

        private GJSJMoudule _gjsjMoudule;

        public GJSJMoudule gjsjMoudule { get => _gjsjMoudule; set => _gjsjMoudule = value; }

        public AuthorModule authorModule { get => _authorModule; set => _authorModule = value; }
        public CydeVoModule cydeVoModule { get => _cydeVoModule; set => _cydeVoModule = value; }
        public JmMoudule jmMoudule { get => _jmMoudule; set => _jmMoudule = value; }
        public JmMoudule bramenoMoudule { get => _bramenoMoudule; set => _bramenoMoudule = value; }
        public CheckCodeMoudule checkCodeMoudule { get => _checkCodeMoudule; set => _checkCodeMoudule = value; }
        public MyDataMoudule myDataMoudule { get => _myDataMoudule; set => _myDataMoudule = value; }
        public NorviRioModule norviRioModule { get => _norviRioModule; set => _norviRioModule = value; }

        private JMZCMoudlue _jmzcMoudlue;
        public JMZCMoudlue jmzcMoudlue { get => _jmzcMoudlue; set => _jmzcMoudlue = value; }
    }

    /// <summary>
    /// Adds nothing to ModudlesLangType; TooltipStr and TitleName only tell the two text slots of a
    /// module apart by type.
    /// </summary>
    public class TooltipStr : ModudlesLangType
    {

    }

    public class TitleName : ModudlesLangType
    {

    }

    /// <summary>
    /// AuthorModule and CydeVoModule repeat JmMoudule's two members instead of deriving from it, so
    /// they cannot be used where a JmMoudule is expected.
    /// </summary>
    public class AuthorModule
    {
        private TooltipStr _tooltipStr;

        private TitleName _titleName;

        public TooltipStr tooltipStr { get => _tooltipStr; set => _tooltipStr = value; }
        public TitleName titleName { get => _titleName; set => _titleName = value; }
    }

    public class CydeVoModule
    {
        private TooltipStr _tooltipStr;

        private TitleName _titleName;

        public TooltipStr tooltipStr { get => _tooltipStr; set => _tooltipStr = value; }
        public TitleName titleName { get => _titleName; set => _titleName = value; }
    }

    public class JmMoudule
    {
        private TooltipStr _tooltipStr;

        private TitleName _titleName;

        public TooltipStr tooltipStr { get => _tooltipStr; set => _tooltipStr = value; }
        public TitleName titleName { get => _titleName; set => _titleName = value; }
    }

    /// <summary>
    /// These subclasses add no members; each module reads the same tooltipStr/titleName layout
    /// under its own JSON key in ModulesInfo.
    /// </summary>
    public class CheckCodeMoudule : JmMoudule { }

    public class MyDataMoudule : JmMoudule { }

    public class NorviRioModule : JmMoudule { }

    public class MoreMoudule : JmMoudule { }

    public class GJSJMoudule : JmMoudule { }

    public class JMZCMoudlue : JmMoudule { }

    /// <summary>
    /// appSettings key names; both keys must be present in the exe's .config for the setters.
    /// </summary>
    public static class Values
    {
        public const string 语言版本 = "语言版本";
        public const string 更新工具版本号 = "更新工具版本号";
        /// <summary>
        /// Section name passed to ConfigurationManager.RefreshSection after each save.
        /// </summary>
        public const string appSetting = "appSettings";
    }
}
