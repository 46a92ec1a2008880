using System.IO;
using System.Runtime.InteropServices;

namespace DraleRix.Tests
{
    /// <summary>
    /// MONO_IOMAP maps '\' when Mono opens a file but not in File.Exists, so on Unix a path that
    /// the code checks with '\' gets a link under that literal name.
    /// </summary>
    internal static class WindowsPaths
    {
        [DllImport("libc")]
        private static extern int symlink(string target, string linkpath);

        public static void Link(string windowsPath)
        {
            if (Path.DirectorySeparatorChar == '/' && !File.Exists(windowsPath))
            {
                symlink(windowsPath.Replace('\\', '/'), windowsPath);
            }
        }
    }
}
