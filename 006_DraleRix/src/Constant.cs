namespace DraleRix
{
    /// <summary>
    /// 常量
    /// </summary>
    public class Constant
    {
        /// <summary>
        /// getLangType 返回的简体中文代码
        /// </summary>
        public const string CHINESE = "zh-CN";
        /// <summary>
        /// 上传用户信息的接口路径，后面接语言代码
        /// </summary>
        public static string URL_UDATE_USERINFO = "updateUserInfo/POST/";
    }
}
