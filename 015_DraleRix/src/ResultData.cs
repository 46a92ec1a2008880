namespace DraleRix
{
    /// <summary>
    /// 服务器对编程代码命令（946）的应答
    /// </summary>
    public class ResultData
    {
    }
}
