/*
 * A result envelope with an error message, an error code, a status and a nested ContentData
 * record. Its devid is a separate field from ContentData.devid, and nothing here keeps the two in
 * sync.
 */
using System;

namespace PELTEFEN
{
  public  class Decode48InfoEntity
    {
        private String _error_msg;
        private ContentData _contentData;
        private int _error_code;
        private int _status;
        private String _devid;
        public String error_msg { get { return _error_msg; } set { _error_msg = value; } }
        /// <summary>
        /// This stays null until assigned, so callers check it before reading nested values.
        /// </summary>
        public ContentData contentData { get { return _contentData; } set { _contentData = value; } }
        public int error_code { get { return _error_code; } set { _error_code = value; } }
        public int status { get { return _status; } set { _status = value; } }
        public String devid { get { return _devid; } set { _devid = value; } }
    }
}
