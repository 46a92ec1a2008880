/*
 * Carries the prompt texts the update views show at each step of a firmware update, from checking
 * the device and fetching the version and file to restarting and reporting success or failure. No
 * property has a default, so any text that is not supplied stays null.
 */
namespace CydeVo
{
    /// <summary>
    /// 升级过程中的提示语。界面把它转成以属性名为键的字典，所以属性名就是查找用的键。
    /// </summary>
    public class PromptForAction
    {
        public string devWantToUpdate { get; set; }
        public string devIsClose { get; set; }
        public string devWillUpdate { get; set; }
        public string cantGetUpdateVersion { get; set; }
        public string cantGetUpdateFile { get; set; }
        public string sendResetCmd { get; set; }
        /// <summary>
        /// updateSuccese and updateSucceed are separate keys, so a language file must supply each
        /// one that the views look up.
        /// </summary>
        public string updateSuccese { get; set; }
        public string updateFail { get; set; }
        public string startClumsWithDev { get; set; }
        public string noSupportVerSion { get; set; }
        public string cantGetDevVersion { get; set; }
        public string canNotConnetFile { get; set; }
        public string checkDevIsOpen { get; set; }
        public string devIsReadyToUP { get; set; }
        public string getHBCode { get; set; }
        public string pleaseRestartDev { get; set; }
        public string updateSucceed { get; set; }
        public string versionLowed { get; set; }
        //XB 升级界面用
        public string checkDevIsConnect { get; set; }
        public string devConnectSuccses { get; set; }
        public string updateError { get; set; }
        public string updating { get; set; }
        public string updatedd { get; set; }
        public string waitForRobot { get; set; }
        public string updateOK { get; set; }
        public string notDevUpdateInfo { get; set; }
    }
}
