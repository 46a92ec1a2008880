/*
 * Lets the host open the phone-number registration window through a plug-in. The constructor reads
 * this module's localized titles and tooltips into LangList and records itself in PluginInstance.
 * GetInfo then hands LangList, the feature bytes and PlugID to the host. Each entry point that
 * takes an id does nothing unless the id equals PlugID. Show opens a new RegisterWindow over the
 * main window. SetMSG reaches the host only through the dispatcher that SetMSGDispatcher stored.
 */
using DataType;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using PriraVik;
using Log;

namespace JMZC
{
    /// <summary>
    /// 注册插件：打开手机号注册窗口。主程序的 "去注册" 对话框 (ShowMSGToRegister48) 按这个插件的 ID 打开它。
    /// </summary>
    [Serializable]
    public class ZALDANOPlugin : MarshalByRefObject
    {
        public static ZALDANOPlugin PluginInstance = null;
        private string PlugID = "REGISTER_PLUGIN_ID";//和主程序的 RegisterPluginId 一致
        private List<LangType> LangList = new List<LangType>();
        private LangType mCurrentLang;
        private PriraVik.DevInfo mDevInfo;
        private MSGDispatchType mMSGDispatchType;

        public ZALDANOPlugin()
        {
            // All plug-ins load in one try in the host, so a missing langType.json only leaves
            // this plug-in without names.
            try
            {
                LangTypeMoudules langTypeMoudules = new LangTypeMoudules();
                langTypeMoudules = langTypeMoudules.InitLangType<LangTypeMoudules>(langTypeMoudules);

                Dictionary<string, string> plugTitleDic = langTypeMoudules.getProperties<TitleName>(langTypeMoudules.modulesInfo.jmzcMoudlue.titleName);
                Dictionary<string, string> plugTooltipDic = langTypeMoudules.getProperties<TooltipStr>(langTypeMoudules.modulesInfo.jmzcMoudlue.tooltipStr);

                // A language is listed only when both dictionaries have it: titles for zh-CN and
                // en-US with a tooltip only for zh-CN give a single zh-CN entry.
                foreach (var lang in plugTitleDic.Keys)
                {
                    if (plugTooltipDic.ContainsKey(lang))
                    {
                        LangList.Add(new LangType(lang, plugTitleDic[lang], plugTooltipDic[lang]));
                    }
                }
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }

            // This runs even when the language data failed to load, and the instance then reports
            // an empty LangList.
            PluginInstance = this;
        }

        public ZALDANOPluginCheckData GetInfo()
        {//插件客户端通过这个函数获取特征字，插件名和支持的语言
            return new ZALDANOPluginCheckData
            {
                Features = Encoding.UTF8.GetBytes("ZALDANO,JMZC"),
                NameList = LangList,
                Version = "1.0.0.0",
                ID = PlugID,
            };
        }

        public void Show(string id, Object ParentForm, ShowType show, LangType lang, PriraVik.DevInfo devInfo)
        {//打开注册窗口，主窗口是它的 Owner
            try
            {
                if (id != PlugID) return;
                mCurrentLang = lang;

                CheckCode.RegisterWindow rw = new CheckCode.RegisterWindow();
                rw.Owner = Application.Current.MainWindow;
                rw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // Show returns at once instead of waiting as ShowDialog would. Each call builds a
                // new window, so two calls leave two registration windows open.
                rw.Show();
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
        }

        public void SetLanguage(string id, LangType lang)
        {//设置显示语言
            if (id != PlugID) return;
            mCurrentLang = lang;
        }

        public void UpdateDeviceInfo(string id, PriraVik.DevInfo devInfo)
        {//更新设备信息
            if (id != PlugID) return;
            mDevInfo = devInfo;
        }

        public bool SetMSG(MSGType type, object msg = null)
        {//插件向主程序发送消息
            try
            {
                // Any exception from the dispatch becomes false, so the caller learns only whether
                // the message went out.
                mMSGDispatchType.dispatch_func(type, msg);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void SetMSGDispatcher(string id, MSGDispatchType MSGDispatch)
        {
            if (id != PlugID) return;
            mMSGDispatchType = MSGDispatch;
        }
    }
}
