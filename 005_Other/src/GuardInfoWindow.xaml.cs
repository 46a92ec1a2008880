/*
 * Shows a web page in an embedded browser inside a window with its own title-bar buttons. The
 * caller sets webUrl before the window loads. Loaded then strips markup from it, builds a Uri,
 * opens its "/myInfo" page and turns off the browser's script-error dialogs. The other handlers
 * close, maximize or restore, minimize and drag the window.
 */
using PriraVik;
using ZALDANONotice;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Other
{
    /// <summary>
    /// GuardInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GuardInfoWindow : Window
        {

        /// <summary>
        /// Must hold an absolute address before Loaded fires. A null value makes Regex.Replace
        /// throw, and a relative one makes the Uri constructor throw.
        /// </summary>
        public string webUrl;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GuardInfoWindow()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var startUrl = Regex.Replace(webUrl, @">*?<.*>?", "");
            var baseUrl = new Uri(startUrl);
            // The Uri's string form gets "/myInfo" appended, and the combined string is what the
            // browser opens.
            guardWeb.Navigate(baseUrl + @"/myInfo");
            // Runs after Navigate has been called on the same control.
            SetWebBrowserSilent(guardWeb, true);
        }



        /// <summary>
        /// Reaches the browser's private COM object by reflection and sets its Silent property, so
        /// script errors do not pop up dialogs. If the field is missing or still null, the method
        /// does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
        {

            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);


            if (fiComWebBrowser != null)
            {


                object objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);


                if (objComWebBrowser != null)
                {
                    // Late-bound property set, because the COM type is not referenced at compile
                    // time.
                    objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { silent });
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BTN_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BTN_Maximize_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
            }
            else
            {
                this.WindowState = WindowState.Maximized;
            }
            // Keeps the browser filling the window below the 35-pixel title row in either state:
            // an unset size lets the row stretch it, whereas Width and Height keep the restore size.
            guardWeb.Width = double.NaN;
            guardWeb.Height = double.NaN;
            // The margin is cleared as well, so no offset from the restored layout stays around
            // the browser.
            guardWeb.Margin = new Thickness(0,0,0,0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BTN_zoom_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is held, hence the check above.
                this.DragMove();
            }
        }
    }
}
