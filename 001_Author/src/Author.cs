/*
 * Puts the authorization panel into the host as a plug-in. The constructor builds the per-language
 * names, GetInfo hands them to the host, and Show places a new MainForm in the host's Grid. Every
 * method that takes an id returns at once unless the id equals PlugID, so calls meant for another
 * plug-in are ignored. SetMSG reaches the host only through the dispatcher stored by
 * SetMSGDispatcher, so it returns true only after that call. The language and device info passed
 * in are stored but not read in this class.
 */
using DataType;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using PriraVik;
using Log;

namespace Author
{
    /// <summary>
    /// 设备授权插件：在主界面里显示授权界面 MainForm，选择授权文件并通过串口下发给配合器。
    /// </summary>
    [Serializable]
    public class ZALDANOPlugin : MarshalByRefObject
    {
        /// <summary>
        /// The last constructed instance, i.e. the one the host keeps and gives the dispatcher to.
        /// </summary>
        public static ZALDANOPlugin PluginInstance = null;
        /// <summary>
        /// Compared with the id of each host call, and reported by GetInfo as this plug-in's ID.
        /// </summary>
        private string PlugID = "b736782f-999b-4be5-9a93-259a218bff11";
        private string PlugVer = "1.0.0.0";
        /// <summary>
        /// GetInfo sends this to the host as UTF-8 bytes.
        /// </summary>
        private string Features = "ZALDANO,Author";
        private List<LangType> LangList = new List<LangType>();
        private MainForm mf;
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
                // InitLangType returns the loaded object, which replaces the empty one. If loading
                // fails here, control jumps to the catch and LangList stays empty.
                langTypeMoudules = langTypeMoudules.InitLangType<LangTypeMoudules>(langTypeMoudules);

                Dictionary<string, string> plugTitleDic = langTypeMoudules.getProperties<TitleName>(langTypeMoudules.modulesInfo.authorModule.titleName);
                Dictionary<string, string> plugTooltipDic = langTypeMoudules.getProperties<TooltipStr>(langTypeMoudules.modulesInfo.authorModule.tooltipStr);

                // A language becomes a LangType only when it has both a title and a tooltip. For
                // example, titles for zh-CN and en-US with a tooltip only for en-US give one
                // entry.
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

            // This is set even when loading failed, so the instance is still published.
            PluginInstance = this;
        }

        public ZALDANOPluginCheckData GetInfo()
        {//插件客户端通过这个函数获取特征字，插件名和支持的语言
            return new ZALDANOPluginCheckData
            {
                Features = Encoding.UTF8.GetBytes(Features),
                NameList = LangList,
                Version = PlugVer,
                ID = PlugID,
                Img = null,
            };
        }

        public void Show(string id, Object ParentForm, ShowType show, LangType lang, PriraVik.DevInfo devInfo)
        {//显示插件窗口
            try
            {
                if (id != PlugID) return;
                mCurrentLang = lang;
                // If ParentForm is not a Grid, parentGrid is null, Clear throws, and the exception
                // is only logged.
                Grid parentGrid = ParentForm as Grid;
                parentGrid.Children.Clear();

                // Each Show builds a fresh MainForm, and that is the one SetLanguage refreshes
                // afterwards.
                mf = new MainForm();
                parentGrid.Children.Add(mf);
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
            // The panel exists only once Show has run.
            if (mf != null)
            {
                mf.refreshUI();
            }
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
                // Throws while no dispatcher is set or when the handler fails. Either way the
                // exception stops here and the caller gets false.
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
