/*
 * Runs a device firmware update over a serial link and reports the outcome to a web service.
 * Loading the view resets all transfer state and starts a background request for update info and
 * notices. The start button first sends a frame that asks the device for its info, then downloads
 * the firmware file on a worker thread and sends a handshake frame. MySerialPort_DataReceived
 * reads replies into two small buffers. Based on the stage stored in errornum, it starts the
 * transfer thread, releases the sender through the shared Continue flag, resends the last frame,
 * or marks a failure. Every outgoing frame is 260 bytes, finished by xorcalc, and sends from
 * different threads all reuse the one SentData array.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using NorreLor;
using DraleRix;
using IxleMex;
using BRAMENO;
using static BRAMENO.ZALDANOPlugin;
using CydeVo;
using LangString = CydeVo.LangString;
using Log;
using PriraVik;
using DataType;

namespace NorviRio
{
    /// <summary>
    /// 升级UI界面
    /// </summary>
    public partial class XBUpdateView : UserControl
    {
        #region Property

        /// <summary>
        /// HTTP helper used for the notice request, the update-info request, the file download and
        /// the result post.
        /// </summary>
        private DraleRix.NorreLorManager nm = null;
        /// <summary>
        /// Filled by getUpdateInfo from the server's JSON. Its filePath decides what the start
        /// button does, and the whole object is serialized as the body of the file download
        /// request.
        /// </summary>
        private DevUpdateInfo helperEntity;
        //升级文件数据
        private byte[] content2 = null;
        public LangString LangString { get { return langString; } set { langString = value; } } //语言资源LangString 实体类

        private enum ActionType
        {
            SNED_GET_CMD = 0,
            SEND_WIPE_CMD,
            SEND_FILE_DATA,
            SEND_WRITE_CMD,
            SEND_CHECK_CMD,
            SNED_VERSION_CMD,
        };
        private static String updateResultUrl = MyStrings.apiUrl_v2 + "/devUpdaResult";
        /// <summary>
        /// Set to 3 on failure or 4 on success just before sendUpdateResult posts it, and reset to
        /// 0 after the post.
        /// </summary>
        int updateResult = 0;      //提交升级结果的参数

        private static String notifyUrl = MyStrings.apiUrl_v2 + "/getPCNotifyList/";
        Thread t;
        private SerialManage serialManager;     //消息传输管理
        private ActionType actionType;          //当前命令类型
        /// <summary>
        /// True when the file length is not a multiple of 8192. DoSomethingMethod then fills packet
        /// bytes past Bytenum with 255 instead of reading past the end of hex_byte.
        /// </summary>
        private bool dataflagfor8k;
        private int repairdatanum;
        /// <summary>
        /// Same array as content2 once the download succeeds. Packet n carries bytes (n-1)*256 to
        /// (n-1)*256+255.
        /// </summary>
        private byte[] hex_byte;
        private int Bytenum;
        /// <summary>
        /// Number of 256-byte data packets. dataFromFile always makes it a multiple of 32, because
        /// the padded length is a multiple of 8192.
        /// </summary>
        private UInt32 package_num;
        /// <summary>
        /// The single outgoing frame buffer. Byte 0 is 170, byte 1 a random value that xorcalc uses
        /// as the XOR key, byte 2 the command code, bytes 3 to 258 the payload, and byte 259 the
        /// checksum.
        /// </summary>
        private Byte[] SentData;
        /// <summary>
        /// Set only by the receive handler. The wait loops in DoSomethingMethod spin on it, so a
        /// frame is followed by the next one only after a matching reply arrives.
        /// </summary>
        private bool Continue;
        /// <summary>
        /// Count of bytes gathered so far into the reply buffer when a reply arrives split across
        /// several chunks; 0 means no partial reply is pending.
        /// </summary>
        private int recivenum;
        /// <summary>
        /// Stage marker read by the receive handler to decide what a reply triggers: 7 after
        /// readrobotnum, 1 after waitrobotreturndata, then 2, 3, 4 and 6 for the frames sent by
        /// DoSomethingMethod.
        /// </summary>
        private int errornum;
        //***********升级密钥
        private Random rad;
        private Byte serverversion;
        private Byte robotversion;
        /// <summary>
        /// Holds a 4-byte reply whose first byte is 204 and second byte 221.
        /// </summary>
        private Byte[] tempserialdata;
        /// <summary>
        /// Holds a 15-byte reply whose first byte is 205 and second byte 222. Bytes 3 to 13 are
        /// XORed with 187 in place, so sendUpdateResult later reads the transformed values.
        /// </summary>
        private Byte[] Rserialdata;
        private bool updatafailflag;
        /// <summary>
        /// Decimal text of bytes 4 and 5 joined together; for example, bytes 1 and 12 give "112".
        /// </summary>
        private String firmware;
        private String serialnumber;
        private bool isUnloaded = false; //界面是否被注销的标志
        private bool reciveinfoflag; //分包接收的是设备信息回复
        /// <summary>
        /// Counts resends triggered by 242,242 replies. It is reset by each 2,2 reply that is
        /// assembled from split chunks or arrives in the 8-byte combined form.
        /// </summary>
        int RedataNum;
        #endregion Property

        #region Method
        /// <summary>
        /// Language strings must load before dic is built from them, and dic must exist before any
        /// updateHintStr call. The serial manager is a shared instance that this view registers its
        /// receive handler with.
        /// </summary>
        public XBUpdateView()
        {
            nm = new DraleRix.NorreLorManager();
            helperEntity = new DevUpdateInfo();
            SentData = new Byte[260];
            rad = new Random();
            //**********升级密钥
            tempserialdata = new Byte[4];
            Rserialdata = new Byte[15];
            firmware = "";
            serialnumber = "";
            langString = new LangString();
            langString = langString.Init();
            dic = langString.getProperties < PromptForAction>(langString.promptForAction);
            currentDicKey = "";
            InitializeComponent();
            serialManager = SerialManage.GetSerialManageInstance(MySerialPort_DataReceived);// 获得 SerialManage 实例
            serialManager.currentFunctionModule = SerialManage.CurrentFunctionModule.NorviRioModule;


            PluginInstance.SetMSG(MSGType.NorviRioModule, "9800");
        }

        LangString langString;
        Dictionary<String, String> dic;
        String currentDicKey;

        /// <summary>
        /// 刷新界面文字
        /// </summary>
        public void refreshUI()
        {
            // Reloads the language strings and rebuilds dic, so the updateHintStr(currentDicKey)
            // call at the end redraws the current step text in the new language.
            langString = langString.Init();
            dic = langString.getProperties<PromptForAction>(langString.promptForAction);

            label_h_lb.Content = langString.updateContent;//更新内容
            labe2_h_lb.Content = langString.updateStepTitle;//更新步骤
            starUpdate_h.Content = langString.startBtnTitle;//开始更新
            operation_method_h_tb.Text = langString.updateStep;
            
            // Fetches the update info and notices again, because getNotify puts the current
            // language type into its request URL.
            t = new Thread(this.getUpdateInfo);
            t.Start();// 请求更新信息

            updateHintStr(currentDicKey);
        }

        /// <summary>
        /// 请求通知信息
        /// </summary>
        private void getNotify()
        {
            // Posts sysType 1 to the notice URL for the current language. On Net_OK it fills both
            // notice text blocks through the dispatcher, using empty text when contentData is
            // null; any other status leaves the texts unchanged.
            String retContent = "";
            Dictionary<String, String> pDic = new Dictionary<String, String>();
            pDic.Add("sysType", "1");
            NorreLorManager.UpdateStatus retNotifyResult = nm.httpPostFor48(notifyUrl + "POST/" + langString.getLangType(),
                ZALDANOJsonManager.SwitchToJSON(pDic), out retContent);
            if (retNotifyResult == NorreLorManager.UpdateStatus.Net_OK)
            {
                PELTEFEN.JMNotityEntity entity = (PELTEFEN.JMNotityEntity)ZALDANOJsonManager.ParseJSON<PELTEFEN.JMNotityEntity>(retContent);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    updateMessage_h_tb_.Text = entity.contentData != null ? entity.contentData.PCNotice : "";
                    operation_method_h_tb.Text = entity.contentData != null ? entity.contentData.PCNoticex : "";
                }));
            }
        }

        private void SerilaConnectStatus(bool status)
        {
        }

        /// <summary>
        /// 串口数据处理
        /// </summary>
        /// <param name="buffer"></param>
        private void MySerialPort_DataReceived(byte[] buffer)
        {
            // Called by SerialManage with each received chunk. Replies can arrive whole, one byte
            // at a time, split into pieces, or as two replies joined together, and each branch
            // below handles one of those shapes.
            if (isUnloaded) //当前界面被注销
            {
                return;
            }
              
            if (buffer.Length >= 1)
                if (((buffer[0] == 204) && (buffer.Length == 4) && (recivenum == 0)) || ((buffer[0] == 205) && (buffer.Length == 15) && (recivenum == 0)))
                {
                    // A whole reply in one chunk: 4 bytes starting with 204, or 15 bytes starting
                    // with 205, with no partial reply pending.
                    recivenum = 0;
                    if (buffer[1] == 221)
                    {
                        tempserialdata[0] = (Byte)buffer[0];
                        tempserialdata[1] = (Byte)buffer[1];
                        tempserialdata[2] = (Byte)buffer[2];
                        tempserialdata[3] = (Byte)buffer[3];
                        // In this branch, a 2,2 reply sets Continue only for stages 2 to 4. At
                        // stage 1 it instead starts DoSomethingMethod on a new thread after 500
                        // ms.
                        if ((tempserialdata[0] == 204) && (tempserialdata[1] == 221) && (tempserialdata[2] == 2) && (tempserialdata[3] == 2))
                        {
                            switch (errornum)
                            {
                                case 1: System.Threading.Thread.Sleep(500); t = new Thread(new ThreadStart(DoSomethingMethod)); t.Start(); return;
                                case 2: System.Threading.Thread.Sleep(200); Continue = true; return;
                                case 3: System.Threading.Thread.Sleep(1000); Continue = true; return;
                                case 4: Continue = true; return;
                                default: break;
                            }
                        }
                        if ((tempserialdata[0] == 204) && (tempserialdata[1] == 221) && (tempserialdata[2] == 242) && (tempserialdata[3] == 242))
                        {
                            switch (errornum)
                            {
                                case 1:
                                case 2:
                                case 3:
                                    // Stages 1 to 3 resend the unchanged SentData frame. This
                                    // branch sets no resend limit.
                                    RedataNum++;
                                    serialManager.SendData(SentData, 0, 260);
                                    System.Threading.Thread.Sleep(120);
                                    break;
                                case 4:
                                    // At stage 4 a 242,242 reply ends the transfer as failed.
                                    // Continue releases DoSomethingMethod's last wait, and
                                    // updatafailflag makes it skip the version frame.
                                    Continue = true;
                                    updatafailflag = true;
                                    ZALDANOPlugin.PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateError);
                                    updateHintStr("updateError");
                                    updateResult = 3;
                                    new Thread(new ThreadStart(sendUpdateResult)).Start();
                                    break;
                                default: break;
                            }
                        }
                    }
                    else if (buffer[1] == 222)
                    {
                        // Copies the 15 bytes, then XORs bytes 3 to 13 with 187. Bytes 0 to 2 and
                        // 14 are kept as received.
                        for (int i = 0; i < 15; i++)
                        {
                            Rserialdata[i] = (byte)buffer[i];
                        }
                        for (int i = 3; i < 14; i++)
                        {
                            Rserialdata[i] = (Byte)(Rserialdata[i] ^ 187);
                        }
                        // The serial number text is appended to, not replaced, on every info
                        // reply.
                        firmware = Rserialdata[4].ToString() + Rserialdata[5].ToString();
                        for (int i = 6; i < 14; i++)
                            serialnumber += Rserialdata[i].ToString();
                        switch (errornum)
                        {
                            // The device version byte is kept only at stage 7, the stage
                            // readrobotnum sets.
                            case 7: robotversion = Rserialdata[3];
                                System.Threading.Thread.Sleep(200);
                                break;
                            default: break;
                        }
                    }
                }
                else if (((buffer[0] == 204) && (buffer.Length == 1) && (recivenum == 0)) || ((buffer[0] == 205) && (buffer.Length == 1) && (recivenum == 0)))
                {
                    // A lone first byte starts a split reply. It chooses which buffer the
                    // following chunks fill: 205 goes to Rserialdata, 204 to tempserialdata.
                    reciveinfoflag = buffer[0] == 205;
                    if (buffer[0] == 204)
                    {
                        recivenum++;
                        tempserialdata[0] = (Byte)buffer[0];
                    }
                    else if (buffer[0] == 205)
                    {
                        recivenum++;
                        Rserialdata[0] = (Byte)buffer[0];
                    }
                }
                else if (((buffer[0] == 204) && (buffer.Length > 1) && (buffer.Length <= 3) && (recivenum == 0)) || ((buffer[0] == 205) && (buffer.Length > 1) && (buffer.Length <= 14) && (recivenum == 0)))
                {
                    // A partial first chunk, up to 3 bytes for a 204 reply or up to 14 for a 205
                    // reply. recivenum becomes the count already stored, so the next chunk
                    // continues at that index. For example, a 2-byte chunk sets recivenum to 2,
                    // and the next chunk starts at index 2.
                    recivenum = buffer.Length;
                    reciveinfoflag = buffer[1] == 222;
                    if (buffer[1] == 221)
                    {
                        for (int i = 0; i < buffer.Length; i++) { tempserialdata[i] = (Byte)buffer[i]; }
                    }
                    else if (buffer[1] == 222)
                    {
                        for (int i = 0; i < buffer.Length; i++) { Rserialdata[i] = (Byte)buffer[i]; }
                    }
                }
                else if (recivenum >= 1)
                {
                    // Appends the chunk to the buffer chosen earlier by reciveinfoflag, moving
                    // recivenum forward once per byte.
                    int i = 0;
                    if (reciveinfoflag)
                    {
                        for (; i < buffer.Length; ++i)
                        {
                            Rserialdata[recivenum] = (Byte)buffer[i];
                            recivenum++;
                        }
                    }
                    else
                    {
                        for (; i < buffer.Length; ++i)
                        {
                            tempserialdata[recivenum] = (Byte)buffer[i];
                            recivenum++;
                        }
                    }


                    // Once 4 bytes are gathered for a 204/221 reply, it is handled like a whole
                    // one, and recivenum is reset so the next chunk starts a new reply.
                    if ((recivenum == 4) && !reciveinfoflag && (tempserialdata[1] == 221))
                    {
                        recivenum = 0;
                        if ((tempserialdata[0] == 204) && (tempserialdata[1] == 221) && (tempserialdata[2] == 2) && (tempserialdata[3] == 2))
                        {
                            // Unlike the whole-chunk path, this sets Continue and clears RedataNum
                            // for any stage before the stage switch runs.
                            Continue = true;
                            RedataNum = 0;
                            switch (errornum)
                            {
                                case 1: System.Threading.Thread.Sleep(500); t = new Thread(new ThreadStart(DoSomethingMethod)); t.Start(); return;
                                case 2: System.Threading.Thread.Sleep(200); Continue = true; return;
                                case 3: System.Threading.Thread.Sleep(1000); Continue = true; return;
                                case 4: Continue = true; return;
                                default: break;
                            }
                        }
                        // Waits 500 ms before resending. At stages 1 to 3 the unchanged SentData
                        // frame is sent again.
                        if ((tempserialdata[0] == 204) && (tempserialdata[1] == 221) && (tempserialdata[2] == 242) && (tempserialdata[3] == 242))
                        {
                            System.Threading.Thread.Sleep(500);
                            if (errornum == 1 || errornum == 2 || errornum == 3)
                            {
                                RedataNum++;
                                serialManager.SendData(SentData, 0, 260);
                                System.Threading.Thread.Sleep(200);
                                // After 15 resends at stage 1, the stage becomes 4, so the block
                                // below reports the update as failed.
                                if (RedataNum == 15 && errornum == 1)
                                    errornum = 4;
                            }
                            if (errornum == 4)
                            {
                                Continue = true;
                                updatafailflag = true;
                                ZALDANOPlugin.PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateError);
                                updateHintStr("updateError");
                                updateResult = 3;
                                new Thread(new ThreadStart(sendUpdateResult)).Start();
                            }
                        }
                    }
                    else if ((recivenum == 15) && (Rserialdata[1] == 222))
                    {
                        // A full 15-byte info reply: same XOR and text extraction as the
                        // whole-chunk path.
                        recivenum = 0;
                        for (int j = 3; j < 14; j++)
                        {
                            Rserialdata[j] = (byte)(Rserialdata[j] ^ 187);
                        }
                        firmware = Rserialdata[4].ToString() + Rserialdata[5].ToString();
                        for (int j = 6; j < 14; j++)
                        {
                            serialnumber += Rserialdata[j].ToString();
                        }
                        switch (errornum)
                        {
                            case 7:
                                robotversion = Rserialdata[3];
                                System.Threading.Thread.Sleep(200);
                                break;
                            default:
                                break;
                        }
                    }
                    else if (recivenum > 15)
                    {
                        // More than 15 bytes gathered with no complete reply recognized, so the
                        // count starts over.
                        recivenum = 0;
                    }

                }
                else
                {
                    // Two 4-byte replies joined into one chunk: 204,221,1,1 followed by
                    // 204,221,2,2. After 800 ms this releases the waiting sender.
                    if ((buffer.Length == 8) && (buffer[0] == 204) && (buffer[1] == 221) && (buffer[2] == 1) && (buffer[3] == 1) && (buffer[4] == 204) && (buffer[5] == 221) && (buffer[6] == 2) && (buffer[7] == 2))
                    {
                        System.Threading.Thread.Sleep(800);
                        Continue = true;
                        RedataNum = 0;
                    }
                    else if ((buffer.Length == 19) && (buffer[0] == 204) && (buffer[1] == 221) && (buffer[2] == 1) && (buffer[3] == 1) && (buffer[4] == 205) && (buffer[5] == 222))
                    {
                        // A 4-byte 1,1 reply joined with a 15-byte info reply. The last 15 bytes
                        // are copied into Rserialdata and then handled like a whole info reply.
                        for (int i = 4; i < 19; i++)
                        {
                            Rserialdata[i - 4] = (byte)buffer[i];
                        }
                        for (int i = 3; i < 14; i++)
                        {
                            Rserialdata[i] = (byte)(Rserialdata[i] ^ 187);
                        }
                        firmware = Rserialdata[4].ToString() + Rserialdata[5].ToString();
                        for (int i = 6; i < 14; i++)
                        {
                            serialnumber += Rserialdata[i].ToString();
                        }
                        switch (errornum)
                        {
                            case 7:
                                robotversion = Rserialdata[3];
                                System.Threading.Thread.Sleep(200);
                                break;
                            default:
                                break;
                        }

                    }
                }
        }

        /// <summary>
        /// 开始升级按钮响应（更新文件请求结果）
        /// </summary>
        private void starUpdate_h_Click(object sender, RoutedEventArgs e)
        {
            // Runs on the UI thread, so these sleeps and the one inside readrobotnum block the
            // view. The device-info frame goes out before the file download starts.
            System.Threading.Thread.Sleep(400);
            readrobotnum();
            // If getUpdateInfo has produced a file path, the download and handshake run on a
            // worker thread. Otherwise the update info is requested again, and the user has to
            // press the button once more.
            if (helperEntity != null && !string.IsNullOrEmpty(helperEntity.filePath))
            {
                t = new Thread(this.dataFromFile);
                t.Start();
            }
            else
            {
                updateHintStr("updating");
                t = new Thread(this.getUpdateInfo);
                t.Start();
            }
            System.Threading.Thread.Sleep(400);
        }

        /// <summary>
        /// 设备编号更新
        /// </summary>
        private void readrobotnum()
        {
            // Builds and sends a frame with command 17 and a random payload, and sets stage 7 so
            // that the info reply stores robotversion.
            int num;
            errornum = 7;
            SentData[0] = 170;
            SentData[1] = (Byte)rad.Next(50, 255);
            SentData[2] = 17;
            for (num = 3; num < 259; num++)
            {
                SentData[num] = (Byte)rad.Next(0, 255);
            }
            xorcalc();
            serialManager.SendData(SentData, 0, 260);
            System.Threading.Thread.Sleep(120);
        }

        /// <summary>
        /// 开启线程操作升级
        /// </summary>
        private void DoSomethingMethod()
        {
            // Transfer loop run on its own thread, started by the 2,2 reply at stage 1. It locks
            // the host, then for each package sends a command 2 frame holding the next 256 file
            // bytes and waits for Continue.
            int SendCMDNUM;
            UInt32 fornum;
            try
            {
                updateHintStr("updatedd");
                updatafailflag = false;
                this.Dispatcher.Invoke(new Action(() => starUpdate_h.IsEnabled = false));
                //设置当前锁定状态
                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Lock);
                // Packets are numbered from 1. With package_num 0 the loop is skipped, and the
                // final frames are still sent.
                for (fornum = 1; fornum <= package_num; fornum++)
                {
                    Continue = false;
                    SentData[0] = 170;
                    SentData[1] = (Byte)rad.Next(50, 255);
                    SentData[2] = 2;
                    errornum = 2;
                    for (SendCMDNUM = 3; SendCMDNUM < 259; SendCMDNUM++)
                    {
                        // For example, a 10000-byte file is padded to 16384, giving 64 packets.
                        // Packet 40 covers offsets 9984 to 10239: 16 real bytes, then 240 bytes of
                        // 255.
                        if (!dataflagfor8k)
                            SentData[SendCMDNUM] = hex_byte[SendCMDNUM - 3 + (fornum - 1) * 256];
                        else if (dataflagfor8k)
                            if (SendCMDNUM - 3 + (fornum - 1) * 256 < Bytenum)
                                SentData[SendCMDNUM] = hex_byte[SendCMDNUM - 3 + (fornum - 1) * 256];
                            else
                                SentData[SendCMDNUM] = 255;
                    }
                    // The checksum and XOR must be applied after the payload is filled. If the
                    // port is closed, the thread returns before sending.
                    xorcalc();
                    if (serialManager.IsOpen() == true)
                    {
                        serialManager.SendData(SentData, 0, 260);
                    }
                    else return;
                    while (!Continue)
                    {
                        Thread.Sleep(60);
                    }
                    // After every 32nd packet, a command 3 frame with a random payload is sent and
                    // answered before the next packet. Since package_num is a multiple of 32, the
                    // last packet is also followed by one.
                    if ((fornum % 32 == 0) && (fornum != 0))
                    {
                        SendCMDNUM = 3;
                        Continue = false;
                        SentData[0] = 170;
                        SentData[1] = (Byte)rad.Next(50, 255);
                        SentData[2] = 3;
                        errornum = 3;
                        for (; SendCMDNUM < 259; SendCMDNUM++)
                        {
                            SentData[SendCMDNUM] = (Byte)rad.Next(0, 255);
                        }
                        xorcalc();
                        if (serialManager.IsOpen() == true)
                        {
                            serialManager.SendData(SentData, 0, 260);
                        }
                        else
                            return;
                        while (!Continue)
                        {
                            Thread.Sleep(60);
                        }
                    }
                    // Progress counts packets sent; for example, 16 of 64 shows 25.0%.
                    updateProcessBar(fornum, package_num);
                }

                // After all packets, a command 4 frame is sent at stage 4. The handler either sets
                // Continue alone or also sets updatafailflag.
                System.Threading.Thread.Sleep(500);
                SendCMDNUM = 3;
                Continue = false;
                SentData[0] = 170;
                SentData[1] = (Byte)rad.Next(20, 255);
                SentData[2] = 4;
                errornum = 4;
                for (; SendCMDNUM < 259; SendCMDNUM++)
                {
                    SentData[SendCMDNUM] = (Byte)rad.Next(0, 255);
                }
                xorcalc();
                serialManager.SendData(SentData, 0, 260);
                while (!Continue)
                {
                    Thread.Sleep(60);
                }
                // The 2 s pause comes before updatafailflag is checked.
                System.Threading.Thread.Sleep(1000);
                System.Threading.Thread.Sleep(1000);
                // On success, a command 171 frame carries the server's version byte in byte 3,
                // which is included in the checksum. The host is then unlocked, and result 4 is
                // posted on a new thread.
                if (!updatafailflag)
                {
                    SendCMDNUM = 4;

                    Continue = false;

                    SentData[0] = 170;
                    SentData[1] = (Byte)rad.Next(20, 255);
                    SentData[2] = 171;
                    SentData[3] = serverversion;
                    errornum = 6;
                    for (; SendCMDNUM < 259; SendCMDNUM++)
                    {
                        SentData[SendCMDNUM] = (Byte)rad.Next(0, 255);
                    }
                    xorcalc();
                    serialManager.SendData(SentData, 0, 260);

                    //设置当前锁定状态
                    PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                    PluginInstance.SetMSG(MSGType.ShowMessageDialog, langString.promptForAction.updateSucceed);
                    updateHintStr("updateSucceed");
                    updateResult = 4;
                    new Thread(new ThreadStart(sendUpdateResult)).Start();
                    System.Threading.Thread.Sleep(500);
                }
                else
                {
                    // On failure the receive handler has already shown the error and posted result
                    // 3. This branch only unlocks the host and enables the button again.
                    PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
                    this.Dispatcher.Invoke(new Action(() => starUpdate_h.IsEnabled = true));
                }
                t.Abort();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Finishes SentData in place. Byte 259 becomes the sum of bytes 2 to 258 modulo 256, then
        /// bytes 2 to 259 are each XORed with byte 1. Bytes 0 and 1 are sent as they are, and it
        /// must run last, after every payload byte is set.
        /// </summary>
        private void xorcalc()
        {
            int SendCMDNUM;
            SentData[259] = (Byte)((SentData[2] + SentData[3]) % 256);
            for (SendCMDNUM = 4; SendCMDNUM < 259; SendCMDNUM++)
            {
                SentData[259] = (Byte)((SentData[259] + SentData[SendCMDNUM]) % 256);
            }
            for (SendCMDNUM = 2; SendCMDNUM <= 259; SendCMDNUM++)
            {
                SentData[SendCMDNUM] = (Byte)(SentData[1] ^ SentData[SendCMDNUM]);
            }
        }

        /// <summary>
        /// Sends the handshake frame with command 1 and a random payload.
        /// </summary>
        private void waitrobotreturndata()
        {
            updateHintStr("waitForRobot");
            int num = 2;
            SentData[0] = 170;
            SentData[1] = (Byte)rad.Next(20, 255);
            SentData[2] = 1;
            for (num = 3; num < 259; num++)
            {
                SentData[num] = (Byte)rad.Next(0, 255);
            }
            xorcalc();
            serialManager.SendData(SentData, 0, 260);
            // Stage 1 is set after sending, so the 2,2 reply to this frame is what starts
            // DoSomethingMethod.
            errornum = 1;
            System.Threading.Thread.Sleep(120);
        }


        /// <summary>
        /// 读取更新文件，并解析数据
        /// </summary>
        public void dataFromFile()
        {
            // Downloads the firmware with helperEntity as the JSON request body. It then sizes the
            // transfer and sends the handshake, all on the calling worker thread.
            updateHintStr("updating");
            int tempLength = 0;

            if (nm.httpDownload(MyStrings.apiUrl_v2 + "/devUpdateFile", ZALDANOJsonManager.SwitchToJSON(helperEntity),
                out content2, out tempLength) == NorreLorManager.UpdateStatus.Net_OK)
            {
                updateHintStr("updateOK");
                hex_byte = content2;
                Bytenum = Convert.ToInt32(content2.Length);
                // A download whose reported length differs from the array length stops here,
                // without any frame being sent.
                if (tempLength != Bytenum)
                {
                    updateHintStr("updateFail");
                    return;
                }
                // Lengths are rounded up to a multiple of 8192. For example, 10000 % 8192 = 1808,
                // so 6384 bytes are added, and (10000 + 6384) / 256 = 64 packets.
                if (content2.Length % 8192 != 0)
                {
                    dataflagfor8k = true;
                    repairdatanum = 8192 - Convert.ToInt32(content2.Length % 8192);
                    package_num = (UInt32)((content2.Length + repairdatanum) / 256);//取上传包集总数   
                }
                else
                {
                    dataflagfor8k = false;
                    package_num = (UInt32)(content2.Length / 256);//取上传包集总数   
                }
                // The handshake frame is sent only after a successful download.
                waitrobotreturndata();
            }
            else
            {
                updateHintStr("cantGetUpdateFile");
            }
        }

        /// <summary>
        /// 更新更新进度条
        /// </summary>
        /// <param name="v">当前进度</param>
        /// <param name="mavV">最大进度</param>
        private void updateProcessBar(double v, double mavV)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Computes the percentage from packet counts, for example 16 / 64 * 100 =
                        // 25. The progress bar gets 25, the label shows "25.0%", and the taskbar
                        // receives 0.25.
                        double progressValue = v / mavV * 100;
                        updateProgressBar_h_lb.Value = progressValue;
                        label1_h_lb.Content = Convert.ToDouble(progressValue).ToString("0.0") + "%" ?? "";
                        
                        ZALDANOPlugin.PluginInstance.SetMSG(MSGType.TaskBarValue, progressValue / 100);
                    }));
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
        }

        /// <summary>
        /// 请求更新信息
        /// </summary>
        public void getUpdateInfo()
        {
            // Fetches notices first, then posts for the update info in the current language. Runs
            // on worker threads started from Loaded, refreshUI and the start button.
            String content = null;
            try
            {
                getNotify();
                DraleRix.NorreLorManager.UpdateStatus retEntryResult = nm.httpPost(MyStrings.apiUrl_v2 + "/devUpdate/POST/" + langString.getLangType() + "/", "", out content);
                // The response is parsed before the status is checked, so helperEntity is replaced
                // on every call.
                helperEntity = (DevUpdateInfo)ZALDANOJsonManager.ParseJSON<DevUpdateInfo>(content);
                if (retEntryResult == NorreLorManager.UpdateStatus.Net_OK)
                { //update
                    if (helperEntity.status == 1)
                    {
                        // Status 1 stores the server version sent later in the command 171 frame.
                        // If Convert.ToByte cannot convert devUpdaNum, the catch below logs it and
                        // shows cantGetUpdateVersion.
                        serverversion = Convert.ToByte(helperEntity.devUpdaNum);
                    }
                    else
                    {
                        updateHintStr("notDevUpdateInfo");
                    }
                } else 
                {
                    updateHintStr("updating");
                }
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
                updateHintStr("cantGetUpdateVersion");
            }

        }

        /// <summary>
        /// 更新提示
        /// </summary>
        /// <param name="str"></param>
        public void updateHintStr(String str)
        {
            // Safe to call from any thread, because the text is set through the dispatcher.
            // currentDicKey is remembered so refreshUI can redraw the same step. A key missing
            // from dic throws inside Invoke and is only logged.
            try
            {
                
                this.Dispatcher.Invoke(new Action(() =>
                    {
                        currentDicKey = str;
                        operation_h_tb.Text = (String)dic[currentDicKey];
                    }));
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
        }

        /// <summary>
        /// 界面初始化界面加载
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        { 
            //**********读取更新文件数据部分
            isUnloaded = false;
            // Every load resets transfer state and allocates fresh buffers, so a split reply or
            // stage left from an earlier session does not carry over.
            content2 = null;
            actionType = ActionType.SNED_GET_CMD;
            dataflagfor8k = false;
            repairdatanum = 0;
            hex_byte = null;
            Bytenum = 0;
            package_num = 0;
            SentData = new Byte[260];
            Continue = false;
            recivenum = 0;
            errornum = 0;
            serverversion = 0;
            robotversion = 0;
            //**********升级密钥部分
            tempserialdata = new Byte[4];
            Rserialdata = new Byte[15];
            updatafailflag = false;
            firmware = "";
            serialnumber = "";
            //**********界面布局

            updateProgressBar_h_lb.Value = 00;
            updateProgressBar_h_lb.Minimum = 00;
            updateProgressBar_h_lb.Maximum = 100;
            label1_h_lb.Content = "0%";
            // Update info is requested in the background while the initial status text is set
            // directly, since this handler runs on the UI thread.
            t = new Thread(this.getUpdateInfo);
            t.Start();// 请求更新信息
            if (serialManager.IsOpen() == true)
            {
                // currentDicKey is set here as well, so refreshUI can redraw this text in another
                // language.
                currentDicKey = "devConnectSuccses";
                operation_h_tb.Text = langString.promptForAction.devConnectSuccses;
            }
            else
            {
                currentDicKey = "checkDevIsConnect";
                operation_h_tb.Text = langString.promptForAction.checkDevIsConnect;
            }

            try
            {
                label_h_lb.Content = langString.updateContent;//更新内容
                labe2_h_lb.Content = langString.updateStepTitle;//更新步骤
                starUpdate_h.Content = langString.startBtnTitle;//开始更新
                operation_method_h_tb.Text = langString.updateStep;
            }
            catch (Exception ex)
            {

            }



        }

        /// <summary>
        /// 发送升级状态请求,在线程中发送此消息
        /// </summary>
        private void sendUpdateResult()
        {
            try
            {
                // Posts the device id from GetOBDCode, the device version (byte 3 after the XOR
                // step), and updateResult (3 or 4). Runs on its own thread.
                if (Rserialdata.Length != 15)
                {
                    return;
                }
                UpdateResultEntity updateResultEntity = new UpdateResultEntity();
                updateResultEntity.devid = DataType.GetDevNumberCode.GetOBDCode(Rserialdata);
                updateResultEntity.devVersion = Rserialdata[3].ToString();
                updateResultEntity.result = updateResult;


                String retContent = "";
                nm.httpPostFor48(updateResultUrl, ZALDANOJsonManager.SwitchToJSON(updateResultEntity), out retContent);

                // Reset only after the post call returns. An exception before this line leaves
                // updateResult unchanged.
                updateResult = 0;//获取设备信息后将值归零
            }
            catch (Exception ex)
            {
                Log.ZALDANOLog.WriteLog(ex);
            }
        }

        /// <summary>
        /// Called when device info arrives. It only enables the start button, through the
        /// dispatcher.
        /// </summary>
        public void DevUpdaInfoRefresh(DevInfo devInfo)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    starUpdate_h.IsEnabled = true;
                }));
            }
            catch (Exception ex)
            {
               
            }
         
        }

        /// <summary>
        /// Called when the device disconnects. It shows the connect prompt, disables the start
        /// button and unlocks the host.
        /// </summary>
        public void DevOffConnet()
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    operation_h_tb.Text = langString.promptForAction.checkDevIsConnect;
                    starUpdate_h.IsEnabled = false;
                }));

                //设置当前锁定状态
                PluginInstance.SetMSG(MSGType.LockHost, LockHostType.Unlock);
            }
            catch (Exception ex)
            {
                Log.ZALDANOLog.WriteLog(ex);
            }
        }

        /// <summary>
        /// 界面被注销，停止通讯
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // From now on, MySerialPort_DataReceived returns at once for every chunk, until Loaded
            // clears this flag.
            isUnloaded = true;
        }

        private void ProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
           
        }

        #endregion  Method
    }
}
