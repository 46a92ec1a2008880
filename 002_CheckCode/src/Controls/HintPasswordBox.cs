/*
 * Wraps a PasswordBox and shows gray hint text while it is empty. It does this by painting a
 * VisualBrush of a TextBlock as the box's background, and each password change switches between
 * that brush and white. The password is exposed read-only, and subclasses reach the inner box
 * through the protected field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CheckCode.Controls
{
    /// <summary>
    /// 密码框，为空时以灰色文字显示提示
    /// </summary>
    public class HintPasswordBox : UserControl
    {
        protected PasswordBox passwordBox;
        private TextBlock hintBlock;
        private VisualBrush hintBrush;

        public HintPasswordBox()
        {
            hintBlock = new TextBlock();
            hintBlock.Foreground = Brushes.Gray;
            hintBlock.Margin = new Thickness(3, 0, 0, 0);
            // Stretch None with left and center alignment keeps the hint at its natural size
            // against the left edge.
            hintBrush = new VisualBrush(hintBlock);
            hintBrush.Stretch = Stretch.None;
            hintBrush.AlignmentX = AlignmentX.Left;
            hintBrush.AlignmentY = AlignmentY.Center;

            passwordBox = new PasswordBox();
            passwordBox.VerticalContentAlignment = VerticalAlignment.Center;
            passwordBox.PasswordChanged += (sender, e) => ShowHint();
            Content = passwordBox;
            // Run once at construction, so an empty box shows the hint before any typing.
            ShowHint();
        }

        public string Password
        {
            get { return passwordBox.Password; }
        }

        public string HintText
        {
            get { return hintBlock.Text; }
            set { hintBlock.Text = value; }
        }

        private void ShowHint()
        {
            passwordBox.Background = passwordBox.Password.Length == 0 ? (Brush)hintBrush : Brushes.White;
        }
    }
}
