// Stand-in for MahApps.Metro, which the package registry does not serve: only the members this
// program calls, as plain WPF controls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A plain window; ShowTitleBar is kept for the markup that sets it.
    /// </summary>
    public class MetroWindow : Window
    {
        public bool ShowTitleBar { get; set; } = true;
    }

    /// <summary>
    /// A button that shows its Title as its content.
    /// </summary>
    public class Tile : Button
    {
        public string Title
        {
            get { return Content as string; }
            set { Content = value; }
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Runs the action on the object's dispatcher and waits for it.
        /// </summary>
        public static void Invoke(this DispatcherObject dispatcherObject, Action action)
        {
            dispatcherObject.Dispatcher.Invoke(action);
        }
    }
}
