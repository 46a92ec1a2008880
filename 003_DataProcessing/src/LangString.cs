using DataType;

namespace DataProcessing
{
    /// <summary>
    /// Texts of the brand/chip panel, read from lang\DataProcessing\&lt;lang&gt;.json.
    /// </summary>
    public class LangString : LangStringBase
    {
        public LangString Init()
        {
            return base.Init<LangString>(new LangString(), "lang\\DataProcessing\\");
        }

        public string lbBrand { get; set; }
        public string lbCarType { get; set; }
    }
}
