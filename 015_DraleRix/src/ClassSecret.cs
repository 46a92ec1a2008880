namespace DraleRix
{
    public class ClassSecret
    {
        /// <summary>
        /// 报文结束符（SendAndRecv 发送时追加，SendAndRecvNoN 不追加），日志中也用作换行
        /// </summary>
        public static string IM()
        {
            return "\r\n";
        }
    }
}
