using DataType;

namespace CydeVo
{
    /// <summary>
    /// 升级界面的文字（CydeVoUpdate 和 NorviRio.XBUpdateView 共用），读自 lang\CydeVo\&lt;语言&gt;.json，
    /// 没有当前语言的文件时读 en-US.json。
    /// </summary>
    public class LangString : LangStringBase
    {
        /// <summary>
        /// 返回新读取的实例，调用者要保存返回值。
        /// </summary>
        public LangString Init()
        {
            return base.Init<LangString>(new LangString(), "lang\\CydeVo\\");
        }

        /// <summary>
        /// 提示语，界面通过 getProperties 以属性名为键取用。
        /// </summary>
        public PromptForAction promptForAction { get; set; }
        public string updateContent { get; set; }
        public string updateStepTitle { get; set; }
        public string startBtnTitle { get; set; }
        public string updateStep { get; set; }
    }
}
