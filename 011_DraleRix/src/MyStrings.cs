/*
 * Holds the program's fixed server, version and registry settings and its user-interface texts as
 * public static fields, and loads those texts from a per-language file. The static constructor
 * runs first: it sets the fixed settings and leaves the translatable texts empty. The texts stay
 * empty until Init is called. Init picks a language file under bin in the current directory from
 * the current culture, reads its Key=Value lines, and assigns each recognised key to the field of
 * the same name. A read or parse exception, a blank key or value, or a file that names too few
 * texts makes SetToDefault overwrite the texts with built-in Chinese ones. The counted texts
 * therefore come either all from the file or all from the defaults.
 */
namespace DraleRix {
    using System;
    using System.Runtime.CompilerServices;
    using Log;
    
    
    /// <summary>
    /// Every member is static, so the fields form one process-wide store and no instance is ever
    /// needed to read them.
    /// </summary>
    public class MyStrings {
        
        /// <summary>
        /// Within this class, ServerAddr through LockPluginInfo and SerialState_NotConnected are
        /// set only by the static constructor. Init never reads them from the language file, and
        /// SetToDefault never resets them.
        /// </summary>
        public static string ServerAddr;
        
        public static string updateAddr;
        
        /// <summary>
        /// ClientVersion is a separate literal from the version written into the default IndexTitle
        /// text, so changing one does not change the other.
        /// </summary>
        public static string ClientVersion;
        
        public static string GServer_IP;
        
        public static int GServer_Port;
        
        /// <summary>
        /// Version1, Version2 and Version3 are set to 1, 0 and 0 by the static constructor, and no
        /// code here ties them to ClientVersion.
        /// </summary>
        public static int Version1;
        
        public static int Version2;
        
        public static int Version3;
        
        public static string apiUrl_v2;
        
        public static string apiUrl_app_v1;

        public static string loginURL;
        
        public static string UpdateDir;
        
        public static string RegPath;

        public static string LangRegKeyName;

        public static string LockPluginInfo;

        /// <summary>
        /// Holds the same text as ComIsClose's initial value, but it is a separate field that no
        /// language file can change.
        /// </summary>
        public static string SerialState_NotConnected;

        /// <summary>
        /// From IndexTitle through NotFindDriver, each field is a translatable text. Its switch
        /// case in Init uses the field's exact name as the key, and SetToDefault gives its built-in
        /// value.
        /// </summary>
        public static string IndexTitle;

        public static string BtnUpDateDev;

        public static string GDecoder;

        public static string Chip46ReadWrite;

        public static string Chip4DReadWrite;

        public static string Chip48ReadWrite;

        public static string Decoder83;

        public static string NotNetwork;

        public static string Stop;

        public static string ManualConnect;

        public static string SelectSerial;

        public static string IllegalSerialName;

        public static string OpenSerialWithManualFailInfo;

        public static string DevConnectFail;

        public static string Waiting;

        public static string CommunicationWithServer;

        public static string ExitAskInfo;

        public static string SendData;

        public static string NullString;

        public static string IllegalDataFormat;

        public static string DataLengthNotEnough;

        public static string RecvSuccess;

        public static string SendDataFail;

        public static string NotAuthorization;

        public static string SelectAuthorizationPkg;

        public static string DoingAuthorization;

        public static string ServerBusying;

        public static string TimesFrequent;

        public static string TimesNotCount;

        public static string IllegalFile;

        public static string AuthorizationFail;

        public static string EncodeFail;

        public static string GetNewVersion;

        public static string DevBreakoff;

        public static string Initializing;

        public static string ConnetStatusFail;

        public static string ConnetStatusOK;

        public static string SerialNum;

        public static string GetNewVersionAndDown;

        public static string OK;

        public static string Pre;

        public static string Next;

        public static string IllegalSerial;

        public static string Update;

        public static string NetError;

        public static string NetRemoteError;

        public static string UnknowError;

        public static string RebootError;

        public static string UpdateOKForStep;

        public static string UpdateOK;

        public static string UpdateFail;

        public static string Exit;

        public static string SelectVersion;

        public static string Step0;

        public static string GotoVersionForUpdate;
        
        public static string RebootDev;
        
        public static string Step;

        public static string LastSuccess;
        
        public static string StepSuccess;
        
        public static string Serial;
        
        public static string OpenSerialFailed;

        public static string ConnectServerFail;

        public static string Registered;

        public static string NotRelease;

        public static string DownLoadOK;

        public static string Warning;

        public static string NotFindDriver;

        /// <summary>
        /// When Init falls back to defaults, ComIsClose and ComIsOpen keep whatever earlier file
        /// lines assigned them, or else their static-constructor text, because SetToDefault does
        /// not touch them.
        /// </summary>
        public static string ComIsClose;

        public static string ComIsOpen;

        /// <summary>
        /// Has no language-file key, so its static-constructor text is used whatever the culture.
        /// </summary>
        public static string donotOpenApplication;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetToDefault() {
            IndexTitle = "晨星下载器 V3.3";
            BtnUpDateDev = "解码器升级";
            GDecoder = "更新解码器";
            Chip46ReadWrite = "46芯片 读取/写入";
            Chip4DReadWrite = "4D芯片 读取/写入";
            Chip48ReadWrite = "48芯片 读取/写入";
            Decoder83 = "8007IV芯片 读取/写入";
            NotNetwork = "无网络连接，请检查网络！";
            Stop = "停止";
            ManualConnect = "自动联机，等待解码器插入...";
            SelectSerial = " 请选择串口：";
            IllegalSerialName = "输入串口名称不合法,请确认！";
            OpenSerialWithManualFailInfo = "打开指定串口失败，请检查该串口是否可用！";
            DevConnectFail = "设别通信失败 \n 请重启软件重试和重启一下电脑！";
            Waiting = "注册中，请稍等...";
            CommunicationWithServer = "正在和服务器通信中，请稍等...";
            ExitAskInfo = "是否退出当前程序？";
            SendData = "  发数据 ： ";
            NullString = "(null)";
            IllegalDataFormat = "  (解码器返回值格式不合法) ";
            DataLengthNotEnough = "  (解码器返回数据不完整,重插解码器试试) （10Ms）";
            RecvSuccess = "（收数据成功）  ";
            SendDataFail = "（发数据出错，看看串口是不是设置不正确）";
            NotAuthorization = "设别未授权，请联机到服务器进行授权! \r";
            SelectAuthorizationPkg = "请选择套餐:  \r\n";
            DoingAuthorization = "该设备正在授权中，请稍等...";
            ServerBusying = "服务器正忙，企业正在共享使用次数，请稍后再试!";
            TimesFrequent = "次数过于频繁，企业正在共享使用次数，请稍后再试!";
            TimesNotCount = "该型号的授权套餐剩余授权次数为0，请先购买充值，再尝试授权!";
            IllegalFile = "文件格式不合法,请确认!";
            AuthorizationFail = "授权失败 \n";
            EncodeFail = "编码失败";
            GetNewVersion = "  获取更新信息成功，最新版本：  V";
            DevBreakoff = "该解码器在升级的时候断开，请重新插拔或重启软件重试";
            Initializing = "正在初始化，请稍候...";
            ConnetStatusFail = "当前解码器可能处于校验异常或通信异常状态，操作可能失败，是否继续操作？";
            ConnetStatusOK = "当前解码器能和电脑正常通信，但是否处于校验异常状态需要进一步操作才能确认";
            SerialNum = "  23位字符 序列号： ";
            GetNewVersionAndDown = "获取最新升级包成功，准备下载...";
            OK = "确定";
            Pre = "<上一个";
            Next = "下一个>";
            IllegalSerial = "当前无序列号或其序列号非法";
            Update = "升级";
            NetError = "网路异常，请更换网络后再操作，给你带来不便请原谅！";
            NetRemoteError = "远程数据传输中断，请稍后再试或更换网络!";
            UnknowError = "未知错误";
            RebootError = "请拔插一下解码器，再重新点击重试";
            UpdateOKForStep = "第一步升级成功，进行第二步升级，不要拔掉USB...";
            UpdateOK = "升级成功！";
            UpdateFail = "升级失败！";
            Exit = "退出";
            SelectVersion = "  选择版本：";
            Step0 = "(只授权，不升级选此项)";
            GotoVersionForUpdate = "授权成功,是否需要继续进行固件升级?";
            RebootDev = "  重启设备  ";
            Step = "步 ";
            LastSuccess = "本次剩余可用升级次数:";
            StepSuccess = "授权成功，本次可用升级次数:";
            Serial = "序列号:";
            ConnectServerFail = "联机服务器失败,服务器异常或您没有联网,请联网或稍后重试~";
            Registered = "检测到版本更新，软件正在后台更新中...";
            OpenSerialFailed = "打开串口失败";
            NotRelease = "您使用的软件为测试发行版，不能对非专门测试用的序列号进行操作";
            DownLoadOK = "更新成功，请稍后再使用(重启)";
            Warning = "警告";
            NotFindDriver = "没有找到USB驱动程序！";
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init() {
            try
            {
                // The path is built from the process's current directory at call time, not from
                // the executable's location, so a different working directory makes Init look for
                // the files elsewhere.
                string file = Environment.CurrentDirectory + "\\bin\\";
                // Culture names are matched by substring in this order. For example, "zh-CN" gives
                // zh.txt, "ru-RU" gives ru.txt, and "de-DE" matches none of the three and falls
                // through to en.txt.
                if (System.Globalization.CultureInfo.CurrentCulture.Name.Contains("zh"))
                {
                    // 中文
                    file += "zh.txt";
                }
                else if (System.Globalization.CultureInfo.CurrentCulture.Name.Contains("en"))
                {
                    // 英文
                    file += "en.txt";
                }
                else if (System.Globalization.CultureInfo.CurrentCulture.Name.Contains("ru"))
                {
                    // 俄语
                    file += "ru.txt";
                }
                else
                {
                    // 英文
                    file += "en.txt";
                }

                // A missing language file throws here, and the catch falls back to the built-in
                // texts.
                System.IO.FileStream fs = new System.IO.FileStream(file, System.IO.FileMode.Open);
                // The whole file is read into one array sized from its length. An empty file gives
                // a zero-length array, so the first index in the byte-order-mark check throws and
                // the defaults are used.
                byte[] array = new byte[fs.Length];
                fs.Read(array, 0, array.Length);
                // The stream is closed before parsing starts, so the file is not held open while
                // the lines are handled.
                fs.Close();

                string resStr = null;
                // A file saved with a UTF-8 byte order mark starts with EF BB BF. Those three
                // bytes are skipped so they do not become part of the first key, and a file
                // without the mark is decoded as it is.
                if (array[0] == 0xEF && array[1] == 0xBB && array[2] == 0xBF)
                {
                    resStr = System.Text.Encoding.UTF8.GetString(array, 3, array.Length - 3);
                }
                else
                {
                    resStr = System.Text.Encoding.UTF8.GetString(array);
                }
                // Splitting on CR and LF as separate characters leaves an empty entry at each CRLF
                // break. For example, "OK=Yes" CRLF "Exit=No" becomes "OK=Yes", an empty entry and
                // "Exit=No", and the empty entry is skipped below. Files with LF-only or CR-only
                // line ends split the same way.
                string[] keyvals = resStr.Split("\r\n".ToCharArray());
                int count = 0;
                // keys makes count measure distinct texts rather than lines. A file with 67
                // recognised lines in which one key appears twice counts 66.
                System.Collections.Generic.HashSet<string> keys = new System.Collections.Generic.HashSet<string>();
                foreach (string keyval in keyvals)
                {
                    // Only truly empty entries are skipped. A line of only spaces goes on, has no
                    // '=', and so throws when its value is read.
                    if (keyval == null || keyval == "")
                    {
                        continue;
                    }

                    // Trimming allows spaces around '=': "  Exit = Quit " gives the key "Exit" and
                    // the value "Quit". A line with no '=' has no second element, so reading
                    // temp[1] throws and the catch restores the defaults.
                    string[] temp = keyval.Split('=');

                    string key = temp[0].Trim();
                    string val = temp[1].Trim();

                    // A line such as "OK=" or "=Quit" stops the whole load at once. The line is
                    // passed to ZALDANOLog.WriteLog, SetToDefault discards every text loaded so
                    // far, and the count check below is never reached.
                    if (key == "" || val == "")
                    {
                        ZALDANOLog.WriteLog("配置文件格式不正确! 该行:" + keyval);
                        SetToDefault();
                        return; // 直接退出
                    }
                    // Keys are compared as exact, case-sensitive strings, so "ok=Yes" falls to the
                    // default case and is ignored. When a key appears twice, each occurrence
                    // assigns the field, so the later line's value is kept.
                    switch (key)
                    {
                        case "IndexTitle":
                            IndexTitle = val;
                            break;
                        case "BtnUpDateDev":
                            BtnUpDateDev = val;
                            break;
                        case "GDecoder":
                            GDecoder = val;
                            break;
                        case "Chip46ReadWrite":
                            Chip46ReadWrite = val;
                            break;
                        case "Chip4DReadWrite":
                            Chip4DReadWrite = val;
                            break;
                        case "Chip48ReadWrite":
                            Chip48ReadWrite = val;
                            break;
                        case "Decoder83":
                            Decoder83 = val;
                            break;
                        case "NotNetwork":
                            NotNetwork = val;
                            break;
                        case "Stop":
                            Stop = val;
                            break;
                        case "ManualConnect":
                            ManualConnect = val;
                            break;
                        case "SelectSerial":
                            SelectSerial = val;
                            break;
                        case "IllegalSerialName":
                            IllegalSerialName = val;
                            break;
                        case "OpenSerialWithManualFailInfo":
                            OpenSerialWithManualFailInfo = val;
                            break;
                        case "DevConnectFail":
                            DevConnectFail = val;
                            break;
                        case "Waiting":
                            Waiting = val;
                            break;
                        case "CommunicationWithServer":
                            CommunicationWithServer = val;
                            break;
                        case "ExitAskInfo":
                            ExitAskInfo = val;
                            break;
                        case "SendData":
                            SendData = val;
                            break;
                        case "NullString":
                            NullString = val;
                            break;
                        case "IllegalDataFormat":
                            IllegalDataFormat = val;
                            break;
                        case "DataLengthNotEnough":
                            DataLengthNotEnough = val;
                            break;
                        case "RecvSuccess":
                            RecvSuccess = val;
                            break;
                        case "SendDataFail":
                            SendDataFail = val;
                            break;
                        case "NotAuthorization":
                            NotAuthorization = val;
                            break;
                        case "SelectAuthorizationPkg":
                            SelectAuthorizationPkg = val;
                            break;
                        case "DoingAuthorization":
                            DoingAuthorization = val;
                            break;
                        case "ServerBusying":
                            ServerBusying = val;
                            break;
                        case "TimesFrequent":
                            TimesFrequent = val;
                            break;
                        case "TimesNotCount":
                            TimesNotCount = val;
                            break;
                        case "IllegalFile":
                            IllegalFile = val;
                            break;
                        case "AuthorizationFail":
                            AuthorizationFail = val;
                            break;
                        case "EncodeFail":
                            EncodeFail = val;
                            break;
                        case "GetNewVersion":
                            GetNewVersion = val;
                            break;
                        case "DevBreakoff":
                            DevBreakoff = val;
                            break;
                        case "Initializing":
                            Initializing = val;
                            break;
                        case "ConnetStatusFail":
                            ConnetStatusFail = val;
                            break;
                        case "ConnetStatusOK":
                            ConnetStatusOK = val;
                            break;
                        case "SerialNum":
                            SerialNum = val;
                            break;
                        case "GetNewVersionAndDown":
                            GetNewVersionAndDown = val;
                            break;
                        case "OK":
                            OK = val;
                            break;
                        case "Pre":
                            Pre = val;
                            break;
                        case "Next":
                            Next = val;
                            break;
                        case "IllegalSerial":
                            IllegalSerial = val;
                            break;
                        case "Update":
                            Update = val;
                            break;
                        case "NetError":
                            NetError = val;
                            break;
                        case "NetRemoteError":
                            NetRemoteError = val;
                            break;
                        case "UnknowError":
                            UnknowError = val;
                            break;
                        case "RebootError":
                            RebootError = val;
                            break;
                        case "UpdateOKForStep":
                            UpdateOKForStep = val;
                            break;
                        case "UpdateOK":
                            UpdateOK = val;
                            break;
                        case "UpdateFail":
                            UpdateFail = val;
                            break;
                        case "Exit":
                            Exit = val;
                            break;
                        case "SelectVersion":
                            SelectVersion = val;
                            break;
                        case "Step0":
                            Step0 = val;
                            break;
                        case "GotoVersionForUpdate":
                            GotoVersionForUpdate = val;
                            break;
                        case "RebootDev":
                            RebootDev = val;
                            break;
                        case "Step":
                            Step = val;
                            break;
                        case "LastSuccess":
                            LastSuccess = val;
                            break;
                        case "StepSuccess":
                            StepSuccess = val;
                            break;
                        case "Serial":
                            Serial = val;
                            break;
                        case "ConnectServerFail":
                            ConnectServerFail = val;
                            break;
                        case "Registered":
                            Registered = val;
                            break;
                        case "OpenSerialFailed":
                            OpenSerialFailed = val;
                            break;
                        case "NotRelease":
                            NotRelease = val;
                            break;
                        case "DownLoadOK":
                            DownLoadOK = val;
                            break;
                        case "Warning":
                            Warning = val;
                            break;
                        case "NotFindDriver":
                            NotFindDriver = val;
                            break;
                        case "ComIsOpen":
                            ComIsOpen = val;
                            continue;
                        case "ComIsClose":
                            ComIsClose = val;
                            continue;
                        // Unrecognised keys are dropped without a log entry, so a misspelt key
                        // shows up only as a lower count in the log message below.
                        default:
                            continue;
                    }
                    // Only the 67 known texts count, each once: unknown keys, repeated keys,
                    // ComIsOpen and ComIsClose do not.
                    if (keys.Add(key))
                        count++;
                }

                // 67 is the number of texts SetToDefault fills, so a file that leaves out any of
                // them falls back to defaults. ComIsOpen and ComIsClose have cases but are not
                // among the 67, so a file may leave them out.
                if (count < 67) // 亲们，如果你想增加读取的字段，填进去+1
                {
                    // For example, a file that names 66 distinct texts logs 66 and then gets the
                    // defaults for all of them, so one missing key discards the whole translation.
                    ZALDANOLog.WriteLog("配置文件比版本要求少字段：" + count);
                    SetToDefault();
                }
            }
            catch (Exception)
            {
                // An exception from opening, reading or parsing the file ends here without a log
                // entry, and the texts are set to their built-in values.
                SetToDefault();
            }
        }
        
        /// <summary>
        /// Runs once, before the first access to any static member, so it has finished before Init
        /// runs and its blanks never overwrite Init's values. Until Init is called, the
        /// translatable texts read as empty strings.
        /// </summary>
        static MyStrings() {
            // The server, update and API addresses are fixed literals, and nothing in this class
            // reads them from a file or the registry.
            ServerAddr = "http://server.example/";
            updateAddr = "http://server.example/update/ClientUpdate_Debug.txt";
            ClientVersion = "V3.3";
            
            GServer_IP = "localhost";
            GServer_Port = 8900;
            Version1 = 1;
            Version2 = 0;
            Version3 = 0;

            apiUrl_v2 = "http://server.example/api_v2.php";
            apiUrl_app_v1 = "http://server.example/api_app_v1.php";
            // 与核码登录页的注册查询（LockService/app/checkIsRegister）同一服务
            loginURL = "http://203.0.113.10:8080/LockService/app/login";
            // Starts empty and is not assigned anywhere else in this class.
            UpdateDir = "";

            // Names the SOFTWARE\Wow6432Node registry branch, which 64-bit Windows uses for the
            // settings of 32-bit programs.
            RegPath = "SOFTWARE\\Wow6432Node";
            
            LangRegKeyName = "LangeType";
            
            LockPluginInfo = "该功能需要购买授权后方可使用";
            
            SerialState_NotConnected = "未连接";

            // 如下的字段都有多次使用
            // 所以以下字段，一定要和配置文件中的字段名匹配
            // 所有需要读取配置文件的字段必须初始化
            #region 界面语言
            IndexTitle = "";
            BtnUpDateDev = "";
            GDecoder = "";
            Chip46ReadWrite = "";
            Chip4DReadWrite = "";
            Chip48ReadWrite = "";
            Decoder83 = "";
            NotNetwork = "";
            Stop = "";
            ManualConnect = "";
            SelectSerial = "";
            IllegalSerialName = "";
            OpenSerialWithManualFailInfo = "";
            DevConnectFail = "";
            Waiting = "";
            CommunicationWithServer = "";
            ExitAskInfo = "";
            SendData = "";
            NullString = "";
            IllegalDataFormat = "";
            DataLengthNotEnough = "";
            RecvSuccess = "";
            SendDataFail = "";
            NotAuthorization = "";
            SelectAuthorizationPkg = "";
            DoingAuthorization = "";
            ServerBusying = "";
            TimesFrequent = "";
            TimesNotCount = "";
            IllegalFile = "";
            AuthorizationFail = "";
            EncodeFail = "";
            GetNewVersion = "";
            DevBreakoff = "";
            Initializing = "";
            ConnetStatusFail = "";
            ConnetStatusOK = "";
            SerialNum = "";
            GetNewVersionAndDown = "";
            OK = "";
            Pre = "";
            Next = "";
            IllegalSerial = "";
            Update = "";
            NetError = "";
            NetRemoteError = "";
            UnknowError = "";
            RebootError = "";
            UpdateOKForStep = "";
            UpdateOK = "";
            UpdateFail = "";
            Exit = "";
            SelectVersion = "";
            Step0 = "";
            GotoVersionForUpdate = "";
            RebootDev = "";
            Step = "";
            LastSuccess = "";
            StepSuccess = "";
            Serial = "";
            ConnectServerFail = "";
            Registered = "";
            OpenSerialFailed = "";
            NotRelease = "";
            DownLoadOK = "";
            Warning = "";
            NotFindDriver = "";
            // ComIsClose and ComIsOpen are the only fields with a switch case in Init that get a
            // non-empty value here. This text is what shows when a language file leaves them out.
            ComIsClose = "未连接";
            ComIsOpen = "已连接";
            donotOpenApplication = "推荐使用蓝光DVD-Player观看，暂时不能使用windows media player插放";
            #endregion
        }
    }
}
