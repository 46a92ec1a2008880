/*
 * A dialog that hands the user's choice to the caller through a callback and then closes. One
 * button passes true and the other passes false; the close button passes nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PELTEFEN
{
    /// <summary>
    /// DevRegisterView.xaml 的交互逻辑
    /// </summary>
    public partial class DevRegisterView : Window
    {
        public delegate void SubimtHandleFunc(Boolean isHaveDev);
    
        
        public DevRegisterView()
        {
            InitializeComponent();
         
          
        }
        private SubimtHandleFunc mHandleFunc;

        /// <summary>
        /// Register this before showing the window, because a click with no handler set only closes
        /// the dialog.
        /// </summary>
        public void setHandleFunc(SubimtHandleFunc handle)
        {
            mHandleFunc = handle;
        }
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // The null check lets the dialog close safely when no handler was registered.
            if (mHandleFunc != null)
                mHandleFunc(true);
            Close();
        }

        private void button1_Copy_Click(object sender, RoutedEventArgs e)
        {
            if (mHandleFunc != null)
                mHandleFunc(false);
            Close();
        }

        /// <summary>
        /// This closes without calling the handler, so the caller receives neither true nor false.
        /// </summary>
        private void BTN_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
