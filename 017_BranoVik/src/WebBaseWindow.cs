/*
 * Hosts a web page in a WebBrowser control for payment or real-device flows and turns the page's
 * outcome into a PayTypeResult for the caller. On load it posts the WebSendEntity as JSON to
 * webUrl. It also exposes an OprateBasic object, so page script can close the window, report
 * success or failure, or hand over a list. The user can instead open a matching page in the system
 * browser and then confirm or cancel. Both reporting paths, the close button and CloseForHandle,
 * call the handler set with setHandleFunc before the window closes.
 */
using DataType;
using DraleRix;
using PriraVik;
using MahApps.Metro.Controls;
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Navigation;
using Log;
using Microsoft.Win32;
namespace BranoVik
{
    /// <summary>
    /// 充值页面
    /// </summary>
    public partial class WebBaseWindow : Window
    {

        /// <summary>
        /// Callback that receives the outcome when the window reports and closes.
        /// </summary>
        public delegate void DataHandleFunc(PayTypeResult type);

        /// <summary>
        /// Page script passes these as integers through OprateBasic.CloseWindow, so the order fixes
        /// the mapping: 0 none, 1 Recharge, 2 Dredge, 3 Unfinished, 4 Real.
        /// </summary>
        public enum PayTypeResult
        {
            PayTypeResult_none,
            PayTypeResult_Recharge,
            PayTypeResult_Dredge,
            PayTypeResult_Unfinished,
            PayTypeResult_Real
        }
        public DataHandleFunc mDataHandleFunc;
        public string webUrl = "";
        public string devId = "";
        public int wWidth = 600;
        public int hHigth = 800;
        public static NorreLorManager netWorkManager = new NorreLorManager();
        private bool isStart;
        /// <summary>
        /// Outcome reported when the user confirms the external-browser prompt with OK; it stays
        /// PayTypeResult_none unless a caller sets it.
        /// </summary>
        public PayTypeResult payType;
        /// <summary>
        /// Relative page path and query built in Window_Loaded, which BTN_open_Click appends to
        /// webUrl after a slash.
        /// </summary>
        private string myUrl = "";
        private LangString langString = new LangString();
        private Thread t;
        private WebSendEntity wentity;
        /// <summary>
        /// Filled by page script through OprateBasic.GetPayList.
        /// </summary>
        public string payListStr = "";
        /// <summary>
        /// The entity must be non-null, since Window_Loaded reads and changes its fields.
        /// </summary>
        public WebBaseWindow(String url,WebSendEntity en,int w,int h)
        {
            webUrl = url;
            wentity = en;
            wWidth = w;
            hHigth = h;
            langString = langString.Init();
            InitializeComponent();
        }
        public void setHandleFunc(DataHandleFunc mfunc) {
            this.mDataHandleFunc = mfunc;
        }
        public void Wtest(String str) {
            MessageBox.Show(str);
        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            BTN_open.Content = langString.openInBrowser;
            string targetFrameName = null;
            string postData = "test=version2_77";
            UTF8Encoding encoding = new UTF8Encoding();

            // Encodes devid in place before serializing, so the JSON body and the paytype query
            // both carry the encoded value; the query below therefore does not encode it again.
            wentity.devid = HttpUtility.UrlEncode(wentity.devid);
            encoding.GetBytes(ZALDANOJsonManager.SwitchToJSON(wentity));
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(ZALDANOJsonManager.SwitchToJSON(wentity));
            encoding.GetBytes(postData);

            // Page script reaches OprateBasic's public methods through window.external.
            this.guardWeb.ObjectForScripting = new OprateBasic(this);

            //第四个参数是http头
            //导航。参数URL （页面地址），targetFrameName 加载文档的帧。
            //postData 包含 POST 数据的字节数组。此参数经常用于服务器端脚本从客户端浏览器接收参数。
            //使用计算机上 Microsoft InternetExplorer程序安装的代理设置实施请求。参数是请求的标头信息。
            this.guardWeb.Navigate(webUrl, targetFrameName, bytes, "Content-Type: application/json\r\n");

            // Other view types leave myUrl empty, so the open button would open webUrl followed by
            // a bare slash.
            switch (this.wentity.showWebViewType)
            {
                case ShowWebViewType.ShowWebViewType_Pay:
                    myUrl = "paytype.html?DeviceID=" + wentity.devid + "&UserName=" + HttpUtility.UrlEncode(wentity.username) + "&PhoneNumber=" + HttpUtility.UrlEncode(wentity.phonenum) + "&AgentId=" + HttpUtility.UrlEncode(wentity.agentId) + "&Email=" + HttpUtility.UrlEncode(wentity.email) + "&DevVersion=" + HttpUtility.UrlEncode(wentity.devversion);
                    break;
                case ShowWebViewType.ShowWebViewType_Real:
                    myUrl = "realMoneyPort.html?uuid=" + HttpUtility.UrlEncode(wentity.uuid) + "&nickName=" + HttpUtility.UrlEncode(wentity.nickName);
                    break;
            }
            this.Width = wWidth;
            this.Height = hHigth;

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Page script may call this off the UI thread, so the handler and Close run through the
        /// dispatcher, with the handler always notified before the window closes.
        /// </summary>
        public void CloseForHandle(PayTypeResult type)
        {
            this.Dispatcher.Invoke(new Action(delegate()
            {
                if (mDataHandleFunc != null)
                {
                    mDataHandleFunc(type);
                }
                Close();
            }), null);
           


        }

        private void frame_Navigated(object sender, NavigationEventArgs e)
        {
        }



        private void SetWebBrowserSilent(System.Windows.Controls.WebBrowser webBrowser, bool silent)
        {
        }


        /// <summary>
        /// Reports Unfinished before closing, so the caller always learns the window was dismissed.
        /// </summary>
        private void BTN_Close_Click(object sender, RoutedEventArgs e)
        {
            isStart = true;
            if (mDataHandleFunc != null)
            {
                mDataHandleFunc(PayTypeResult.PayTypeResult_Unfinished);
            }

            Close();
        }

        private void BTN_Maximize_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Maximized)
            {
                WindowState = System.Windows.WindowState.Normal;
            }
            else
            {
                WindowState = System.Windows.WindowState.Maximized;
            }
        }

        private void BTN_zoom_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// DragMove throws InvalidOperationException unless the left button is down, hence the
        /// pressed check.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
            {

                DragMove();

            }

        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {

            isStart = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            isStart = true;
        }

        private void guardWeb_LoadCompleted(object sender, NavigationEventArgs e)
        {


        }
        public void sendList() {
            

        }
        /// <summary>
        /// Assumes the frame's content is a WebBrowser; any other content makes the cast throw.
        /// </summary>
        private void fram_LoadCompleted(object sender, NavigationEventArgs e)
        {

            ((System.Windows.Controls.WebBrowser)((System.Windows.Controls.Frame)sender).Content).ObjectForScripting = new OprateBasic(this);

        }

        /// <summary>
        /// Opens webUrl plus myUrl in the system's default handler, then asks the user to confirm.
        /// OK reports payType and Cancel reports Unfinished; both close the window. Exceptions from
        /// the prompt or the handler are logged, and the window stays open.
        /// </summary>
        private void BTN_open_Click(object sender, RoutedEventArgs e)
        {

            System.Diagnostics.Process.Start(webUrl + "/" +myUrl);

            // Blocks the UI thread for one second before the prompt appears.
            Thread.Sleep(1000);
            try
            {
                MessageBoxButton buttons = MessageBoxButton.OKCancel;
                MessageBoxResult result;

                // Display message box
                result = System.Windows.MessageBox.Show(langString.webDialogShow, "", buttons);

                if (result == System.Windows.MessageBoxResult.OK)
                {
                    CloseForHandle(payType);
                }
                else
                {
                    CloseForHandle(PayTypeResult.PayTypeResult_Unfinished);
                }
            }
            catch (Exception el)
            {

                ZALDANOLog.WriteLog(el);
            }
        }




    }


    /// <summary>
    /// 用于与网页交互的方法
    /// </summary>
    [ComVisible(true)]
    public class OprateBasic
    {
        /// <summary>
        /// Window whose handler and fields the page's calls act on.
        /// </summary>
        private WebBaseWindow instance;
        public OprateBasic(WebBaseWindow instance)
        {
            this.instance = instance;
        }

        /// <summary>
        /// Casts the page's integer straight to the enum without a range check: 1 becomes Recharge,
        /// and a value such as 9 passes through as an undefined member. Exceptions are logged, so
        /// they do not reach the page script.
        /// </summary>
        public void CloseWindow(int closeType)
        {
           
            try
            {
                instance.CloseForHandle((WebBaseWindow.PayTypeResult)closeType);
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
        }

        public void PaySucceed()
        {

            instance.Wtest("支付成功");
        }
        /// <summary>
        /// Shows the failure message with the page's error code appended.
        /// </summary>
        public void PayError(int e)
        {

            instance.Wtest("支付失败 code:" + e);
        }
        /// <summary>
        /// Stores the page's list text on the window, then calls sendList.
        /// </summary>
        public void GetPayList(String str) {
            instance.payListStr = str;
            instance.sendList();
        }
    }

}
