using DataType;

namespace Author
{
    public class LangString : LangStringBase
    {
        /// <summary>
        /// Returns a new populated instance rather than filling this one, so callers must reassign
        /// the result. The texts are read from lang\Author\&lt;language&gt;.json.
        /// </summary>
        public LangString Init()
        {
            return this.Init<LangString>(new LangString(), "lang\\Author\\");
        }
        /// <summary>
        /// Nested prompt set that MainForm turns into its key-to-text dictionary.
        /// </summary>
        PromptForAction pfa;
        public PromptForAction promptForAction { get => pfa; set => pfa = value; }

        string startBtnTitlestr;
        public string startBtnTitle { get => startBtnTitlestr; set => startBtnTitlestr = value; }
        string chooseFilestr;
        public string chooseFile { get => chooseFilestr; set => chooseFilestr = value; }
        string authorStepContenttr;
        public string authorStepContent { get => authorStepContenttr; set => authorStepContenttr = value; }
        
        string authorStepTitlestr;
        public string authorStepTitle { get => authorStepTitlestr; set => authorStepTitlestr = value; }
    }
}
