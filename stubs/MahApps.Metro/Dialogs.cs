// Stand-in for MahApps.Metro's message dialogs, which the package registry does not serve: the
// message is shown in a modal box owned by the window, and the task holds the button pressed.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        Affirmative = 0,
        AffirmativeAndNegative = 1
    }

    public enum MessageDialogResult
    {
        Negative = 0,
        Affirmative = 1
    }

    public class MetroDialogSettings
    {
        public string AffirmativeButtonText { get; set; } = "OK";
        public string NegativeButtonText { get; set; } = "Cancel";
    }

    public static class DialogManager
    {
        /// <summary>
        /// Shows the message on the window's dispatcher and returns once the user has answered;
        /// closing the box without a button counts as Negative.
        /// </summary>
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            settings = settings ?? new MetroDialogSettings();
            MessageDialogResult result = MessageDialogResult.Negative;
            window.Dispatcher.Invoke(new Action(() =>
            {
                Window box = new Window
                {
                    Title = title,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                if (window.IsVisible)
                {
                    box.Owner = window;
                }
                StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
                Button affirmative = new Button { Content = settings.AffirmativeButtonText, IsDefault = true, MinWidth = 80, Margin = new Thickness(4) };
                affirmative.Click += (s, e) => { result = MessageDialogResult.Affirmative; box.Close(); };
                buttons.Children.Add(affirmative);
                if (style == MessageDialogStyle.AffirmativeAndNegative)
                {
                    Button negative = new Button { Content = settings.NegativeButtonText, IsCancel = true, MinWidth = 80, Margin = new Thickness(4) };
                    negative.Click += (s, e) => { result = MessageDialogResult.Negative; box.Close(); };
                    buttons.Children.Add(negative);
                }
                StackPanel panel = new StackPanel { Margin = new Thickness(16) };
                panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 420, Margin = new Thickness(0, 0, 0, 12) });
                panel.Children.Add(buttons);
                box.Content = panel;
                // Unlike MahApps.Metro, which shows the dialog inside the window and returns a
                // task that completes when a button is pressed, this stub opens a separate modal
                // window and blocks the calling thread until it closes, then returns an already
                // completed task.
                box.ShowDialog();
            }));
            return Task.FromResult(result);
        }
    }
}
