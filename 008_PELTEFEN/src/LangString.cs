/*
 * Holds the localized texts of the 48-account panel. Init passes a fresh LangString, not itself,
 * to the base loader and returns the result, so callers must keep the returned value rather than
 * the instance they called Init on.
 */
using DataType;

namespace PELTEFEN
{
    /// <summary>
    /// Texts of the 48-account panel, read from lang\PELTEFEN\&lt;lang&gt;.json.
    /// </summary>
    public class LangString : LangStringBase
    {
        public LangString Init()
        {
            return base.Init<LangString>(new LangString(), "lang\\PELTEFEN\\");
        }

        public string lbTitle { get; set; }
        public string lbUserName { get; set; }
        public string lbPhone { get; set; }
        public string lbEmail { get; set; }
        public string lbSurplus { get; set; }
        public string lbState { get; set; }
        public string stateOn { get; set; }
        public string stateOff { get; set; }
        public string btnRecharge { get; set; }
        public string devNoConnect { get; set; }
        public string getingDevCode { get; set; }
        public string devNoReply { get; set; }
        public string netError { get; set; }
        public string devNotRegister { get; set; }
        /// <summary>
        /// Text of the host's "register?" dialog, sent with ShowMSGToRegister48.
        /// </summary>
        public string toRegister48 { get; set; }
    }
}
