/*
 * Holds the texts shown on this panel's tiles and in its messages. The loading itself is done by
 * the base class's Init. MainFrom calls Init in its constructor and again when the UI is
 * refreshed, each time replacing its whole instance.
 */
using DataType;
using System.Runtime.CompilerServices;

namespace Other
{
    /// <summary>
    /// Tile and message texts for this panel, read from langstringother\<language>.json.
    /// </summary>
    public class LangString : LangStringBase
    {
        /// <summary>
        /// Builds and returns a fresh instance from the "langstringother\" folder and leaves this
        /// one unchanged, so callers must keep the return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LangString Init()
        {
            LangString lanstr = new LangString();
            lanstr = base.Init<LangString>(lanstr, "langstringother\\");
            return lanstr;
        }

        public string zsTooltipStr { get; set; }
        public string guardInfo { get; set; }
        public string videoBtn { get; set; }
        public string submit { get; set; }
        public string lbTitleName { get; set; }
        public string notifyBtn { get; set; }
        public string ourWeb { get; set; }
        public string lbName { get; set; }
        public string lbEmail { get; set; }
        public string lbContent { get; set; }
        public string msgContenNull { get; set; }
        public string msgNetError { get; set; }
        public string msgNameNull { get; set; }
        public string msgSubmitError { get; set; }
        public string msgSubmitOk { get; set; }
        public string lbPhone { get; set; }
        public string webUrl { get; set; }
    }
}
