/*
 * Runs the main window of a client that talks to a serial-connected device, hosts plugin buttons
 * and switches the UI language. Window_Loaded sets up the dialog manager and the language list,
 * then starts three things: a thread in InitPlugin that adds one button per plugin, the
 * SerialManage instance with MySerialPort_DataReceived as its data callback, and a thread in
 * doGetPortName that opens a port and keeps polling it. Incoming bytes are gathered in mData into
 * a 20-byte device-info frame, which is stored in devData. That frame starts threads that show the
 * version label, query the server and set the VIP icons. Plugins report back through
 * PluginMSGHandle, and answers from the dialog manager return through DialogResultEvent. Fields
 * such as devData, mData, msgType, isShowUpdateDialog and IsLockPlugin are read and written from
 * these threads and from the UI thread.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Interop;
using MahApps.Metro.Controls;
using PriraVik;
using System.IO;
using Log;
using CheckCode;
using ZALDANONotice;
using NorreLor;
using DataType;
using BranoVik;
using IxleMex;

namespace DraleRix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        private bool mIsLoadFinish;//是否加载完成
        /// <summary>
        /// The URL is built once, when the class is initialised, from the base head in BasePatch.
        /// </summary>
        private static string getBasicUrl = BasePatch.BasePatch.baseUrlHead + "get_basic";
        private const string RegisterPluginId = "REGISTER_PLUGIN_ID";//注册插件的ID
        /// <summary>
        /// Holds the last complete 20-byte info frame. getVersionForCydevo sets it to null before
        /// each request, so readers must allow for null.
        /// </summary>
        private byte[] devData;//设备回复的信息
        private List<LangType> RegionLangList = new List<LangType>();//语言列表
        private LangType mCurrentLang;//当前语言
        private DevInfo mDevInfo;//配合器信息
        private ModuleControler.ZALDANOModuleControler jmc = new ModuleControler.ZALDANOModuleControler();//动态加载管理
        private List<ZALDANOPluginData> ZALDANOPluginDataList = new List<ZALDANOPluginData>();//数据数组
        private SerialManage mSerialManage;//串口管理工具
        private MSGDispatchType mMSGDispatchType;//插件消息回调
        /// <summary>
        /// Set and cleared by LockHost messages from plugins, and also cleared when the port is
        /// lost. While it is set, plugin clicks and language changes are refused with LockMessage.
        /// </summary>
        private bool IsLockPlugin;//锁住Plugin
        private GetHardwareInfo getHardwareInfo = new GetHardwareInfo();//串口工具
        private string[] allSerlialName;//所有串口名字
        private string curentSerlialName = "";//当前打开的串口名字
        private LangString langString = new LangString();//当前语言类型
        private LangTypeItem langType = new LangTypeItem();//语言类型
        /// <summary>
        /// Holds the language member names in the same order as RegionLangList and the CB_Lang
        /// items, so one index addresses all three.
        /// </summary>
        private List<string> list = new List<string>();//语言类型
        private bool comConnetState = false;//判断配合器和电脑的连接状态
        private string cydevoVersion = "";//配合器版本
        private Thread theMessage;//用来处理和服务器的交互
        private int devType;//配合器的类型
        /// <summary>
        /// Set to true when a port opens or the device is disconnected, and set to false once the
        /// server answers the version check. This allows one update prompt per connection.
        /// </summary>
        private bool isShowUpdateDialog = true;//更新对话框不会在重复连接后显示
        private string devNumberCode = "";//获取设备序列号码
        private NorreLorManager jnm;//http请求工具
        private TextBox dialogHint;//对话框
        private string[] portNames; //链接numberpad的串口号
        private MSGType msgType;//消息类型
        /// <summary>
        /// Reassembly buffer for serial chunks. It holds at most one frame that has begun with
        /// 0xE7.
        /// </summary>
        private List<byte> mData = new List<byte>(); //判断配合器数据的数据
        private string jmDevId = "";//镜亮的ID
        private Task<MessageDialogResult> dialogResult;//中立跳转按钮对话框
        /// <summary>
        /// Keeps the polling loop in doGetPortName running. An OpenFail status clears it, which
        /// ends that loop.
        /// </summary>
        private bool isOpenComAllTheTime = true;//是否打开所有的串口
        /// <summary>
        /// Keeps the path from a ShowMSGOpenFile message until the user answers the dialog.
        /// </summary>
        private string filePath = "";//文件地址
        //语言列表的成员名 对应 getLangType 的语言代码
        private static Dictionary<string, string> LangCodes = new Dictionary<string, string>()
        {
            { "ChineseText", "zh-CN" }, { "EnglishText", "en-US" }, { "RussianText", "ru-RU" },
            { "ThaiText", "th-TH" }, { "turkey", "tr-TR" }, { "IdaText", "id-ID" }
        };

        /**
	     * 构造方法
	     * @return
	     * @throws
	     */
        public MainWindow()
        {
            // Any exception here is only logged, so the window can still appear with fields left
            // at their defaults.
            try
            {
                //加载configUtils的配置 初始化语言版本自动设定
                InitMyLang();
                // InitMyLang runs before InitializeComponent so langString is already loaded when
                // the XAML handlers first fire.
                mIsLoadFinish = false;
                InitializeComponent();
                // This delegate is handed to every plugin in SetModules, which routes plugin
                // messages into PluginMSGHandle.
                mMSGDispatchType = new MSGDispatchType(PluginMSGHandle);
                jnm = new NorreLorManager();
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
        }

        /**
	     * 初始化数据
	     * @param e
	     * @throws
	     */
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Loaded += new RoutedEventHandler(Window_Loaded);
                //MessageDialogManager初始化UI线程
                MessageDialogManager.Instance.mDispatcher = Dispatcher;
                MessageDialogManager.Instance.mMetroWindow = this;
                MessageDialogManager.Instance.WarmTitle = langString.WarmTitle;
                //MessageDialogManager添加回调  用于返回结果
                MessageDialogManager.Instance.DialogResultEvent += new MessageDialogManager.DialogResult(DialogResultEvent);
                IsLockPlugin = false;
                //加载语言包并显示到控件上
                InitLang();
                //准备加载插件的相关信息
                PB_modlue_pro.Maximum = 7;
                PB_modlue_pro.Minimum = 1;
                PB_modlue_pro.Value = 0;
                // Plugins are built off the UI thread. SetModules marshals each button back onto
                // the UI through Dispatcher.Invoke.
                new Thread(InitPlugin).Start();
                //初始化序列管理
                mSerialManage = SerialManage.GetSerialManageInstance(new SerialManage.MainDataHandleFunc(MySerialPort_DataReceived), new SerialManage.MsgHandleFuncWithBOOL(SerilaConnectStatus));
                mSerialManage.DevStatusEven += new SerialManage.DevStatusFunc(MSerialManage_DevStatusEven);
                TB_DevStatus.Content = langString.DevConnetNo;
                // This thread opens the device port and then polls every 500 ms, so it must start
                // after mSerialManage has been assigned.
                new Thread(doGetPortName).Start();
            }
            catch (Exception err)
            {
                ZALDANOLog.WriteLog(err);
            }
            // This is set even if setup threw. After it is set, language and port changes are
            // pushed to the selected plugin.
            mIsLoadFinish = true;
            //加载公告
            getNoticeInfo();
            //初始化任务状态栏的菜单
            getSerilNames();
        }  

        /**
	     * 获得所有的串口信息
	     * @return
	     * @throws
	     */
        private void getSerilNames()
        {
            // Returns the port names currently known to the system, for example "COM3".
            portNames = SerialPort.GetPortNames();       
        }        

        /**
	     * 和配合器连接的状态
	     * @return
	     * @throws
	     */
        private void SerilaConnectStatus(bool b)
        {
        }

        /**
	     * 从服务服务器获取公告信息
	     * @return
	     * @throws
	     */
        private void getNoticeInfo()
        {
            try
            {
                ZALDANONoticeView jpv = new ZALDANONoticeView();
                jpv.langType = langString.getLangType();
                MainContent.Children.Clear();
                MainContent.Children.Add(jpv);
            }
            catch (Exception e)
            {

            }
        }

        /**
	     * 方法说明----MySerialPort_DataReceived
	     * <p>如果返回的长度大于20 则是图形模组此时并不会去获取到信息						           
	     * <p>只有当数据小于20的时候 则是获取到配合器信息<p/>
	     * @return
	     * @throws
	     */
        private void MySerialPort_DataReceived(byte[] buf)
        {
            // Frames begin with 0xE7. Only a chunk that arrives while mData is empty can start a
            // new frame.
            bool isNewFrame = false;
            for (int i = 0; i < buf.Length; i++)
            {
                // Scans for the first 0xE7. If a frame is already open, scanning stops and the
                // whole chunk is handled below as a continuation.
                if (buf[i] == 0xe7)
                {
                    if (mData.Count > 0)
                    {
                        break;
                    }
                    // Everything from 0xE7 onward is kept. For example, a 15-byte chunk with 0xE7
                    // at index 1 leaves 14 bytes in mData.
                    mData.AddRange(buf.Skip(i));
                    isNewFrame = true;
                    break;
                }
            }
            // An overflowing buffer is dropped, so a lost boundary cannot keep frames misaligned
            // for good.
            if (mData.Count > 20)
            {
                mData.Clear();
            }
            // Continuation chunks are appended only while a frame is open and under 20 bytes, and
            // only when this chunk did not start the frame, even if it begins with 0xE7; a chunk
            // such as 12 bytes then 8 bytes completes a 20-byte frame.
            if (mData.Count > 0 && mData.Count < 20 && !isNewFrame)
            {
                mData.AddRange(buf);
            }
            // A complete info frame is 20 bytes beginning E7 12 EE. Only this frame fills devData
            // and clears the buffer.
            if (mData.Count == 20 && mData[0] == 0Xe7 && mData[1] == 0x12 && mData[2] == 0xEE)
            {
                devData = mData.ToArray();
                //表示是配合器消息
                devType = 1;
                // The version and server thread starts only once per connection, but the VIP icon
                // query runs for every info frame.
                if (isShowUpdateDialog)
                {
                    new Thread(getCydeVoVersionCode).Start();
                }
                new Thread(ShowVipIcon).Start();
                mData.Clear();
            }
            // A 6-byte frame with this fixed pattern makes the client send the version request
            // again.
            if (mData.Count == 6 && mData[0] == 0Xe7 && mData[1] == 0x04 && mData[2] == 0x4A && mData[3] == 0x4D && mData[4] == 0x68 && mData[5] == 0x6B)
            {
                getVersionForCydevo();
                mData.Clear();
            }
        }

        /**
	     * 方法说明----getCydeVoVersionCode
	     * <p><p/>
	     * @return
	     * @throws
	     */        
		private void getCydeVoVersionCode()
		{
			// Works on a local copy and repeats the frame check because this runs on its own
			// thread and the field can be replaced or nulled by getVersionForCydevo meanwhile.
			byte[] devData = this.devData;
			if (devData != null && devData.Length == 20 && devData[0] == 0Xe7 && devData[1] == 0x12 && devData[2] == 0xEE)
			{
				// devType 1 is the value LB_update_MouseDown uses to open the "icx26" plugin.
				devType = 1;
				//转换为handy的版本为 32  33  34  的形式
				cydevoVersion = "" + devData[15] + "." + devData[16] + "." + devData[17];
				Dispatcher.Invoke(new Action(() =>
				{
					LB_DEV_INFO.Visibility = Visibility.Visible;
					LB_DEV_INFO.Content = langString.cydeVo + cydevoVersion;
				}));
				// devNumberCode is computed before the server thread starts, so
				// getDevInfoFormServer reads this device's serial number.
				devNumberCode = GetDevNumberCode.checkCode(devData);
				// The two server requests run on their own thread so the serial callback is not
				// blocked by HTTP.
				theMessage = new Thread(comparisonDevForServer);
				theMessage.Start();
			}            
		}

		/**
	     * 方法说明----ShowVipIcon
	     * <p>针对配合器|显示对于的VIP图标                         							           
	     * <p><p/>
	     * @return
	     * @throws
	     */       
		private void ShowVipIcon()
		{
			// Any exception is swallowed, so a failed request just leaves the VIP icons as they
			// were.
			try
			{
				string result = "";
				Dictionary<string, string> map = new Dictionary<string, string>();
				// The info frame is sent as a hex string that AESUtil.AesEncrypt encrypts, in a
				// single "data" field.
				map.Add("data", AESUtil.AesEncrypt(DataConversionUtils.byteToHexStr(devData), "YOUR_AES_KEY"));
				NorreLorManager.UpdateStatus updateStatus = jnm.httpPostFor48(getBasicUrl, ZALDANOJsonManager.SwitchToJSON(map), out result);
				switch (updateStatus)
				{
					case NorreLorManager.UpdateStatus.Net_OK:
						PELTEFEN.Decode48InfoEntity json = new PELTEFEN.Decode48InfoEntity();
						json = (PELTEFEN.Decode48InfoEntity)(ZALDANOJsonManager.ParseJSON<PELTEFEN.Decode48InfoEntity>(result));
						// Icons change only when status is 1 and error_code is 8481. A
						// contentData.isassistant value of 1 also shows the OBD icon.
						if (json.status == 1)
						{
							switch (json.error_code)
							{
								case 8481:
									Dispatcher.Invoke(new Action(() =>
									{
										IMG_VIP_48.Visibility = Visibility.Visible;
									}));
									if (json.contentData != null)
									{
										if (json.contentData.isassistant == 1)
										{
											//镜邦已经添加小助手
											Dispatcher.Invoke(new Action(() =>
											{
												IMG_VIP_48.Visibility = Visibility.Visible;
												IMG_VIP_OBD.Visibility = Visibility.Visible;
											}));
										}
									}
									break;
								case 8487:
									//设备未注册 
									break;
								default:
									//未知错误 
									break;
							}
						}
						break;
				}
			}
			catch (Exception e)
			{
			}
		}

		/**
	     * 方法说明----comparisonDevForServer
	     * <p>通过这个方法和服务器交互 判断是否需要有更新							           
	     * <p><p/>
	     * @return
	     * @throws
	     */       
		private void comparisonDevForServer()
		{
			// The version check runs before the device-info check. An exception in the first skips
			// the second, and both are swallowed.
			try
			{
				getVersionFormServer();
				getDevInfoFormServer();
			}
			catch(Exception e)
			{
			}
		}

		/**
	     * 方法说明----getVersionFormServer
	     * <p>获取最新的版本信息							           
	     * <p><p/>
	     * @return
	     * @throws
	     */        
		private void getVersionFormServer()
		{
			string responseString = "";
			// The version digits are concatenated without separators, so bytes 3, 2 and 1 are sent
			// as "321".
			NorreLorManager.UpdateStatus updateStatus = jnm.httpPost(BasePatch.BasePatch.basedataUrlHead + "update_version_cydevo&type=" + devType + "&version=" + devData[15] + "" + devData[16] + "" + devData[17], "", out responseString);
			if (updateStatus != NorreLorManager.UpdateStatus.Net_OK) return;
			// The response has the form "flag:version". A flag of "1" means a newer version
			// exists, and vS[1] replaces "XXX" in the prompt.
			string[] vS = responseString.Split(':');
			// This is cleared after any successful response, so later info frames on the same
			// connection skip this thread.
			isShowUpdateDialog = false;//表示不是同一个配合器重复插拔，设置弹窗只能是该配合器上弹一次
			if (vS.Length >= 1 && vS[0] == "1")
			{
				//有新版本时显示更新提示，点击打开升级插件
				Dispatcher.Invoke(new Action(() =>
				{
					LB_update.Visibility = Visibility.Visible;
				}));
                // The label is still shown, but no prompt appears while the last mode reported by
                // a plugin is CydeVoModule.
                if (msgType == MSGType.CydeVoModule)
                    return;
                // An affirmative answer returns as ShowMSGDevUpdate, and DialogResultEvent then
                // opens the update plugin.
                BranoVik.MessageDialogManager.Instance.ShowDialogMore(langString.handyNewVersion.Replace("XXX", vS[1]), langString.goUpdate, langString.waitTime, MSGType.ShowMSGDevUpdate);
			}
			else if (vS.Length >= 1 && vS[0] == "2")
			{
				Dispatcher.Invoke(new Action(() =>
				{
					LB_update.Visibility = Visibility.Hidden;
				}));
			}
			else
			{
				Dispatcher.Invoke(new Action(() =>
				{
				    LB_update.Visibility = Visibility.Hidden;
				}));
			}
		}

		/**
	     * 方法说明----getDevInfoFormServer
	     * <p>设备的基础信息 							           
	     * <p><p/>
	     * @return
	     * @throws
	     */        
		private void getDevInfoFormServer()
		{
			string responseString = "";
			// The serial number in devNumberCode was set by getCydeVoVersionCode before this
			// thread started.
			NorreLorManager.UpdateStatus updateStatus = jnm.httpPost(BasePatch.BasePatch.basedataUrlHead + "handy_model_audit&sn=" + devNumberCode, "", out responseString);
			if (updateStatus == NorreLorManager.UpdateStatus.Net_OK)
			{
				// Only the exact response "1" opens the user-info window. As with the update
				// prompt, it is held back in CydeVoModule mode.
				if (responseString != null && responseString.Equals("1"))
				{                    
				    if (msgType == MSGType.CydeVoModule)
				        return;
				    Dispatcher.Invoke(new Action(() =>
				    {
				        GetUserInfoView window = new GetUserInfoView();
                        window.devCode = devNumberCode;
                        window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        // The window is owned through its native handle so CenterOwner can place
                        // it over the main window.
                        WindowInteropHelper helper = new WindowInteropHelper(window);
					    var handle = PresentationSource.FromDependencyObject(this) as HwndSource;
					    if (handle != null)
					    {
					        helper.Owner = handle.Handle;
					    }
					    window.Show();
					}));
				}
			}
		}

		/**
	     * 方法说明----getAllserialName
	     * <p>连接手绘板   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */        
		public void getAllserialName()
		{
			try
			{
				// The combo state is read on the UI thread, because this method runs on the
				// polling thread.
				bool IsDropDownOpen = false;
				this.Invoke(() => { IsDropDownOpen = CB_Serial.IsDropDownOpen; });
				// A list the user has opened is not rebuilt under them, so the scan waits for the
				// next poll.
				if (IsDropDownOpen) return;
				allSerlialName = getHardwareInfo.getSerialPortInfo();
				this.Invoke(() => { CB_Serial.Items.Clear(); });
				curentSerlialName = "";
				for (int i = 0; i < allSerlialName.Length; i++)
				{
					// The port name sits between '(' and the last character. For "USB Serial Port
					// (COM5)", '(' is at 16 and the length is 22, so Substring(17, 4) gives
					// "COM5".
					string name = allSerlialName[i].Substring(allSerlialName[i].IndexOf('(') + 1, allSerlialName[i].Length - allSerlialName[i].IndexOf('(') - 2);
					// Only the first description containing "Serial" or "串行" is tried, because the
					// break below runs whether or not the open succeeds.
					if (allSerlialName[i].IndexOf("Serial") != -1 || allSerlialName[i].IndexOf("串行") != -1)
					{
						this.Invoke(() => { CB_Serial.Items.Add(name); });
						curentSerlialName = allSerlialName[i].Substring(allSerlialName[i].IndexOf('(') + 1, allSerlialName[i].Length - allSerlialName[i].IndexOf('(') - 2);
						// The port is opened at 115200 baud with the other two settings given as 8
						// and false.
						if (mSerialManage.OpenSerial(curentSerlialName, 115200, 8, false))
						{
							// Resetting the flag means the next info frame starts the version and
							// server thread again.
							isShowUpdateDialog = true;
							// Blocks this thread for up to about 1.55 s while the info request is
							// repeated.
							sendDevtypeCmd();
							//自动选中该通信串口
							Dispatcher.Invoke(new Action(() =>
							{
								// Selects the combo item just added for this port.
								CB_Serial.SelectedIndex = CB_Serial.Items.IndexOf(curentSerlialName);
								//显示通信串口
								CB_Serial.Text = curentSerlialName;
								TB_DevStatus.Content = langString.DevConnetOk;
								comConnetState = true;
							}));
						}
						break;
					}
				}
				// curentSerlialName stays empty only when no description matched. In that case the
				// combo lists the raw names instead.
				if (curentSerlialName == "" || curentSerlialName == null)
				{
					try
					{
						this.Invoke(() => {
							CB_Serial.Items.Clear();
							foreach (string s in portNames)
							{
								CB_Serial.Items.Add(s);
							}
						});
					}
					catch (Exception e)
					{
                        ZALDANOLog.WriteLog(e);
					}
				}
			}
			catch (Exception e)
			{
				// A failure anywhere in the scan also falls back to the raw port names, and then
				// both errors are logged.
				try
				{
				    this.Invoke(() => {
						CB_Serial.Items.Clear();
						foreach (string s in portNames)
						{
							CB_Serial.Items.Add(s);
						}
					});
				}
				catch (Exception e1)
				{
                    ZALDANOLog.WriteLog(e1);
				}
				ZALDANOLog.WriteLog(e);
			}
		}

		/**
	     * 方法说明----sendDevtypeCmd
	     * <p>获取版本信息、   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */       
		private void sendDevtypeCmd()
		{
			getVersionForCydevo();
		}

		/**
	     * 方法说明----getVersionForCydevo
	     * <p>获取初始化手绘板的版本信息   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void getVersionForCydevo()
		{
            try
            {
                // Clearing devData and mData after the pause makes the loop below wait for a fresh
                // frame, not one from an earlier request.
                Thread.Sleep(150);
                devData = null;
                mData.Clear();

                byte[] data = { 0xe7, 0x2, 0xee, 0xec };
                // The request is sent up to four times, 350 ms apart. The loop stops as soon as
                // MySerialPort_DataReceived has stored a valid frame in devData.
                for (int i = 0; i < 4; i++)
                {
                    if (devData != null && devData.Length == 20
                        && devData[0] == 0Xe7 && devData[1] == 0x12 && devData[2] == 0xEE)
                    {
                        break;
                    }
                    mSerialManage.SendData(data, false);
                    Thread.Sleep(350);
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
		}

		/**
	     * 方法说明----doGetPortName
	     * <p>读取手绘板通信串口   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */
		private void doGetPortName()
		{
			// The first scan runs right away. After that, the loop checks the port every 500 ms.
			getAllserialName();
			while (isOpenComAllTheTime)
			{
				Thread.Sleep(500);
				// A closed port resets the device UI and rescans on every tick until a port opens
				// again.
				if(!mSerialManage.IsOpen())
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        TB_DevStatus.Content = langString.DevConnetNo;
                        //隐藏UDX和VIP图标
                        LB_DEV_INFO.Visibility = Visibility.Hidden;
                        LB_update.Visibility = Visibility.Hidden;
                        IMG_VIP_48.Visibility = Visibility.Hidden;
                        IMG_VIP_OBD.Visibility = Visibility.Hidden;
                        CB_Serial.Text = langString.DevConnetNo;
                        comConnetState = false;
                        // The close runs inside the dispatcher call, after the UI has been reset.
                        mSerialManage.Close();
                    }));
                    //更新Plugin的设备信息状态
                    UpdateDevInfo("", "", "",ZALDANOConnetType.OffConnetDev);
                    // The plugin lock is cleared so the user is not kept on a plugin after the
                    // device is gone.
                    IsLockPlugin = false;
                    getAllserialName();
                }
			}
		}

		/**
	     * 方法说明----InitModules
	     * <p><param><参考插件开发的说明，此处是为了更简单的操作而设计的代码>					           
	     * <p><p/>
	     * @return
	     * @throws
	     */	
		private void InitModules(ZALDANOPluginData PluginData)
		{
			// A button is added only when LoadModules returns true. The UI steps are the same as
			// in SetModules.
			if (jmc.LoadModules(ref PluginData))
			{
				Dispatcher.Invoke(new Action(() =>
				{
					PB_modlue_pro.Value++;
					ColumnDefinition column = new ColumnDefinition();
					Grid_Plugs.ColumnDefinitions.Add(column);
					jmc.SetMSGDispatcher(PluginData, mMSGDispatchType);
					ImgButton btn = new ImgButton(PluginData, new ImgButton.dl_Click(Plugin_Click), mCurrentLang);
					column.Width = new GridLength(90);
					Grid_Plugs.Children.Add(btn);
					btn.SetValue(Grid.ColumnProperty, Grid_Plugs.ColumnDefinitions.Count - 1);
				}));
			}
		}

		/**
	     * 方法说明----InitPlugin
	     * <p><param><参考插件开发的说明，此处是为了更简单的操作而设计的代码>						           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void InitPlugin()
		{
			try
			{
				List<ZALDANOPluginData> list = new List<ZALDANOPluginData>();
				List<ZALDANOPluginData> testlist = new List<ZALDANOPluginData>();
                //以下相关的操作 用于配置插件的顺序 -- 加载顺序和菜单下拉的时候的状态
                ModuleControler.ModuleManager mm = new ModuleControler.ModuleManager();
                Author.ZALDANOPlugin author = new Author.ZALDANOPlugin();
                // The order in which plugins are added to list becomes their column order in
                // Grid_Plugs.
                list.Add(mm.GetModule<Author.ZALDANOPlugin>(ref author, author.GetInfo()));

                // The CheckCode plugin is added only when the language type is "t".
                if (langString.getLangType().Equals("t"))
                {
                    CheckCode.ZALDANOPlugin zs = new CheckCode.ZALDANOPlugin();
                    list.Add(mm.GetModule<CheckCode.ZALDANOPlugin>(ref zs, zs.GetInfo()));
                }

                DataProcessing.ZALDANOPlugin dp = new DataProcessing.ZALDANOPlugin();
                list.Add(mm.GetModule<DataProcessing.ZALDANOPlugin>(ref dp, dp.GetInfo()));

                GJSJ.ZALDANOPlugin gj = new GJSJ.ZALDANOPlugin();
                list.Add(mm.GetModule<GJSJ.ZALDANOPlugin>(ref gj, gj.GetInfo()));

                BRAMENO.ZALDANOPlugin brameno = new BRAMENO.ZALDANOPlugin();
                list.Add(mm.GetModule<BRAMENO.ZALDANOPlugin>(ref brameno, brameno.GetInfo()));

                PELTEFEN.ZALDANOPlugin jm = new PELTEFEN.ZALDANOPlugin();
                list.Add(mm.GetModule<PELTEFEN.ZALDANOPlugin>(ref jm, jm.GetInfo()));

                JMZC.ZALDANOPlugin jmzc = new JMZC.ZALDANOPlugin();
                list.Add(mm.GetModule<JMZC.ZALDANOPlugin>(ref jmzc, jmzc.GetInfo()));

                Other.ZALDANOPlugin other = new Other.ZALDANOPlugin();
                list.Add(mm.GetModule<Other.ZALDANOPlugin>(ref other, other.GetInfo()));

                // Each plugin gets its button through SetModules, one synchronous dispatcher call
                // at a time.
                foreach (ZALDANOPluginData pd in list) SetModules(pd);
			}
			catch (Exception e)
			{
                ZALDANOLog.WriteLog(e);
			}
		}

		/**
	     * 方法说明----SetModules
	     * <p>加载插件到主界面   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		public void SetModules(ZALDANOPluginData plugindata)
		{
			// Each plugin gets a new 90-pixel column, and its button goes into the last column.
			// The button is bound to Plugin_Click and the current language.
			Dispatcher.Invoke(new Action(() =>
			{
				PB_modlue_pro.Value++;
				ColumnDefinition column = new ColumnDefinition();
				Grid_Plugs.ColumnDefinitions.Add(column);
				jmc.SetMSGDispatcher(plugindata, mMSGDispatchType);
				ImgButton btn = new ImgButton(plugindata, new ImgButton.dl_Click(Plugin_Click), mCurrentLang);
				column.Width = new GridLength(90);
				Grid_Plugs.Children.Add(btn);
				btn.SetValue(Grid.ColumnProperty, Grid_Plugs.ColumnDefinitions.Count - 1);
			}));
		}

		/**
	     * 方法说明----UpdatePluginButtonSelectState
	     * <p>选中插件 按钮	   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void UpdatePluginButtonSelectState(ImgButton CurrentSelectBtn)
		{
			try
			{
				// Every other button is deselected. The clicked button's own state is left to the
				// button.
				for (int i = 0; i < Grid_Plugs.Children.Count; i++)
				{
					ImgButton btn = Grid_Plugs.Children[i] as ImgButton;
					if (btn != CurrentSelectBtn)
					{
						btn.UpdateSelectState(false);
					}
				}
			}
			catch (Exception e)
			{
			}
		}

		/**
	     * 方法说明----LockPluginButton
	     * <p>锁定插件按钮	   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void LockPluginButton(LockHostType type)
		{
			try
			{
				// Other values of the type leave the lock unchanged.
				switch (type)
				{
					case LockHostType.Lock:
                        IsLockPlugin = true;
						break;
					case LockHostType.Unlock:
                        IsLockPlugin = false;
						break;
				}
			}
			catch (Exception e)
			{
                ZALDANOLog.WriteLog(e);
			}
		}

		/**
	     * 方法说明----PluginMSGHandle
	     * <p>接收插件回调的信息   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void PluginMSGHandle(MSGType type, object msg)
		{
			// Plugins can call this from any thread, so the UI updates here go through the
			// dispatcher.
			try
			{
				switch (type)
				{
					case MSGType.LockHost:
						LockPluginButton((LockHostType)msg);
						break;

					case MSGType.ShowMessageDialog:
						ShowDialogMessage(msg);
						break;
					case MSGType.TaskBarValue:
						Dispatcher.Invoke(new Action(() =>
						{
						    // The message must be a boxed double, because the unboxing cast throws
						    // for any other type and the exception is logged.
						    MaintaskBar.ProgressValue = (double)msg;
						}));
						break;
						//该项为最新一次被选中的类型
					case MSGType.CydeVoModule:
						msgType = type;
						break;
					case MSGType.MSG_TYPE_GPSSJUPDATE:
						msgType = type;
						break;
					case MSGType.OterModule:
						msgType = type;
						break;
					case MSGType.MSG_TYPE_GJSJUPDATE:
						msgType = type;
						break;
					case MSGType.MSG_TYPE_OPENGPSONLINE:
						msgType = type;
						break;
					case MSGType.NorviRioModule:
						msgType = type;
						break;
					case MSGType.MSG_TYPE_OPENGJSJ:
						msgType = type;
						break;
					case MSGType.ShowMSGLockMessage:
						LockMessage();
						break;
					case MSGType.MSG_TYPE_MC2250CARDID:
                        if (msg != null)
                        {
                            jmDevId = (string)msg;
                        }
						break;
					case MSGType.打印日志:
						//插件发来的日志文字写入日志文件
						ZALDANOLog.WriteLog((string)msg);
						break;
					case MSGType.ShowMSGToRegister48:
					{
                        // An affirmative answer comes back as ShowMSGToRegister48 and opens the
                        // plugin whose ID is RegisterPluginId.
                        MessageDialogManager.Instance.ShowDialogMore((string)msg, langString.toOpen, langString.waitTime, type);
					}
						break;
					case MSGType.ShowMSGVersion:
						{
							// The flag is reset and the info request runs on its own thread, so
							// the next frame starts the version check again.
							isShowUpdateDialog = true;
							new Thread(getVersionForCydevo).Start();
						}
						break;
					case MSGType.ShowMSGOpenFile:
						{
							if (msg != null)
							{
								// The message is "text-path"; it is cut at the first '-' only, so a
								// path with its own '-' is kept whole, and a message without '-'
								// throws and is logged.
								string[] s = ((string)msg).Split(new char[] { '-' }, 2);
                                filePath = s[1] != null ? s[1] : "";
                                BranoVik.MessageDialogManager.Instance.ShowDialogMore(s[0], langString.openFile, langString.Iknown, MSGType.ShowMSGOpenFile);
							}
						}
						break;
				}
			}
			catch (Exception e)
			{
				ZALDANOLog.WriteLog(e);
			}
		}

		/**
	     * 方法说明----DialogResultEvent
	     * <p>中立下载回调   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void DialogResultEvent(MessageDialogResult result, MSGType type)
		{
            // Only affirmative answers act. GPSSJUPDATE and OterModule answers are ignored here.
            if(result == MessageDialogResult.Affirmative)
            {
				if (type != MSGType.MSG_TYPE_GPSSJUPDATE && type != MSGType.OterModule)
				{
					if (type == MSGType.ShowMSGCloseWindow)
					{
						Dispatcher.Invoke(new Action(() =>
						{
							// Closing the window raises Window_Closed, which ends the process.
							Close();
						}));
					}
					else if (type == MSGType.ShowMSGDevUpdate)
					{
						Dispatcher.Invoke(new Action(() =>
						{
						    // The null arguments are fine because LB_update_MouseDown does not
						    // read them.
						    LB_update_MouseDown(null, null);
						}));
					}
					else if (type == MSGType.ShowMSGToRegister48)
					{
                        RegisterDialogResult();
					}
					else if (type == MSGType.ShowMSGOpenFile)
					{
                        // Uses the path stored when the ShowMSGOpenFile message arrived.
                        OpenFile(filePath);
					}
				}
			}
		}

        //打开文件路径
        private void OpenFile(string path)
        {
            // Starts Explorer with "/e," followed by the path as its argument.
            ProcessStartInfo p = new ProcessStartInfo("explorer.exe");
            p.Arguments = "/e," + path;
            Process.Start(p);
        }

		/**
	     * 方法说明----Plugin_Click
	     * <p>点击插件的时候加载的布局   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private bool Plugin_Click(ImgButton sender, ZALDANOPluginData PluginData)
		{
			// The "icx32" plugin shows a maintenance message and stays closed unless the language
			// type is "t".
			if (PluginData.ID == "icx32")
			{
				if (!langString.getLangType().Equals("t"))
				{
					MetroDialogSettings mds = new MetroDialogSettings();
                    mds.AffirmativeButtonText = langString.Iknown;
                    DialogManager.ShowMessageAsync(this, langString.WarmTitle, langString.MaintenanceMessage, MessageDialogStyle.Affirmative, mds);
					return false;
				}
			}
			try
			{
				// A locked host refuses every plugin switch and returns false.
				if (IsLockPlugin)
				{
					LockMessage();
					return false;
				}
				// The module is shown in MainContent with the current language and device info,
				// and then the other buttons are deselected.
				jmc.ShowModule(PluginData, MainContent,
					   ShowType.Normal, mCurrentLang, mDevInfo);
				UpdatePluginButtonSelectState(sender);
                // Device info is pushed only after a serial number exists and devData holds a
                // 20-byte frame.
                if (devNumberCode != null && !devNumberCode.Equals("") && devData != null && devData.Length == 20 && mDevInfo != null)
				{
					//更新最新的配合器信息到对应的插件
					jmc.UpdateDevInfo(PluginData, mDevInfo);
				}
				return true;
			}
			catch (Exception e)
			{
				ZALDANOLog.WriteLog(e);
			}
			return false;
		}

		/**
	     * 方法说明----LockMessage
	     * <p>锁定插件的提示信息   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */       									  
		private void LockMessage()
		{
			// The dialog is shown without awaiting its result, and the answer is ignored.
			MetroDialogSettings mds = new MetroDialogSettings();
			mds.AffirmativeButtonText = langString.Iknown;
			DialogManager.ShowMessageAsync(this, langString.WarmTitle, langString.LockPluginInfo, MessageDialogStyle.Affirmative, mds);
		}

		/**
	     * 方法说明----InitLang
	     * <p>初始化语言包 比如简体 台湾、繁体等   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void InitLang()
		{
			try
			{
				LangTypeMoudules ltml = new LangTypeMoudules();
				// The language members found by getProperties become the entries of the language
				// combo.
				LangTypeMoudules ltml2 = (LangTypeMoudules)(ltml.InitLangType(ltml));
				//获取到 Moudles下面的成员
				Dictionary<string, string> moudles = ltml2.getProperties(ltml2.modudlesLangType);
				foreach (var s in moudles.Keys)
				{
					//设置下拉框的条目  选中对应的语言类型
					RegionLangList.Add(new LangType(s, moudles[s], ""));
					list.Add(s);
				}
				//设置默认语言
				int index = 0;
				foreach (LangType type in RegionLangList)
				{
					CB_Lang.Items.Add(type.name);
					index++;
				}
				// The combo and list share order, so the index of the saved language type selects
				// both the combo item and mCurrentLang.
				// The list holds member names (ChineseText, ...) and getLangType codes (zh-CN, ...), so
				// they are compared through GetLangCode; a code missing from the list falls back to
				// English, as LangStringBase.Init does.
				string curLang = langString.getLangType();
				// For example, a saved type of "tr-TR" matches "turkey" through GetLangCode. A
				// saved type with no match is treated as "en-US".
				if (!list.Exists(n => GetLangCode(n) == curLang)) curLang = "en-US";
				for (int i = 0; i < list.Count; i++)
				{
					if (GetLangCode(list[i]) == curLang)
					{
						CB_Lang.SelectedIndex = i;
						mCurrentLang = RegionLangList[i];
					}
				}
			}
			catch (Exception e)
			{
                // If any step fails, the first language in the list is used.
                ZALDANOLog.WriteLog(e);
                //默认简体
                CB_Lang.SelectedIndex = 0;
                mCurrentLang = RegionLangList[0];
			}
			// Applies the chosen language to the title, labels and tooltips.
			UpdateTilte();
		}

		/**
	     * 方法说明----GetLangCode
	     * <p>语言列表的成员名转为 getLangType 的语言代码，没有对应代码的原样返回
	     * <p><p/>
	     * @return
	     * @throws
	     */
		private static string GetLangCode(string name)
		{
			string code;
			// Known member names map to codes, for example "turkey" to "tr-TR". Any other name is
			// returned unchanged.
			return LangCodes.TryGetValue(name, out code) ? code : name;
		}

		/**
	     * 方法说明----GetPluginSort
	     * <p>获取插件排序的JSON配置文件   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private PluginSortType GetPluginSort()
		{
			try
			{
				// The path is relative to the current directory. Any error is logged and the
				// method returns null.
				FileStream fs = new FileStream(".\\CONFIG\\PluginSort.json", FileMode.Open);
				byte[] bsplugin = new byte[fs.Length];
				fs.Read(bsplugin, 0, bsplugin.Length);
				fs.Close();
				string respluginsort = Encoding.UTF8.GetString(bsplugin);
				PluginSortType pluginsortjson = ZALDANOJsonManager.ParseJSON<PluginSortType>(respluginsort) as PluginSortType;
				return pluginsortjson;
			}
			catch (Exception e)
			{
                ZALDANOLog.WriteLog(e);
                
			}
			return null;
		}

		/**
	     * 方法说明----MSerialManage_DevStatusEven
	     * <p>设置串口的状态 连接中 连接中 等其它   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void MSerialManage_DevStatusEven(DevType devType, DevStatusType status)
		{
			try
			{
				switch (status)
				{
					// Plugins are told the device is connected, with empty code, version and
					// language fields.
					case DevStatusType.OpenSuccess:
						this.Invoke(() => { TB_DevStatus.Content = langString.DevConnetOk; comConnetState = true; });
						UpdateDevInfo("", "", "",ZALDANOConnetType.ConnetDev);
						break;
					case DevStatusType.CloseSuccess:
						this.Invoke(() => { TB_DevStatus.Content = langString.DevConnetNo; });
						comConnetState = false;
						getSerilNames();
						break;
					case DevStatusType.OpenFail:
						this.Invoke(() =>
						{
							TB_DevStatus.Content = curentSerlialName + " " + langString.cannotOpenComText;
							CB_Serial.IsDropDownOpen = true;
						});
						comConnetState = false;
						ShowDialogMessage(curentSerlialName + " " + langString.cannotOpenComDialog);
						getSerilNames();
						// Stopping the polling loop keeps the failed port from being reopened
						// every 500 ms. After this, the user picks a port from the opened list.
						isOpenComAllTheTime = false;
						try
						{
							// The combo is refilled with raw port names, so a choice can be made
							// in CB_Serial_SelectionChanged.
							this.Invoke(() => {
								CB_Serial.Items.Clear();
								foreach (string s in portNames)
								{
									CB_Serial.Items.Add(s);
								}
							});
						}
						catch (Exception e)
						{
                            ZALDANOLog.WriteLog(e);
						}
						break;
				}
			}
			catch (Exception e)
			{
				ZALDANOLog.WriteLog(e);
			}
		}								   

		/**
	     * 方法说明----Grid_MouseLeftButtonDown
	     * <p>左键移动主界面   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */       
		private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
            // A maximized window cannot be dragged.
            if (this.WindowState==WindowState.Maximized)
            {//如果当前窗体是最大化的则不能拖动
                return;
            }
			try
			{
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					// DragMove throws when the left button is not down, and that exception is
					// swallowed.
					DragMove();
				}
			}
			catch (Exception e1)
			{

			}
		}        

		private void BTN_Close_Click(object sender, RoutedEventArgs e)
		{
            // Closing goes through a confirm dialog. Its affirmative answer reaches
            // DialogResultEvent as ShowMSGCloseWindow.
            BranoVik.MessageDialogManager.Instance.ShowDialogMore(langString.CloseMessage, langString.BtnTileYes, langString.BtnTitleCancel, MSGType.ShowMSGCloseWindow);
		}

		/**
	     * 方法说明----Window_Closed
	     * <p>保存当前的配置文件  关闭线程  关闭应用程序   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void Window_Closed(object sender, EventArgs e)
		{
			try
			{
				// Ending the process also stops the polling thread, which is a foreground thread
				// that would otherwise keep running.
				Environment.Exit(0);
			}
			catch (Exception e1)
			{
			}
		}

		private void BTN_Min_Click(object sender, RoutedEventArgs e)
		{
			this.WindowState = WindowState.Minimized;//最小化到状态栏
		}							   

		private void BTN_More_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Each button moves one column left, and column 0 wraps to the last column. Three
				// buttons in columns 0, 1 and 2 end up in columns 2, 0 and 1.
				for (int i = 0; i < Grid_Plugs.Children.Count; i++)
				{
					ImgButton btn = Grid_Plugs.Children[i] as ImgButton;
					int col = Grid.GetColumn(btn);
                    col = col - 1;
					if (col < 0) col = Grid_Plugs.Children.Count -1;
					btn.SetValue(Grid.ColumnProperty, col);
				}
			}
			catch (Exception e1)
			{
                ZALDANOLog.WriteLog(e1);
			}
		}

	    /**
	     * 方法说明----UpdateTilte
	     * <p>切换语言包重新修改UI文件					           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void UpdateTilte()
		{
			// Applies the strings of the current langString to the title, labels, tooltips and the
			// dialog manager.
			try
			{
				IMG_VIP_48.ToolTip = langString.beenOpened;
				IMG_VIP_OBD.ToolTip = langString.beenBang;
				BranoVik.MessageDialogManager.Instance.WarmTitle = langString.WarmTitle;
				LB_Title.Content = langString.ClientTitle + MyStrings.ClientVersion;
				LB_DEV_INFO.Content = langString.cydeVo + cydevoVersion;
				LB_update.Content = langString.updateTip;
				if (comConnetState)
				{
					TB_DevStatus.Content = langString.DevConnetOk;
				}
				else
				{
					TB_DevStatus.Content = langString.DevConnetNo;
					// While disconnected, the update prompt flag is reset so the next connection
					// can prompt again.
					isShowUpdateDialog = true;
				}
			}
			catch (Exception e)
			{
            }
		}

		/**
	     * 方法说明----CB_Lang_SelectionChanged
	     * <p>语言包下拉列表点击事件					           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void CB_Lang_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
                // A locked host refuses the change, although the combo itself keeps the new
                // selection.
                if (IsLockPlugin)
                {
                    MetroDialogSettings mds = new MetroDialogSettings();
                    mds.AffirmativeButtonText = langString.Iknown;
                    DialogManager.ShowMessageAsync(this, langString.WarmTitle, langString.LockPluginInfo, MessageDialogStyle.Affirmative, mds);
                    return;
                }
                // This handler also runs when InitLang sets SelectedIndex. mIsLoadFinish is still
                // false then, so the plugin buttons are not touched.
                int index = CB_Lang.SelectedIndex;
				// The selected index picks the language type from list, which is filled in the
				// same order as the combo items; its code is what getLangType reads back.
				langString.setLangType(GetLangCode(list[index]));
				// Reloads langString for the newly saved type before the UI texts are applied
				// again.
				InitMyLang();
				UpdateTilte();
				foreach (LangType type in RegionLangList)
				{
					// The new mCurrentLang is found by comparing the selected item's text with
					// each language name.
					if (e.AddedItems[0].ToString() == type.name)
					{
						mCurrentLang = type;
						UpdateTilte();
						break;
					}
				}
				//立即更新界面上的各种状态
				if (mIsLoadFinish)
				{
					// Every button gets the new language, and only the selected plugin is told
					// through SetLanguage.
					for (int i = 0; i < Grid_Plugs.Children.Count; i++)
					{
						ImgButton btn = Grid_Plugs.Children[i] as ImgButton;
						btn.UpdateLang(mCurrentLang);
                        if (btn.GetIsSelected())
                        {
                            ZALDANOPluginData data = btn.GetZALDANOPluginData();
                            jmc.SetLanguage(data, mCurrentLang);
                        }
					}
				}
			}
			catch (Exception er)
			{
			}
		}

		/**
	     * 方法说明----CB_Serial_SelectionChanged
	     * <p>串口下拉框点击事件					           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void CB_Serial_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// Clearing the items also raises this handler, with nothing added. In that case
				// the DevInfo parameter stays null and no port is opened.
				ComboBox comboBox = ((ComboBox)sender);
				DevInfo mDevInfo = new DevInfo();
				mDevInfo.devType = DevType.Serial;
				mDevInfo.devParam = new object[1];
				if (e.AddedItems.Count > 0)
				{
					((object[])mDevInfo.devParam)[0] = e.AddedItems[0].ToString();
				}
				// The new DevInfo carries the chosen port name and replaces the shared mDevInfo.
				this.mDevInfo = mDevInfo;
				if (mIsLoadFinish)
				{
					for (int i = 0; i < Grid_Plugs.Children.Count; i++)
					{
						ImgButton btn = Grid_Plugs.Children[i] as ImgButton;
                        if (btn.GetIsSelected())
                        {
                            ZALDANOPluginData data = btn.GetZALDANOPluginData();
                            jmc.UpdateDevInfo(data, mDevInfo);
                        }
					}
				}
				//手动重新连接手绘板
				if (comboBox.SelectedItem != null)
				{
					// No action is taken while a device is connected.
					if (comConnetState)
					{
						//如果当前的串口已经连接了 暂时屏蔽点击下拉列表框操作 怕出现其他问题 暂时先这样 没办法
					}
					else
					{
						//直接强制重新打开之前关闭的当前串口设备
						// The chosen item is the port name, whether the combo holds the device's port
						// or the raw port names.
						if (mSerialManage.OpenSerial(comboBox.SelectedItem.ToString(), 115200, 8, false))
						{
							isShowUpdateDialog = true;
							sendDevtypeCmd();
						}
					}
				}
			}
			catch (Exception er)
			{
                ZALDANOLog.WriteLog(er);
			}
		}

		/**
	     * 方法说明----UpdateDevInfo
	     * <p>更新配合器的信息到各个插件界面进行刷新，可以理解为设置当前插件的数据		           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void UpdateDevInfo(string devCode,String devVsersion,String devLang,ZALDANOConnetType nType)
		{
			// mDevInfo is replaced on every call, but plugins receive it only after loading is
			// finished.
			try
			{
				DevInfo devInfo = new DevInfo();
				devInfo.devType = DevType.Serial;
				devInfo.connetType = nType;
				devInfo.devParam = new object[1];
				devInfo.devCode = devCode;
				devInfo.devVsersion = devVsersion;
				devInfo.devLang = devLang;
				this.mDevInfo = devInfo;
				if (mIsLoadFinish)
				{
					// This runs on worker threads, so the buttons are reached through the
					// dispatcher. Only the selected plugin is updated.
					Dispatcher.Invoke(new Action(() =>
					{
						for (int i = 0; i < Grid_Plugs.Children.Count; i++)
						{
							ImgButton btn = Grid_Plugs.Children[i] as ImgButton;
                            if (btn.GetIsSelected())
                            {
                                ZALDANOPluginData data = btn.GetZALDANOPluginData();
                                jmc.UpdateDevInfo(data, mDevInfo);
                            }
						}
					}));
				}
			}
			catch (Exception er)
			{
			}
		}

		/**
	     * 方法说明----InitMyLang
	     * <p>加载语言文件					           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void InitMyLang()
		{
            // Init returns a new LangString for the saved type, which replaces the current one.
            langString = langString.Init();
		}

		/**
	     * 方法说明----LB_update_MouseDown
	     * <p>更新	   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void LB_update_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// The first button whose ID matches the device type is opened and marked selected:
			// "icx26" for type 1 and "icx61" for type 2.
			for (int i = 0; i < Grid_Plugs.Children.Count; i++)
			{
				ImgButton btn = Grid_Plugs.Children[i] as ImgButton;
				if (btn.mZALDANOPluginData != null && btn.mZALDANOPluginData.ID != null)
				{
					if (devType == 1)
					{
						if (btn.mZALDANOPluginData.ID == "icx26")
						{
							Plugin_Click(btn, btn.mZALDANOPluginData);
							btn.UpdateSelectState(true);
                            return;
						}
					}
					else if (devType == 2)
					{
						if (btn.mZALDANOPluginData.ID == "icx61")
						{
							Plugin_Click(btn, btn.mZALDANOPluginData);
							btn.UpdateSelectState(true);
                            return;
						}
					}
				}
			}
		}

		/**
	     * 方法说明----RegisterDialogResult
	     * <p>打开对应的插件界面	   							           
	     * <p><p/>
	     * @return
	     * @throws
	     */        									   
		private void RegisterDialogResult()
		{
			try
			{
				// Dialog answers can come from another thread, so the button search and click are
				// done on the UI thread.
				Dispatcher.Invoke(new Action(() =>
				{
					for (int i = 0; i < Grid_Plugs.Children.Count; i++)
					{
						ImgButton btn = Grid_Plugs.Children[i] as ImgButton;
						// Only the plugin whose ID equals RegisterPluginId is opened.
						if (btn.mZALDANOPluginData != null && btn.mZALDANOPluginData.ID != null && btn.mZALDANOPluginData.ID == RegisterPluginId)
						{
							Plugin_Click(btn, btn.mZALDANOPluginData);
							btn.UpdateSelectState(true);
							return;
						}
					}
				}));
			}
			catch (Exception e)
			{
                ZALDANOLog.WriteLog(e);
			}
		}

		/**
	     * 方法说明----ShowDialogMessage
	     * <p>测试用的弹窗 用于测试				           
	     * <p><p/>
	     * @return
	     * @throws
	     */		
		private void ShowDialogMessage(object msg)
		{
			// The message must be a string. It is used for plugin messages and for port-open
			// failures.
			BranoVik.MessageDialogManager.Instance.ShowDialogSingle((string)msg, langString.Iknown, MSGType.ShowMessageDialog);
		}
	}
}
