namespace DraleRix
{
    /// <summary>
    /// 语言类型
    /// </summary>
    public class LangTypeItem
    {
    }
}
