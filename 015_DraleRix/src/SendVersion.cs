namespace DraleRix
{
    /// <summary>
    /// 获取固件下载列表的 TCP 命令
    /// </summary>
    public class SendVersion
    {
        public int cmd;
        public int versionCode;
    }
}
