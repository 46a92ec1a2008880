/*
 * A panel of tiles that open this module's extra windows and web pages, with all titles taken from
 * LangString. Opening the guard window posts to the server on a worker thread. On success it hands
 * the reply to GuardInfoWindow as its webUrl on the UI thread. Feedback and notice windows are
 * owned by the host window's handle, so they can center over a panel that may sit in a non-WPF
 * host.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PriraVik;
using System.Diagnostics;
using MahApps.Metro.Controls;
using System.Windows.Interop;
using DraleRix;
using static Other.ZALDANOPlugin;
using System.Threading;
using System.Runtime.CompilerServices;
using Other;

namespace Other
{
    /// <summary>
    /// MainFrom.xaml 的交互逻辑
    /// </summary>
    public partial class MainFrom : UserControl
    {
        /// <summary>
        /// Replaced in the constructor and in UpadateUI by the instance Init returns.
        /// </summary>
        LangString langString = new LangString();
        private bool isUnloaded;
        private NorreLorManager jnm = new NorreLorManager();
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainFrom()
        {
            // Strings are loaded before InitializeComponent, so they are ready by the time Loaded
            // sets the titles.
            langString = langString.Init();
            InitializeComponent();
            PluginInstance.SetMSG(MSGType.OterModule, "Windows_Connect");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MySerialPort_DataReceived(byte[] data)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BT_OurWeb_Click(object sender, RoutedEventArgs e)
        {
            // Opens the address with the system's default handler, and only when the language file
            // supplied one.
            if (langString.webUrl != null)
            {
                Process.Start(langString.webUrl);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Video_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(@"https://www.vendor.example/it/jp/jmd-video");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Tile_Click(object sender, RoutedEventArgs e)
        {
            UserFeedBackView uv = new UserFeedBackView();
            uv.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The panel has no WPF Window of its own, so the owner is set through the native
            // handle. Without a handle, the dialog opens unowned.
            var hwnd = PresentationSource.FromDependencyObject(this) as HwndSource;
            if (hwnd != null)
            {
                var o = new WindowInteropHelper(uv);
                o.Owner = hwnd.Handle;
            }
            // Modal: blocks this handler until the feedback window closes.
            uv.ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BT_notify_Click(object sender, RoutedEventArgs e)
        {
            JMDNoticeWidow jnweb = new JMDNoticeWidow();
            // Must be set before Show, because the notice window reads it in its Loaded handler.
            jnweb.langType = langString.getLangType();
            jnweb.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var hwnd = PresentationSource.FromDependencyObject(this) as HwndSource;
            if (hwnd != null)
            {
                var o = new WindowInteropHelper(jnweb);
                o.Owner = hwnd.Handle;
            }
            // Modeless, unlike the feedback dialog, so the panel stays usable.
            jnweb.Show();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.BT_Video.Title = langString.videoBtn;
            this.BT_notify.Title = langString.notifyBtn;
            this.BT_OurWeb.Title = langString.ourWeb;
            this.BT_userFeedBack.Title = langString.lbTitleName;
            this.BT_Guard.Title = this.langString.guardInfo;
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpadateUI()
        {
            // Reloads the strings and reapplies every tile title, for example after the language
            // has changed.
            langString = langString.Init();
            this.BT_Video.Title = langString.videoBtn;
            this.BT_notify.Title = langString.notifyBtn;
            this.BT_OurWeb.Title = langString.ourWeb;
            this.BT_userFeedBack.Title = langString.lbTitleName;
            this.BT_Guard.Title = this.langString.guardInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BT_Guard_Click(object sender, RoutedEventArgs e)
        {
            // The HTTP post runs off the UI thread, so the panel does not freeze while it waits.
            Thread th = new Thread(toGuardWindow);
            th.Start();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toGuardWindow()
        {
            string jsonStr = null;
            var httpRes = jnm.httpPost("/cjs/data/cjsweb", "", out jsonStr);
            if (httpRes == DraleRix.NorreLorManager.UpdateStatus.Net_OK)
            {
                // The window must be created on the dispatcher's thread, so creation is marshalled
                // there.
                this.Dispatcher.Invoke(new Action(() =>
                {
                // The raw reply becomes webUrl, and GuardInfoWindow strips any markup from it when
                // it loads.
                new GuardInfoWindow() { webUrl = jsonStr }.Show();
                }));
            }
            else
            {
                // Any status other than Net_OK shows the network error text from this worker
                // thread.
                MessageBox.Show(langString.msgNetError);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            isUnloaded = true;
        }
    }
}
