/*
 * Login page that the plugin mounts into the host. A private constructor and the Instance property
 * mean one shared control is created on first use. Serial data arrives through
 * MySerialPort_DataReceived, which rebuilds 20-byte frames into devCode. The login and register
 * handlers turn devCode into the static device string before contacting the server. Login
 * validation runs on the UI thread, and the request runs on a worker thread that reaches controls
 * only through Dispatcher.Invoke. A server reply either clears Content_grid, shows RegisterView,
 * or reports a message in hintLable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Security.Cryptography;
using System.IO;
using IxleMex;
using DraleRix;

namespace CheckCode
{
    public partial class MainFrom : UserControl
    {
        private static MainFrom instance = null;
        /// <summary>
        /// Static, so every path that calls setDevStr or getDevStr shares one value.
        /// </summary>
        public static string devCodeStr = "";
        private string codeStr;
        private MainFrom mf;

        private NorreLorManager nm;
        private SerialManage sm;
        private byte[] devCode;
        private bool isLogin = false;
        private bool isRegister = false;
        List<byte> mData;
        Thread t;

        private LangString langString;

        private MainFrom()
        {
            mf = this;
            nm = new NorreLorManager();
            // The array starts as 20 zero bytes, so the check in checkDevState fails until a real
            // frame has been stored.
            devCode = new byte[20];
            mData = new List<byte>();
            // This callback receives every chunk of serial data that is passed in, and it is the
            // only place that replaces devCode.
            sm = SerialManage.GetSerialManageInstance(MySerialPort_DataReceived);

            langString = new LangString();
            // Init returns the populated object that replaces the empty one.
            langString = langString.Init();

            InitializeComponent();
        }

        public static MainFrom Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MainFrom();
                }
                return instance;
            }
        }

        private void checkDevState()
        {
            // Polls every 1.5 seconds: it sends the request bytes while the port is open and stops
            // only after devCode holds a frame that starts with 0xE7, then enables both buttons on
            // the UI thread.
            while (true)
            {
                if (sm.IsOpen())
                {
                    updateLable(hintLable, langString.getingDevCode);

                    byte[] cbuf = new byte[] { 0xE7, 0x02, 0xEE, 0xEC };
                    sm.SendData(cbuf, 0, cbuf.Length);

                    if (devCode.Length == 20 && devCode[0] == 0xE7)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            button.IsEnabled = true;
                            register.IsEnabled = true;
                        }));

                        break;
                    }
                    else
                    {
                        updateLable(hintLable, langString.devNoOpen);
                    }
                }
                else
                {
                    updateLable(hintLable, langString.devIsConnet);
                }
                Thread.Sleep(1500);
            }
        }

        //串口是否连接
        private void SerilaConnectStatus(bool status)
        {
        }

        private void MySerialPort_DataReceived(byte[] data)
        {
            // Taken before the loop, because the loop may fill mData and a freshly started frame
            // must not be appended a second time below.
            bool isFollowing = mData.Count > 0;//已缓存半帧时，本段是其后续（即使以0xE7开头）
            for (int i = 0; i < data.Length; i++ )
            {
                // Only the first 0xE7 counts. With nothing buffered, the rest of the chunk is
                // copied from that byte; with a partial frame buffered, the scan just stops.
                if (data[i] == 0xE7)//寻找数据头
                {
                    if (mData.Count > 0)
                    {
                        break;
                    }
                    else
                    {
                        mData.AddRange(data.Skip(i));
                        break;
                    }
                }
            }

            // This runs before the append, so an overrun is cleared only on the next call. For
            // example, 12 buffered bytes plus a 10-byte chunk give 22 bytes; the next chunk then
            // clears the buffer and is itself dropped.
            if (mData.Count > 20)//超出协议规定长度，可能解析缓冲区满了
            {
                mData.Clear();
            }

            if (isFollowing && mData.Count>0 && mData.Count<20)
            {
                // The whole chunk is appended. A 12-byte start followed by an 8-byte chunk makes
                // exactly 20 bytes and reaches the match below.
                mData.AddRange(data);
            }

            // A frame is accepted only at exactly 20 bytes with the three expected header bytes;
            // any other 20 bytes stay buffered and are cleared on a later call.
            if (mData.Count == 20 && mData[0] == 0xE7 && mData[1] == 0x12 && mData[2] == 0xEE)//解析序列匹配规则
            {
                //解析获取编码
                devCode = mData.ToArray();
                mData.Clear();

                updateLable(hintLable, langString.haveCode);

            }
        }

        private void toLogin()
        {
            
            UserEntity user = new UserEntity();
            // Runs on the worker thread, so the text boxes are read through the dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                user.userName = user_tb.Text.ToString();
                user.password = pwd_tb.Password.ToString();
            }));


            mf.setDevStr(LangString.getDevCode(devCode));

            String recStr;
            NorreLorManager.UpdateStatus status = nm.httpPost("http://203.0.113.10:8080/FunctionProject/interfaces/varify",ZALDANOJsonManager.SwitchToJSON(user),out recStr);
            // The request body and the reply share UserEntity; a reply that does not parse leaves
            // user null and falls to the user-name error.
            user = (UserEntity)ZALDANOJsonManager.ParseJSON<UserEntity>(recStr);
            if (status == NorreLorManager.UpdateStatus.Net_OK)
            {
                if (user != null && user.userName != null && user.password != null)
                {
                    // isVerifier 2 clears the content grid, 3 and 4 report the account state, and
                    // any other value is a login error.
                    if (user.isVerifier == 2)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            mf.Content_grid.Children.Clear();

                        }));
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

        private void loginAction()
        {
            byte[] loginStrRec = null;

            this.Dispatcher.Invoke(new Action(() =>
            {
                // The call is made inside Invoke, so it runs on the UI thread. The user name and
                // password are URL-escaped, and codeStr is inserted as it stands.
                nm.loginClient(out loginStrRec, "ma=jmd&ps=kidsbox" + "&code=" + codeStr + "&user=" + Uri.EscapeDataString(user_tb.Text) + "&pwd=" + Uri.EscapeDataString(pwd_tb.Password) + "&");

            }));

            if (loginStrRec != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    mf.Content_grid.Children.Clear();
                }));
            }
        }

        /// <summary>
        /// Reads a hexadecimal string by weighting each digit with a power of 16. For example, "1A"
        /// gives 1·16 + 10 = 26. Any character that is not a hex digit makes Convert.ToInt64 throw,
        /// and the result is 0.
        /// </summary>
        public static double GetHexadecimalValue(string strColorValue)
        {
            char[] ch = strColorValue.ToCharArray();
            double hex = 0;
            try
            {
                for (int i = 0; i < ch.Length; i++)
                {
                    string hexstr = ch[i].ToString().ToUpper();
                    switch (hexstr)
                    {
                        case "A":
                            {
                                hexstr = "10";
                                break;
                            }
                        case "B":
                            {
                                hexstr = "11";
                                break;
                            }
                        case "C":
                            {
                                hexstr = "12";
                                break;
                            }
                        case "D":
                            {
                                hexstr = "13";
                                break;
                            }
                        case "E":
                            {
                                hexstr = "14";
                                break;
                            }
                        case "F":
                            {
                                hexstr = "15";
                                break;
                            }
                    }
                    double powerHex = Math.Pow(16, Convert.ToDouble((ch.Length - i) - 1));
                    hex = hex + Convert.ToInt64(hexstr) * Convert.ToInt64(powerHex);
                }
            }
            catch (Exception e)
            {
                string tss = e.ToString();
                return 0.00;
            }
            return hex;
        }

        private void HintPasswordBox_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void button_Click(object sender, RoutedEventArgs e)//登录按钮按下
        {
            isLogin = true;
            isRegister = false;
            if (user_tb.Text.Length <= 0)
            {
                MessageBox.Show("用户名为空");
            }
            else if (codeStr == null || codeStr.ToUpper() != code_tb.Text.ToUpper())
            {
                MessageBox.Show("验证码错误");
            }
            else if (pwd_tb.Password.Length < 6)
            {
                MessageBox.Show("密码长度至少为6位");
            }
            else
            {
                // Only input that passes every check starts the network login, and it runs off the
                // UI thread.
                t = new Thread(new ThreadStart(toLogin));
                t.Start();
            }
            // The image is replaced after every click, whether or not the checks passed.
            chnageImageCode();

        }

        private void image_MouseDown(object sender, MouseButtonEventArgs e)//点击更新
        {
            chnageImageCode();
        }

        public void chnageImageCode()
        {
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.EndInit();
            image.Source = img;

        }

        private void register_Click(object sender, RoutedEventArgs e)//注册按下
        {
            mf.setDevStr(LangString.getDevCode(devCode));
            String recStr;
            // Called from the click handler, so the request blocks the UI thread. The device
            // string is sent as the query part of the URL.
            NorreLorManager.UpdateStatus status = nm.httpPost("http://203.0.113.10:8080/FunctionProject/interfaces/isRegister?" + mf.getDevStr(), "", out recStr);
            if (status == NorreLorManager.UpdateStatus.Net_OK)
            {
                UserEntity user = new UserEntity();
                user = (UserEntity)ZALDANOJsonManager.ParseJSON<UserEntity>(recStr);
                // status 1 means the device is not yet registered and opens RegisterView; status 2
                // means it is already registered.
                if (user != null && user.status == 1)//未注册
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        mf.Content_grid.Children.Clear();
                        mf.Content_grid.Children.Add(new RegisterView());
                    }));
                }
                else if (user != null && user.status == 2)//已经注册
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

        //密码解密
        public string Decrypt(byte[] pToDecrypt, string sKey)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                //把字符串放到byte数组中
                des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
                des.Mode = CipherMode.ECB;

                MemoryStream ms = new MemoryStream();
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(pToDecrypt, 0, pToDecrypt.Length);
                    // Closing the CryptoStream flushes the final block and removes the padding
                    // before ms is read.
                    cs.Close();
                }
                //得到解密字符串
                string decrypt = Encoding.UTF8.GetString(ms.ToArray());
                ms.Close();
                return decrypt;
            }
        }

        private void updateLable(Label lb,string str)
        {
            // Invoke blocks until the label changes, which lets the serial callback and the worker
            // threads update it safely.
            this.Dispatcher.Invoke(new Action(() =>
            {
                lb.Content = str;
            }));
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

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
            if (t != null)
            {
                t.Abort();
            }
            t=null;         
        }

        public void reSetContent()
        {
            Content_grid.Children.Clear();
            Content_grid.Children.Add(new LoginView());
        }

        public void setDevStr(String str)
        {
            devCodeStr = str;
        }

        public String getDevStr()
        {
            return devCodeStr;
        }
    }
}
