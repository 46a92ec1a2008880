/*
 * A TextBox that paints gray hint text as its background while Text is empty and turns white once
 * text is entered. It rechecks on every text change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CheckCode.Controls
{
    /// <summary>
    /// 输入框为空时以灰色文字显示提示
    /// </summary>
    public class HintTextbox : TextBox
    {
        private TextBlock hintBlock;
        private VisualBrush hintBrush;

        public HintTextbox()
        {
            hintBlock = new TextBlock();
            hintBlock.Foreground = Brushes.Gray;
            hintBlock.Margin = new Thickness(3, 0, 0, 0);
            hintBrush = new VisualBrush(hintBlock);
            hintBrush.Stretch = Stretch.None;
            hintBrush.AlignmentX = AlignmentX.Left;
            hintBrush.AlignmentY = AlignmentY.Center;
            VerticalContentAlignment = VerticalAlignment.Center;

            TextChanged += (sender, e) => ShowHint();
            // Applied at construction, so the hint shows before the first TextChanged.
            ShowHint();
        }

        public string Hint
        {
            get { return hintBlock.Text; }
            set { hintBlock.Text = value; }
        }

        private void ShowHint()
        {
            // The brush shows the TextBlock, so setting Hint later changes the visible hint
            // without another call.
            Background = Text.Length == 0 ? (Brush)hintBrush : Brushes.White;
        }
    }
}
