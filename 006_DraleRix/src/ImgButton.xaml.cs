/*
 * A plugin button control: it shows a plugin's image and its name in the current language, and
 * reports clicks to a callback supplied at construction. The callback's boolean result becomes the
 * selected state, which paints the template's BTN_Grid a darker green and suspends hover
 * colouring. While a button is selected, further clicks are ignored, so only a caller of
 * UpdateSelectState can deselect it. Template parts are looked up by name once the control has
 * loaded, and UpdateLang re-reads the name and tooltip for a new language.
 */
using PriraVik;
using NorreLor;
using Log;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.CompilerServices;

namespace DraleRix
{
    /// <summary>
    /// ImgButton.xaml 的交互逻辑
    /// </summary>
    public partial class ImgButton : UserControl
    {
        LangType mCurrentLang;
        /// <summary>
        /// Receives the clicked button and its plugin data; the returned value is stored as the
        /// button's selected state.
        /// </summary>
        public delegate bool dl_Click(ImgButton sender, ZALDANOPluginData data);
        ImgButton.dl_Click BTNClick;
        public ZALDANOPluginData mZALDANOPluginData;
        bool mIsSelected = false;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImgButton(ZALDANOPluginData PluginData, ImgButton.dl_Click func,LangType lang)
        {
            InitializeComponent();
            BTNClick = func;
            mZALDANOPluginData = PluginData;
            mCurrentLang = lang;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ZALDANOPluginData GetZALDANOPluginData()
        {
            return mZALDANOPluginData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetIsSelected()
        {
            return mIsSelected;
        }


        /// <summary>
        /// Freezing makes the bitmap immutable and usable from other threads. Undecodable bytes are
        /// logged and yield null, leaving the image empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BitmapImage LoadImg(byte[] buf)
        {
            try
            {
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = new MemoryStream(buf);
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                GC.Collect();
                return bitmapImage;
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }

            return null;
        }

        /// <summary>
        /// Returns the name from the first NameList entry whose code matches the current language.
        /// A missing match gives an empty string. An unreadable list also gives an empty string,
        /// with its exception logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private String GetName()
        {
            try
            {
                foreach (LangType lt in mZALDANOPluginData.NameList)
                {
                    if (lt.code == mCurrentLang.code)
                    {
                        return lt.name;
                    }
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }

            return "";
        }

        /// <summary>
        /// Same lookup as GetName, returning the tooltip text instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private String GetTooltip()
        {
            try
            {
                foreach (LangType lt in mZALDANOPluginData.NameList)
                {
                    if (lt.code == mCurrentLang.code)
                    {
                        return lt.tooltipStr;
                    }
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }

            return "";
        }

        /// <summary>
        /// Template parts can only be found once the template is applied. A missing part casts to
        /// null, and the resulting exception is logged, which skips the remaining steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ImgButton_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Image IMG = BTN_btn.Template.FindName("IMG", BTN_btn) as Image;
                if (mZALDANOPluginData.Img != null)
                {
                    IMG.Source = LoadImg(mZALDANOPluginData.Img);
                }

                TextBox Tooltip_Label = BTN_btn.Template.FindName("Tooltip_Label", BTN_btn) as TextBox;
                Tooltip_Label.Text = GetName();
                this.ToolTip = GetTooltip();
            }
            catch (Exception exc)
            {
                ZALDANOLog.WriteLog(exc);
            }

        }

        /// <summary>
        /// The language is stored before the refresh so GetName and GetTooltip use it. It stays
        /// changed even if the refresh fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateLang(LangType lt)
        {
            try
            {
                mCurrentLang = lt;
                TextBox Tooltip_Label = BTN_btn.Template.FindName("Tooltip_Label", BTN_btn) as TextBox;
                Tooltip_Label.Text = GetName();
                this.ToolTip = GetTooltip();
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }


        }
   

        /// <summary>
        /// Selected uses (33,188,94), the same shade as hover; unselected uses (33,202,99), the
        /// resting shade.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSelectState(bool state)
        {
            try
            {
                mIsSelected = state;
                Grid BTN_Grid = BTN_btn.Template.FindName("BTN_Grid", BTN_btn) as Grid;
                if (mIsSelected)
                {
                    BTN_Grid.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(33, 188, 94));
                }
                else
                {
                    BTN_Grid.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(33, 202, 99));
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BTN_Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // A selected button keeps its colour regardless of the pointer.
            if(mIsSelected){
                return;
            }
            ((Grid)sender).Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(33, 188, 94));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BTN_Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (mIsSelected)
            {
                return;
            }
            ((Grid)sender).Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(33, 202, 99));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BTN_Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clicks on an already selected button, or on a button without a callback, are
                // ignored. Exceptions from the callback are swallowed without logging.
                if (BTNClick != null&&!mIsSelected)
                {
                    Boolean state = BTNClick(this, this.mZALDANOPluginData);
                    UpdateSelectState(state);
                }
            }
            catch (Exception x)
            {

            }
        }
    }
}
