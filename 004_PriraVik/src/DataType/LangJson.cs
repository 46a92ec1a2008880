/*
 * Models a JSON object keyed by language, where each key maps to an object carrying tooltipStr and
 * titleName strings. Newtonsoft.Json binds the attributed keys to the six properties. The six
 * per-language classes have the same shape but are separate types, so a member added to one is not
 * added to the others.
 */
using Newtonsoft.Json;

namespace DataType
{
    public class LangJson
    {
        [JsonProperty("en")]
        public EnglishLang English { get; set; }

        [JsonProperty("zh")]
        public ChineseLang Chinese { get; set; }

        [JsonProperty("ar")]
        public ArabicLang Arabic { get; set; }

        [JsonProperty("ru")]
        public RussianLang Russian { get; set; }

        /// <summary>
        /// Keys bind only when spelled as given here, including "tha" and "ida". Any key absent
        /// from the JSON leaves its property null.
        /// </summary>
        [JsonProperty("tha")]
        public ThaiLang Thai { get; set; }

        [JsonProperty("ida")]
        public IndonesianLang Indonesian { get; set; }
    }
    /// <summary>
    /// 英语 类
    /// </summary>
    public class EnglishLang
    {
        /// <summary>
        /// 英语提示语
        /// </summary>
        public string tooltipStr { get; set; }

        public string titleName { get; set; }
    }
    /// <summary>
    /// 中文 类
    /// </summary>
    public class ChineseLang
    {
        public string tooltipStr { get; set; }

        public string titleName { get; set; }
    }
    /// <summary>
    /// 阿拉伯 类
    /// </summary>
    public class ArabicLang
    {
        public string tooltipStr { get; set; }

        public string titleName { get; set; }
    }
    /// <summary>
    /// 俄罗斯 类
    /// </summary>
    public class RussianLang
    {
        public string tooltipStr { get; set; }

        public string titleName { get; set; }
    }
    /// <summary>
    /// 泰国 类
    /// </summary>
    public class ThaiLang
    {
        public string tooltipStr { get; set; }

        public string titleName { get; set; }
    }
    /// <summary>
    /// 印尼 类
    /// </summary>
    public class IndonesianLang
    {
        public string tooltipStr { get; set; }

        public string titleName { get; set; }
    }
}
