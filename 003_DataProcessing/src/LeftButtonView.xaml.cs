/*
 * A selectable button control: a click passes the control itself to one registered callback, and a
 * selection flag chooses between two background colors on the grid inside the button's template.
 * UpdateSelectState only stores the flag, while updateUi, Loaded and mouse leave repaint from it.
 * The title is kept in titlt so it can be applied once the template exists.
 */
namespace DataProcessing
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class LeftButtonView : UserControl
    {
        /// <summary>
        /// Set only by UpdateSelectState and read by the hover handlers and updateUi to pick a
        /// color.
        /// </summary>
        private bool isSelect;
        /// <summary>
        /// Only one callback is held, so a later setHandleFunc replaces the earlier one.
        /// </summary>
        private ButtonSelectHandleFunc mHandleFunc;
        public int tag;
        public string titlt;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LeftButtonView()
        {
            this.titlt = "";
            this.InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BT_button_am_MouseMove(object sender, MouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BT_button_Click(object sender, RoutedEventArgs e)
        {
            // The delegate is copied to a local so the null check and the call use the same one.
            // With no handler set, a click does nothing.
            ButtonSelectHandleFunc mHandleFunc = this.mHandleFunc;
            if (mHandleFunc != null)
            {
                mHandleFunc(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BT_button_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BTN_Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BTN_Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // A selected button keeps its color while hovered, so only unselected buttons show the
            // hover color.
            if (!this.isSelect)
            {
                (sender as Grid).Background = new SolidColorBrush(Color.FromRgb(0x87, 0xfe, 0xa9));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BTN_Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            // Restores the color updateUi would pick for the current state, which undoes the hover
            // color.
            if (this.isSelect)
            {
                grid.Background = new SolidColorBrush(Color.FromRgb(0xff, 0xff, 0xff));
            }
            else
            {
                grid.Background = new SolidColorBrush(Color.FromRgb(0xe1, 0xf9, 0xec));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setHandleFunc(ButtonSelectHandleFunc dataHandle)
        {
            this.mHandleFunc = dataHandle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setTitle(string str)
        {
            // Before the template is applied the label is not found; Loaded then shows titlt.
            this.titlt = str;
            Label label = this.BT_button.Template.FindName("label", this.BT_button) as Label;
            if (label != null)
            {
                label.Content = str;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSelectState(bool b)
        {
            // Does not repaint, so call updateUi afterwards for the change to show.
            this.isSelect = b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies a title that was set before the template existed, then paints the background
            // for the current selection.
            Label label = this.BT_button.Template.FindName("label", this.BT_button) as Label;
            label.Content = this.titlt;
            this.updateUi();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void updateUi()
        {
            try
            {
                // Before the template is applied, grid is null, and the empty catch swallows the
                // resulting exception, leaving the background unchanged.
                Grid grid = this.BT_button.Template.FindName("Bt_Grid", this.BT_button) as Grid;
                if (this.isSelect)
                {
                    grid.Background = new SolidColorBrush(Color.FromRgb(0xff, 0xff, 0xff));
                }
                else
                {
                    grid.Background = new SolidColorBrush(Color.FromRgb(0xe1, 0xf9, 0xec));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The callback receives the clicked LeftButtonView typed as object, so handlers cast it to
        /// reach tag or titlt.
        /// </summary>
        public delegate void ButtonSelectHandleFunc(object lbv);
    }
}
