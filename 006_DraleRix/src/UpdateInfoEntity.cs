/*
 * Holds an update program's names and its integer version through plain get and set properties
 * with no checks.
 */
namespace DraleRix
{
    class UpdateInfoEntity
    {
        private string updateProgramNames;
        private int updateProgramVersion;

        public string UpdateProgramNames
        {
            get { return updateProgramNames; }
            set { updateProgramNames = value; }
        }

        public int UpdateProgramVersion
        {
            get { return updateProgramVersion; }
            set { updateProgramVersion = value; }
        }
    }
}
