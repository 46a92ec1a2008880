/*
 * Runs an updater window that, once loaded, asks the update server on a background thread for
 * release information, shows the release notes, and compares the server's numeric version with one
 * computed from the main program's file version. When the server is newer, it downloads a zip
 * archive with WebClient, shows progress, extracts the archive into the application directory on
 * another thread, and then launches the main program. The up-to-date path and most failure paths
 * also end in toStartMain. Worker threads change the UI only through Dispatcher.Invoke. Closing
 * the window exits the whole process.
 */
using DraleRix;
using ObdeRa;
using PriraVik;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace ObdeRa
{
    /// <summary>
    /// ObdeRaView.xaml 的交互逻辑
    /// </summary>
    public partial class ObdeRaView : Window
    {
        /// <summary>
        /// Base address of the update service; UpdateInfo appends the updateInfo request path and
        /// language query to it.
        /// </summary>
        private static string UpdateUrl = "http://updates.example:81/";
        /// <summary>
        /// Background thread started in Window_Loaded that runs UpdateInfo, so the network call
        /// does not block the UI thread.
        /// </summary>
        private Thread t = null;

        //主程序
        private string mainPath;

        /// <summary>
        /// Executable whose file version is shown in the title by getClientVersionStr; mainPath, by
        /// contrast, drives the version comparison and the launch.
        /// </summary>
        private string ZALDANOPath;

        private NorreLorManager jnm;

        /// <summary>
        /// Replaced by the parsed server response in UpdateInfo and read later by downLoadFile, so
        /// it carries state between the worker thread and the download callbacks.
        /// </summary>
        private UpdateEntity updateEntity;

        private LangString langString;

        /// <summary>
        /// Prompt strings taken from the language file in the constructor.
        /// </summary>
        private Dictionary<String, String> dic;

        /// <summary>
        /// Archive name set by UpdateInfo before the download starts and read back by ExtractFlie
        /// to locate the downloaded zip.
        /// </summary>
        private String fileName = "";

        /// <summary>
        /// Filled with the dotted version text as a side effect of getClientVersion.
        /// </summary>
        private String FileVersions = "";

        /// <summary>
        /// Loads the paths and language strings before InitializeComponent, because the window's
        /// handlers and title read langString.
        /// </summary>
        public ObdeRaView()
        {
            mainPath = UpdateString.updatePath;
            ZALDANOPath = UpdateString.JMDCPath;

            jnm = new NorreLorManager();
            updateEntity = new UpdateEntity();
            langString = new LangString();
            // Init returns the loaded object, so its result replaces the empty instance created on
            // the line above.
            langString = (LangString)langString.Init(langString, UpdateString.updateLanguagePath);

            dic = langString.getProperties(langString.promptForAction);

            InitializeComponent();
        }

        private void BTN_Close_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation first, because closing ends the process through Window_Closed
            // and any update still running stops with it.
            if (MessageBox.Show(langString.unfinishedMessage, langString.warmPrompt, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
            {
                Close();
            }
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held, so the button state is checked
            // before calling it.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Hashes the bytes and returns them as uppercase hex with the dashes from
        /// BitConverter.ToString removed, 40 characters for SHA-1. On any exception it logs and
        /// returns an empty string rather than throwing.
        /// </summary>
        private string GetFileSHA1(byte[] data)
        {
            try
            {
                SHA1CryptoServiceProvider sha1provider = new SHA1CryptoServiceProvider();
                return BitConverter.ToString(sha1provider.ComputeHash(data)).Replace("-", "");
            }
            catch (Exception err)
            {
                Log.ZALDANOLog.WriteLog(err);
                return "";
            }
        }
        /// <summary>
        /// Same scheme as GetFileSHA1 but with MD5, so a result is 32 hex characters, or an empty
        /// string after a logged failure.
        /// </summary>
        private string GetFileMD5(byte[] data)
        {
            try
            {
                MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
                return BitConverter.ToString(md5provider.ComputeHash(data)).Replace("-", "");
            }
            catch (Exception err)
            {
                Log.ZALDANOLog.WriteLog(err);
                return "";
            }
        }
        
        /// <summary>
        /// Walks BaseDir\dir recursively and builds one entry per non-empty file with its name,
        /// MD5, SHA-1 and relative folder. Called with dir "" from the root, paths come out as "\\"
        /// for root files and "\\sub\\deeper" for nested ones. DownLoadFiles expects exactly this
        /// form. Returns null if the directory itself cannot be listed.
        /// </summary>
        private List<ObdeRaFileInfo> LoadFiles(String BaseDir, String dir)
        {
            try
            {
                string directoryPath = BaseDir + "\\" + dir;
                List<ObdeRaFileInfo> otherObdeRaFileInfoList = new List<ObdeRaFileInfo>();
                DirectoryInfo di = new DirectoryInfo(directoryPath);
                // Subdirectories are collected before the files, so nested entries come ahead of a
                // folder's own files in the result.
                foreach (DirectoryInfo dirInfo in di.GetDirectories())
                {
                    string nextDir = dir + "\\" + dirInfo.Name;
                    List<ObdeRaFileInfo> tmpObdeRaFileInfoList = LoadFiles(BaseDir, nextDir);
                    // A null from a subdirectory that failed to list is skipped, so one unreadable
                    // folder does not drop its siblings.
                    if (tmpObdeRaFileInfoList != null)
                    {
                        foreach (ObdeRaFileInfo upinfo in tmpObdeRaFileInfoList)
                        {
                            otherObdeRaFileInfoList.Add(upinfo);
                        }
                    }
                }
                foreach (FileInfo fileInfo in di.GetFiles())
                {
                    try
                    {
                        ObdeRaFileInfo ObdeRaFileInfo = new ObdeRaFileInfo();
                        ObdeRaFileInfo.FileName = fileInfo.Name;
                        // Reads the whole file into memory in one call; both hashes are then
                        // computed from the same buffer.
                        FileStream fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
                        byte[] filedata = new byte[fs.Length];
                        fs.Read(filedata, 0, filedata.Length);
                        fs.Close();
                        // Empty files are left out of the list entirely.
                        if (filedata == null || filedata.Length == 0)
                        {
                            continue;
                        }
                        ObdeRaFileInfo.MD5 = this.GetFileMD5(filedata);
                        ObdeRaFileInfo.SHA1 = this.GetFileSHA1(filedata);
                        ObdeRaFileInfo.path = dir;
                        // Root-level files get "\\" instead of an empty path, which DownLoadFiles
                        // treats as length 1, meaning the base folder.
                        if (ObdeRaFileInfo.path == "")
                        {
                            ObdeRaFileInfo.path = "\\";
                        }
                        otherObdeRaFileInfoList.Add(ObdeRaFileInfo);
                    }
                    catch (Exception err)
                    {
                        Log.ZALDANOLog.WriteLog(err);
                    }
                }
                return otherObdeRaFileInfoList;
            }
            catch (Exception err)
            {
                Log.ZALDANOLog.WriteLog(err);
            }
            return null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Maximum 0 keeps the bar empty until the first progress event sets the real byte
            // total.
            Bar_ProgressBar.Minimum = 0;
            Bar_ProgressBar.Value = 0;
            Bar_ProgressBar.Maximum = 0;

            // The title shows the version of ZALDANOPath, not of mainPath, which is what the
            // update check compares.
            LB_Title.Content = langString.updateClientTitle + "  " + getClientVersionStr();

            try
            {
                operation_tb.Text = langString.promptForAction.getUpdateInfo;
                // The update check runs off the UI thread, so every UI update inside UpdateInfo
                // must go through the Dispatcher.
                t = new Thread(new ThreadStart(UpdateInfo));
                t.Start();
            }
            catch (Exception err)
            {
                Log.ZALDANOLog.WriteLog(err);
            }
        }

        /// <summary>
        /// Decides between updating and launching at once. Only a Net_OK reply that parses to
        /// status 1 with contentData present can lead to a download. Every other branch shows
        /// fileInfoLose and calls toStartMain. When a download starts, this thread ends, and the
        /// WebClient completion callback continues the chain.
        /// </summary>
        private void UpdateInfo()
        {
            try
            {
                string inputStr = "";
                // Posts an empty body with the UI language as a query value; the response text
                // comes back through inputStr.
                NorreLorManager.UpdateStatus code = jnm.httpPostFor48(UpdateUrl + "Update/updateInfo?LangType=" + langString.getLangType(), "", out inputStr);
                if (code == NorreLorManager.UpdateStatus.Net_OK)
                {
                    // ParseJSON fills the existing updateEntity instance and its result replaces
                    // the field.
                    updateEntity = (UpdateEntity)ZALDANOJsonManager.ParseJSON(inputStr, updateEntity);
                    if (updateEntity.status == 1)
                    {
                        if (updateEntity.contentData != null)
                        {
                            try
                            {
                                // The release notes go into the RichTextBox on the UI thread. A
                                // failure here is only logged, so the version check below still
                                // runs.
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    richTextBox.Document = new FlowDocument(new Paragraph(new Run(updateEntity.contentData.txt)));

                                    FlowDocument doc = new FlowDocument();
                                    Paragraph para = new Paragraph();
                                    Run run = new Run(updateEntity.contentData.txt);

                                    para.Inlines.Add(run);
                                    doc.Blocks.Add(para);

                                    richTextBox.Document = doc;
                                }));
                            }
                            catch (Exception err)
                            {
                                Log.ZALDANOLog.WriteLog(err);
                            }
                            if (updateEntity.contentData.currentVersion > getClientVersion())
                            {
                                try
                                {
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        operation_tb.Text = langString.promptForAction.updating;
                                    }));
                                }
                                catch (Exception err)
                                {
                                    Log.ZALDANOLog.WriteLog(err);
                                }
                                try
                                {
                                    fileName = updateEntity.contentData.filename;
                                    // Combining with an empty string yields the base directory
                                    // itself, so the archive lands next to the updater.
                                    string downPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "");
                                    if (!Directory.Exists(downPath))
                                        Directory.CreateDirectory(downPath);
                                    String filePath = Path.Combine(downPath, updateEntity.contentData.filename);
                                    // Rejects a server-supplied file name that resolves outside
                                    // the base directory, such as one containing "..". The throw
                                    // is caught below and falls through to launching the main
                                    // program.
                                    if (!IsInsideDirectory(downPath, filePath))
                                        throw new IOException("Invalid update file name: " + updateEntity.contentData.filename);
                                    // Only starts the asynchronous download; the rest of the
                                    // update happens in client_DownloadFileCompleted and
                                    // ExtractFlie.
                                    downLoadFile(updateEntity.contentData.fileUrl + updateEntity.contentData.filename, filePath);
                                }
                                catch (Exception err)
                                {
                                    Log.ZALDANOLog.WriteLog(err);
                                    toStartMain();
                                }
                            }
                            else
                            {
                                toStartMain();
                            }
                        }
                        else
                        {
                            UpdateTextBoxt(langString.promptForAction.fileInfoLose);
                            toStartMain();
                        }
                    }
                    else
                    {
                        UpdateTextBoxt(langString.promptForAction.fileInfoLose);
                        toStartMain();
                    }
                }
                else
                {
                    UpdateTextBoxt(langString.promptForAction.fileInfoLose);
                    toStartMain();
                }
            }
            catch (Exception err)
            {
                toStartMain();
                Log.ZALDANOLog.WriteLog(err);
            }
        }

        /// <summary>
        /// Downloads each listed file from UpdateString.updateFileAddr into the matching folder
        /// under the base directory. A path of length 1 ("\\") maps to the base folder. Longer
        /// paths such as "\\plugins" build the URL base + "\\plugins\\" + name and the local folder
        /// "plugins" after the leading backslash is removed. One exception ends the whole loop.
        /// </summary>
        public void DownLoadFiles(List<ObdeRaFileInfo> ObdeRaFileInfoList)
        {
            try
            {
                string baseUrl = UpdateString.updateFileAddr;
                foreach (ObdeRaFileInfo info in ObdeRaFileInfoList)
                {
                    string fileUrl = "";
                    string filePath = "";
                    if (info.path.Length == 1)
                    {
                        fileUrl = baseUrl + info.path + info.FileName;
                        filePath = "";
                    }
                    else if (info.path.Length > 1)
                    {
                        fileUrl = baseUrl + info.path + "\\" + info.FileName;
                        filePath = info.path.Remove(0, 1);
                    }
                    // Creates the target folder first so the download has somewhere to write.
                    string downPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filePath);
                    if (!Directory.Exists(downPath))
                        Directory.CreateDirectory(downPath);
                    String tmpFilePath = Path.Combine(downPath, info.FileName);
                    downLoadFile(fileUrl, tmpFilePath);
                }
            }
            catch (Exception err)
            {
                Log.ZALDANOLog.WriteLog(err);
            }
        }

        /// <summary>
        /// Starts one asynchronous download. When the server marks otherFileVersion "V1" and both
        /// ObdeRa.exe and its config exist in the current working directory, the URL is swapped for
        /// otherFileUrl. The destination path is kept.
        /// </summary>
        private void downLoadFile(string fileUrl, string filePath)
        {
            try
            {
                if (updateEntity != null && updateEntity.contentData != null && updateEntity.contentData.otherFileVersion == "V1")
                {
                    // These are relative paths, so they are resolved against the process working
                    // directory, not the base directory.
                    if (File.Exists("ObdeRa.exe") && File.Exists("ObdeRa.exe.config"))
                    {
                        fileUrl = updateEntity.contentData.otherFileUrl;
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // Progress and completion arrive through the two handlers, which marshal UI
                // changes through the Dispatcher themselves.
                WebClient ws = new WebClient();
                ws.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
                ws.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                ws.DownloadFileAsync(new Uri(fileUrl), filePath, "");
            }
            catch (Exception err)
            {
                WriteLog(err);
                toStartMain();
            }
        }

        /// <summary>
        /// Continues the update after WebClient finishes. An error ends the update and launches the
        /// main program. Success fills the bar and hands extraction to a new thread.
        /// </summary>
        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                WriteLog(e.Error);
                UpdateTextBoxt(langString.promptForAction.fileInfoLose);
                toStartMain();
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    label.Content = "100%";
                    Bar_ProgressBar.Value = Bar_ProgressBar.Maximum;
                }));

                // Extraction runs on its own thread because ExtractFlie and UnZip sleep and block
                // while they work.
                Thread th = new Thread(new ThreadStart(ExtractFlie));
                th.Start();
            }
        }

        /// <summary>
        /// 删除原有文件夹
        /// </summary>
        /// <param name="srcPath"></param>
        public static void DelectDir(string srcPath)
        {
            // Deletes everything inside srcPath, including whole subdirectory trees, but leaves
            // srcPath itself in place. The first failure is logged and stops the remaining
            // deletions.
            try
            {
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                foreach (FileSystemInfo i in fileinfo)
                {
                    if (i is DirectoryInfo)
                    {
                        DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                        subdir.Delete(true);
                    }
                    else
                    {
                        File.Delete(i.FullName);
                    }
                }
            }
            catch (Exception err)
            {
                Log.ZALDANOLog.WriteLog(err);
            }
        }

        /// <summary>
        /// Shows the configuring message, waits 1.5 seconds, then extracts the archive named by the
        /// fileName field into the base directory. If the archive file is not there, it returns
        /// without launching anything.
        /// </summary>
        private void ExtractFlie()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                operation_tb.Text = langString.promptForAction.ConfigurationFile;
            }));
            Thread.Sleep(1500);
            string zipPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (File.Exists(zipPath))
            {
                try
                {
                    // An empty password is passed, and OverWrite keeps its default of true, so
                    // existing files are replaced.
                    UnZip(zipPath, AppDomain.CurrentDomain.BaseDirectory, "");
                }
                catch (Exception err)
                {
                    WriteLog(err);
                    toStartMain();
                }
            }
        }

        /// <param name="ZipFile">zip package path</param>
        /// <param name="TargetDirectory">extract address</param>
        /// <param name="Password">password</param>
        /// <param name="OverWrite">whether to overwrite the operation</param>
        public void UnZip(string ZipFile, string TargetDirectory, string Password, bool OverWrite = true)
        {
            // Errors in this preparation block are swallowed, so extraction goes on either way. A
            // trailing backslash is added so that TargetDirectory + directoryName + fileName forms
            // a valid path.
            try
            {
                if (!Directory.Exists(TargetDirectory))
                {
                    throw new FileNotFoundException("指定的目录：" + TargetDirectory + "不存在！");
                }

                if (!TargetDirectory.EndsWith("\\"))
                    TargetDirectory += "\\";
            }
            catch (Exception)
            {
            }
            // Entries are read one after another from the stream, and each entry's data is read
            // before moving to the next.
            using (ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(ZipFile)))
            {
                s.Password = Password;
                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                int countnum = 0;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    try
                    {
                        string directoryName = "";
                        string pPath = "";
                        // Entry names are used as relative paths under TargetDirectory;
                        // "sub/a.dll" becomes directoryName "sub\\" and fileName "a.dll".
                        pPath = theEntry.Name;

                        if (pPath != "")
                        {
                            directoryName = Path.GetDirectoryName(pPath) + "\\";
                        }

                        string fileName = Path.GetFileName(pPath);

                        // Skips any entry whose final path resolves outside the target, for
                        // example one built from "..\\", and logs it instead of writing it.
                        if (!IsInsideDirectory(TargetDirectory, TargetDirectory + directoryName + fileName))
                        {
                            Log.ZALDANOLog.WriteLog(new IOException("Zip entry outside target directory: " + pPath));
                            continue;
                        }

                        // Directory entries have an empty fileName, so for them only the folder is
                        // created.
                        Directory.CreateDirectory(TargetDirectory + directoryName);
                        if (fileName != "")
                        {
                            // The file is written when it does not exist yet, or when it exists
                            // and OverWrite is true; with OverWrite false, existing files are
                            // kept.
                            if ((File.Exists(TargetDirectory + directoryName + fileName) && OverWrite) || (!File.Exists(TargetDirectory + directoryName + fileName)))
                            {
                                using (FileStream streamWriter = File.Create(TargetDirectory + directoryName + fileName))
                                {

                                    // Copies the entry in 2048-byte chunks until Read returns 0,
                                    // which marks the end of the current entry.
                                    int size = 2048;
                                    byte[] data = new byte[2048];
                                    while (true)
                                    {
                                        size = s.Read(data, 0, data.Length);
                                        countnum++;

                                        if (size > 0)
                                        {
                                            streamWriter.Write(data, 0, size);

                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    streamWriter.Close();
                                }
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        Log.ZALDANOLog.WriteLog(err);
                    }

                }
                s.Close();
                // After a one-second pause, the launch runs on a separate thread, since
                // toStartMain sleeps again before switching to the UI thread.
                Thread.Sleep(1000);
                new Thread(new ThreadStart(toStartMain)).Start();
            }
        }

        /// <summary>
        /// Checks that path resolves inside baseDirectory, ignoring case. The backslash appended to
        /// the root keeps "C:\\app" from matching "C:\\apple\\x". Both sides go through
        /// GetFullPath, so ".." segments are resolved before the comparison.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            string root = Path.GetFullPath(baseDirectory);
            if (!root.EndsWith("\\"))
                root += "\\";
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Bar_ProgressBar.Minimum = 0;
                // The byte counts are cast to int for the bar; Value over Maximum shows the
                // downloaded share.
                Bar_ProgressBar.Maximum = (int)(e.TotalBytesToReceive);
                Bar_ProgressBar.Value = (int)(e.BytesReceived);

                label.Content = e.ProgressPercentage + "%";
            }));
        }

        /// <summary>
        /// Synchronous per-file download into dir\FileName in 1 KB chunks. Success and failure both
        /// increment currentNumber, and the main program is launched once it reaches
        /// willDownLoadNumber.
        /// </summary>
        private void DownloadFile(string URL, string dir, string FileName)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                HttpWebRequest Myrq = (HttpWebRequest)HttpWebRequest.Create(URL);
                HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse();
                UpdateTextBoxt(langString.promptForAction.updating);
                long totalBytes = myrp.ContentLength;
                Stream st = myrp.GetResponseStream();
                Stream so = new FileStream(dir + "\\" + FileName, FileMode.Create);
                long totalDownloadedByte = 0;
                byte[] by = new byte[1024];

                while (true)
                {
                    int osize = st.Read(by, 0, (int)by.Length);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // The bar advances by one per chunk read, not by bytes. With Maximum 50
                        // and Value 25, the label shows 50.
                        Bar_ProgressBar.Value = Bar_ProgressBar.Value + 1;

                        label.Content = Convert.ToDouble(Bar_ProgressBar.Value / Bar_ProgressBar.Maximum * 100) + "%";
                        if (Bar_ProgressBar.Value == Bar_ProgressBar.Maximum)
                        {
                            // This runs on the UI thread, and UpdateTextBoxt calls
                            // Dispatcher.Invoke again there, which runs the update directly.
                            UpdateTextBoxt(langString.promptForAction.ConfigurationFile);
                        }
                    }));
                    // The UI tick above also runs for the final zero-length read, before the loop
                    // exits.
                    if (osize <= 0)
                    {
                        break;
                    }
                    totalDownloadedByte = osize + totalDownloadedByte;

                    so.Write(by, 0, osize);
                }
                so.Close();
                st.Close();
                currentNumber++;
                if (currentNumber == willDownLoadNumber)
                {
                    toStartMain();
                }
                myrp.Close();
            }
            catch (Exception err)
            {
                WriteLog(err);
                currentNumber++;
                if (currentNumber == willDownLoadNumber)
                {
                    toStartMain();
                }
            }
        }

        /// <summary>
        /// Number of files expected by DownloadFile; when currentNumber reaches it, the program is
        /// launched.
        /// </summary>
        int willDownLoadNumber;
        int currentNumber;

        /// <summary>
        /// Waits two seconds on the calling thread, then on the UI thread starts mainPath if it
        /// exists, or shows CannotOpenApp, and closes the window in both cases. Closing triggers
        /// Window_Closed, which exits the process.
        /// </summary>
        private void toStartMain()
        {
            Thread.Sleep(2000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    if (File.Exists(mainPath))
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo();//1.创建ProcessStartInfo实例,包含了启动进程所需的各个参数  
                        startInfo.FileName = mainPath;//6.1设置应用程序名  
                        Process.Start(startInfo);//用指定的ProcessStartInfo实例启动系统进程  
                        Close();
                    }
                    else
                    {
                        MessageBox.Show(langString.CannotOpenApp);
                        Close();
                    }
                }
                catch (Exception e)
                {

                }
            }));
        }

        /// <summary>
        /// Lets worker threads set the status text; Dispatcher.Invoke blocks the caller until the
        /// UI thread has applied it.
        /// </summary>
        private void UpdateTextBoxt(string str)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                operation_tb.Text = str;
            }));
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Exit ends the whole process, including any download or extraction thread still
                // running.
                Environment.Exit(0);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Writes the message and stack trace to the local log file. Errors, including a null
        /// exception, are ignored.
        /// </summary>
        public static void WriteLog(Exception ex)
        {
            try
            {
                WriteLog(ex.Message + "\r\n" + ex.StackTrace);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Appends one timestamped UTF-8 line to UpdateError.txt in the current working directory.
        /// Errors while writing are swallowed.
        /// </summary>
        public static void WriteLog(string data)
        {
            try
            {
                FileStream fs = new FileStream("UpdateError.txt", FileMode.Append);
                String time = DateTime.Now.ToString("yyyy-MM-dd  HH:mm:ss");
                byte[] info = System.Text.Encoding.UTF8.GetBytes(time + ":" + data + "\r\n");
                fs.Write(info, 0, info.Length);
                fs.Close();
            }
            catch (Exception)
            {

            }
        }

        private Int32 getClientVersion()
        {
            try
            {
                if (File.Exists(mainPath))
                {
                    FileVersionInfo fileVersioninfo = FileVersionInfo.GetVersionInfo(mainPath);
                    FileVersions = String.Format("{0}.{1}.{2}.{3}", fileVersioninfo.FileMajorPart, fileVersioninfo.FileMinorPart, fileVersioninfo.FileBuildPart, fileVersioninfo.FilePrivatePart);
                    //主版本.次版本.编译号.修订
                    return fileVersioninfo.FileMajorPart * 1000 + fileVersioninfo.FileMinorPart * 100 + fileVersioninfo.FileBuildPart * 10 + fileVersioninfo.FilePrivatePart;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private String getClientVersionStr()
        {
            try
            {
                if (File.Exists(ZALDANOPath))
                {
                    FileVersionInfo fileVersioninfo = FileVersionInfo.GetVersionInfo(ZALDANOPath);
                    return String.Format("{0}.{1}.{2}.{3}", fileVersioninfo.FileMajorPart, fileVersioninfo.FileMinorPart, fileVersioninfo.FileBuildPart, fileVersioninfo.FilePrivatePart);
                    //主版本.次版本.编译号.修订
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
