using System;

namespace PriraVik
{
    /// <summary>
    /// 升级文件信息 类
    /// </summary>
    public class ObdeRaFileInfo
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName;
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version;
        /// <summary>
        /// MD5校验值
        /// </summary>
        public string MD5;
        /// <summary>
        /// SHA1校验值
        /// </summary>
        public string SHA1;
        /// <summary>
        /// 长度
        /// </summary>
        public string fileLength;
        /// <summary>
        /// 存储路径
        /// </summary>
        public string path;
    }
}
