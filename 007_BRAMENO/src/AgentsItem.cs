/*
 * Holds a set of text values for one agent as a plain data object; each property reads and writes
 * its own private field without checks.
 */
namespace BRAMENO
{
    public class AgentsItem
    {
        /// <summary>
        /// Each backing field stays null until its property is set, so code reading an unassigned
        /// value gets null.
        /// </summary>
        private string _nameZh;
        private string _nameEn;
        private string _phone;
        private string _area;
        private string _userName;
        private string _agentCode;

        /// <summary>
        /// Setters store whatever they are given, so empty strings and null are all accepted.
        /// </summary>
        public string nameZh
        {
            get
            {
                return this._nameZh;
            }
            set
            {
                this._nameZh = value;
            }
        }
        public string nameEn
        {
            get
            {
                return this._nameEn;
            }
            set
            {
                this._nameEn = value;
            }
        }

        public string phone
        {
            get
            {
                return this._phone;
            }
            set
            {
                this._phone = value;
            }
        }

        public string area
        {
            get
            {
                return this._area;
            }
            set
            {
                this._area = value;
            }
        }

        public string userName
        {
            get
            {
                return this._userName;
            }
            set
            {
                this._userName = value;
            }
        }

        /// <summary>
        /// Nothing ties agentCode to userName or the other properties.
        /// </summary>
        public string agentCode
        {
            get
            {
                return this._agentCode;
            }
            set
            {
                this._agentCode = value;
            }
        }
    }
}
