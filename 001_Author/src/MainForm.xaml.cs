/*
 * Lets the user pick a .hex text file, turns its text into bytes, then runs a serial exchange with
 * a device while reporting progress in the form. Incoming chunks are collected into mData until
 * they match a known frame. Each matched reply starts a worker thread that sends the next frame or
 * the file in 256-byte blocks, or shows a result message and unlocks the host. Choosing a file
 * must come first: it sets strToData, fileType and isAuthorFile, which the start button and the
 * reply handlers read. Workers pause with Sleep and reach the UI through Dispatcher.Invoke.
 */
using static Author.ZALDANOPlugin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
namespace Author
{
    /// <summary>
    /// MainForm.xaml 的交互逻辑
    /// </summary>
    public partial class MainForm : UserControl
    {
        /// <summary>
        /// Full path of the last chosen file, shown in path_lb.
        /// </summary>
        private string filename1 = "";
        private IxleMex.SerialManage serialManager;
        /// <summary>
        /// Holds the frame being assembled across receive callbacks. It is cleared when a known
        /// frame is handled or when it grows past 20 bytes.
        /// </summary>
        private List<byte> mData = new List<byte>();
        private Thread t;
        private string content;
        private bool isAuthorFile = false;
        /// <summary>
        /// Bytes parsed from the chosen file. It is null until a file is opened and is read by
        /// sendFildData on a worker thread.
        /// </summary>
        private List<byte> strToData;
        /// <summary>
        /// Set by the start button and reset on Loaded; replies are acted on only while it is true.
        /// </summary>
        private bool istartAuthor;
        LangString langString = new LangString();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        /// <summary>
        /// Key of the message shown last, kept so refreshUI can show the same message again in the
        /// newly loaded language.
        /// </summary>
        string currentDicKey;
        string fileType = "";
        bool isUnloaded;

        public MainForm()
        {
            langString = langString.Init();
            // Must be built before Loaded runs, because UserControl_Loaded indexes dic with keys
            // such as startHint.
            dic = langString.getProperties<PromptForAction>(langString.promptForAction);
            InitializeComponent();
            // Passes MySerialPort_DataReceived as the callback for incoming bytes.
            serialManager = IxleMex.SerialManage.GetSerialManageInstance(MySerialPort_DataReceived);
            serialManager.currentFunctionModule = IxleMex.SerialManage.CurrentFunctionModule.AutorModule;
            PluginInstance.SetMSG(PriraVik.MSGType.AutorModule);
        }
        public void refreshUI()
        {
            // A lookup failure is logged, not thrown; for example, a null currentDicKey before
            // Loaded throws ArgumentNullException from the dictionary.
            try
            {
                langString = langString.Init();
                dic = langString.getProperties<PromptForAction>(langString.promptForAction);
                updateUI(operation_tb, dic[currentDicKey]);
                UpdateUI();
            }
            catch (Exception e)
            {
               Log.ZALDANOLog.WriteLog("刷新时出现异常"+e);
            }

        }
        private void SerilaConnectStatus(bool b)
        {
            
        }
        private void MySerialPort_DataReceived(byte[] data)
        {
            // Data that arrives between Unloaded and the next Loaded is ignored, so no UI or thread
            // work is started for a form that is gone.
            if (isUnloaded)
            {
                return;
            }
            // Marks that this chunk began a new frame, so the append step below does not add it a
            // second time.
            bool isFrameStart = false;
            for (int i = 0; i < data.Length; i++)
            {
                // Scans for the first 0xE7 byte. For example, chunk 00 E7 02 BB B9 with an empty
                // buffer leaves E7 02 BB B9 in mData.
                if (data[i] == 0xe7)
                {
                    // A frame is already in progress, so the scan stops and the chunk is handled
                    // as a continuation.
                    if (mData.Count > 0)
                    {
                        break;
                    }
                    mData.AddRange(data.Skip(i));//跳过任何非指令数据
                    isFrameStart = true;
                    break;
                }
            }

            // 20 bytes is the longest frame tested below, so a longer buffer can never match and
            // is dropped.
            if (mData.Count > 20)//防止异常指令进来
            {
                mData.Clear();
            }

            // A continuation chunk, one that has not just started the frame above, is appended
            // only while a frame is still incomplete, even if it begins with 0xE7.
            if (!isFrameStart && mData.Count > 0 && mData.Count < 20)//定时器开启后，无线车间达标的数据情况下
            {
                mData.AddRange(data);//继续附加数据,
            }
            if (istartAuthor)//开始认证，需要去等待主机的返回值,获取设备码，返回001010直接跳转到第三步，返回结束指令，直接返回结果
            {
                //授权请求录入区
                if (mData.Count == 4 && mData[0] == 0xe7 && mData[1] == 0x02 && mData[2] == 0xbb && mData[3] == 0xb9)
                {
                    mData.Clear();
                    t = new System.Threading.Thread(sandRandomNum);
                    t.Start();
                }
                //授权质对成功，发送
                else if (mData.Count == 4 && mData[0] == 0xe7 && mData[1] == 0x02 && mData[2] == 0x00 && mData[3] == 0x02)//质对成功，现在要进入
                {
                    mData.Clear();
                    currentDicKey = "authorSussecs";
                    updateUI(operation_tb, dic[currentDicKey]);
                    PluginInstance.SetMSG(PriraVik.MSGType.打印日志, dic[currentDicKey]);
                    PluginInstance.SetMSG(PriraVik.MSGType.LockHost,PriraVik.LockHostType.Unlock);
                }
                //发送设备码长度错误
                else if (mData.Count == 4 && mData[0] == 0xe7 && mData[1] == 0x02 && mData[2] == 0xEE && mData[3] == 0xEC)
                {
                    mData.Clear();
                    currentDicKey = "authorError";
                    updateUI(operation_tb, dic[currentDicKey]);
                    PluginInstance.SetMSG(PriraVik.MSGType.打印日志, dic[currentDicKey]);
                    PluginInstance.SetMSG(PriraVik.MSGType.LockHost, PriraVik.LockHostType.Unlock);
                }
                //判断是否是下发文件的错误指令
                if (mData.Count >= 0 && data[0] == 0xee)//发送文件
                {
                    t = new System.Threading.Thread(sendFildData);
                    t.Start();
                    currentDicKey = "Authoring";
                    updateUI(operation_tb, dic[currentDicKey]);
                }
                //下发文件失败
                else if (mData.Count >= 0 && data[0] == 0x55)
                {
                    currentDicKey = "fildError";
                    updateUI(operation_tb, dic[currentDicKey]);
                    PluginInstance.SetMSG(PriraVik.MSGType.打印日志, dic[currentDicKey]);
                    PluginInstance.SetMSG(PriraVik.MSGType.LockHost, PriraVik.LockHostType.Unlock);
                }
                //开始可以接收文件
                if (mData.Count == 20 && mData[0] == 0xe7 && mData[1] == 0x12 && mData[2] == 0xee && istartAuthor)
                {
                    mData.Clear();
                    t = new System.Threading.Thread(sendCanStartData);
                    t.Start();
                }
            }

        }
        
        /// <summary>
        /// Waits 800 ms, sends E7 02 FC FE, then waits again. It runs on a worker thread, so the
        /// pauses do not freeze the UI.
        /// </summary>
        private void sendCanStartData()
        {
            System.Threading.Thread.Sleep(800);
            byte[] datas = new byte[4];
            datas[0] = 0xe7;
            datas[1] = 0x02;
            datas[2] = 0xfc;
            datas[3] = 0xfe;
            serialManager.SendData(datas, 0, 4);
            System.Threading.Thread.Sleep(800);

        }
        /// <summary>
        /// Locks the host for the transfer. Only the later reply handlers in
        /// MySerialPort_DataReceived unlock it. Nothing is sent if no file was loaded.
        /// </summary>
        public void sendFildData()//发送文件指令
        {
            if (strToData != null)
            {
                if (strToData.Count > 0)
                {
                    PluginInstance.SetMSG(PriraVik.MSGType.LockHost, PriraVik.LockHostType.Lock);
                    //需要计数
                    int v = 0;
                    // The data goes in 256-byte blocks, the last one filled up with zeros. For
                    // example, 1000 bytes gives 4 blocks, the last holding 232 bytes and 24 zeros.
                    // Loading requires more than 256 bytes, so there are always at least two blocks.
                    System.Threading.Thread.Sleep(800);
                    do
                    {
                        byte[] datas = new byte[256];
                        // The bound stops copying at the end of the data, and the rest of the
                        // block keeps its zero initial values.
                        for (int j = 0; j < 256 && v * 256 + j < strToData.Count; j++)
                        {
                            datas[j] = strToData[v * 256 + j];
                        }
                        serialManager.SendData(datas);
                        // There is a 120 ms pause between blocks, so 4 blocks take about 480 ms
                        // after the initial 800 ms.
                        System.Threading.Thread.Sleep(120);
                        //需要计数,传值,value是需要去刷新进度条
                        refreshProgressBar(v, (strToData.Count + 255) / 256);
                        v++;
                    } while (v < (strToData.Count + 255) / 256);

                }
            }
        }
        //授权，密钥发送
        private void sandRandomNum()//发送授权码
        {
            // fileType holds the chosen file's name without .hex, and an empty value means no
            // valid file. The first byte is set only for the two exact names; any other name
            // leaves it 0.
            if (fileType == null || fileType.Equals(""))
            {
                return;
            }
            byte[] datas = new byte[4];
            if (fileType.Equals("节点"))
            {
                datas[0] = 0xb8;
            }
            else if (fileType.Equals("局网"))
            {
                datas[0] = 0xb9;
            }
            // The other three bytes are the same for both file types.
            datas[1] = 0xaa;
            datas[2] = 0xde;
            datas[3] = 0x0a;
            System.Threading.Thread.Sleep(100);
            serialManager.SendData(datas, 0, 4);
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Returns the file name used as fileType, or "" on cancel or failure. A cancel keeps the
        /// old strToData but clears isAuthorFile, so the start button refuses to run.
        /// </summary>
        public string openFildFormDisk()
        {
            System.IO.Stream mystream;
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.InitialDirectory = "";
            openFileDialog.Filter = "所有文件(*.hex)|*.hex";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if ((mystream = openFileDialog.OpenFile()) != null)
                {
                    filename1 = openFileDialog.FileName;
                    //打开转换出来的文件
                    System.IO.StreamReader sr = new System.IO.StreamReader(mystream);//字符流的转换对象
                    // The stream length is only a capacity hint: hex text yields at most half as
                    // many bytes.
                    strToData = new List<byte>((int)mystream.Length);
                    int bb = 0;
                    try
                    {
                        // Each line is converted on its own and appended in order.
                        while ((content = sr.ReadLine()) != null)
                        {
                            bb++;
                            if (content != null)
                            {
                                strToData.AddRange(strToHexByte_2(content));
                            }

                        }
                    }
                    catch (Exception)
                    {
                        // A file that is not hex text loads nothing, which reports fildError below.
                        strToData.Clear();
                    }
                    finally
                    {
                        // Closing the reader also closes the dialog's stream.
                        sr.Close();
                    }
                    if (filename1 != null || filename1 != null)
                    {
                        path_lb.Content = filename1;
                    }
                    // More than 256 bytes are needed to accept the file.
                    if (strToData.Count > 256)
                    {
                        starAuthor.IsEnabled = true;
                        isAuthorFile = true;
                        currentDicKey = "fildSuccses";
                        updateUI(operation_tb, dic[currentDicKey]);
                        // Returns the file name without its directory and its .hex extension,
                        // which becomes fileType for the key send.
                        return Path.GetFileNameWithoutExtension(filename1);
                    }
                    currentDicKey = "fildError";
                    updateUI(operation_tb, dic[currentDicKey]);
                    isAuthorFile = false;
                    return "";

                }
                currentDicKey = "fildError";
                updateUI(operation_tb, dic[currentDicKey]);
                isAuthorFile = false;
                return "";
            }
            isAuthorFile = false;
            return "";
        }
        /// <summary>
        /// Removes spaces, then reads two characters per byte: "0A FF" gives 0x0A, 0xFF. An odd
        /// trailing character is ignored, so "0A1" gives one byte. A non-hex pair throws
        /// FormatException, which openFildFormDisk catches.
        /// </summary>
        private static byte[] strToHexByte_2(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
        private void ProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        private void starUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (isAuthorFile)
            {
                // Set before the thread starts, so the reply to getDevCode's frame is already
                // handled.
                istartAuthor = true;
                t = new System.Threading.Thread(getDevCode);
                t.Start();
            }
            else
            {
                currentDicKey = "fildError";
                updateUI(operation_tb, dic[currentDicKey]);
            }
        }
        /// <summary>
        /// Sends E7 02 EE EC after 200 ms and then waits 800 ms on the worker thread.
        /// </summary>
        private void getDevCode()
        {
            byte[] datas = new byte[4];
            datas[0] = 0xe7;
            datas[1] = 0x02;
            datas[2] = 0xee;
            datas[3] = 0xec;
            System.Threading.Thread.Sleep(200);
            serialManager.SendData(datas);
            System.Threading.Thread.Sleep(800);

        }
        private void chosseFile_Click(object sender, RoutedEventArgs e)
        {
            // Replaced on every pick, with "" when no valid file was loaded.
            fileType = openFildFormDisk();
        }
                

        public void refreshProgressBar(double value, double max)//刷新进度条
        {
            // Runs on the UI thread because callers are worker threads. For example, value 2 of
            // max 3 shows 66.7, and the final block forces 100. The host taskbar takes 0..1.
            this.Dispatcher.Invoke(new Action(() =>
            {
                updateProgressBar.Value = (value / max) * 100;
                if (value >= max - 1)
                {
                    updateProgressBar.Value = 100;
                }
                PluginInstance.SetMSG(PriraVik.MSGType.TaskBarValue, updateProgressBar.Value / 100);
            }));
        }

        /// <summary>
        /// Invoke is synchronous, so a worker thread waits until the text is applied.
        /// </summary>
        public void updateUI(TextBox tb, string str)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                tb.Text = str;
            }));
        }
        private void operation_tb_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Resets the state for a fresh run. Each updateUI overwrites the one before it, so the
        /// text left showing is pleaseOpenDev or devNoOpen, depending on whether the port is open.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            isUnloaded = false;
            istartAuthor = false;
            updateProgressBar.Value = 0;
            currentDicKey = "startHint";
            updateUI(operation_tb, dic[currentDicKey]);
            updateProgressBar.Value = 0;
            updateProgressBar.Minimum = 0;
            updateProgressBar.Maximum = 100;
            currentDicKey = "checkDevIsConnect";
            updateUI(operation_tb, dic[currentDicKey]);
            if (serialManager.IsOpen())
            {
                currentDicKey = "pleaseOpenDev";
                updateUI(operation_tb, dic[currentDicKey]);
            }
            else
            {
                currentDicKey = "devNoOpen";
                updateUI(operation_tb, dic[currentDicKey]);
            }
            UpdateUI();
        }
        /// <summary>
        /// Applies the static labels from langString; called from Loaded and refreshUI.
        /// </summary>
        private void UpdateUI()
        {
            this.label.Content = langString.authorStepTitle;
            this.chosseFile.Content = langString.chooseFile;
            this.starAuthor.Content = langString.startBtnTitle;          
            this.operation_hint_tb.Text = langString.authorStepContent;
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only sets the flag. The serial callback stays registered and checks the flag on
            // every chunk.
            isUnloaded = true;
        }

       
    }
}
