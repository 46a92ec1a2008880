namespace DraleRix
{
    /// <summary>
    /// 发给服务器的 TCP 命令
    /// </summary>
    public class SendData
    {
        public int cmd;
        public string data;
        public string clientId;
    }
}
