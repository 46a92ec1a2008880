namespace ObdeRa
{
    /// <summary>
    /// Texts shown in operation_tb while the update runs; the property names are the json keys.
    /// </summary>
    public class PromptForAction
    {
        public string getUpdateInfo { get; set; }
        public string updating { get; set; }
        public string fileInfoLose { get; set; }
        public string ConfigurationFile { get; set; }
    }
}
