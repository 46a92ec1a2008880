/*
 * Shows the device's 48 account. When the device is connected, it asks the serial port for a
 * 20-byte reply, sends that reply encrypted to get_basic, and fills the info grid from the answer.
 * Serial bytes arrive in MySerialPort_DataReceived, which assembles the frame into devCode.
 * getAccountInfo runs on its own thread, polls devCode, and passes every UI change through the
 * Dispatcher. DevConnet and DevOffConnet are the public entry points for connect and disconnect,
 * and a finished recharge triggers a new query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using BranoVik;
using DataType;
using DraleRix;
using IxleMex;
using NorreLor;
using PriraVik;
using static PELTEFEN.ZALDANOPlugin;

namespace PELTEFEN
{
    /// <summary>
    /// JMAccountView.xaml 的交互逻辑：配合器的 48 账户信息
    /// </summary>
    public partial class JMAccountView : UserControl
    {
        LangString langString = new LangString();
        NorreLorManager nm = new NorreLorManager();
        SerialManage sm;
        List<byte> mData = new List<byte>();
        byte[] devCode;//配合器回复的 20 字节
        Decode48InfoEntity info;//服务器返回的 48 账户信息
        /// <summary>
        /// The query thread. DevConnet checks it so only one query runs at a time.
        /// </summary>
        Thread t;

        public JMAccountView()
        {
            InitializeComponent();
            UpdateUI();
            hintLable.Content = langString.devNoConnect;

            // The shared serial manager delivers received bytes to MySerialPort_DataReceived, and
            // this panel marks the JM module as the current one.
            sm = SerialManage.GetSerialManageInstance(MySerialPort_DataReceived);
            sm.currentFunctionModule = SerialManage.CurrentFunctionModule.JMModule;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A device connected before the panel opened is queried at once.
            if (sm.IsOpen())
            {
                // A device connected before the panel opened is queried as soon as the control
                // loads.
                DevConnet();
            }
        }

        //配合器连上：查询 48 账户
        public void DevConnet()
        {
            // A connect or recharge while a query is running is ignored, rather than starting a
            // second thread that would clear mData and devCode under the first.
            if (t != null && t.IsAlive)
            {
                return;
            }
            t = new Thread(getAccountInfo);
            t.Start();
        }

        //配合器断开：清空账户信息
        public void DevOffConnet()
        {
            // BT_recharge_Click also reads devCode for the version, so clearing it drops the old
            // device's version too.
            devCode = null;
            this.Dispatcher.Invoke(new Action(() =>
            {
                showInfo(null);
                hintLable.Content = langString.devNoConnect;
            }));
        }

        private void MySerialPort_DataReceived(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                // A chunk containing 0xe7 starts a new frame from that byte, but only when no
                // frame is being collected; otherwise the loop stops without taking bytes here.
                if (data[i] == 0xe7)
                {
                    if (mData.Count > 0)
                        break;
                    mData.AddRange(data.Skip(i));
                    break;
                }
            }

            // More than 20 bytes cannot be a frame, so the buffer starts over. For example, 24
            // bytes from a 0xe7 onward are dropped.
            if (mData.Count > 20)
                mData.Clear();

            // A follow-on chunk is appended while the frame is incomplete and the chunk does not
            // begin with 0xe7. For example, a 12-byte chunk starting with 0xe7 followed by an
            // 8-byte chunk gives 20 bytes.
            if (mData.Count > 0 && mData.Count < 20 && data[0] != 0xe7)
            {
                mData.AddRange(data);
            }

            // Only a complete 20-byte frame starting with 0xe7, 0x12, 0xee is published to
            // devCode, and the buffer then empties for the next frame.
            if (mData.Count == 20 && mData[0] == 0xe7 && mData[1] == 0x12 && mData[2] == 0xee)
            {
                devCode = mData.ToArray();
                mData.Clear();
            }
        }

        /// <summary>
        /// 向配合器要 20 字节的回复，再按主程序 ShowVipIcon 的方式 post get_basic
        /// </summary>
        private void getAccountInfo()
        {
            updateLable(langString.getingDevCode);
            // Reset before sending, so a reply from an earlier query is not taken as the answer to
            // this one.
            devCode = null;
            mData.Clear();
            byte[] sedData = { 0xe7, 0x02, 0xee, 0xec };
            // Up to four requests 350 ms apart, as the host asks for the same reply.
            for (int i = 0; i < 4 && devCode == null; i++)
            {
                // Waits at most 4 × 350 = 1400 ms, and stops as soon as the receive handler sets
                // devCode.
                sm.SendData(sedData, 0, 4);
                Thread.Sleep(350);
            }
            // Copied to a local because the receive handler and DevOffConnet also write devCode.
            byte[] reply = devCode;
            if (reply == null)
            {
                updateLable(langString.devNoReply);
                return;
            }

            string result = "";
            Dictionary<string, string> map = new Dictionary<string, string>();
            // The reply goes out as a hex string encrypted by AESUtil with the key given here,
            // inside a JSON object whose only key is data.
            map.Add("data", AESUtil.AesEncrypt(DataConversionUtils.byteToHexStr(reply), "YOUR_AES_KEY"));
            NorreLorManager.UpdateStatus updateStatus = nm.httpPostFor48(BasePatch.BasePatch.baseUrlHead + "get_basic", ZALDANOJsonManager.SwitchToJSON(map), out result);
            // Parsed before the status check, so a failed request and a reply that parses to null
            // both show the network error text.
            Decode48InfoEntity json = ZALDANOJsonManager.ParseJSON<Decode48InfoEntity>(result);
            if (updateStatus != NorreLorManager.UpdateStatus.Net_OK || json == null)
            {
                updateLable(langString.netError);
                return;
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                // This status and error code pair takes the unregistered branch, which clears the
                // grid and opens DevRegisterView as a modal dialog.
                if (json.status == 1 && json.error_code == 8487)
                {
                    //设备未注册：有设备的话由主程序问用户是否打开注册插件
                    showInfo(null);
                    hintLable.Content = langString.devNotRegister;
                    DevRegisterView drv = new DevRegisterView();
                    drv.Owner = Application.Current.MainWindow;
                    // The callback asks the host, through the plug-in's SetMSG, to offer
                    // registration only when the dialog reports a device.
                    drv.setHandleFunc(isHaveDev =>
                    {
                        if (isHaveDev)
                        {
                            PluginInstance.SetMSG(MSGType.ShowMSGToRegister48, langString.toRegister48);
                        }
                    });
                    drv.ShowDialog();
                }
                else if (json.contentData != null)
                {
                    showInfo(json);
                    hintLable.Content = "";
                }
                else
                {
                    showInfo(null);
                    // Any other answer without contentData shows the server's error_msg.
                    hintLable.Content = json.error_msg;
                }
            }));
        }

        private void showInfo(Decode48InfoEntity json)
        {
            info = json;
            // null clears the bound grid and the state text and disables recharge, so
            // BT_recharge_Click runs only while info is set. A dState of 1 shows stateOn and any
            // other value shows stateOff.
            Grid_info.DataContext = json == null ? null : json.contentData;
            //状态  1启用 2禁用
            TB_state.Text = json == null ? "" : (json.contentData.dState == 1 ? langString.stateOn : langString.stateOff);
            BT_recharge.IsEnabled = json != null;
        }

        //充值：网页窗口的 Pay 模式，带上账户信息和配合器版本
        private void BT_recharge_Click(object sender, RoutedEventArgs e)
        {
            WebSendEntity wentity = new WebSendEntity();
            wentity.showWebViewType = ShowWebViewType.ShowWebViewType_Pay;
            wentity.devid = info.contentData.devid;
            wentity.username = info.contentData.username;
            wentity.phonenum = info.contentData.phonenum;
            wentity.agentId = info.contentData.agentId;
            wentity.email = info.contentData.email;
            byte[] reply = devCode;
            if (reply != null)
            {
                // Bytes 15 to 17 of the device reply form the version; for example, 2, 0 and 5
                // give "2.0.5". Without a reply the version stays unset.
                wentity.devversion = "" + reply[15] + "." + reply[16] + "." + reply[17];
            }

            // Opens the pay window modally with sizes 600 and 800; payResult receives its outcome.
            WebBaseWindow webView = new WebBaseWindow(MyStrings.apiUrl_v2 + "handlers/payType.ashx", wentity, 600, 800);
            webView.payType = WebBaseWindow.PayTypeResult.PayTypeResult_Recharge;
            webView.setHandleFunc(payResult);
            webView.Owner = Application.Current.MainWindow;
            webView.ShowDialog();
        }

        //充值完成后重新查询余额
        private void payResult(WebBaseWindow.PayTypeResult type)
        {
            if (type == WebBaseWindow.PayTypeResult.PayTypeResult_Recharge)
            {
                // Queries again so the balance shown is current. This is skipped if a query is
                // already running.
                DevConnet();
            }
        }

        public void UpdateUI()
        {
            // Init returns a new filled object, so the field is replaced.
            langString = langString.Init();
            LB_title.Content = langString.lbTitle;
            LB_userName.Content = langString.lbUserName;
            LB_phone.Content = langString.lbPhone;
            LB_email.Content = langString.lbEmail;
            LB_surplus.Content = langString.lbSurplus;
            LB_state.Content = langString.lbState;
            BT_recharge.Content = langString.btnRecharge;
            // Re-applied so the state text follows the new language.
            showInfo(info);
        }

        private void updateLable(String str)
        {
            // Invoke blocks the worker thread until the label has been set.
            this.Dispatcher.Invoke(new Action(() =>
            {
                hintLable.Content = str;
            }));
        }
    }
}
