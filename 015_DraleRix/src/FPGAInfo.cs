namespace DraleRix
{
    /// <summary>
    /// 需要升级的 FPGA 文件序号，及升级前是否要先进入版本页
    /// </summary>
    public class FPGAInfo
    {
        public int num;
        public bool IsNeedToGotoVersionPage;
    }
}
