/*
 * Starts the desktop client behind a splash screen, keeps it to one running instance and, on a
 * background thread, checks a remote update service before handing over to another executable.
 * OnStartup starts UpdateInfo on its own thread and hooks App_Startup, which takes a named mutex
 * and exits if another copy already holds it. UpdateInfo compares server version numbers with the
 * file versions of two local executables. A newer package is downloaded asynchronously and
 * unpacked into the base directory by ExtractFlie and UnZip, and toStartZALDANO then starts the
 * other executable and shuts this one down. The updateEntity and updateFileName fields carry the
 * server reply from the checking thread to the unpacking thread.
 */
using PriraVik;
using NorreLor;
using Log;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Linq;
using System.Windows;
using System.Threading;
using System.Diagnostics;
using System.Windows.Interop;
using System.IO;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DraleRix
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// UpdateInfo appends the query name and a language code directly to this base address.
        /// </summary>
        private static string UpdateUrl = "http://update.example:7777/ZALDANO_CloundService/ZALDANO_Server/Client_WPF_Upgrade_YOUR_UPDATE_KEY/";
        /// <summary>
        /// Written on the UpdateInfo thread and read again on the ExtractFlie thread once the
        /// download completes.
        /// </summary>
        UpdateEntity updateEntity = new UpdateEntity();
        /// <summary>
        /// Relative path, resolved against the working directory; used both for the currentVersion1
        /// check and as the program toStartZALDANO launches.
        /// </summary>
        string mainPath = @"JMDatabase.exe";
        /// <summary>
        /// Relative path whose packed file version is compared with the server's currentVersion.
        /// </summary>
        string MainFileName = @"DraleRix.exe";
        /// <summary>
        /// Bare package file name set just before a download starts; stays empty when no package
        /// was requested.
        /// </summary>
        string updateFileName = "";

        /// <summary>
        /// Held in a field so the mutex taken in App_Startup stays reachable for the life of the
        /// process.
        /// </summary>
        Mutex mutex;

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern void SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        /// <summary>
        /// Runs on the worker thread started in OnStartup. A non-OK network status, a null reply,
        /// or a status other than 1 ends the method without action. Exceptions in the version logic
        /// are logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateInfo()
        {
            String mJSONObject = "";
            NorreLorManager mNetWorkManager = new NorreLorManager();
            String param = "";
            String lang = "EN";
            // A culture name such as zh-CN contains CN and selects CN; every other culture gets
            // EN.
            if (System.Globalization.CultureInfo.InstalledUICulture.Name.Contains("CN"))
            {
                lang = "CN";
            }
            else
            {
                lang = "EN";
            }

            if (mNetWorkManager.httpPostFor48(UpdateUrl + "GetCilentWPFVersion=" + lang, param, out mJSONObject) == NorreLorManager.UpdateStatus.Net_OK)
            {
                updateEntity = ZALDANOJsonManager.ParseJSON<UpdateEntity>(mJSONObject);
                if (updateEntity != null)
                {
                    if (updateEntity.status == 1 && updateEntity.contentData != null)
                    {
                        try
                        {
                            // A missing JMDatabase.exe packs to 0, so any positive currentVersion1
                            // triggers a download.
                            if (updateEntity.contentData.currentVersion1 > getClientVersion())
                            {
                                updateFileName = updateEntity.contentData.filename1;
                                // Combining with an empty string leaves the base directory
                                // unchanged, so the package lands next to the program.
                                string deletePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "");

                                if (!System.IO.Directory.Exists(deletePath))
                                {
                                    System.IO.Directory.CreateDirectory(deletePath);
                                }
                                string saveFileName = System.IO.Path.Combine(deletePath, updateEntity.contentData.filename1);

                                // The address is fileUrl1 with filename1 appended directly, so
                                // fileUrl1 must carry its own trailing separator. The call returns
                                // at once, and unpacking follows in client_DownloadFileCompleted.
                                downLoadFile(updateEntity.contentData.fileUrl1 + updateEntity.contentData.filename1, saveFileName);
                            }

                            // The download is asynchronous, so the local version is unchanged
                            // here. This branch is therefore the exact opposite of the one above
                            // and runs only when no package was needed.
                            if (updateEntity != null && updateEntity.contentData != null && updateEntity.contentData.currentVersion1 <= getClientVersion())
                            {
                                if (updateEntity.contentData.currentVersion > getMainClientVersion())
                                {

                                    toStartZALDANO();
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            ZALDANOLog.WriteLog(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only errors raised while setting up the request are logged here. Transfer errors arrive
        /// later through the completion event's Error property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void downLoadFile(string fileUrl, string filePath)
        {
            try
            {
                WebClient webClient = new WebClient();
                webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(client_DownloadFileCompleted);
                webClient.DownloadProgressChanged += client_DownloadProgressChanged;
                // The empty string is the user state, so e.UserState is non-null when the
                // completion handler checks it.
                webClient.DownloadFileAsync(new Uri(fileUrl), filePath, "");
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // A failed or cancelled download is neither unpacked nor followed by a restart.
            if (e.UserState != null && e.Error == null && !e.Cancelled)
            {
                new System.Threading.Thread(new System.Threading.ThreadStart(ExtractFlie)).Start();
            }
        }

        /// <summary>
        /// updateFileName is a bare name, so File.Exists resolves it against the working directory.
        /// If the package isn't found there, unpacking is skipped, but the restart check still
        /// runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExtractFlie()
        {
            System.Threading.Thread.Sleep(1000);
            try
            {
                if (System.IO.File.Exists(updateFileName))
                {
                    UnZip(updateFileName, AppDomain.CurrentDomain.BaseDirectory, "", true);
                }

                if (updateEntity != null && updateEntity.contentData != null && updateEntity.contentData.currentVersion > getMainClientVersion())
                {
                    toStartZALDANO();
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
        }

        /// <summary>
        /// A failing entry is logged and the loop moves on. Failures opening the archive itself
        /// propagate to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnZip(string ZipFile, string TargetDirectory, string Password, bool OverWrite = true)
        {
            // The throw lands in the empty catch, so a missing target does not stop the method;
            // only the appended backslash has an effect.
            try
            {
                if (!System.IO.Directory.Exists(TargetDirectory))
                {
                    throw new System.IO.FileNotFoundException("指定的目录: " + TargetDirectory + " 不存在！");
                }

                if (!TargetDirectory.EndsWith("\\"))
                {
                    TargetDirectory += "\\";

                }
            }
            catch (Exception)
            {

            }

            // Every entry path must start with this prefix. The trailing separator keeps a sibling
            // such as C:\App2 from matching a root of C:\App.
            string rootPath = System.IO.Path.GetFullPath(TargetDirectory.Length == 0 ? "." : TargetDirectory);
            if (!rootPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                rootPath += System.IO.Path.DirectorySeparatorChar;
            }

            using (var zif = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(System.IO.File.OpenRead(ZipFile)))
            {
                zif.Password = Password;
                ICSharpCode.SharpZipLib.Zip.ZipEntry ze;
                int count = 0;
                while ((ze = zif.GetNextEntry()) != null)
                {
                    try
                    {
                        String directoryName = "";
                        string pathToZip = "";
                        pathToZip = ze.Name;
                        // A top-level name such as a.dll gives an empty directory name, so
                        // directoryName becomes a lone backslash, and GetFullPath collapses the
                        // doubled separator.
                        if (pathToZip != "")
                        {
                            // 获得文件目录名
                            directoryName = System.IO.Path.GetDirectoryName(pathToZip) + "\\";
                        }

                        // 获得文件名
                        String fileName = System.IO.Path.GetFileName(pathToZip);

                        string entryDirectory = System.IO.Path.GetFullPath(TargetDirectory + directoryName);
                        string entryFile = System.IO.Path.GetFullPath(TargetDirectory + directoryName + fileName);
                        // Entries that climb out of the target are skipped. With target C:\App\,
                        // the entry ..\x.dll resolves to C:\x.dll and fails the test.
                        if (!entryDirectory.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase) ||
                            !entryFile.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        // Directory-only entries, whose file name is empty, stop after this step.
                        System.IO.Directory.CreateDirectory(TargetDirectory + directoryName);


                        if (fileName != "")
                        {
                            // Writes unless the file already exists and OverWrite is false.
                            if ((System.IO.File.Exists(TargetDirectory + directoryName + fileName) && OverWrite) ||
                                (!System.IO.File.Exists(TargetDirectory + directoryName + fileName)))
                            {
                                // 写入文件
                                using (var fs = System.IO.File.Create(TargetDirectory + directoryName + fileName))
                                {
                                    int size = 2048;
                                    byte[] data = new byte[2048];
                                    while (true)
                                    {
                                        // Read returns 0 at the end of the current entry, which
                                        // ends the copy.
                                        size = zif.Read(data, 0, data.Length);
                                        count++;
                                        if (size > 0)
                                        {
                                            fs.Write(data, 0, size);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    fs.Close();

                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        ZALDANOLog.WriteLog(e);
                    }

                }
                zif.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Base.OnStartup raises the Startup event, so App_Startup, subscribed just before it, runs
        /// during this same startup. The update check and the three-second splash fade run in
        /// parallel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStartup(StartupEventArgs e)
        {
            var splash = new SplashScreen("SplashScreen1.png");
            splash.Show(false);
            new System.Threading.Thread(new System.Threading.ThreadStart(UpdateInfo)).Start();
            splash.Close(new TimeSpan(0, 0, 3));
            this.Startup += new System.Windows.StartupEventHandler(this.App_Startup);
            base.OnStartup(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void App_Startup(object sender, StartupEventArgs e)
        {
            // ret is false when another process already created the named mutex.
            bool ret;
               mutex = new System.Threading.Mutex(true, "DraleRix.exe", out ret);
            if(!ret){
                // The list also contains the current process. Each match is shown in its normal
                // state (nCmdShow 1) and brought forward, then this process exits with code 0.
                foreach (Process thisproc in Process.GetProcessesByName("DraleRix"))
                {
                    SetForegroundWindow(thisproc.MainWindowHandle);
                    ShowWindow(thisproc.MainWindowHandle, 1);
                }
                Environment.Exit(0);

            }

        }


        /// <summary>
        /// Called from worker threads, so the work is marshalled to the UI thread, as Shutdown
        /// requires. If the executable is missing, nothing happens and this application keeps
        /// running.
        /// </summary>
        private void toStartZALDANO()
        {
            this.Dispatcher.Invoke(new Action(
                                delegate()
                                {
                                    try
                                    {
                                        if (System.IO.File.Exists(mainPath))
                                        {
                                            ProcessStartInfo mStartInfo = new ProcessStartInfo();
                                            mStartInfo.FileName = mainPath;
                                            System.Diagnostics.Process.Start(mStartInfo);
                                            Application.Current.Shutdown(-1);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        ZALDANOLog.WriteLog(e);
                                    }

                                }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        int getClientVersion()
        {
            try
            {
                if (System.IO.File.Exists(mainPath))
                {
                    System.Diagnostics.FileVersionInfo Fileinfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(mainPath);
                    var ret = String.Format("File version: {0}.{1}.{2}.{3}",
                        Fileinfo.FileMajorPart,
                        Fileinfo.FileMinorPart,
                        Fileinfo.FileBuildPart,
                        Fileinfo.FilePrivatePart);
                    int FileVersion = Fileinfo.FileMajorPart * 1000 + Fileinfo.FileMinorPart * 100 + Fileinfo.FileBuildPart * 10 + Fileinfo.FilePrivatePart;
                    return FileVersion;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Packs the version the same way for DraleRix.exe, but logs exceptions before returning 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        int getMainClientVersion()
        {
            try
            {
                if (System.IO.File.Exists(MainFileName))
                {
                    System.Diagnostics.FileVersionInfo Fileinfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(MainFileName);
                    var ret = String.Format("File version: {0}.{1}.{2}.{3}",
                        Fileinfo.FileMajorPart,
                        Fileinfo.FileMinorPart,
                        Fileinfo.FileBuildPart,
                        Fileinfo.FilePrivatePart);
                    int FileVersion = Fileinfo.FileMajorPart * 1000 + Fileinfo.FileMinorPart * 100 + Fileinfo.FileBuildPart * 10 + Fileinfo.FilePrivatePart;
                    return FileVersion;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }

            return 0;
        }
    }
}
