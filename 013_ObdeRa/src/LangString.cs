using DataType;

namespace ObdeRa
{
    /// <summary>
    /// Texts of the updater window, read with the base Init from UpdateString.updateLanguagePath.
    /// </summary>
    public class LangString : LangStringBase
    {
        public PromptForAction promptForAction { get; set; }
        public string unfinishedMessage { get; set; }
        public string warmPrompt { get; set; }
        public string updateClientTitle { get; set; }
        public string CannotOpenApp { get; set; }
    }
}
