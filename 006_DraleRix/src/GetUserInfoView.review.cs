/*
 * Runs a WPF dialog that collects a user's contact details, checks the name and mobile fields, and
 * uploads them as JSON on a background thread. When the window loads, labels and the button
 * caption are filled from localized strings. On submit, the text boxes and devCode are copied into
 * one shared UserInfoEntity. The worker thread later serializes that entity and reports the result
 * in message boxes after the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DraleRix
{
    /// <summary>
    /// GetUserInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class GetUserInfoView : Window
    {
        private UserInfoEntity userInfo = new UserInfoEntity();
        private LangString langString = new LangString();
        SubimtHandleFunc mHandleFunc = null;
        public delegate void SubimtHandleFunc(String name, String phone);
        /// <summary>
        /// Copied into devUuid on each submit, so callers must set it before the user presses the
        /// submit button.
        /// </summary>
        public String devCode = "";

      
        public GetUserInfoView()
        {
            InitializeComponent();
            // Init returns the instance that is kept, and it must run before the Loaded handler
            // reads any localized text.
            langString = langString.Init();
        }
     
        public void setHandleFunc(SubimtHandleFunc dataHandle)
        {
            this.mHandleFunc = dataHandle;
        }
      
        /// <summary>
        /// 关闭自定义对话框事件监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BTN_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
      
        /// <summary>
        /// 提交按妞监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                userInfo.realName = TB_name.Text;
                userInfo.mobile = TB_mobile.Text;
                userInfo.email = TB_email.Text;
                userInfo.skype = TB_Skype.Text;
                userInfo.whatsApp = TB_WhatsApp.Text;
                userInfo.country = TB_country.Text;
                userInfo.language = TB_language.Text;
                // The entity is a field reused across clicks, so values from an earlier rejected
                // submit are overwritten here rather than kept.
                userInfo.devUuid = devCode;

                // Only the first failed check sets the hint, so an empty name hides a mobile
                // error.
                if (userInfo.realName.Length <= 0)
                {
                    TB_Hint.Text = langString.NameNull;
                }
                else if (userInfo.mobile.Length <= 5)
                {
                    TB_Hint.Text = langString.MobileError;
                }
                else
                {
                    // The upload runs off the UI thread, so the window can close at once; the
                    // thread still reads userInfo and langString after Close.
                    Thread mThread = new Thread(uploadUserInfo);
                    mThread.Start();
                    this.Close();
                }
            }
            catch (Exception){}
        }

        /// <summary>
        /// Only the response body "1" counts as success; any other body is an upload error, and a
        /// non-Net_OK status is a network error.
        /// </summary>
        private void uploadUserInfo() {
            try
            {
                String jsonStr = "";
                NorreLorManager norreLorManager = new NorreLorManager() ;
                // The endpoint is the constant URL with the current language type appended, and
                // the body is the whole entity serialized to JSON.
                NorreLorManager.UpdateStatus mResult = norreLorManager.httpPost(Constant.URL_UDATE_USERINFO + langString.getLangType(), ZALDANOJsonManager.SwitchToJSON(userInfo), out jsonStr);
                if (mResult == NorreLorManager.UpdateStatus.Net_OK)
                {
                    if (jsonStr.Equals("1"))
                    {
                        MessageBox.Show(langString.UploadSusses);
                    }
                    else {
                        MessageBox.Show(langString.UploadError);
                    }
                }
                else
                {
                    MessageBox.Show(langString.NetStateError);
                }
            }
            catch (Exception) { }
        }

        private void setCustomDialogLableInfo() {
            TB_Hint_TITLE.Text = langString.DialogTitle;
            LB_name.Content = langString.UserName;
            LB_mobile.Content = langString.Mobile;
            LB_email.Content = langString.Email;
            LB_Skype.Content = langString.Skype;
            LB_WhatsApp.Content = langString.Whatsapp;
            LB_country.Content = langString.Country;
            LB_language.Content = langString.Language;
            // The language field is hidden when the interface language is Chinese and shown for
            // every other language.
            if (langString.getLangType() == Constant.CHINESE)
            {
                BD_language.Visibility = Visibility.Hidden;
            }
            else {
                BD_language.Visibility = Visibility.Visible;
            }

            button.Content = langString.BtnTileYes;
        }

      
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                setCustomDialogLableInfo();
            }
            catch (Exception) { }
        }
    }
}
