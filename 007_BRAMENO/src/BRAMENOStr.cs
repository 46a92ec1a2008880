/*
 * Constants that identify this plug-in to the host.
 */
namespace BRAMENO
{
    /// <summary>
    /// 插件的标识：ID（主界面的升级标签和新版本对话框按 "icx61" 打开它）、特征字和版本。
    /// </summary>
    public static class BRAMENOStr
    {
        public const string PlugID = "icx61";
        public const string Features = "zh-CN,en-US";
        public const string PlugVer = "1.0.0.0";
    }
}
