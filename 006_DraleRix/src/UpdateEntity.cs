/*
 * Plain property classes for a server reply. UpdateEntity carries a status, an error code and a
 * message, plus a ContentData that holds version numbers, file names, URLs and a list of
 * per-module states.
 */
using System.Collections.Generic;

namespace DraleRix
{
    public class ContentData
    {
        public string txt { get; set; }
        public string rTime { get; set; }
        public int currentVersion1 { get; set; }
        public string filename { get; set; }
         public int isState { get; set; }

        public string fileUrl1 { get; set; }

        public string fileUrl { get; set; }
        /// <summary>
        /// Each item pairs a module name with an integer state.
        /// </summary>
        public List<ModuleMaintainItem> moduleMaintain { get; set; }
        public int currentVersion { get; set; }

        public string filename1 { get; set; }

        public string otherFileVersion { get; set; }

        public string otherFileUrl { get; set; }
    }
    public class UpdateEntity
    {
        public string error_msg { get; set; }

        public ContentData contentData { get; set; }

        public int error_code { get; set; }

        public int status { get; set; }
    }

   
    public class ModuleMaintainItem
    {
        public string module { get; set; }

        public int state { get; set; }
    }
}
