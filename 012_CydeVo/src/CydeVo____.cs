/*
 * Runs a serial-port firmware update for a connected device from a WPF control. It fetches a
 * notice and update metadata over HTTP, reads the device's 20-byte version reply, downloads a
 * normal and a forced image for the device's language byte, then sends a reboot command. The
 * serial receive callback feeds the state machine: the first byte of each chunk sets shared flags,
 * and a 0x91 or 0x92 reply queues SetControlsProp, which parses the chosen image in sentFileConten
 * and starts DoSomethingMethod on a worker thread. DoSomethingMethod either streams 256-byte
 * blocks after a 4-byte count header for hex-text images, or runs a key, header and numbered
 * 1024-byte frame exchange, optionally XOR-masked, gated by flags such as send_data that the
 * receive callback raises. Worker threads, the dispatcher and the callback all share these fields,
 * so the steps run in a fixed order: version query, download, reboot, device reply, transfer, then
 * a result POST.
 */
using DataType;
using DraleRix;
using PriraVik;
using static GJSJ.ZALDANOPlugin;
using Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Data;
using System.Diagnostics;
using IxleMex;


namespace CydeVo
{
    /// <summary>
    /// CydeVo升级界面.xaml 的交互逻辑
    /// </summary>
    public partial class CydeVoUpdate : UserControl
    {
        /// <summary>
        /// Reply codes the device sends as the first byte of a received chunk;
        /// MySerialPort_DataReceived switches on them. The five B values each raise one of
        /// b1_ok..b5_ok for block mode. PLUS (0x92) and COMMEN (0x91) start a transfer and, through
        /// the plus field, choose the XOR-masked or the plain address-mode path.
        /// </summary>
        private enum UpdateType
        {
            UpdateType_FPGA_B1 = 0xb1,
            UpdateType_FPGA_B2 = 0xb2,
            UpdateType_FPGA_B3 = 0xb3,
            UpdateType_FPGA_B4 = 0xb4,
            UpdateType_FPGA_B5 = 0xb5,
            UpdateType_PLUS = 0x92,
            UpdateType_COMMEN = 0x91

        }

        /// <summary>
        /// Endpoint for sendUpdateResult, which posts the device id, version string and a 1 or 0
        /// result as JSON.
        /// </summary>
        static string updateResultUrl = "http://www.vendor.example:80/xyupdate/sentupresult.action";
        /// <summary>
        /// getNotify appends further query parameters with "&amp;", so this string must keep its
        /// own query part.
        /// </summary>
        static string notifyUrl = "http://www.vendor.example:80/xyupdate/upnotice.action?lang=CN";
        LangString langString = new LangString();
        /// <summary>
        /// Key of the last prompt fetched through getDicString. ShowUI shows it again after a
        /// language change, so the current status text is re-translated.
        /// </summary>
        private string hintDicKey = "";
        /// <summary>
        /// Prompt texts for the current language, keyed by names such as "updateFail". The
        /// constructor and setLang rebuild it.
        /// </summary>
        private Dictionary<string, string> dic;
        /// <summary>
        /// Server paths from the metadata reply. They are kept apart from updateInfo.filePath
        /// because each download overwrites that field with path + "_" + language, so a later run
        /// still starts from the path without a suffix.
        /// </summary>
        private string downFilePath = "";
        private string downForceFilePath = "";
        /// <summary>
        /// Normal image as downloaded. SetControlsProp picks it unless isForceFileUpdate is set.
        /// </summary>
        private byte[] normalFileData;
        private byte[] endData;
        /// <summary>
        /// Forced image. It keeps its earlier value when its download fails, and DevOffConnet sets
        /// it to null; a null image makes sentFileConten return at once.
        /// </summary>
        private byte[] forceFileData;
        private int fileLength;
        /// <summary>
        /// ASCII file name placed in the header frame. sentFileConten replaces this 20-byte array
        /// with the 8 bytes of "Base.bin", and FN_length follows that length.
        /// </summary>
        private byte[] Filename = new byte[20];
        private uint dataPages;
        private byte xor_byte;
        /// <summary>
        /// Raised by a 0x22 byte from the device. While true, restart replies pick forceFileData,
        /// and the gated failure paths end through UseForceFileUpdate.
        /// </summary>
        private bool isForceFileUpdate;
        private uint currentPage;
        private DevInfo devInfo;
        /// <summary>
        /// Hex digits of version bytes 15 to 18, joined without padding and reported with each
        /// result.
        /// </summary>
        private string devVersionNum = "";
        /// <summary>
        /// The 20-byte version reply that getVersionForCydevo copies from mData. A null value makes
        /// the next start query the version again.
        /// </summary>
        private byte[] devData;
        /// <summary>
        /// Raw bytes gathered by the receive callback for every chunk, whether or not a language is
        /// known yet. getVersionForCydevo clears it after each query and snapshots it one second
        /// later.
        /// </summary>
        private List<byte> mData = new List<byte>();
        private bool isStart;
        /// <summary>
        /// Set on unload so that later serial callbacks are dropped; UserControl_Loaded clears it.
        /// </summary>
        private bool isUnloaded;
        /// <summary>
        /// data_finish and flag_t are both raised by a 0xBB reply. Block mode reads them as the
        /// device's confirmation after the last block.
        /// </summary>
        private bool data_finish;
        /// <summary>
        /// Holds the byte taken from the decoded hex image before the one-byte shift; it becomes
        /// the first byte of the 4-byte count header.
        /// </summary>
        private byte[] temp_num = new byte[2];
        /// <summary>
        /// b1_ok..b5_ok record which B reply arrived. DoSomethingMethod spins until one of them is
        /// set and serves the first true one, in order b1 to b5.
        /// </summary>
        private bool b1_ok;
        private bool b2_ok;
        private bool b3_ok;
        private bool b4_ok;
        private bool b5_ok;
        /// <summary>
        /// Block-mode count header. Byte 0 comes from temp_num[0] and bytes 1 to 3 hold the block
        /// count big-endian, so 600 blocks give 0x00 0x02 0x58.
        /// </summary>
        private byte[] num = new byte[4];
        /// <summary>
        /// block_num counts 256-byte blocks. last_num is the number of bytes in a short final
        /// block, and is zero when the payload is an exact multiple of 256.
        /// </summary>
        private uint block_num;
        private int last_num;
        private string str_data;
        private string tempname;
        private bool port = true;
        /// <summary>
        /// Shared transmit buffer for every frame. Its 1034 bytes cover the largest frame of 1029
        /// bytes plus the final-frame copy loop, which writes up to index 1031.
        /// </summary>
        private byte[] tx_data = new byte[1034];
        /// <summary>
        /// Image length minus the 16 bytes cut out at offset 131920; it is sent as a decimal ASCII
        /// string in the header frame.
        /// </summary>
        private int Bytenum;
        private int FN_length;
        private string filename2;
        /// <summary>
        /// Decimal digits of Bytenum. Their count moves the header frame's trailer; six digits put
        /// it at indices 131 and 132.
        /// </summary>
        private byte[] byte_amount = new byte[20];
        private byte flag_t;
        private string com_name;
        /// <summary>
        /// Decoded block-mode image. After the shift its final element repeats the one before it,
        /// and block_num does not count it.
        /// </summary>
        private byte[] temp = new byte[1500000];
        /// <summary>
        /// Set to 108 by sentFileConten once an image is parsed, and reset to 0 by the start
        /// button. DoSomethingMethod refuses to send without this marker.
        /// </summary>
        private byte open_firmware_flag;
        /// <summary>
        /// Set to 28 when the serial port is open at parse time. Block mode needs it before
        /// sending.
        /// </summary>
        private byte open_serial_flag;
        /// <summary>
        /// Number of 1024-byte frames in address mode, rounded up; frames are numbered 1 to
        /// package_num.
        /// </summary>
        private uint package_num;
        /// <summary>
        /// True after a 0x92 reply and false after 0x91; selects the XOR-masked address-mode path.
        /// </summary>
        private bool plus;
        /// <summary>
        /// Raised by each 0x91 or 0x92 reply and cleared once the handshake starts. A new reply
        /// during the data frames makes the sending loop return, and the thread that
        /// SetControlsProp starts takes over.
        /// </summary>
        private bool isRestart;
        /// <summary>
        /// Device id derived from the version reply and sent with the update result.
        /// </summary>
        private string devNumberCode = "";
        /// <summary>
        /// Hex form of version byte 18. While it is empty the receive callback only buffers bytes.
        /// It also suffixes the download paths, so 0x2A gives "_2A".
        /// </summary>
        private string devLangType = "";

        /// <summary>
        /// Registers MySerialPort_DataReceived with the shared serial manager and marks this module
        /// as its current consumer, so received bytes reach this control from then on.
        /// </summary>
        public CydeVoUpdate()
        {
            langString = langString.Init();
            dic = langString.getProperties<PromptForAction>(langString.promptForAction);
            InitializeComponent();
           
            //使用串口管理类
            serialManager = SerialManage.GetSerialManageInstance(MySerialPort_DataReceived);
            serialManager.currentFunctionModule = SerialManage.CurrentFunctionModule.CydeVoModule;
            //初始化界面为空
            PluginInstance.SetMSG(MSGType.CydeVoModule, 0);

        }
        
        private void SerilaConnectStatus(bool b)
        {
        }
        
        //设置读取文件的线程
        Thread t;
        /// <summary>
        /// Runs getUpdateInfo on a background thread because its HTTP retries can sleep up to 24
        /// seconds; ShowUI runs at once with the prompt chosen last.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            isUnloaded = false;
            t = new Thread(getUpdateInfo);
            t.Start();

            ShowUI();
        }

        /// <summary>
        /// Must run on the UI thread. Resets the bar and shows the prompt for hintDicKey again, so
        /// after setLang the last status appears in the new language; exceptions from controls are
        /// swallowed.
        /// </summary>
        private void ShowUI()
        {
            try
            {
                updateProgressBar.Value = 0;
                operation_tb.Text = getDicString(hintDicKey);

                operation_method_tb.Text = langString.updateStep;

                label.Content = langString.updateContent;
                label_Copy.Content = langString.updateStepTitle;
                starUpdate.Content = langString.startBtnTitle;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reloads the language strings, redraws the labels and fetches the update info again, so
        /// the notice and paths match the new language.
        /// </summary>
        public void setLang()
        {
            langString = langString.Init();
            dic = langString.getProperties<PromptForAction>(langString.promptForAction);
            ShowUI();

            t = new Thread(getUpdateInfo);
            t.Start();
        }

        /// <summary>
        /// 发送到升级页面的设备升级信息
        /// </summary>
        /// <param name="devInfo"></param>
        public void DevUpdaInfoRefresh(DevInfo devInfo)
        {
            // Called from another thread with the device's info. Only the button and the prompt
            // change, through Invoke.
            this.devInfo = devInfo;
            this.Dispatcher.Invoke(new Action(delegate()
            {
                starUpdate.IsEnabled = true;
                updateTextbox(operation_tb, getDicString("devWantToUpdate"));
            }), null);
        }

        ///发送到升级页面的 设备已经 断开连接
        public void DevOffConnet()
        {
            // The device is gone: unlock the host and drop the transfer state. Clearing devData
            // makes the next start query the version again, and clearing devLangType stops the
            // receive callback from acting on reply codes.
            updateTextbox(operation_tb, getDicString("devIsClose"));
            this.Dispatcher.Invoke(new Action(delegate() { starUpdate.IsEnabled = false; }), null);
            PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
            send_data = false;
            send_begin = false;
            isStart = false;

            normalFileData = null;
            endData = null;
            forceFileData = null;
            devData = null;
            // Clearing the paths on updateInfo leaves downFilePath and downForceFilePath alone,
            // and downloadFile rebuilds the request paths from those.
            updateInfo.filePath = "";
            updateInfo.filePathForce = "";
            devLangType = "";

        }

        /// <summary>
        /// Update metadata parsed from the server. Its filePath and filePathForce are rewritten for
        /// each download, and the whole object is posted as the download request body.
        /// </summary>
        DevUpdateInfo updateInfo = new DevUpdateInfo();
        //获取升级信息
        private void getUpdateInfo()
        {

            // Fetches the notice, then tries up to three times to get the update metadata, waiting
            // 8 seconds after each failed try. Success stores both server paths and enables the
            // start button. After three failures the last prompt left is cantGetUpdateVersion.
            try
            {
                getNotify();
                for (int i = 0; i < 3; i++)
                {
                    string json;
                    // The language and the device type go into the query string; the request body
                    // is empty.
                    if (jnm.httpPost("http://www.vendor.example:80/xyupdate/getupdateinfo.action?lang=" + langString.getLangType() + "&devtype=1", "", out json) == NorreLorManager.UpdateStatus.Net_OK)
                    {
                        updateInfo = ZALDANOJsonManager.ParseJSON<DevUpdateInfo>(json);
                        downFilePath = updateInfo.filePath;
                        downForceFilePath = updateInfo.filePathForce;

                        updateTextbox(operation_tb, getDicString("devWillUpdate"));

                        // The button is enabled only after the paths are known, because
                        // downloadFile builds its requests from them.
                        this.Dispatcher.Invoke(new Action(delegate() { starUpdate.IsEnabled = true; }), null);
                        break;
                    }
                    else
                    {
                        updateTextbox(operation_tb, getDicString("cantGetUpdateVersion"));
                        Thread.Sleep(8000);
                    }
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
        }

        /// <summary>
        /// Posts the device id as JSON. On success it shows the two notice texts from contentData,
        /// or empty text when contentData is null. A non-OK status is ignored; exceptions reach
        /// getUpdateInfo's catch.
        /// </summary>
        private void getNotify()
        {
            string json = "";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("devid", "cydevo");
            NorreLorManager.UpdateStatus status = jnm.httpPostFor48(notifyUrl + "&devtype=1&lang=" + langString.getLangType(), ZALDANOJsonManager.SwitchToJSON(dic), out json);

            if (status == NorreLorManager.UpdateStatus.Net_OK)
            {
                PELTEFEN.JMNotityEntity entity = ZALDANOJsonManager.ParseJSON<PELTEFEN.JMNotityEntity>(json);
                // updateTextbox uses Invoke itself. Invoke called on the dispatcher's own thread
                // runs the delegate directly, so this nesting does not deadlock.
                this.Dispatcher.Invoke(new Action(delegate()
                {
                    updateTextbox(updateMessage_tb, entity.contentData != null ? entity.contentData.PCNotice : "");
                    updateTextbox(operation_method_tb, entity.contentData != null ? entity.contentData.PCNoticex : "");
                }), null);

            }

        }

        private void tbMultiLine_TextChanged(object sender, TextChangedEventArgs e)
        {

        }


        /// <summary>
        /// HTTP helper used for the notice, the metadata, both downloads and the result reports.
        /// </summary>
        NorreLorManager jnm = new NorreLorManager();
        SerialManage serialManager =null ;

        /// <summary>
        /// Resets open_firmware_flag so DoSomethingMethod refuses to send until sentFileConten
        /// parses an image again. Sets isStart, which the address-mode handshake needs, and starts
        /// the version query on a worker thread.
        /// </summary>
        private void starUpdate_Click(object sender, RoutedEventArgs e)
        {
            starUpdate.IsEnabled = false;
            open_firmware_flag = 0;
            updateProgressBar.Value = 0f;
            isStart = true;


            t = new Thread(getVersionForCydevo);
            t.Start();
        }

        //选择文件 进行下载升级文件
        private void downloadFile()
        {
            // Runs after a supported version is read. The request body is updateInfo serialized
            // with filePath = server path + "_" + language, so path "p" with language "2A" gives
            // "p_2A". When the download is good, the forced image is fetched on this same thread,
            // the reboot command goes out on another thread and the host is locked.
            try
            {
                Dispatcher.Invoke(new Action(delegate()
                {
                    starUpdate.IsEnabled = false;
                    operation_tb.Text = langString.promptForAction.devIsReadyToUP;
                }), null);

                byte[] data = null;
                int status = 0;
                if (updateInfo != null)
                {
                    // Built from downFilePath and not from the current filePath, so repeated runs
                    // do not stack suffixes.
                    updateInfo.filePath = downFilePath + "_" + devLangType;
                }
                switch (jnm.httpDownload("http://www.vendor.example:80/xyupdate/download.action", ZALDANOJsonManager.SwitchToJSON(updateInfo), out data, out status))
                {
                    
                    case NorreLorManager.UpdateStatus.Net_OK:
                        // status holds the length the download reports. Unless it equals the
                        // received byte count, the file is treated as unusable and only a message
                        // box is shown.
                        if ((data != null) && (status == data.Length))
                        {
                            this.Dispatcher.Invoke(new Action(delegate() { starUpdate.IsEnabled = false; }), null);
                            normalFileData = data;
                            // Runs synchronously and overwrites updateInfo.filePath with the
                            // forced path. A failure there leaves forceFileData unchanged and does
                            // not stop the normal flow.
                            downloadForceFile();

                            //先执行重启设备命令
                            //升级设备的过程

                            new Thread(ReBootDev).Start();
                            // The host is locked once the reboot is dispatched. The transfer
                            // itself starts only when the receive callback sees a 0x91 or 0x92
                            // reply.
                            PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Lock);

                        }
                        else
                        {
                            MessageBox.Show(langString.promptForAction.canNotConnetFile);
                        }

                        break;
                    case NorreLorManager.UpdateStatus.Net_Error:
                        // Only the two error statuses clear isStart; Net_Unknow leaves it set.
                        isStart = false;
                        updateTextbox(operation_tb, getDicString("cantGetUpdateFile"));
                        break;
                    case NorreLorManager.UpdateStatus.Net_RError:
                        updateTextbox(operation_tb, getDicString("cantGetUpdateFile"));
                        isStart = false;
                        break;
                    case NorreLorManager.UpdateStatus.Net_Unknow:
                        updateTextbox(operation_tb, getDicString("cantGetUpdateVersion"));
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
        }

        /// <summary>
        /// Prepares the chosen image for DoSomethingMethod and picks the mode. If the text at byte
        /// offsets 512 and 513 reads FD, FE, F9, FA, FB or FC, block mode is chosen: hex text is
        /// decoded and sent in 256-byte blocks. Any other text selects address mode: a 16-byte
        /// block at offset 131920 is cut out and the rest is split into 1024-byte frames.
        /// Exceptions, such as indexing past a short image, show a message box and are logged.
        /// </summary>
        private void sentFileConten(byte[] content)
        {
            try
            {
                // A null image, such as a forced image that never downloaded, returns before any
                // state changes, so open_firmware_flag keeps its value.
                if (content == null)
                {
                    return;
                }
                // The header frame always names the image Base.bin (8 ASCII bytes), whichever
                // image is sent.
                filename2 = "Base.bin";
                Filename = Encoding.ASCII.GetBytes(filename2);
                FN_length = Filename.Length;
                tempname = filename2;
                Bytenum = (Convert.ToInt32(content.Length - 16));
                // hex_byte now refers to the downloaded array itself. Address mode later reads the
                // cut-out block from it at offsets 131920 to 131935.
                hex_byte = content;
                hex_byte[257].ToString("X");
                hex_byte[256].ToString("X");
                hex_byte[512].ToString("X");
                hex_byte[513].ToString("X");

                // Decodes the whole image as ASCII, but only the characters at offsets 512 and 513
                // are compared. Bytes above 0x7F decode to '?', so they never match the listed
                // pairs. The image must be at least 514 bytes long.
                string head = Encoding.ASCII.GetString(hex_byte);
                head = head.Substring(512, 2);
                if (head == "FD" || head == "FE" || head == "F9" || head == "FA" || head == "FB" || head == "FC")
                {
                    updata_mode = 1;
                }
                else
                {
                    updata_mode = 0;
                }
                if (updata_mode == 0)
                {
                    // Frames are counted over the image minus the 16 cut-out bytes. A 133936-byte
                    // image leaves 133920 bytes: 130 full frames and 800 spare bytes, so
                    // package_num ends at 131. The progress maximum is set before the round-up,
                    // here to 130.
                    package_num = (uint)(Convert.ToInt32(content.Length - 16) / 1024);

                    this.Dispatcher.Invoke(new Action(delegate() { updateProgressBar.Maximum = package_num; }), null);//显示进度条

                    if (((content.Length - 16) % 1024) != 0)
                    { package_num++; }

                    // The first 131920 bytes are copied as they are. The 16 bytes at
                    // 131920..131935 are skipped and everything after them shifts down by 16, so
                    // stm_byte holds one continuous payload of Bytenum bytes. Images shorter than
                    // 131920 bytes throw here and end in the catch.
                    for (int i2 = 0; i2 < 131920; i2++)
                    {
                        stm_byte[i2] = hex_byte[i2];
                    }
                    for (int i = 131936; i < (content.Length); i++)
                    {
                        stm_byte[i - 16] = hex_byte[i];
                    }

                    // Marks that an image is parsed; DoSomethingMethod checks for 108.
                    open_firmware_flag = 108;
                }
                else if (updata_mode == 1)
                {
                    str_data = "";
                    // Block-mode images are hex text. Encoding.Default turns them back into
                    // characters and strToHexByte_2 turns those into bytes, two characters per
                    // byte.
                    str_data = Encoding.Default.GetString(content);

                    // If a bad hex digit makes strToHexByte_2 return null, the next step throws
                    // and the catch shows the message box.
                    temp = strToHexByte_2(str_data);

                    // Byte 256 of the decoded image is saved for the count header before the shift
                    // changes the indexes.
                    temp_num[0] = temp[256];
                    // Shifts everything left by one, dropping byte 0. The last element keeps its
                    // old value, so the payload length is taken as temp.Length - 1.
                    for (int g1 = 0; g1 < temp.Length - 1; g1++)
                    {
                        temp[g1] = temp[g1 + 1];
                    }


                    // Worked example: 1001 decoded bytes give a 1000-byte payload. 1000 / 256 is 3
                    // full blocks with 232 left over, so block_num is 4 and last_num is 232.
                    block_num = (uint)((temp.Length - 1) / 256);
                    if (((temp.Length - 1) % 256) != 0)
                    { block_num++; }

                    last_num = (temp.Length - 1) % 256;

                    // The block count goes big-endian into bytes 1 to 3; a count above 0xFFFFFF
                    // would lose its top byte.
                    num[1] = (byte)((block_num & 0x00ff0000) >> 16);
                    num[2] = (byte)((block_num & 0x0000ff00) >> 8);
                    num[3] = (byte)(block_num & 0x000000ff);
                    open_firmware_flag = 108;
                }
                else
                {
                    MessageBox.Show(langString.promptForAction.canNotConnetFile);
                }
                // open_serial_flag is raised only when the port is open now; otherwise it keeps
                // its earlier value.
                if (serialManager.IsOpen())
                {
                    try
                    {
                        this.port = true;

                        open_serial_flag = 28;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        this.port = false;
                        return;
                    }
                    catch (System.IO.IOException)
                    {
                        this.port = false;
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception in the parse, including one from a short image, gets this same
                // prompt and is logged.
                MessageBox.Show("情先选择升级文件");
                ZALDANOLog.WriteLog(e);
            }
        }
        /// <summary>
        /// Parses hex text into bytes after removing spaces, so "0A 1b" gives 0x0A, 0x1B. An odd
        /// digit count gets a trailing space so the last digit still forms a pair. Any conversion
        /// failure, such as a non-hex character, is logged and returns null.
        /// </summary>
        private static byte[] strToHexByte_2(string hexString)
        {
            try
            {
                hexString = hexString.Replace(" ", "");
                if ((hexString.Length % 2) != 0)
                    hexString += " ";
                byte[] returnBytes = new byte[hexString.Length / 2];
                for (int i = 0; i < returnBytes.Length; i++)
                    returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
                return returnBytes;
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
                return null;
            }
        }

        /// <summary>
        /// Same request as downloadFile, but with the forced path. forceFileData is left as it was
        /// when the download fails or the length check fails, and Net_Unknow shows no prompt.
        /// </summary>
        private void downloadForceFile()
        {
            try
            {
                byte[] data = null;
                int status = 0;
                updateInfo.filePath = downForceFilePath + "_" + devLangType;
                switch (jnm.httpDownload("http://www.vendor.example:80/xyupdate/download.action", ZALDANOJsonManager.SwitchToJSON(updateInfo), out data, out status))
                {
                    case NorreLorManager.UpdateStatus.Net_OK:
                        if ((data != null) && (status == data.Length))
                        {
                            forceFileData = data;

                        }

                        break;
                    case NorreLorManager.UpdateStatus.Net_Error:
                        updateTextbox(operation_tb, getDicString("cantGetUpdateFile"));
                        break;
                    case NorreLorManager.UpdateStatus.Net_RError:
                        updateTextbox(operation_tb, getDicString("cantGetUpdateFile"));
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
        }

        /// <summary>
        /// Sends the reboot command and waits 500 ms before logging it. It runs on its own thread,
        /// so downloadFile can return without waiting.
        /// </summary>
        private void ReBootDev()
        {
            updateTextbox(operation_tb, getDicString("sendResetCmd"));

            byte[] reBootCmd = SerialPortDataCmdUtil.reBootDevCmd();
            serialManager.SendData(reBootCmd);
            Thread.Sleep(500);
            ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(reBootCmd), "TX:");
        }
        byte reBootDevData;
        /// <summary>
        /// Serial callback, raised on whatever thread the serial manager uses. Every chunk is
        /// appended to mData. Only once devLangType is known does the chunk's first byte select an
        /// action; codes later in a chunk count only where the 0x43, 0x06 and 0x18 cases scan the
        /// whole chunk.
        /// </summary>
        private void MySerialPort_DataReceived(byte[] buffer)
        {
            if (isUnloaded)
            {
                return;
            }
            if (buffer.Length == 0)
            {
                return;
            }
            mData.AddRange(buffer);

            ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(buffer), "GetData");
            if (devLangType != null && devLangType != "")
            {
                switch (buffer[0])
                {
                    // Replies B6 to BA are accepted and cause no action.
                    case (byte)0xB6:
                    case (byte)0xB7:
                    case (byte)0xB8:
                    case (byte)0xB9:
                    case (byte)0xBA:
                        break;
                    case (int)UpdateType.UpdateType_FPGA_B1:
                        b1_ok = true;
                        break;
                    case (int)UpdateType.UpdateType_FPGA_B2:
                        b2_ok = true;
                        break;
                    case (int)UpdateType.UpdateType_FPGA_B3:
                        b3_ok = true;
                        break;
                    case (int)UpdateType.UpdateType_FPGA_B4:
                        b4_ok = true;
                        break;
                    case (int)UpdateType.UpdateType_FPGA_B5:
                        b5_ok = true;
                        break;
                    // Restart reply. It sets isRestart so a running frame loop stops, opens
                    // send_begin for the header frame, and queues SetControlsProp to parse the
                    // image and launch a new sending thread. 0x92 selects the masked path.
                    case (int)UpdateType.UpdateType_PLUS:
                        isRestart = true;
                        send_begin = true;
                        // While a forced image is pending, send_data is lowered so the new
                        // transfer waits for a fresh 0x06, and isStart is raised so the header
                        // frame may go out.
                        if (isForceFileUpdate)
                        {
                            send_data = false;
                            isStart = true;
                        }
                        // BeginInvoke returns at once, so this callback does not wait while
                        // SetControlsProp parses the image on the UI thread.
                        System.Windows.Forms.MethodInvoker setControlsPropAction = new System.Windows.Forms.MethodInvoker(SetControlsProp);
                        this.Dispatcher.BeginInvoke(setControlsPropAction);
                        plus = true;
                        break;
                    case (int)UpdateType.UpdateType_COMMEN:
                        isRestart = true;
                        send_begin = true;
                        if (isForceFileUpdate)
                        {
                            send_data = false;
                            isStart = true;
                        }

                        System.Windows.Forms.MethodInvoker setControlsPropActio1n = new System.Windows.Forms.MethodInvoker(SetControlsProp);
                        this.Dispatcher.BeginInvoke(setControlsPropActio1n);
                        plus = false;
                        break;
                    // End-of-transfer reply; block mode checks for it after its final wait.
                    case 0xbb:
                        data_finish = true;
                        flag_t = 1;
                        break;
                    // 0x43 opens the handshake, and the whole chunk is scanned in order. A 0x22
                    // switches to the forced image and clears both gates. A 0x06 raises send_data,
                    // even when it comes after a 0x22 in the same chunk.
                    case 0x43:
                        send_begin = true;
                        foreach (byte b in buffer)
                        {
                            if (b == 0x22)
                            {
                                send_data = false;
                                send_begin = false;
                                isForceFileUpdate = true;
                                UseForceFileUpdate();
                            }
                            if (b == 0x06)
                            {
                                send_data = true;
                            }
                        }
                        break;
                    // 0x06 lets the data frames continue. The scan may also raise send_begin for a
                    // 0x43, or clear both gates and switch to the forced image for a 0x22.
                    case 0x06:
                        send_data = true;
                        foreach (byte b in buffer)
                        {
                            if (b == 0x43)
                            {
                                send_begin = true;
                            }
                            if (b == 0x22)
                            {
                                send_data = false;
                                send_begin = false;
                                isForceFileUpdate = true;
                                UseForceFileUpdate();
                            }
                        }
                        break;
                    // 0x18 changes nothing by itself; only a 0x22 inside the same chunk switches
                    // to the forced image.
                    case 0x18:
                        foreach (byte b in buffer)
                        {
                            if (b == 0x22)
                            {
                                send_data = false;
                                send_begin = false;
                                isForceFileUpdate = true;
                                UseForceFileUpdate();
                            }
                        }
                        break;
                    // A leading 0x22 sets the forced flag and closes both gates but, unlike the
                    // scanned cases, shows no prompt.
                    case 0x22:
                        isForceFileUpdate = true;
                        send_data = false;
                        send_begin = false;
                        break;

                }
            }
        }
        /// <summary>
        /// Runs on the UI thread after a restart reply. It parses the forced or normal image,
        /// starts DoSomethingMethod on a new thread, then discards unread serial input.
        /// </summary>
        private void SetControlsProp()
        {
            if (isForceFileUpdate)
            {
                sentFileConten(forceFileData);
            }
            else
            {
                sentFileConten(normalFileData);
            }
            button3_Click_1(null, null);
            serialManager.DiscardInBuffer();
        }
        /// <summary>
        /// Starts the sending worker on a new thread and stores it in t, replacing the earlier
        /// reference.
        /// </summary>
        private void button3_Click_1(object sender, EventArgs e)
        {
            t = new Thread(DoSomethingMethod);
            t.Start();
        }
        /// <summary>
        /// Sending worker. Block mode sends a 4-byte count header, waits for a B1..B5 reply,
        /// streams 256-byte blocks and judges success by a 0xBB reply. Address mode sends a 4-byte
        /// code from the image, a 12-byte key frame, a header frame and numbered 1029-byte data
        /// frames, masking them with XOR_type when plus is set. Address-mode success and the
        /// failure branches that call uploadErrorLog post a result.
        /// </summary>
        private void DoSomethingMethod()
        {
            try
            {
                #region 协议升级
                if (updata_mode == 1)
                {
                    // buff stages each block before it is copied into tx_data.
                    byte[] buff = new byte[256];

                    System.Windows.Forms.MethodInvoker Invoke_1 = new System.Windows.Forms.MethodInvoker(ProcessBar1);
                    // Without the parse marker an error box is shown; without the port marker the
                    // worker returns silently.
                    if (open_firmware_flag != 108)
                    {
                        MessageBox.Show(langString.promptForAction.canNotConnetFile);
                        return;
                    }
                    if (open_serial_flag != 28)
                    { return; }
                    num[0] = temp_num[0];

                    // The count header goes first (the saved byte, then the 24-bit block count),
                    // followed by a 2 s pause.
                    this.serialManager.SendData(num, 0, 4);
                    ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                    Thread.Sleep(2000);

                    // Busy-waits until the receive callback raises one of the B flags, then clears
                    // both serial buffers.
                    do
                    {
                        if (b1_ok)
                        {
                            this.serialManager.DiscardInBuffer();
                            this.serialManager.DiscardOutBuffer();
                            break;
                        }
                        if (b2_ok)
                        {
                            this.serialManager.DiscardInBuffer();
                            this.serialManager.DiscardOutBuffer();
                            break;
                        }
                        if (b3_ok)
                        {
                            this.serialManager.DiscardInBuffer();
                            this.serialManager.DiscardOutBuffer();
                            break;
                        }
                        if (b4_ok)
                        {
                            this.serialManager.DiscardInBuffer();
                            this.serialManager.DiscardOutBuffer();
                            break;
                        }
                        if (b5_ok)
                        {
                            this.serialManager.DiscardInBuffer();
                            this.serialManager.DiscardOutBuffer();
                            break;
                        }
                    } while (true);
                    // Only the first raised flag is served. All five branches send the same blocks
                    // and differ only in whether they fill the bar and clear isStart.
                    if (b1_ok)
                    {
                        // Exact multiple of 256, so every block is full. A 512-byte payload sends
                        // blocks 0 and 1, each 256 bytes, with a 100 ms gap and one progress tick
                        // per block.
                        if (((temp.Length - 1) % 256) == 0)
                        {
                            for (long bx = 0; bx < block_num; bx++)
                            {
                                for (uint i2 = 0; i2 < 256; i2++)
                                {
                                    buff[i2] = temp[(bx) * 256 + i2];
                                    tx_data[i2] = buff[i2];
                                }
                                this.serialManager.SendData(tx_data, 0, 256);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                this.Dispatcher.BeginInvoke(Invoke_1);
                                Thread.Sleep(100);
                            }
                            // After the last block the device gets 2.2 s to send its 0xBB before
                            // the outcome is decided.
                            isStart = false;
                            Thread.Sleep(2200);
                            // Success needs data_finish from a 0xBB reply; the bar is set to full
                            // and the host is unlocked.
                            if (data_finish)
                            {
                                Dispatcher.Invoke(new Action(delegate() { updateProgressBar.Value = ((int)package_num); }), null);

                                updateTextbox(operation_tb, getDicString("updateSuccese"));

                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                return;

                            }
                            else if (flag_t == 0)
                            {
                                // No 0xBB seen: report failure, reset the gates and post a failed
                                // result. The host lock is not released on this path.
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;

                            }

                        }
                        else
                        {
                            // Short last block: block_num - 1 full blocks go first, then last_num
                            // bytes padded with zeros to 256. With last_num 232, that is 232 image
                            // bytes and 24 zeros.
                            for (long bx = 0; bx < (block_num - 1); bx++)
                            {
                                for (uint i2 = 0; i2 < 256; i2++)
                                {
                                    buff[i2] = temp[bx * 256 + i2];
                                    tx_data[i2] = buff[i2];
                                }
                                this.serialManager.SendData(tx_data, 0, 256);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                this.Dispatcher.BeginInvoke(Invoke_1);
                                Thread.Sleep(100);
                            }
                            for (int i2 = 0; i2 < last_num; i2++)
                            {
                                buff[i2] = temp[(long)((block_num - 1) * 256 + i2)];
                                tx_data[i2] = buff[i2];
                            }
                            for (int i2 = 0; i2 < 256 - last_num; i2++)
                            {
                                tx_data[last_num + i2] = 0x00;
                            }
                            this.Dispatcher.BeginInvoke(Invoke_1);
                            this.serialManager.SendData(tx_data, 0, 256);
                            ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                            Thread.Sleep(100);
                            Thread.Sleep(2200);
                            if (data_finish)
                            {
                                Dispatcher.Invoke(new Action(delegate() { updateProgressBar.Value = ((int)package_num); }), null);
                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                return;
                            }
                            else if (flag_t == 0)
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }
                        }
                        // Reached only when data_finish is false and flag_t is not zero; clears
                        // the flags this branch used.
                        b1_ok = false; data_finish = false; flag_t = 0;
                    }
                    else if (b2_ok)
                    {
                        if (((temp.Length - 1) % 256) == 0)
                        {
                            for (long bb = 0; bb < block_num; bb++)
                            {
                                for (uint i2 = 0; i2 < 256; i2++)
                                {
                                    buff[i2] = temp[(bb) * 256 + i2];
                                    tx_data[i2] = buff[i2];
                                }
                                this.serialManager.SendData(tx_data, 0, 256);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                this.Dispatcher.BeginInvoke(Invoke_1);
                                Thread.Sleep(100);
                            }
                            Thread.Sleep(2200);
                            if (data_finish)
                            {
                                Dispatcher.Invoke(new Action(delegate() { updateProgressBar.Value = ((int)package_num); }), null);
                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                return;
                            }
                            else if (flag_t == 0)
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }
                        }
                        else
                        {
                            for (long bb = 0; bb < (block_num - 1); bb++)
                            {
                                for (uint i2 = 0; i2 < 256; i2++)
                                {
                                    buff[i2] = temp[bb * 256 + i2];
                                    tx_data[i2] = buff[i2];
                                }
                                this.serialManager.SendData(tx_data, 0, 256);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                this.Dispatcher.BeginInvoke(Invoke_1);
                                Thread.Sleep(100);
                            }
                            for (int i2 = 0; i2 < last_num; i2++)
                            {
                                buff[i2] = temp[(long)((block_num - 1) * 256 + i2)];
                                tx_data[i2] = buff[i2];
                            }
                            for (int i2 = 0; i2 < 256 - last_num; i2++)
                            {
                                tx_data[last_num + i2] = 0x00;
                            }
                            this.Dispatcher.BeginInvoke(Invoke_1);
                            this.serialManager.SendData(tx_data, 0, 256);
                            ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                            Thread.Sleep(100);
                            isStart = false;
                            Thread.Sleep(2200);
                            if (data_finish)
                            {

                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                return;
                            }
                            else if (flag_t == 0)
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }
                        }
                        b2_ok = false; data_finish = false; flag_t = 0;
                    }
                    else if (b3_ok)
                    {
                        if (((temp.Length - 1) % 256) == 0)
                        {
                            for (long bb = 0; bb < block_num; bb++)
                            {
                                for (uint i2 = 0; i2 < 256; i2++)
                                {
                                    buff[i2] = temp[(bb) * 256 + i2];
                                    tx_data[i2] = buff[i2];
                                }
                                this.serialManager.SendData(tx_data, 0, 256);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                this.Dispatcher.BeginInvoke(Invoke_1);
                                Thread.Sleep(100);
                            }
                            isStart = false;
                            Thread.Sleep(2200);
                            if (data_finish)
                            {
                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                return;
                            }
                            else if (flag_t == 0)
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }
                        }
                        else
                        {
                            for (long bb = 0; bb < (block_num - 1); bb++)
                            {
                                for (uint i2 = 0; i2 < 256; i2++)
                                {
                                    buff[i2] = temp[bb * 256 + i2];
                                    tx_data[i2] = buff[i2];
                                }
                                this.serialManager.SendData(tx_data, 0, 256);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                this.Dispatcher.BeginInvoke(Invoke_1);
                                Thread.Sleep(100);
                            }
                            for (int i2 = 0; i2 < last_num; i2++)
                            {
                                buff[i2] = temp[(long)((block_num - 1) * 256 + i2)];
                                tx_data[i2] = buff[i2];
                            }
                            for (int i2 = 0; i2 < 256 - last_num; i2++)
                            {
                                tx_data[last_num + i2] = 0x00;
                            }
                            this.Dispatcher.BeginInvoke(Invoke_1);
                            this.serialManager.SendData(tx_data, 0, 256);
                            ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                            Thread.Sleep(100);
                            Thread.Sleep(2200);
                            if (data_finish)
                            {
                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                return;
                            }
                            else if (flag_t == 0)
                            {

                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }
                        }
                        b3_ok = false; data_finish = false; flag_t = 0;
                    }
                    else if (b4_ok)
                    {
                        if (((temp.Length - 1) % 256) == 0)
                        {
                            for (long bb = 0; bb < block_num; bb++)
                            {
                                for (uint i2 = 0; i2 < 256; i2++)
                                {
                                    buff[i2] = temp[(bb) * 256 + i2];
                                    tx_data[i2] = buff[i2];
                                }
                                this.serialManager.SendData(tx_data, 0, 256);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                this.Dispatcher.BeginInvoke(Invoke_1);
                                Thread.Sleep(100);
                            }
                            Thread.Sleep(2200);
                            if (data_finish)
                            {
                                Dispatcher.Invoke(new Action(delegate() { updateProgressBar.Value = ((int)package_num); }), null);
                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                return;
                            }
                            else if (flag_t == 0)
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }
                        }
                        else
                        {
                            for (long bb = 0; bb < (block_num - 1); bb++)
                            {
                                for (uint i2 = 0; i2 < 256; i2++)
                                {
                                    buff[i2] = temp[bb * 256 + i2];
                                    tx_data[i2] = buff[i2];
                                }
                                this.serialManager.SendData(tx_data, 0, 256);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                this.Dispatcher.BeginInvoke(Invoke_1);
                                Thread.Sleep(100);
                            }
                            for (int i2 = 0; i2 < last_num; i2++)
                            {
                                buff[i2] = temp[(long)((block_num - 1) * 256 + i2)];
                                tx_data[i2] = buff[i2];
                            }
                            for (int i2 = 0; i2 < 256 - last_num; i2++)
                            {
                                tx_data[last_num + i2] = 0x00;
                            }
                            this.Dispatcher.BeginInvoke(Invoke_1);
                            this.serialManager.SendData(tx_data, 0, 256);
                            ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                            Thread.Sleep(100);
                            Thread.Sleep(2200);
                            if (data_finish)
                            {
                                Dispatcher.Invoke(new Action(delegate() { updateProgressBar.Value = ((int)package_num); }), null);
                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                return;
                            }
                            else if (flag_t == 0)
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }
                        }
                        b4_ok = false; data_finish = false; flag_t = 0;
                    }
                    else if (b5_ok)
                    {
                        if (((temp.Length - 1) % 256) == 0)
                        {
                            for (long bb = 0; bb < block_num; bb++)
                            {
                                for (uint i2 = 0; i2 < 256; i2++)
                                {
                                    buff[i2] = temp[(bb) * 256 + i2];
                                    tx_data[i2] = buff[i2];
                                }
                                this.serialManager.SendData(tx_data, 0, 256);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                this.Dispatcher.BeginInvoke(Invoke_1);
                                Thread.Sleep(100);
                            }
                            Thread.Sleep(2200);
                            if (data_finish)
                            {
                                Dispatcher.Invoke(new Action(delegate() { updateProgressBar.Value = ((int)package_num); }), null);
                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                return;
                            }
                            else if (flag_t == 0)
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }
                        }
                        else
                        {
                            for (long bb = 0; bb < (block_num - 1); bb++)
                            {
                                for (uint i2 = 0; i2 < 256; i2++)
                                {
                                    buff[i2] = temp[bb * 256 + i2];
                                    tx_data[i2] = buff[i2];
                                }
                                this.serialManager.SendData(tx_data, 0, 256);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                this.Dispatcher.BeginInvoke(Invoke_1);
                                Thread.Sleep(100);
                            }
                            for (int i2 = 0; i2 < last_num; i2++)
                            {
                                buff[i2] = temp[(long)((block_num - 1) * 256 + i2)];
                                tx_data[i2] = buff[i2];
                            }
                            for (int i2 = 0; i2 < 256 - last_num; i2++)
                            {
                                tx_data[last_num + i2] = 0x00;
                            }
                            this.serialManager.SendData(tx_data, 0, 256);
                            ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                            Thread.Sleep(100);
                            Thread.Sleep(2200);
                            if (data_finish)
                            {
                                Dispatcher.Invoke(new Action(delegate() { updateProgressBar.Value = ((int)package_num); }), null);
                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                return;
                            }
                            else if (flag_t == 0)
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }
                        }
                        b5_ok = false; data_finish = false; flag_t = 0;
                    }
                    else
                    {
                        // None of the B flags is set here. The same prompt as in sentFileConten is
                        // shown and every flag is cleared.
                        MessageBox.Show("情先选择升级文件");
                        b1_ok = false; b2_ok = false; b3_ok = false; b4_ok = false; b5_ok = false; data_finish = false; flag_t = 0;
                    }
                }

                #endregion

                #region "STM指令"
                else if (updata_mode == 0)
                {

                    // Hides the temp_num field; here it counts data frames from 0.
                    uint temp_num = 0;


                    // Address mode without a parsed image fails and unlocks the host at once.
                    if (open_firmware_flag != 108)
                    {
                        updateFailAndUnlock();
                        return;
                    }
                    string str;
                    byte b;
                    byte XOR_type = 0x00;
                    // Sends the last 4 bytes of the cut-out block and keeps the first of them in
                    // b, which chooses where the key comes from.
                    tx_data[0] = this.hex_byte[131932];
                    tx_data[1] = this.hex_byte[131933];
                    tx_data[2] = this.hex_byte[131934];
                    tx_data[3] = this.hex_byte[131935];
                    b = tx_data[0];
                    this.serialManager.SendData(tx_data, 0, 4);
                    // The two 800 ms pauses around the log give the device 1.6 s before the key
                    // frame.
                    Thread.Sleep(800);
                    ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                    Thread.Sleep(800);
                    // plus comes from the last restart reply: 0x92 takes this masked path and 0x91
                    // the plain path below.
                    if (plus)
                    {
                        // If b is 0xB6, the 12-byte key frame is the first 12 bytes of the cut-out
                        // block. Otherwise it is 0x7E plus 11 random bytes. Random.Next(0, 255)
                        // returns 0 to 254, so 0xFF never appears there.
                        if (b == 0xB6)
                        {
                            tx_data[0] = this.hex_byte[131920];
                            tx_data[1] = this.hex_byte[131921];
                            tx_data[2] = this.hex_byte[131922];
                            tx_data[3] = this.hex_byte[131923];
                            tx_data[4] = this.hex_byte[131924];
                            tx_data[5] = this.hex_byte[131925];
                            tx_data[6] = this.hex_byte[131926];
                            tx_data[7] = this.hex_byte[131927];
                            tx_data[8] = this.hex_byte[131928];
                            tx_data[9] = this.hex_byte[131929];
                            tx_data[10] = this.hex_byte[131930];
                            tx_data[11] = this.hex_byte[131931];
                        }
                        else
                        {
                            Random random = new Random();
                            tx_data[0] = 0x7E;
                            tx_data[1] = (byte)random.Next(0, 255);
                            tx_data[2] = (byte)random.Next(0, 255);
                            tx_data[3] = (byte)random.Next(0, 255);
                            tx_data[4] = (byte)random.Next(0, 255);
                            tx_data[5] = (byte)random.Next(0, 255);
                            tx_data[6] = (byte)random.Next(0, 255);
                            tx_data[7] = (byte)random.Next(0, 255);
                            tx_data[8] = (byte)random.Next(0, 255);
                            tx_data[9] = (byte)random.Next(0, 255);
                            tx_data[10] = (byte)random.Next(0, 255);
                            tx_data[11] = (byte)random.Next(0, 255);
                        }

                        #region 老一代加密
                        // XOR_type takes one bit from each of eight key bytes, and byte 11 decides
                        // which byte feeds which bit. With byte 11 = 0x10, bytes 7, 8, 1, 3 and 4
                        // set to 0x80, 0x20, 0x08, 0x02 and 0x01, and bytes 9, 10 and 2 zero,
                        // XOR_type is 0xAB.
                        if (tx_data[11] < 0x80)
                        {
                            XOR_type = (byte)(((byte)(tx_data[7] & 0x80)) | ((byte)(tx_data[9] & 0x40)) | ((byte)(tx_data[8] & 0x20)) | ((byte)(tx_data[10] & 0x10)) | ((byte)(tx_data[1] & 0x08)) | ((byte)(tx_data[2] & 0x04)) | ((byte)(tx_data[3] & 0x02)) | ((byte)(tx_data[4] & 0x01)));
                        }

                        else
                        {
                            // When byte 11 is 0x80 or more, the other bit map applies; for
                            // example, bit 7 comes from byte 6 and bit 0 from byte 1.
                            XOR_type = (byte)(((byte)(tx_data[6] & 0x80)) | ((byte)(tx_data[4] & 0x40)) | ((byte)(tx_data[5] & 0x20)) | ((byte)(tx_data[2] & 0x10)) | ((byte)(tx_data[10] & 0x08)) | ((byte)(tx_data[9] & 0x04)) | ((byte)(tx_data[8] & 0x02)) | ((byte)(tx_data[1] & 0x01)));
                        }
                        #endregion

                        // The key frame itself goes out unmasked. Every later frame on this path
                        // XORs its bytes after the first with XOR_type.
                        this.serialManager.SendData(tx_data, 0, 12);
                        ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");

                        Thread.Sleep(2000);

                        // isRestart is cleared after the 2 s wait, so only a restart reply that
                        // arrives after this point stops the frame loop.
                        isRestart = false;
                        #region
                        PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Lock);
                        // The header frame goes out only when send_begin is open, the port is open
                        // and a run is active. Otherwise a pending forced image reports through
                        // UseForceFileUpdate, and any other case is a failure.
                        if ((true == this.send_begin) && serialManager.IsOpen() && true == this.isStart)
                        {
                            Dispatcher.Invoke(new Action(delegate()
                            {
                                starUpdate.IsEnabled = false;
                            }), null);
                            // Header frame: 0x01, then 0x00 and 0xFF, the name, a zero, the
                            // decimal length, 112 zeros and the trailer 0x75 0x2D, with the fields
                            // after the first byte masked. With Base.bin and a six-digit length,
                            // the trailer lands at indices 131 and 132, the last two of the 133
                            // bytes sent.
                            tx_data[0] = 0x01;

                            tx_data[1] = (byte)(0x00 ^ (XOR_type));
                            tx_data[2] = (byte)(0xff ^ (XOR_type));
                            for (int i = 0; i < FN_length; i++)
                            {
                                tx_data[i + 3] = (byte)(Filename[i] ^ (XOR_type));
                            }

                            tx_data[3 + FN_length] = (byte)(0x00 ^ (XOR_type));
                            str = Convert.ToString(Bytenum);//设置文件长度
                            byte_amount = Encoding.ASCII.GetBytes(str);
                            for (int ki = 0; ki < byte_amount.Length; ki++)
                            {
                                tx_data[ki + 3 + FN_length + 1] = (byte)(byte_amount[ki] ^ (XOR_type));
                            }

                            for (int i = 0; i < 112; i++)
                            {
                                tx_data[i + 3 + FN_length + byte_amount.Length + 1] = (byte)(0x00 ^ (XOR_type));
                            }

                            tx_data[4 + FN_length + byte_amount.Length + 113] = (byte)(0x75 ^ (XOR_type));
                            tx_data[4 + FN_length + byte_amount.Length + 1 + 113] = (byte)(0x2D ^ (XOR_type));

                            this.serialManager.SendData(tx_data, 0, 133);

                            Thread.Sleep(100);
                            ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                            // Spins until the receive callback raises send_data on a 0x06, then
                            // closes the begin gate.
                            while (true)
                            {
                                if (send_data) { send_begin = false; break; }
                            }
                        }
                        else
                        {
                            if (isForceFileUpdate == true)
                            {
                                UseForceFileUpdate();
                            }
                            else
                            {
                                send_begin = false;
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                            }
                            return;
                        }


                        updateTextbox(operation_tb, getDicString("startClumsWithDev"));
                        // The data frames need send_data, an open port and isStart still set.
                        if (send_data && serialManager.IsOpen() && isStart)
                        {



                            // Frames 1 to package_num - 1 carry full 1024-byte slices of stm_byte.
                            // The last frame is sent separately with its own trailer.
                            for (temp_num = 0; temp_num < (package_num - 1);)
                            {
                                this.Dispatcher.Invoke(new Action(delegate()
                                {
                                    // The delegate captures temp_num. Invoke is synchronous, so
                                    // the bar shows the frame count before this frame is sent.
                                    updateProgressBar.Value = ((int)temp_num);
                                }), null);//显示进度条

                                // send_data is checked again for each frame; a 0x22 from the
                                // device clears it and ends the transfer as a failure.
                                if (send_data != false)
                                {
                                    byte[] Date1 = new byte[1024];
                                    for (uint i = 0; i < 1024; i++)
                                    {
                                        Date1[i] = (this.stm_byte[(long)(temp_num) * 1024 + i]);
                                        tx_data[i + 3] = (byte)(Date1[i] ^ (XOR_type));

                                    }
                                    // Frame layout: 0x02, masked number, masked complement, 1024
                                    // masked bytes at 3..1026, and the masked trailer 0x66 0x5E at
                                    // 1027 and 1028, 1029 bytes in all. The number is temp_num + 1
                                    // cut to a byte, so frame 256 is numbered 0. The complement is
                                    // 255 minus the already masked number, masked again; with
                                    // XOR_type 0 and frame 5 it is 250.
                                    tx_data[0] = 0x02;
                                    tx_data[1] = (byte)((temp_num + 1) ^ (XOR_type));
                                    tx_data[2] = (byte)(Convert.ToByte((255 - tx_data[1])) ^ (XOR_type));
                                    tx_data[1027] = (byte)(0x66 ^ (XOR_type));
                                    tx_data[1028] = (byte)(0x5E ^ (XOR_type));

                                    serialManager.DiscardInBuffer();
                                    this.serialManager.SendData(tx_data, 0, 1029);
                                    ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data.Take(10).ToArray()), "TX:");
                                    Thread.Sleep(150);
                                    // A restart reply during the loop makes this thread return
                                    // silently, and the thread that SetControlsProp starts takes
                                    // over.
                                    if (isRestart)
                                    { return; }

                                }
                                else
                                {
                                    updateTextbox(operation_tb, getDicString("updateFail"));

                                    PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                    uploadErrorLog();
                                    isStart = true;
                                    send_begin = false;
                                    send_data = false;
                                    return;
                                }
                                temp_num++;

                            }

                            if (send_data && serialManager.IsOpen() && isStart)
                            {

                                // The final frame is numbered package_num and ends with 0x01 0x5B
                                // instead of 0x66 0x5E. The copy loop fills tx_data[3..1031], then
                                // 1027 and 1028 are overwritten and only 1029 bytes go out, so
                                // 1024 payload bytes are sent. Bytes past the image come from
                                // stm_byte beyond Bytenum.
                                tx_data[0] = 0x02;
                                tx_data[1] = (byte)((package_num) ^ (XOR_type));
                                tx_data[2] = (byte)(Convert.ToByte((255 - tx_data[1])) ^ (XOR_type));
                                for (uint i = 0; i < 1029; i++)
                                {
                                    byte[] Date1 = new byte[1030];
                                    Date1[i] = (this.stm_byte[((long)(package_num - 1) * 1024 + i)]);
                                    tx_data[i + 3] = (byte)(Date1[i] ^ (XOR_type));

                                }
                                tx_data[1027] = (byte)(0x01 ^ (XOR_type));
                                tx_data[1028] = (byte)(0x5B ^ (XOR_type));
                                serialManager.DiscardInBuffer();
                                this.serialManager.SendData(tx_data, 0, 1029);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data.Take(10).ToArray()), "TX:");
                                Thread.Sleep(800);
                            }
                            else
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }

                            // If send_data is still set after the final frame and the 800 ms
                            // pause, the update counts as a success.
                            if (send_data)
                            {
                                isStart = false;
                                this.Dispatcher.Invoke(new Action(delegate()
                                {
                                    updateProgressBar.Value = ((int)package_num);
                                }), null);//显示进度条
                                Thread.Sleep(3000);



                                // The success report is posted on its own thread, so the prompt
                                // and the dialog follow at once.
                                new Thread(updateSuccese).Start();
                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                send_data = false;

                                return;
                            }
                            else
                            {

                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                uploadErrorLog();
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                return;
                            }
                        }
                        else
                        {
                            updateTextbox(operation_tb, getDicString("updateFail"));
                            PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                            isStart = true;
                            send_begin = false;
                            send_data = false;
                            uploadErrorLog();
                            return;
                        }
                        #endregion
                    }
                    else
                    {
                        // Plain path (0x91): the 12-byte key frame always comes from the cut-out
                        // block, whatever b holds, and no masking follows.
                        tx_data[0] = this.hex_byte[131920];
                        tx_data[1] = this.hex_byte[131921];
                        tx_data[2] = this.hex_byte[131922];
                        tx_data[3] = this.hex_byte[131923];
                        tx_data[4] = this.hex_byte[131924];
                        tx_data[5] = this.hex_byte[131925];
                        tx_data[6] = this.hex_byte[131926];
                        tx_data[7] = this.hex_byte[131927];
                        tx_data[8] = this.hex_byte[131928];
                        tx_data[9] = this.hex_byte[131929];
                        tx_data[10] = this.hex_byte[131930];
                        tx_data[11] = this.hex_byte[131931];
                        this.serialManager.SendData(tx_data, 0, 12);
                        ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");

                        PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Lock);
                        Thread.Sleep(2000);

                        isRestart = false;
                        // Same gates as on the masked path.
                        if ((true == this.send_begin) && serialManager.IsOpen() && true == this.isStart)
                        {
                            // Same header layout without masking: 0x01 0x00 0xFF, "Base.bin",
                            // 0x00, the length digits, 112 zeros, then 0x75 0x2D.
                            tx_data[0] = 0x01;

                            tx_data[1] = 0x00;
                            tx_data[2] = 0xff;


                            Dispatcher.Invoke(new Action(delegate() { starUpdate.IsEnabled = false; }), null);
                            for (int i = 0; i < FN_length; i++)
                            {
                                tx_data[i + 3] = Filename[i];
                            }

                            tx_data[3 + FN_length] = (byte)(0x00);
                            str = Convert.ToString(Bytenum);//设置文件长度
                            byte_amount = Encoding.ASCII.GetBytes(str);
                            for (int ki = 0; ki < byte_amount.Length; ki++)
                            {
                                tx_data[ki + 3 + FN_length + 1] = byte_amount[ki];
                            }

                            for (int i = 0; i < 112; i++)
                            {
                                tx_data[i + 3 + FN_length + 1 + byte_amount.Length] = 0x00;
                            }


                            tx_data[4 + FN_length + byte_amount.Length + 113] = (byte)(0x75);
                            tx_data[4 + FN_length + byte_amount.Length + 1 + 113] = (byte)(0x2D);

                            this.serialManager.SendData(tx_data, 0, 133);

                            Thread.Sleep(100);
                            ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                            while (true)
                            {

                                if (send_data) { send_begin = false; break; }
                            }
                        }
                        else
                        {
                            if (isForceFileUpdate == true)
                            {
                                UseForceFileUpdate();
                            }
                            else
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                uploadErrorLog();
                                isStart = true;
                                send_begin = false;
                                send_data = false;

                            }
                            return;

                        }

                        updateTextbox(operation_tb, getDicString("startClumsWithDev"));
                        if (send_data && serialManager.IsOpen() && isStart)
                        {

                            // Unmasked frames: 0x02, number, 255 minus number, 1024 bytes, then
                            // 0x66 0x5E. Frame 3 starts 0x02 0x03 0xFC.
                            for (temp_num = 0; temp_num < (package_num - 1);)
                            {
                                this.Dispatcher.Invoke(new Action(delegate()
                                {
                                    updateProgressBar.Value = ((int)temp_num);
                                }), null);//显示进度条

                                if (send_data)
                                {
                                    byte[] Date1 = new byte[1024];
                                    for (uint i = 0; i < 1024; i++)
                                    {
                                        Date1[i] = (this.stm_byte[(long)(temp_num) * 1024 + i]);
                                        tx_data[i + 3] = (byte)(Date1[i]);

                                    }
                                    tx_data[0] = 0x02;
                                    tx_data[1] = (byte)((temp_num + 1));
                                    tx_data[2] = (byte)(Convert.ToByte((255 - tx_data[1])));
                                    tx_data[1027] = (byte)(0x66);
                                    tx_data[1028] = (byte)(0x5E);

                                    serialManager.DiscardInBuffer();
                                    this.serialManager.SendData(tx_data, 0, 1029);
                                    ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                    Thread.Sleep(150);
                                    if (isRestart)
                                    { return; }

                                }
                                else
                                {

                                    updateTextbox(operation_tb, getDicString("updateFail"));
                                    PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                    isStart = true;
                                    send_begin = false;
                                    send_data = false;
                                    uploadErrorLog();
                                    return;

                                }
                                temp_num++;
                            }

                            if (send_data && serialManager.IsOpen() && isStart)
                            {

                                // Final unmasked frame; the 0x66 0x5E written first is replaced by
                                // 0x01 0x5B after the copy.
                                tx_data[0] = 0x02;
                                tx_data[1] = (byte)((package_num));
                                tx_data[2] = (byte)(Convert.ToByte((255 - tx_data[1])));
                                tx_data[1027] = (byte)(0x66);
                                tx_data[1028] = (byte)(0x5E);
                                for (uint i = 0; i < 1029; i++)
                                {
                                    byte[] Date1 = new byte[1030];
                                    Date1[i] = (this.stm_byte[((long)(package_num - 1) * 1024 + i)]);
                                    tx_data[i + 3] = (byte)(Date1[i]);

                                }
                                tx_data[1027] = (byte)(0x01);
                                tx_data[1028] = (byte)(0x5B);
                                serialManager.DiscardInBuffer();
                                this.serialManager.SendData(tx_data, 0, 1029);
                                ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(tx_data), "TX:");
                                Thread.Sleep(600);

                            }
                            else
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                uploadErrorLog();
                                return;
                            }
                            if (send_data)
                            {
                                Dispatcher.Invoke(new Action(delegate() { updateProgressBar.Value = ((int)package_num); }), null);
                                isStart = false;
                                Thread.Sleep(3000);
                                new Thread(updateSuccese).Start();
                                updateTextbox(operation_tb, getDicString("updateSuccese"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                                send_data = false;

                                return;

                            }
                            else
                            {
                                updateTextbox(operation_tb, getDicString("updateFail"));
                                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                                uploadErrorLog();
                                isStart = true;
                                send_begin = false;
                                send_data = false;
                                return;
                            }

                        }
                        else
                        {
                            updateTextbox(operation_tb, getDicString("updateFail"));
                            PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                            uploadErrorLog();
                            isStart = true;
                            send_begin = false;
                            send_data = false;
                            return;
                        }
                    }
                }
                #endregion
                //本来更新线程频率很高，现在sleep得短一点
                Thread.Sleep(600);
                // Reached only when block mode falls through without returning, since every
                // address-mode path returns before this point. Sets the process's minimum working
                // set to a tiny value.
                Process.GetCurrentProcess().MinWorkingSet = new IntPtr(5);
            }
            catch (Exception e)
            {
                // Any exception in either mode is logged and runs updateFailAndUnlock, so the host
                // is released.
                ZALDANOLog.WriteLog("更新出错" + e);
                updateFailAndUnlock();
            }


        }

        //升级中断：提示失败、解锁主程序、复位标志并上报结果
        private void updateFailAndUnlock()
        {
            // Unlike the inline failure branches, this one also unlocks the host. It leaves
            // isStart true, as those branches do.
            updateTextbox(operation_tb, getDicString("updateFail"));
            PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
            PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
            isStart = true;
            send_begin = false;
            send_data = false;
            uploadErrorLog();
        }

        /// <summary>
        /// 1.5 MB buffers. sentFileConten replaces hex_byte with the downloaded array. stm_byte
        /// keeps this allocation and receives the address-mode payload, so a payload larger than
        /// the buffer throws during the copy.
        /// </summary>
        byte[] hex_byte = new byte[1500000];
        byte[] stm_byte = new byte[1500000];
        /// <summary>
        /// 0 for address mode and 1 for block mode; sentFileConten sets it and DoSomethingMethod
        /// reads it.
        /// </summary>
        int updata_mode = 0;
        /// <summary>
        /// Parses the 20-byte version reply, which must start E7 12 EE. Byte 18 becomes devLangType
        /// and bytes 15 to 18 the version string, so 06 01 0A 2A give "61A2A" and language "2A".
        /// Setting devLangType is what lets the receive callback act on reply codes. A first
        /// version byte below 6 stops with an unsupported-version prompt; otherwise the download
        /// starts on another thread.
        /// </summary>
        private void getCydeVoVersionCode()
        {
            try
            {
                if (devData.Length == 20 && devData[0] == 0xe7 && devData[1] == 0x12 && devData[2] == 0xee)
                {
                    devNumberCode = GetDevNumberCode.checkCode(devData);
                    devLangType = devData[18].ToString("X");
                    devVersionNum = devData[15].ToString("X") + devData[16].ToString("X") + devData[17].ToString("X") + devData[18].ToString("X");
                    if (devData[15] < 6)
                    {
                        updateTextbox(operation_tb, getDicString("noSupportVerSion"));
                        PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.versionLowed);
                        return;
                    }
                    t = new Thread(downloadFile);
                    t.Start();
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog("取设备版本码程序异常" + e);
            }
        }

        private void ProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void operation_tb_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// send_begin gates the header frame and send_data the data frames. A 0x06 byte in a
        /// received chunk is what raises send_data.
        /// </summary>
        bool send_begin = true;
        bool send_data;


        /// <summary>
        /// Moves a text update onto the UI thread synchronously, so callers on worker threads wait
        /// until it is shown; exceptions from the control are swallowed.
        /// </summary>
        private void updateTextbox(TextBox tb, String textStr)
        {
            /*结合Dispatcher()对象和Invoke()方法，使得在某一线程中调用另一线程中的某一过程*/
            this.Dispatcher.Invoke(new Action(delegate()
            {
                try
                {
                    tb.Text = textStr;
                }
                catch (Exception) { }

            }), null);
        }

        /// <summary>
        /// Records the key for ShowUI and returns the prompt text, or an empty string when the key
        /// is missing.
        /// </summary>
        private string getDicString(string key)
        {
            hintDicKey = key;
            try
            {
                return dic[key];
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Runs on the UI thread through BeginInvoke, one tick per block sent, and is capped at the
        /// bar's maximum.
        /// </summary>
        private void ProcessBar1()
        {
            updateProgressBar.Value += 1;
            if (updateProgressBar.Value > updateProgressBar.Maximum)
            { updateProgressBar.Value = updateProgressBar.Maximum; }
        }
        private void ProcessBar2()
        {
            updateProgressBar.Value = 0;

        }
        /// <summary>
        /// Worker started by the start button. Up to 10 tries: clear the input, send the 4-byte
        /// version query, clear mData, wait 1 s and copy mData into devData. A valid reply is 20
        /// bytes starting 0xE7 0x12 0xEE (231, 18, 238). If devData already holds a valid reply,
        /// the loop ends before sending anything.
        /// </summary>
        private void getVersionForCydevo()
        {
            try
            {
                updateTextbox(operation_tb, getDicString("cantGetDevVersion"));
                Dispatcher.Invoke(new Action(delegate()
                {
                    starUpdate.IsEnabled = false;
                }), null);

                byte[] versionCmd = new byte[4] { 0xe7, 0x02, 0xee, 0xec };
                for (int i = 0; i < 10; i++)
                {
                    if (null != devData && devData.Length == 20 && devData[0] == 231 && devData[1] == 18 && devData[2] == 238)
                    {
                        break;
                    }

                    serialManager.DiscardInBuffer();
                    serialManager.SendData(versionCmd);
                    
                    mData.Clear();
                    ZALDANOLog.WriteLogForUpdate(DataConversionUtils.byteToHexStr(versionCmd), "TX:");
                    Thread.Sleep(1000);
                    // The snapshot must be exactly 20 bytes long, so extra bytes or two replies in
                    // the buffer fail the check and the query is sent again.
                    devData = mData.ToArray();
                }
                if (devData.Length == 20 && devData[0] == 231 && devData[1] == 18 && devData[2] == 238)
                {
                    this.Dispatcher.Invoke(new Action(delegate()
                    {
                        operation_tb.Text = langString.promptForAction.getHBCode;
                    }), null);

                    // Version parsing continues on another thread, and the buffer is cleared for
                    // the replies that follow.
                    t = new Thread(getCydeVoVersionCode);
                    t.Start();
                    mData.Clear();
                }
                else
                {
                    //10次都没有收到设备的版本信息
                    Dispatcher.Invoke(new Action(delegate()
                    {
                        // No valid reply after 10 tries: the button is enabled again and the user
                        // is asked to check the device.
                        starUpdate.IsEnabled = true;
                        operation_tb.Text = langString.promptForAction.checkDevIsOpen;
                    }), null);
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }


        }

        //升级总结统计
        private void uploadErrorLog()
        {
            updateError();
        }

        private void updateSuccese()
        {
            sendUpdateResult(1);
        }

        private void updateError()
        {
            sendUpdateResult(0);
        }

        //升级总结统计
        private void sendUpdateResult(int result)
        {
            // Posts the device id, the version string and the result (1 for success, 0 for
            // failure) as JSON. The reply is ignored and exceptions are only logged. Before a
            // version has been read, both strings are empty.
            try
            {
                UpdateResultEntity entity = new UpdateResultEntity();
                entity.devid = devNumberCode;
                entity.devVersion = devVersionNum;
                entity.result = result;
                string json = "";
                jnm.httpPostFor48(updateResultUrl, ZALDANOJsonManager.SwitchToJSON(entity), out json);
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
        }



        /// <summary>
        /// 触发强制要跟新程序
        /// </summary>
        private void UseForceFileUpdate()
        {
            // Acts only while isForceFileUpdate is set: it shows the failure prompt and restart
            // dialog and closes both gates. isStart stays true, which the header frame check needs
            // on the next run. It neither unlocks the host nor posts a result.
            if (isForceFileUpdate)
            {
                updateTextbox(operation_tb, getDicString("updateFail"));
                PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.pleaseRestartDev);
                isStart = true;
                send_begin = false;
                send_data = false;
                return;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only flags the control as unloaded; while the flag is set, the serial callback drops
            // incoming data.
            isUnloaded = true;

        }
    }
}
