using System;
using System.IO;

namespace ObdeRa
{
    /// <summary>
    /// Paths used by the updater. JMDatabase.exe runs from the client's program folder, so the
    /// client it updates and starts again, and the updater's own language files, sit beside it.
    /// </summary>
    public static class UpdateString
    {
        /// <summary>
        /// 主程序: started after the update, its file version is compared with the server's.
        /// </summary>
        public static string updatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DraleRix.exe");

        /// <summary>
        /// The client whose file version is shown in the title.
        /// </summary>
        public static string JMDCPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DraleRix.exe");

        /// <summary>
        /// Folder of the updater's language files (read as updateLanguagePath + "en-US.json" etc.).
        /// </summary>
        public static string updateLanguagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lang\\ObdeRa\\");

        /// <summary>
        /// Base address of single files, read by DownLoadFiles.
        /// </summary>
        public static string updateFileAddr = "http://updates.example:81";
    }
}
