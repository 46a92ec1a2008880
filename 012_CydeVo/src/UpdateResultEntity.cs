/*
 * The fields are public with no defaults: result is 0 and the strings are null until set.
 */
namespace CydeVo
{
    /// <summary>
    /// 上报给服务器的升级结果：设备序列号、设备版本和结果码。
    /// </summary>
    public class UpdateResultEntity
    {
        public string devid;

        public string devVersion;

        public int result;
    }
}
