using System;
using System.Windows.Forms;
using PriraVik;

namespace ModuleControler
{
    public class MySettings
    {
        public static String ModuleDir = "ZALDANOModules";
        public static String JDMFeatures = "zh-CN,en-US";
        public static String ModuleNameSpace = "MyModule";
    }
}
