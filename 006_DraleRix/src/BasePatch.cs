namespace BasePatch
{
    /// <summary>
    /// 服务器接口的路径头，NorreLorManager 会在前面加上服务器地址
    /// </summary>
    public static class BasePatch
    {
        /// <summary>
        /// httpPostFor48 的接口路径头，后面直接接接口名，例如 get_basic
        /// </summary>
        public static string baseUrlHead = "/";
        /// <summary>
        /// httpPost 的接口路径头，后面接接口名和 &amp; 开头的参数
        /// </summary>
        public static string basedataUrlHead = "basedata.php?action=";
    }
}
