/*
 * Drives a login screen that reads a 20-byte device code over a serial port, checks a picture
 * captcha, and posts user credentials or a registration check over HTTP. On load, a background
 * thread polls the port every 1.5 seconds and sends a query until MySerialPort_DataReceived has
 * assembled a valid reply into devCode. Only then are the login and register buttons enabled.
 * Login runs on a worker thread and marshals UI reads and label writes through the Dispatcher. The
 * captcha text in codeStr is replaced every time the image is regenerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Security.Cryptography;
using IxleMex;
using DraleRix;
using PriraVik;

namespace CheckCode
{
	/// <summary>
	/// LoginView.xaml 的交互逻辑
	/// </summary>
	public partial class LoginView : System.Windows.Controls.UserControl
	{
		string codeStr;
		CheckCodeImg changeImage = new CheckCodeImg();
		MainFrom mf = MainFrom.Instance;
		DraleRix.NorreLorManager nm = new DraleRix.NorreLorManager();
		SerialManage sm;
		/// <summary>
		/// Holds the last complete reply frame. It stays zero-filled until a frame arrives, so
		/// devCode[0] equals 0xE7 only after a reply has been received.
		/// </summary>
		byte[] devCode = new byte[20];
		bool isLogin, isRegister;
		/// <summary>
		/// Collects serial chunks until they form one 20-byte frame.
		/// </summary>
		List<byte> mData = new List<byte>();
		/// <summary>
		/// Shared by the polling thread and the login thread, so it refers to whichever was started
		/// last.
		/// </summary>
		Thread t;
		LangString langString = new LangString();

        public LoginView()
        {
            // The strings are loaded before InitializeComponent because UpdateUI later reads them
            // for every caption.
            langString = langString.Init();
            InitializeComponent();

            // Registers this view's handler as the receiver for serial data, so replies to the
            // query sent in checkDevState reach MySerialPort_DataReceived.
            sm = SerialManage.GetSerialManageInstance(MySerialPort_DataReceived);
            sm.currentFunctionModule = SerialManage.CurrentFunctionModule.CheckCodeModule;
			ZALDANOPlugin.PluginInstance.SetMSG(MSGType.CheckCodeModule, "Login Module");
        }

		private void checkDevState()
		{
			// The loop exits only once a reply is stored. Until then it re-sends the query every
			// 1500 ms and shows whether the port is open.
			while (true)
			{

				if (sm.IsOpen())
				{
					updateLable(hintLable, langString.getingDevCode);
					byte[] sedData = { 0xe7, 0x02, 0xee, 0xec };
					sm.SendData(sedData, 0, 4);
					// The check runs right after sending, so a reply to this query is normally
					// seen on a later pass.
					if (devCode.Length == 20 && devCode[0] == 0xe7)
					{
                        
                        // Button state must be changed on the UI thread because this loop runs on
                        // a background thread.
                        this.Dispatcher.Invoke((Action)delegate()
                        {
                            this.button.IsEnabled = true;
                            this.register.IsEnabled = true;
                        });
                        break;
	
					}
					updateLable(hintLable, langString.devNoOpen);
				}
				else
				{
					updateLable(hintLable, langString.devIsConnet);
				}

				Thread.Sleep(1500);
			}
		}

		private void SerilaConnectStatus(bool status)
		{

		}

		private void MySerialPort_DataReceived(byte[] data)
		{
			// A chunk that arrives while a frame is buffered continues it, even if it starts with 0xE7
			bool isFollowing = mData.Count > 0;
			// With an empty buffer, everything from the first 0xE7 byte onward is kept. With a
			// buffered frame, the loop adds nothing.
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] == '\u00e7')
				{
					if (mData.Count > 0)
						break;
					mData.AddRange(data.Skip(i));
					break;
				}
			}

			// An oversized buffer is dropped. For example, 12 buffered bytes plus a 10-byte chunk
			// give 22, which fails the frame check; the next call then clears the buffer and
			// discards that chunk.
			if (mData.Count > 20)
				mData.Clear();

			// For example, a 12-byte first chunk starting at 0xE7 followed by an 8-byte chunk
			// reaches exactly 20 bytes here.
			if (isFollowing && mData.Count > 0 && mData.Count < 20)
			{
				mData.AddRange(data);
			}

			// A frame is accepted only at exactly 20 bytes with the header 0xE7 0x12 0xEE.
			if (mData.Count == 20 && mData[0] == '\u00e7' && mData[1] == '\u0012' && mData[2] == '\u00ee')
			{

				devCode = mData.ToArray();
				mData.Clear();
				updateLable(hintLable, langString.haveCode);
			}
		}

		private void toLogin()
		{
			UserEntity user = new UserEntity();
            mf.setDevStr(LangString.getDevCode(devCode));
			// Control values can only be read on the UI thread, so they are copied into the entity
			// through Invoke.
			this.Dispatcher.Invoke((Action)delegate ()
			{
				user.userName = this.user_tb.Text.ToString();
				user.password = this.pwd_tb.Password.ToString();
            });

            DraleRix.NorreLorManager.UpdateStatus state;
            string strRec = null;
            state = nm.httpPost(MyStrings.loginURL, ZALDANOJsonManager.SwitchToJSON(user), out strRec);
            user = new UserEntity();
            user = (UserEntity)ZALDANOJsonManager.ParseJSON<UserEntity>(strRec);
            
			if (state == DraleRix.NorreLorManager.UpdateStatus.Net_OK)
			{
				if (user != null && user.userName != null && user.password != null)
				{
					// isVerifier 2 clears the main content grid and ends without a message. Values
					// 3 and 4 show account-state messages, and any other value shows a generic
					// login error.
					if (user.isVerifier == 2)
					{
						this.Dispatcher.Invoke((Action)delegate ()
						{
							mf.Content_grid.Children.Clear();
						});
						return;

					}
                    else if (user.isVerifier == 3)
                    {
                        MessageBox.Show(langString.acountIsChecking);
                        updateLable(hintLable, langString.acountIsChecking);
                    }
                    else if (user.isVerifier == 4)
                    {
                        MessageBox.Show(langString.acountCanNoUse);
                        updateLable(hintLable, langString.acountCanNoUse);
                    }
                    else
                    {
                        MessageBox.Show(langString.loginError);
                    }
				}
				else
				{
					MessageBox.Show(langString.userNameError);
					updateLable(hintLable, langString.userNameError);
				}
			}
			else
			{
				updateLable(hintLable, langString.netError);
				MessageBox.Show(langString.netError);
			}
		}

		/// <summary>
		/// Sums each character's digit times 16 to the power of its position from the right. For
		/// "1F": 1×16 + 15×1 = 31. Any character that is not 0–9 or A–F makes Convert.ToInt64
		/// throw, and the method returns 0.
		/// </summary>
		public static double GetHexadecimalValue(string strColorValue)
		{
			char[] chr = strColorValue.ToCharArray();
			double intResult = 0;
			try
			{
				for (int i = 0; i < chr.Length; i++)
				{
					string colorStr = chr[i].ToString().ToUpper();
					switch (colorStr)
					{
						case "A":
							colorStr = "10";
							break;
						case "B":
							colorStr = "11";
							break;
						case "C":
							colorStr = "12";
							break;
						case "D":
							colorStr = "13";
							break;
						case "E":
							colorStr = "14";
							break;
						case "F":
							colorStr = "15";
							break;
					}
					double pow = Math.Pow(16, Convert.ToDouble(chr.Length - i - 1));
					intResult += Convert.ToInt64(colorStr) * Convert.ToInt64(pow);
				}
			}
			catch (Exception e)
			{
				e.ToString();
				return 0;
			}
			return intResult;
		}

		private void HintPasswordBox_Loaded(object sender, RoutedEventArgs e)
		{
			
		}

		private void button_Click(object sender, RoutedEventArgs e)
		{
			isLogin = true;
			isRegister = false;
			// The checks run in order: empty user name, then captcha mismatch ignoring case, then
			// a password shorter than 6 characters.
			if (this.user_tb.Text.Length <= 0)
			{
				System.Windows.MessageBox.Show("用户名不能为空");
			}
			else if (this.codeStr.ToUpper() != this.code_tb.Text.ToUpper())
			{
				MessageBox.Show("验证码错误");
			}
			else if (this.pwd_tb.Password.Length < 6)
			{
				MessageBox.Show("密码不能小于6位");
			}
			else
			{
				t = new Thread(toLogin);
				t.Start();
			}
			// The captcha is regenerated after every attempt, successful or not, so the code must
			// be re-entered each time.
			chnageImageCode();
		}

		private void image_MouseDown(object sender, MouseButtonEventArgs e)
		{
			chnageImageCode();
		}

		public void chnageImageCode()
		{
			BitmapImage img = new BitmapImage();
			img.BeginInit();
			// getImageData also returns the new captcha text into codeStr, which button_Click
			// compares against.
			img.StreamSource = new MemoryStream(changeImage.getImageData(out  codeStr));
			img.EndInit();
			this.image.Source = img;
		}

		private void register_Click(object sender, RoutedEventArgs e)
		{
            // Runs on the UI thread, so the HTTP request blocks the view until it returns.
            mf.setDevStr(LangString.getDevCode(devCode));

            DraleRix.NorreLorManager.UpdateStatus state;
            string strState = "";
            state = nm.httpPost("http://203.0.113.10:8080/LockService/app/checkIsRegister?devId=" + mf.getDevStr(), "", out strState);
            if (state == DraleRix.NorreLorManager.UpdateStatus.Net_OK)
            {
                UserEntity user = new UserEntity();
                user = (UserEntity)ZALDANOJsonManager.ParseJSON<UserEntity>(strState);
                // Status 1 switches the content to RegisterView, and status 2 reports that the
                // device is already registered.
                if (user != null && user.status == 1)
                {
                    this.Dispatcher.Invoke((Action)delegate ()
                    {
                        mf.Content_grid.Children.Clear();
                        mf.Content_grid.Children.Add(new RegisterView());
                    });
                }
                else if (user != null && user.status == 2)
                {
                    MessageBox.Show(langString.devIsRegister);
                }
                else
                {
                    MessageBox.Show(langString.nullError);
                }
            }
            else
            {
                MessageBox.Show(langString.netError);
            }
		}


		
		public String Decrypt(byte[] pToDecrypt, string sKey)
		{
			using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
			{
				des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
				des.Mode = System.Security.Cryptography.CipherMode.ECB;
				System.IO.MemoryStream ms = new System.IO.MemoryStream();
				using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
				{
					cs.Write(pToDecrypt, 0, pToDecrypt.Length);
					cs.Close();
				}
				string str = System.Text.Encoding.UTF8.GetString(ms.ToArray());
				ms.Close();
				return str;
			}
		}

		/// <summary>
		/// Any thread may call this, because the assignment is always marshalled to the UI thread.
		/// </summary>
		private void updateLable(Label lb, String str)
		{
			this.Dispatcher.Invoke((Action)delegate ()
			{
				lb.Content = str;
			});
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// The captcha is generated first so codeStr is set before any click can compare
			// against it.
			chnageImageCode();
			t = new Thread(checkDevState);
			t.Start();
			UpdateUI();

		}

		// 更新UI显示字符串
		private void UpdateUI()
		{
			label.Content = langString.loginTitle;
			user_tb.Hint = langString.enterUserName;
			pwd_tb.HintText = langString.enterPassword;
			code_tb.Hint = langString.checkCode;
			button.Content = langString.loginTitle;
			register.Content = langString.registerTitle;
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// Stops whichever thread is currently stored in t.
			t.Abort();
			t = null;
		}
	}
	/// <summary>
	/// A plain holder whose settable properties can be filled from parsed JSON.
	/// </summary>
	class RegisterEntity
	{
		public string error_msg { get; set; }
		public ContentData contentData { get; set; }
		public int error_code { get; set; }
		public int status { get; set; }
	}
	/// <summary>
	/// A nested data holder that RegisterEntity exposes through its contentData property.
	/// </summary>
	public class ContentData
	{
		public int isRegistration { get; set; }
		public string nickName { get; set; }
		public string uuid { get; set; }
	}

}
