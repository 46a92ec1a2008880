/*
 * Holds the texts of the main window and the user info window. Init fills a new instance through
 * LangStringBase from the folder lang\DraleRix\ and returns it instead of changing the current
 * object, so callers must keep the result. The first group of properties serves the main window
 * and the second serves the user info dialog, including its validation and upload results.
 */
using DataType;

namespace DraleRix
{
    /// <summary>
    /// 主界面和用户信息窗口的语言文字，读取 lang\DraleRix\&lt;语言代码&gt;.json，没有时读取 en-US.json
    /// </summary>
    public class LangString : LangStringBase
    {
        public LangString Init()
        {
            return base.Init<LangString>(new LangString(), "lang\\DraleRix\\");
        }

        //主界面
        public string WarmTitle { get; set; }
        public string DevConnetNo { get; set; }
        public string DevConnetOk { get; set; }
        public string cydeVo { get; set; }
        /// <summary>
        /// XXX 会被替换成服务器返回的新版本号
        /// </summary>
        public string handyNewVersion { get; set; }
        public string goUpdate { get; set; }
        public string waitTime { get; set; }
        public string cannotOpenComText { get; set; }
        public string cannotOpenComDialog { get; set; }
        public string CloseMessage { get; set; }
        public string BtnTileYes { get; set; }
        public string BtnTitleCancel { get; set; }
        public string beenOpened { get; set; }
        public string beenBang { get; set; }
        public string ClientTitle { get; set; }
        public string updateTip { get; set; }
        public string Iknown { get; set; }
        public string LockPluginInfo { get; set; }
        public string toOpen { get; set; }
        public string openFile { get; set; }
        public string MaintenanceMessage { get; set; }

        //用户信息窗口
        public string DialogTitle { get; set; }
        public string UserName { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string Skype { get; set; }
        public string Whatsapp { get; set; }
        public string Country { get; set; }
        public string Language { get; set; }
        public string NameNull { get; set; }
        public string MobileError { get; set; }
        public string UploadSusses { get; set; }
        public string UploadError { get; set; }
        public string NetStateError { get; set; }
    }
}
