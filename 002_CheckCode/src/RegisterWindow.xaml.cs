/*
 * Runs a registration window that collects phone, password, name and verification code, and sends
 * the code request and the registration form to server handlers on background threads. Each worker
 * thread reads the fields through Dispatcher.Invoke, posts JSON through the shared nm instance,
 * parses the reply into RegisterEntity and writes the outcome to hintLable on the UI thread. For
 * some replies, and after the user confirms, nickName and uuid from the reply are kept, and
 * toRegisterForReal opens a modal web window carrying them. That window's callback, realResult,
 * closes this one. TextViewChange only runs once Window_Loaded has registered it on the four
 * inputs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Log;
using DraleRix;
using BranoVik.LanguageSetting;

namespace CheckCode
{
    /// <summary>
    /// RegisterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterWindow : Window
    {
        string realUrl,getCodeUrl,RegisterUrl;

        string nickName;
        string uuid;
        string theCode;
        
        NorreLorManager nm;
        public RegisterWindow()
        {
            // realUrl is the only address joined to MyStrings.apiUrl_v2, and it goes to
            // WebBaseWindow. The two handler paths are passed as they stand to httpPostForApp.
            realUrl = MyStrings.apiUrl_v2 + "handlers/loginWithPhone.ashx";
            getCodeUrl = "handlers/sendSms.ashx";
            RegisterUrl = "handlers/register.ashx";
            // nickName and uuid stay empty until a register reply fills them, and
            // toRegisterForReal copies them into the entity it sends.
            nickName = "";
            uuid = "";
            theCode = "";

            // The same manager serves both the Register and the GetCode threads, and it is created
            // before InitializeComponent builds the controls.
            nm = new NorreLorManager();
            this.InitializeComponent();
        }

        private void BTN_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void label_MouseMove(object sender, MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// DragMove is called only while the left button is down, because WPF throws if DragMove
        /// runs without it.
        /// </summary>
        private void label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Register runs on its own thread so the HTTP post does not block the UI. Every
                // control access inside it goes back through the Dispatcher.
                Thread mThread = new Thread(Register);
                mThread.Start();
            }
            catch (Exception ex)
            {

            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // All four inputs, even account, code and name, are read through their Password
            // property. Each one reports changes to TextViewChange.
            this.Tv_account.setHandleFunc(TextViewChange);
            this.Tv_code.setHandleFunc(TextViewChange);
            this.Tv_name.setHandleFunc(TextViewChange);
            this.Pd_password.setHandleFunc(TextViewChange);
        }

        private void TextViewChange()
        {
            // Register is enabled only when the phone has at least 6 characters, the password at
            // least 6, the code at least 4 and the name at least 1. For example, phone 7, password
            // 6, code 3 and name 1 leaves Register disabled but Get Code enabled. Every button
            // change goes through Dispatcher.Invoke, so this handler works from any thread.
            if (this.Tv_account.Password.Length >= 6  &&
                    this.Pd_password.Password.Length >= 6 &&
                    this.Tv_code.Password.Length >= 4 &&
                    this.Tv_name.Password.Length >= 1)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.BT_register.IsEnabled = true;
                }));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.BT_register.IsEnabled = false;
                }));
            }

            // Get Code depends only on the phone length, so running this after GetCode has
            // disabled the button turns it back on.
            if (this.Tv_account.Password.Length >= 6)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.BT_getCode.IsEnabled = true;
                }));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.BT_getCode.IsEnabled = false;
                }));
            }

        }

        private void BT_getCode_Click(object sender, RoutedEventArgs e)
        {
            if (Tv_account.Password.Length >= 0)
            {
                // The SMS request runs on a worker thread, just like the registration request.
                Thread mThread = new Thread(GetCode);
                mThread.Start();
            }
        }

        /// <summary>
        /// 注册线程
        /// </summary>
        private void Register()
        {
            // The dictionary is filled inside a synchronous Invoke because the controls belong to
            // the UI thread. The post below therefore always sees all four keys: phone, pwd, name
            // and code.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            this.Dispatcher.Invoke(new Action(() =>
            {
                dic.Add("phone", this.Tv_account.Password);
                dic.Add("pwd", this.Pd_password.Password);
                dic.Add("name", this.Tv_name.Password);
                dic.Add("code", this.Tv_code.Password);
            }));

            string result = "";
            
            // httpPostForApp returns a status and hands back the reply text through result. Only
            // Net_OK is parsed, and any other status falls to default with no message shown.
            NorreLorManager.UpdateStatus status
                = this.nm.httpPostForApp(RegisterUrl, ZALDANOJsonManager.SwitchToJSON(dic), out result);
            switch (status)
            {
                case NorreLorManager.UpdateStatus.Net_OK:
                    RegisterEntity register = (RegisterEntity)ZALDANOJsonManager.ParseJSON<RegisterEntity>(result);
                    // Hints appear only when status is 1. Any other status, a reply that does not
                    // parse, and any failed post leave the hint unchanged.
                    if (register != null && register.status == 1)
                    {
                        // Error 1101 branches on contentData.isRegistration. If contentData is
                        // missing, the switch is left with no message.
                        if (register.error_code == 1101)
                        {
                            if (register.contentData == null)
                            {
                                break;
                            }

                            switch (register.contentData.isRegistration)
                            {

                                case 0://注册用户不存在
                                    try
                                    {

                                        MessageBoxButton btn = MessageBoxButton.OKCancel;
                                        // The box is shown from the worker thread, so this thread
                                        // waits here until the user picks OK or Cancel.
                                        MessageBoxResult result1 = MessageBox.Show("该手机号未在中麦云注册，已通过验证！", "", btn);

                                        // The reply's nickName and uuid are stored before the
                                        // answer is checked, so Cancel still leaves them set.
                                        this.nickName = register.contentData.nickName;
                                        this.uuid = register.contentData.uuid;

                                        if (result1 == MessageBoxResult.OK)
                                        {
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                // toRegisterForReal is called on the UI thread here.
                                                // Its own Dispatcher.Invoke then runs inline, and
                                                // ShowDialog blocks until the web window closes.
                                                this.toRegisterForReal();
                                            }));
                                        }
                                        else
                                        {
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                this.hintLable.Content = "取消";
                                            }));
                                        }
                                    }
                                    catch(Exception e)
                                    {
                                        ZALDANOLog.WriteLog(e);
                                    }
                                    break;
                                case 1://注册用户存在，且未认证
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        this.hintLable.Content = "注册用户存在,但未认证，请先完成认证！";
                                    }));
                                    break;
                                // A registered and verified account gets no hint and no dialog.
                                case 2://已存在注册用户且已认证
                                    break;
                                case 3://用户申请合并帐号/信息填写失败
                                    // Case 3 writes the hint first and then asks the same question
                                    // in a box. After that it follows the same path as case 0.
                                    this.Dispatcher.Invoke(new Action(()=>
                                    {
                                        hintLable.Content = "该手机号已申请合并帐号，是否重新填写合并信息！";
                                    }));
                                    try
                                    {

                                        MessageBoxButton btn = MessageBoxButton.OKCancel;
                                        MessageBoxResult result1 = MessageBox.Show("该手机号已申请合并帐号，是否重新填写合并信息！", "", btn);

                                        this.nickName = register.contentData.nickName;
                                        this.uuid = register.contentData.uuid;

                                        if (result1 == MessageBoxResult.OK)
                                        {
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                this.toRegisterForReal();
                                            }));
                                        }
                                        else
                                        {
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                this.hintLable.Content = "取消";
                                            }));
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        ZALDANOLog.WriteLog(e);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (register.error_code == 1102)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                this.hintLable.Content = "验证码不正确！";
                            }));
                        }
                        else if (register.error_code == 1110)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                this.hintLable.Content = "该手机号已注册中麦云账号，请直接登录！";
                            }));
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // Any other error code is shown with its number, for example 1234
                                // shows as "网络异常(1234)".
                                this.hintLable.Content = "网络异常(" + register.error_code + ")";
                            }));
                        }
                    }

                    break;
                default:
                    break;

            }

            
        }

        private void GetCode()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            // The phone is read and the "sending" hint is set in a single synchronous call, so the
            // hint appears before the post starts.
            this.Dispatcher.Invoke(new Action(() =>
            {
                dic.Add("phone", this.Tv_account.Password);
                this.hintLable.Content = "发送中...";
            }));

            string result = "";

            NorreLorManager.UpdateStatus status
                = this.nm.httpPostForApp(getCodeUrl, ZALDANOJsonManager.SwitchToJSON(dic), out result);
            switch (status)
            {
                case NorreLorManager.UpdateStatus.Net_OK:
                    RegisterEntity register = (RegisterEntity)ZALDANOJsonManager.ParseJSON<RegisterEntity>(result);
                    // Both 4420 and 4424 disable the button. Any other code, or a reply that does
                    // not parse, leaves it enabled so the user can retry. TextViewChange enables it
                    // again whenever it runs with a phone of 6 or more characters.
                    if (register != null && register.error_code == 4420)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.hintLable.Content = "获取验证码成功(1小时内上限5次)";
                            this.BT_getCode.IsEnabled = false;
                        }));

                    }
                    else if (register != null && register.error_code == 4424) {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.hintLable.Content = "请勿重复发送";
                            this.BT_getCode.IsEnabled = false;
                        }));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.hintLable.Content = "验证码发送失败，请稍后重试";
                        }));
                    }

                    break;
                // Unlike Register, a failed post here still tells the user that sending failed.
                default:
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.hintLable.Content = "验证码发送失败，请稍后重试";
                    }));
                    break;
            }
        }

        /// <summary>
        /// 真正开始注册！
        /// </summary>
        private void toRegisterForReal()
        {
            // The entity marks the web view as the Real type and carries the uuid and nickName
            // taken from the last register reply.
            BranoVik.WebSendEntity Wentity = new BranoVik.WebSendEntity();
            Wentity.showWebViewType = BranoVik.ShowWebViewType.ShowWebViewType_Real;
            Wentity.uuid = this.uuid;
            Wentity.nickName = this.nickName;

            this.Dispatcher.Invoke(new Action(() =>
            {
                BranoVik.WebBaseWindow webView = new BranoVik.WebBaseWindow(this.realUrl, Wentity, 530, 730);
                webView.payType = BranoVik.WebBaseWindow.PayTypeResult.PayTypeResult_Real;
                // realResult is registered as the web window's result callback before the window
                // is shown.
                webView.setHandleFunc(this.realResult);
                webView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

                // The dialog's owner is set through the Win32 handle so that CenterOwner can place
                // it over this window. Without an HwndSource, no owner is set.
                var mHwndSource = PresentationSource.FromDependencyObject(this) as System.Windows.Interop.HwndSource;
                if (mHwndSource != null)
                {
                    var wih = new System.Windows.Interop.WindowInteropHelper(webView);
                    wih.Owner = mHwndSource.Handle;
                }
                webView.ShowDialog();

            }));
        }

        //注册完成后关闭注册窗口（网页窗口先关闭）
        private void realResult(BranoVik.WebBaseWindow.PayTypeResult type)
        {
            // Only the Real result closes this window. BeginInvoke queues Close so it runs after
            // the callback has returned.
            if (type == BranoVik.WebBaseWindow.PayTypeResult.PayTypeResult_Real)
            {
                this.Dispatcher.BeginInvoke(new Action(this.Close));
            }
        }
    }
}
