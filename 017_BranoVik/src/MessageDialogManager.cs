/*
 * Shows MahApps message dialogs on a MetroWindow from any thread and reports the chosen button
 * through an event. Callers reach one shared instance through Instance. They must set mDispatcher
 * and mMetroWindow before showing anything, because both show methods run on that dispatcher and
 * attach the dialog to that window. Each show call starts a background thread that waits on the
 * dialog's task, then raises DialogResultEvent with the result and the type the dialog was shown
 * with.
 */
using PriraVik;
using BranoVik.LanguageSetting;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BranoVik
{
    public class MessageDialogManager
    {
        public static MessageDialogManager instance;
        public Dispatcher mDispatcher;
        public String WarmTitle;
        /// <summary>
        /// Type of the most recently shown dialog; every show call overwrites it, so listeners
        /// should rely on the type passed with the event.
        /// </summary>
        public MSGType curentMSGType;
        private Task<MessageDialogResult> dialogResult;
        public MetroWindow mMetroWindow;
        public delegate void DialogResult(MessageDialogResult result, MSGType msgType);
        /// <summary>
        /// Raised on a background thread, so handlers that touch controls must dispatch to the UI
        /// thread themselves.
        /// </summary>
        public event DialogResult DialogResultEvent;

        /// <summary>
        /// Created on first access; the constructor reads the dialog title from the language
        /// setting at that moment.
        /// </summary>
        public static MessageDialogManager Instance
        {
            get
            {
               
                    if (instance == null)
                    {
                        instance = new MessageDialogManager();
                        return instance;
                    }
                    return instance;
                
            }
            
        }

        public void ShowDialogMore(string str, string AText, string NText, MSGType type)
        {
            curentMSGType = type;
            // Each listener thread gets its own dialog and type, so a later dialog cannot change them.
            Task<MessageDialogResult> result = null;
            // Invoke runs the delegate on the UI thread and waits for it, so result is already set
            // when this call returns.
            this.mDispatcher.Invoke(new Action(delegate()
            {
                MetroDialogSettings mds = new MetroDialogSettings()
                {
                    AffirmativeButtonText = AText,
                    NegativeButtonText = NText

                };
                dialogResult = DialogManager.ShowMessageAsync(this.mMetroWindow,this. WarmTitle,str, MessageDialogStyle.AffirmativeAndNegative, mds);
                result = dialogResult;

            }), null);
            if (result != null)
            {
                new Thread(() => RegisterDialogResult(result, type)).Start();

            }
            
        }
        public void ShowDialogSingle(string str, string AText, MSGType type)
        {
            curentMSGType = type;
            Task<MessageDialogResult> result = null;
            this.mDispatcher.Invoke(new Action(delegate()
            {
                MetroDialogSettings mds = new MetroDialogSettings()
                {
                    AffirmativeButtonText = AText,


                };
                dialogResult = DialogManager.ShowMessageAsync(this.mMetroWindow, this.WarmTitle, str, MessageDialogStyle.Affirmative, mds);
                result = dialogResult;

            }), null);
            if (result != null)
            {
                new Thread(() => RegisterDialogResult(result, type)).Start();

            }
           
        }
        private void RegisterDialogResult(Task<MessageDialogResult> result, MSGType type)
        {
                if (DialogResultEvent != null)
                {
                    DialogResultEvent(result.Result, type);
                }
           
          
        }
        public MessageDialogManager() {
            WarmTitle = GlobalLanguages.Lang.Get("system_warm_tip");
        }

    }
}
