/*
 * Hosts a notice view in a borderless window. The view is built only when the window loads, so a
 * langType set by the caller between construction and Show reaches it. The window closes on its
 * button and can be dragged by the view area.
 */
using PriraVik;
using ZALDANONotice;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Other
{
    /// <summary>
    /// JMDNoticeWidow.xaml 的交互逻辑
    /// </summary>
    public partial class JMDNoticeWidow : Window
    {
        public string langType;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JMDNoticeWidow()
        {
            // Used as the default when the caller does not set a language before Show.
            langType = "zh-cn";
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BTN_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ZALDANONoticeView jmdNot = new ZALDANONoticeView();
            jmdNot.langType = langType;
            // Clearing first keeps one view in the panel even if Loaded runs more than once.
            this.JmdNoticeWindow.Children.Clear();
            this.JmdNoticeWindow.Children.Add(jmdNot);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void nacView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
