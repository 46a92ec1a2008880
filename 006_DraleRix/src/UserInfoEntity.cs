/*
 * Holds a user's contact details as public string fields. The constructor starts each field as an
 * empty string rather than null, including adress, which the dialog never fills.
 */
namespace DraleRix
{
    class UserInfoEntity
    {
  
        public string realName;
        public string mobile;
        public string email;
        public string skype;
        public string whatsApp;
        public string adress;
        public string language;
        public string country;
        public string devUuid;

        

        public UserInfoEntity() {
            realName = "";
            mobile = "";
            email = "";
            skype = "";
            whatsApp = "";
            adress = "";
            language = "";
            country = "";
            devUuid = "";
        }
    }
}
