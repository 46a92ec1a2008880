/*
 * Shows the notice text. When the control loads, it starts a thread that posts sysType 1 to the
 * notice path for langType. On a successful reply it writes the PCNotice field into TB_Notice
 * through the Dispatcher. A failed request leaves the text unchanged, and exceptions are only
 * logged.
 */
using DraleRix;
using Log;
using PELTEFEN;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ZALDANONotice
{
    /// <summary>
    /// ZALDANONoticeView.xaml 的交互逻辑  公告页面
    /// </summary>
    public partial class ZALDANONoticeView : UserControl
    {
        /// <summary>
        /// 公告的语言类型，由宿主在显示前设置
        /// </summary>
        public string langType = "";

        public ZALDANONoticeView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //请求服务器不占用界面线程
            new Thread(getNotify).Start();
        }

        /// <summary>
        /// 请求公告信息并显示
        /// </summary>
        private void getNotify()
        {
            try
            {
                String retContent = "";
                Dictionary<String, String> pDic = new Dictionary<String, String>();
                pDic.Add("sysType", "1");
                // langType is appended to the path, so it must be set before the control loads; an
                // empty value leaves the path ending in a slash.
                NorreLorManager.UpdateStatus retNotifyResult = new NorreLorManager().httpPostFor48("/getPCNotifyList/POST/" + langType,
                    ZALDANOJsonManager.SwitchToJSON(pDic), out retContent);
                if (retNotifyResult == NorreLorManager.UpdateStatus.Net_OK)
                {
                    JMNotityEntity entity = ZALDANOJsonManager.ParseJSON<JMNotityEntity>(retContent);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // A reply that parses to null or lacks contentData clears the text instead
                        // of throwing on the UI thread.
                        TB_Notice.Text = entity != null && entity.contentData != null ? entity.contentData.PCNotice : "";
                    }));
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
        }
    }
}
