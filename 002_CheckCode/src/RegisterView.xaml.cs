/*
 * Runs a WPF sign-up screen that collects a user name, two matching passwords, phone, address and
 * three picked images, each shown as a preview. The three picker handlers store file paths in
 * shared fields. The confirm handler checks those paths and the form, packs the three files into
 * user.zip in the application folder, posts the form as JSON to /user/register, and on reply code
 * 101 uploads the zip. Screen changes go through the shared MainFrom grid: the grid is cleared and
 * then a LoginView is added. UpdateUI fills the control captions from LangString once the control
 * has loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Shapes;
using DraleRix;
using CheckCode.Controls;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;


namespace CheckCode
{
    /// <summary>
    /// RegisterView.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterView : UserControl
    {
        /// <summary>
        /// Shared MainFrom instance. Its Content_grid holds the current screen, and it also
        /// supplies the device string used in the request and in the upload path.
        /// </summary>
        private MainFrom mf;
        private FileChooseManager fm;
        private NorreLorManager nm;
        private LangString langString;

        /// <summary>
        /// Each path stays null until its picker is used, and a later pick overwrites it.
        /// affirm_Click reads all three, in the order front, back, license.
        /// </summary>
        private string imagePath1;
        private string imagePath2;
        private string imagePath3;

        public RegisterView()
        {
            mf = MainFrom.Instance;
            fm = new FileChooseManager();
            nm = new NorreLorManager();
            langString = new LangString();
            // The object returned by Init replaces the freshly constructed one. Its strings feed
            // UpdateUI and every message box after a network call.
            langString = langString.Init();

            InitializeComponent();
        }




        private void image_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void back_login_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first leaves the new LoginView as the only child of the grid.
            mf.Content_grid.Children.Clear();
            mf.Content_grid.Children.Add(new LoginView());
        }

        private void id_button1_Click(object sender, RoutedEventArgs e)
        {
            // The field takes the dialog result even when it is null or empty. The preview only
            // changes for a non-empty path, and the confirm check reads the field, not the
            // preview.
            imagePath1 = fm.imagePathFormDisk();

            if (imagePath1 != null && imagePath1 != "")
            {
                id_image1.Source = imageData(imagePath1);
            }


        }

        private void id_button2_Click(object sender, RoutedEventArgs e)
        {
            imagePath2 = fm.imagePathFormDisk();

            if (imagePath2 != null && imagePath2 != "")
            {
                id_image2.Source = imageData(imagePath2);
            }

        }

        /// <summary>
        /// Serves both the preview and the confirm check. Null or empty input returns null without
        /// trying to load anything. A relative path makes the Uri constructor throw, which also
        /// ends in null.
        /// </summary>
        public BitmapImage imageData(string path)
        {
            if (path != null && path != "")
            {
                try
                {
                    BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
                    // The path is the full disk path from the file dialog, so it is read as an
                    // absolute file Uri. Any error makes this method return null, which the caller
                    // treats as "no picture".
                    Uri uri = new Uri(path, UriKind.Absolute);
                    image.BeginInit();
                    image.UriSource = uri;
                    image.EndInit();
                    return image;
                }
                catch (Exception)
                {
                    return null;
                }

            }
            else
            {
                return null;
            }

        }

        private void affirm_Click(object sender, RoutedEventArgs e)
        {
            
            // Checks run in order and stop at the first failure. For example, the name "abcd" (4
            // characters) stops here before any password is looked at.
            if(userName.Text.Length<5){
                MessageBox.Show("用户名不少于5个字符！");
                return;
            }


            if(password1.Password.Length<6){
                MessageBox.Show("密码不少于6个字符！");
                return;
            }


            if(password2.Password.Length<6){
                MessageBox.Show("密码不少于6个字符！");
                return;
            }

            // The compare is ordinal string equality, so the two entries must match exactly,
            // including case.
            if(password1.Password!=password2.Password){
                MessageBox.Show("两个密码不匹配！");
                return;
            }

            // Each path is loaded again instead of only null-checked, so a path whose image cannot
            // be built here is rejected too.
            if(imageData(imagePath1)==null || imageData(imagePath2)==null || imageData(imagePath3)==null){
               MessageBox.Show("图片不能为空！");               
                return;
            }

            // A false result from zipping shows the same netError text as a failed request.
            if (compressImageZip())
            {
                toRegister();
            }
            else
            {
                MessageBox.Show(langString.netError);
            }
        }

        private bool compressImageZip() {
            // The fixed name means every attempt overwrites the archive from the previous one in
            // the same folder.
            return CreateZipFile(new string[] { imagePath1, imagePath2, imagePath3 },AppDomain.CurrentDomain.BaseDirectory+"user.zip");
        }

        private void toRegister()
        {
            // A null device string stops registration before any request is made. The same getter
            // is called again when filling the user and when building the upload path.
            if (mf.getDevStr() != null)
            {
                UserEntity user = new UserEntity();
                string re = "";
                // The controls are read, and the wait indicator shown, through the dispatcher. The
                // post that follows is a plain blocking call made from this method.
                Dispatcher.Invoke(new Action(delegate
                {
                    user.userName = userName.Text;
                    user.password = password1.Password;
                    user.phone = phone.Text;
                    user.email = "";
                    user.address = address.Text;
                    user.devUuid = mf.getDevStr();

                    waitingImage.Visibility = Visibility.Visible;
                    affirm.IsEnabled = false;
                }));

                // The reply body arrives through re and is parsed whatever the status. The status
                // alone decides whether the OK branch or the error branch runs.
                NorreLorManager.UpdateStatus s = nm.httpPost("/user/register", ZALDANOJsonManager.SwitchToJSON(user), out re);
                // The typed name is kept for the upload path below, because user is replaced by
                // the reply.
                string registerName = user.userName;
                user = ZALDANOJsonManager.ParseJSON<UserEntity>(re);

                // Both branches restore the wait indicator and the button before any message, so a
                // failed attempt can be retried.
                if (s == NorreLorManager.UpdateStatus.Net_OK)
                {
                    Dispatcher.Invoke(new Action(delegate
                    {
                        waitingImage.Visibility = Visibility.Hidden;
                        affirm.IsEnabled = true;
                    }));

                    // Error code 102 means the name is already taken, and 101 is the only code
                    // that goes on to upload the zip. Any other code, or an answer that could not
                    // be parsed, shows nullError.
                    if (user != null && user.error_code == 102)
                    {
                        MessageBox.Show(langString.thisUserNameRegistered);
                        return;
                    }
                    else if (user != null && user.error_code == 101)
                    {
                        string n = "";
                        string imagePath = AppDomain.CurrentDomain.BaseDirectory+"user.zip";
                        string ftpRemotePath = "/output/" + mf.getDevStr() + "/user/";
                        
                        
                        // For example, device string "D1" and name "alice" give
                        // /upload-handler.php?remote_path=/output/D1/user/alice, with the local
                        // user.zip as the file.
                        NorreLorManager.UpdateStatus s2 = nm.HttpUploadFile("/upload-handler.php?remote_path=" + ftpRemotePath + registerName, imagePath, out n);

                        if (s2 == NorreLorManager.UpdateStatus.Net_OK)
                        {
                            // Only the exact body "suc" counts as success. Any other body, or an
                            // upload that fails, shows netError; the account stays registered
                            // without its photos.
                            if (n != null && n == "suc")
                            {
                                MessageBox.Show(langString.registerSucces);

                                // The return to login goes through the dispatcher, the same way
                                // the controls were read.
                                Dispatcher.Invoke(new Action(delegate
                                {
                                    mf.Content_grid.Children.Clear();
                                    mf.Content_grid.Children.Add(new LoginView());
                                }));

                                return;
                            }
                            else
                            {
                                MessageBox.Show(langString.netError);
                                return;
                            }
                        }
                        else
                        {
                            // An upload status other than Net_OK shows the same text as a
                            // non-"suc" body.
                            MessageBox.Show(langString.netError);
                        }
                    }
                    else
                    {
                        MessageBox.Show(langString.nullError);
                    }

                }
                else
                {
                    // A post that did not return Net_OK lands here, after the parsed reply has
                    // been ignored.
                    Dispatcher.Invoke(new Action(delegate
                    {
                        waitingImage.Visibility = Visibility.Hidden;
                        affirm.IsEnabled = true;
                    }));

                    MessageBox.Show(langString.netError);
                    return;
                }

            }
            else {
                MessageBox.Show(langString.noGetDevCode);
            }
        }

        

    

        /// <summary> 
        /// 实用工具--压缩文件
        /// </summary> 
        /// <param name="filenames">要打包的文件列表</param> 
        /// <param name="zipFilePath">压缩后的输出文件存放的路径</param>
        private static bool CreateZipFile(string[] filenames, string zipFilePath)
        {
            try
            {
                // File.Create replaces any existing archive. The using block disposes the stream
                // on both normal and exceptional exit.
                using (ZipOutputStream s = new ZipOutputStream(File.Create(zipFilePath)))
                {
                    // SharpZipLib levels run from 0 (store) to 9 (smallest), so 5 is a middle
                    // setting.
                    s.SetLevel(5);
                    byte[] buffer = new byte[4096];
                    foreach (string file in filenames)
                    {
                        // Folders are dropped, so each entry is named only by its file name.
                        ZipEntry entry = new ZipEntry(System.IO.Path.GetFileName(file));
                        entry.DateTime = System.DateTime.Now;
                        s.PutNextEntry(entry);
                        using (FileStream fs = File.OpenRead(file))
                        {
                            int sourceBytes;
                            // The loop ends when Read returns 0. That last pass writes zero bytes,
                            // which adds nothing to the entry.
                            do
                            {
                                sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }
                    // Finish writes the archive's central directory, without which the zip cannot
                    // be read.
                    s.Finish();
                    s.Close();
                }


                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing file or a locked output, gives false. Entries
                // already written may remain in the file on disk.
                return false;
            }


        }

        private void license_Click(object sender, RoutedEventArgs e)
        {
            // Fills the third path that affirm_Click requires, in the same way as the two id
            // pickers.
            imagePath3 = fm.imagePathFormDisk();

            if (imagePath3 != null && imagePath3 != "")
            {
                id_image3.Source = imageData(imagePath3);
            }

        }


        private void back_Click(object sender, RoutedEventArgs e)
        {
            mf.Content_grid.Children.Clear();
            mf.Content_grid.Children.Add(new LoginView());
        }

        /// <summary>
        /// 从FTP完整路径中截取文件目录
        /// </summary>
        /// <param name="destFilePath"></param>
        /// <returns></returns>
        public static string FtpParseDirectory(string destFilePath)
        {
            // Keeps everything before the last slash, so "/a/b/c.zip" gives "/a/b". A string with
            // no slash makes LastIndexOf return -1, and Substring then throws
            // ArgumentOutOfRangeException.
            return destFilePath.Substring(0, destFilePath.LastIndexOf("/"));
        }

        private void UpdateUI()
        {
            // Captions and hints all come from the LangString loaded in the constructor. Each
            // password box gets the same enterPassword hint.
            back.Content = langString.backLoginView;
            label.Content = langString.registerTitle;
            affirm.Content = langString.affirmRegister;
            id_button1.Content = langString.idFront;
            id_button2.Content = langString.idVerso;
            ilicense_button.Content = langString.ilicense;
            address.Hint = langString.address;
            phone.Hint = langString.phoneNum;
            password1.HintText = langString.enterPassword;
            password2.HintText = langString.enterPassword;
            userName.Hint = langString.enterUserName;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateUI();
        }

    }

    /// <summary>
    /// One shape serves both as the JSON request body and as the parsed reply. Registration reads
    /// only error_code from the reply, and 101 or 102 select the branches.
    /// </summary>
    public class UserEntity
    {
        public int status = 0;
        public int error_code = 0;
        public string error_msg = "";
        public int isVerifier = 0;

        public string userName = "";
        public string password = "";
        public string devUuid = "";//设备编号
        public string email = "";
        public string phone = "";
        public string address = "";

    }
}
