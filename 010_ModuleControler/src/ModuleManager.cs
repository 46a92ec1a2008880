/*
 * Builds a ZALDANOPluginData from a plugin's check data and the runtime type of t. Metadata is
 * copied across, the four entry points are looked up by name, and a fresh instance of that type is
 * created.
 */
using System;
using System.Windows.Forms;
using PriraVik;
using System.Reflection;
using Log;

namespace ModuleControler
{
    public class ModuleManager
    {

        public ZALDANOPluginData GetModule<T>(ref T t, ZALDANOPluginCheckData plugin)
        {
            ZALDANOPluginData zaldanoPlugin = new ZALDANOPluginData();
            Type type = t.GetType();
            zaldanoPlugin.ID = plugin.ID;
            zaldanoPlugin.NameList = plugin.NameList;
            zaldanoPlugin.Version = plugin.Version;
            zaldanoPlugin.Img = plugin.Img;
            zaldanoPlugin.TootipStr = plugin.TooltipStr;
            zaldanoPlugin.TitleName = plugin.titleName;
            zaldanoPlugin.miShow = type.GetMethod("Show");
            zaldanoPlugin.miSetLang = type.GetMethod("SetLanguage");
            zaldanoPlugin.miUpdateDevInfo = type.GetMethod("UpdateDeviceInfo");
            zaldanoPlugin.miSetMSGDispatcher = type.GetMethod("SetMSGDispatcher");
            // t only supplies its type, and a null t throws at GetType. The instance needs a
            // parameterless constructor, and Path is left unset here.
            zaldanoPlugin.Instance = Activator.CreateInstance(type);
            return zaldanoPlugin;
        }
    }
}
