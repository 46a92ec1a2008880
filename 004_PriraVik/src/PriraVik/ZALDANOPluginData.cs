/*
 * Pairs plugin descriptive fields with an object and four reflection handles. Each MethodInfo can
 * be invoked only against an object of its declaring type, such as Instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PriraVik
{
    public class ZALDANOPluginData
    {
        public string ID;
        public List<LangType> NameList;
        public string Version;
        public string Path;
        public string TitleName;                //当前窗口名称
        public string TootipStr;                //消息提示框内容
        public byte[] Img;                      //图标，没有时在界面没做空处理可能崩溃

        public object Instance;
        public MethodInfo miShow;
        public MethodInfo miSetLang;
        public MethodInfo miUpdateDevInfo;
        public MethodInfo miSetMSGDispatcher;
    }
    
}
