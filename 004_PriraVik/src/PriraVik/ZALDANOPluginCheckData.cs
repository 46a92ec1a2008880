/*
 * Serializable plain data holder. Its arrays and list are reference fields, so holders assigned
 * the same instances share later changes.
 */
using System;
using System.Collections.Generic;

namespace PriraVik
{
    [Serializable()]  
    public class ZALDANOPluginCheckData
    {

        public byte[] Features;
        public List<LangType> NameList;

        public string Version;
        public string ID;       
        public byte[] Img;
        public string titleName;                //当前窗口名称
        public string TooltipStr;               //消息提示框内容
    }
}
