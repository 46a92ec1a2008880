/*
 * Holds the status messages shown in the Author form, filled from the language file as the
 * promptForAction part of LangString. MainForm turns an instance into a dictionary and looks up
 * keys spelled like these property names, such as fildError and startHint.
 */
namespace Author
{
    /// <summary>
    /// Each property wraps a private field of the same role. Renaming a property means the key
    /// strings used in MainForm must change with it, or the dictionary lookups there fail.
    /// </summary>
    public class PromptForAction
    {
        string tooltipstr;
        string pleaseOpendev;
        string deviceConnectSuccess;
        string deviceNoOpen;
        string authorSussecsstr;
        string fildSuccsesstr;
        string fildErrorstr;
        string deviceAuthorized;
        string authorErrorstr;
        string starthint;
        string authoring;
        string checkDevIsConnectstr;
        string fieldIsCheckstr;
        public string tooltipStr { get => tooltipstr; set => tooltipstr = value; }
        public string pleaseOpenDev { get => pleaseOpendev; set => pleaseOpendev = value; }
        public string devConnectSuccses { get => deviceConnectSuccess; set => deviceConnectSuccess = value; }
        public string devNoOpen { get => deviceNoOpen; set => deviceNoOpen = value; }
        public string authorSussecs { get => authorSussecsstr; set => authorSussecsstr = value; }
        public string fildSuccses { get => fildSuccsesstr; set => fildSuccsesstr = value; }
        public string fildError { get => fildErrorstr; set => fildErrorstr = value; }
        public string devAuthorized { get => deviceAuthorized; set => deviceAuthorized = value; }
        public string authorError { get => authorErrorstr; set => authorErrorstr = value; }
        public string startHint { get => starthint; set => starthint = value; }
        public string Authoring { get => authoring; set => authoring = value; }
        public string checkDevIsConnect { get => checkDevIsConnectstr; set => checkDevIsConnectstr = value; }
        public string fieldIsCheck { get => fieldIsCheckstr; set => fieldIsCheckstr = value; }
    }
}
