/*
 * Carries the device and user details that WebBaseWindow posts as JSON and puts into page query
 * strings; every string starts empty rather than null.
 */
namespace BranoVik
{
    public class WebSendEntity
    {
        public WebSendEntity() {
            devid = "";
            username = "";
            phonenum = "";
            agentId = "";
            email = "";
            uuid = "";
            nickName = "";
            devversion = "";
        }

        public string devid;
        //用于充值
        public string username;
        public string phonenum;
        public string agentId;
        public string email;
        //用于真机
        public string uuid;
        public string nickName;
        public string devversion;


        /// <summary>
        /// Chooses which page and query Window_Loaded builds.
        /// </summary>
        public ShowWebViewType showWebViewType;
    }
}
