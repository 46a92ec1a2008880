/*
 * Registers the MainFrom panel with the host as a plug-in. The constructor builds the language
 * list from the moreMoudule titles and tooltips, GetInfo returns that list with the feature bytes,
 * version and ID, and Show replaces the contents of the host's Grid with a new MainFrom. Methods
 * that take an id return at once unless it equals PlugID. SetMSG relays to the dispatcher set by
 * SetMSGDispatcher and returns false on any failure.
 */
using DataType;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using PriraVik;
using Log;

namespace Other
{
    /// <summary>
    /// 更多插件：在主界面里显示 MainFrom：视频、用户反馈、官网、公告和保修信息。
    /// </summary>
    [Serializable]
    public class ZALDANOPlugin : MarshalByRefObject
    {
        /// <summary>
        /// The last constructed instance, i.e. the one the host keeps and gives the dispatcher to.
        /// </summary>
        public static ZALDANOPlugin PluginInstance = null;
        /// <summary>
        /// Compared with the id of every host call and reported by GetInfo.
        /// </summary>
        private string PlugID = "19a0506d-6ac7-49fa-a537-2c090d1ee011";
        private string PlugVer = "1.0.0.0";
        private string Features = "ZALDANO,Other";
        private List<LangType> LangList = new List<LangType>();
        private MainFrom mf;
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

                // Reads the More module's names. If this throws, the catch logs it and leaves the
                // list empty.
                Dictionary<string, string> plugTitleDic = langTypeMoudules.getProperties<TitleName>(langTypeMoudules.modulesInfo.moreMoudule.titleName);
                Dictionary<string, string> plugTooltipDic = langTypeMoudules.getProperties<TooltipStr>(langTypeMoudules.modulesInfo.moreMoudule.tooltipStr);

                // A language is offered only if it has both a title and a tooltip. For example,
                // three titles with two matching tooltips give two entries.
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

            // Assigned after the try, so the instance is published even when the names failed to
            // load.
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
                // A non-Grid parent makes this null, so Clear throws and the error is only logged.
                Grid parentGrid = ParentForm as Grid;
                parentGrid.Children.Clear();

                mf = new MainFrom();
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
                // Refreshes the panel texts for the language just stored.
                mf.UpadateUI();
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
                // Fails with an exception when no dispatcher is set or the handler throws; the
                // catch turns that into false.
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
