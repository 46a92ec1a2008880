/*
 * Supplies the localized texts for the web window's open-in-browser button and its confirmation
 * prompt, filled in through the base class.
 */
using DataType;
using BranoVik.LanguageSetting;

namespace BranoVik
{
    public class LangString : LangStringBase
    {


        /// <summary>
        /// Builds a fresh instance for the base to fill from the global language setting, so
        /// callers must keep the returned object.
        /// </summary>
        public LangString Init()
        {
            LangString lang = new LangString();
            lang = base.Init(lang, GlobalLanguages.Lang);
            return lang;
        }

        public string openInBrowser { get; set; }
        public string webDialogShow { get; set; }

    }
}
