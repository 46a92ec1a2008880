/*
 * A result envelope with an error message, an error code, a status and a nested ContentData
 * record. It has the same members as Decode48InfoEntity, minus devid.
 */
using System;

namespace PELTEFEN
{
    public class JMNotityEntity
    {
        private String _error_msg;
        private ContentData _contentData;
        private int _error_code;
        private int _status;
        public String error_msg { get { return _error_msg; } set { _error_msg = value; } }
        public ContentData contentData { get { return _contentData; } set { _contentData = value; } }
        public int error_code { get { return _error_code; } set { _error_code = value; } }
        public int status { get { return _status; } set { _status = value; } }
    }
}
