/*
 * A plain data holder for one account record: every property reads and writes its own private
 * field with no checks or conversion. Until assigned, the int members are 0 and the string members
 * are null.
 */
using System;

namespace PELTEFEN
{
    public class ContentData
    {
        private String _devid;
        private int _isdecrypt;
        private String _keyid;
        private String _phonenum;
        private String _decode;
        private int _isassistant;
        /// <summary>
        /// It defaults to 0, which matches neither 1 (enabled) nor 2 (disabled) in the comment on
        /// dState, so an unset record needs a separate check.
        /// </summary>
        private int _dState;
        private String _agentId;
        /// <summary>
        /// The balance is kept as text, so any numeric parsing and format handling is left to
        /// whoever reads it.
        /// </summary>
        private String _surplus;
        private int _number;      // 物理按钮设备
        private int _total;       // 物理按钮总数
        /// <summary>
        /// Like dState, this starts at 0, outside both listed values, until assigned.
        /// </summary>
        private int _isremind;    // 是否对接旧平台 1显示在任务管理，2 显示在工作台
        private String _email;    
        private String _username;
        private String _PCNotice; // 通知栏文案
        private String _PCNoticex; // 操作方法文案
        public String devid { get { return _devid; } set { _devid = value; } }
        public int isdecrypt { get { return _isdecrypt; } set { _isdecrypt = value; } }           //是否加密 0加密 1不加密
        public String keyid { get { return _keyid; } set { _keyid = value; } }
        public String phonenum { get { return _phonenum; } set { _phonenum = value; } }
        public String decode { get { return _decode; } set { _decode = value; } }
        /// <summary>
        /// An unset record reads 0 here, which this comment treats as the main account.
        /// </summary>
        public int isassistant { get { return _isassistant; } set { _isassistant = value; } } //是否是助理  0是主账户 大于0的数字为子账户id
        public int dState { get { return _dState; } set { _dState = value; } }      //状态  1启用 2禁用
        public String agentId { get { return _agentId; } set { _agentId = value; } }  //代理商账户编号
        public String surplus { get { return _surplus; } set { _surplus = value; } }  //余额
        public int number { get { return _number; } set { _number = value; } }       
        public int total { get { return _total; } set { _total = value; } }
        public int isremind { get { return _isremind; } set { _isremind = value; } }
        public String email { get { return _email; } set { _email = value; } }
        public String username { get { return _username; } set { _username = value; } }
        public String PCNotice { get { return _PCNotice; } set { _PCNotice = value; } }
        public String PCNoticex { get { return _PCNoticex; } set { _PCNoticex = value; } }

    }
}
