/*
 * Feedback window. It checks that name and content are filled in, stores the four fields in a
 * dictionary, and posts them as JSON on a worker thread so the window stays responsive. The submit
 * button is disabled during the request. It is enabled again afterwards unless the server answers
 * "1", in which case the window closes.
 */
using DraleRix;
using Log;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace Other
{
    /// <summary>
    /// UserFeedBackView.xaml 的交互逻辑  用户反馈
    /// </summary>
    public partial class UserFeedBackView : Window
    {
        LangString langString = new LangString();
        private NorreLorManager jnm = new NorreLorManager();
        private Dictionary<string, string> feedBack = new Dictionary<string, string>();

        public UserFeedBackView()
        {
            // The texts are loaded before InitializeComponent; Window_Loaded then puts them on the
            // controls.
            langString = langString.Init();
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = langString.lbTitleName;
            LB_name.Content = langString.lbName;
            LB_email.Content = langString.lbEmail;
            LB_phone.Content = langString.lbPhone;
            LB_content.Content = langString.lbContent;
            BT_submit.Content = langString.submit;
        }

        /// <summary>
        /// 提交按钮：姓名和内容不能为空
        /// </summary>
        private void BT_submit_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input counts as empty. On either failure the hint shows the reason
            // and nothing is sent.
            if (TB_name.Text.Trim().Length <= 0)
            {
                TB_Hint.Text = langString.msgNameNull;
                return;
            }
            if (TB_content.Text.Trim().Length <= 0)
            {
                TB_Hint.Text = langString.msgContenNull;
                return;
            }
            TB_Hint.Text = "";
            // The same dictionary is reused, so each submit overwrites the same four keys.
            feedBack["name"] = TB_name.Text;
            feedBack["email"] = TB_email.Text;
            feedBack["phone"] = TB_phone.Text;
            feedBack["content"] = TB_content.Text;
            // Disabled so a second request cannot start while one is pending; submitFeedBack
            // enables it again.
            BT_submit.IsEnabled = false;
            //请求服务器不占用界面线程
            new Thread(submitFeedBack).Start();
        }

        /// <summary>
        /// 回复 "1" 为提交成功，其他回复为提交失败，请求失败为网络异常
        /// </summary>
        private void submitFeedBack()
        {
            try
            {
                string jsonStr = null;
                var httpRes = jnm.httpPost("/cjs/data/feedback", ZALDANOJsonManager.SwitchToJSON(feedBack), out jsonStr);
                if (httpRes == NorreLorManager.UpdateStatus.Net_OK)
                {
                    // Surrounding whitespace in the reply is ignored, so "1" followed by a newline
                    // also counts as success.
                    if (jsonStr.Trim().Equals("1"))
                    {
                        // The message box is shown from the worker thread, but Close touches the
                        // window and so goes through the Dispatcher.
                        MessageBox.Show(langString.msgSubmitOk);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.Close();
                        }));
                        return;
                    }
                    MessageBox.Show(langString.msgSubmitError);
                }
                else
                {
                    MessageBox.Show(langString.msgNetError);
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
            // Reached after every outcome except success, including a thrown exception, so the
            // user can try again.
            this.Dispatcher.Invoke(new Action(() =>
            {
                BT_submit.IsEnabled = true;
            }));
        }
    }
}
