/*
 * Shows the 48-account panel as a plug-in inside a container the host provides. The constructor
 * fills LangList from this module's titles and tooltips and stores itself in PluginInstance.
 * GetInfo reports those names with the feature bytes and PlugID. Show replaces the children of the
 * given Grid with a new JMAccountView held in mf. SetLanguage and UpdateDeviceInfo act on that
 * view, so Show must have run before them. Each method that takes an id returns at once for any
 * other ID, and SetMSG reaches the host only through the dispatcher stored by SetMSGDispatcher.
 */
using DataType;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using PriraVik;
using Log;

namespace PELTEFEN
{
    /// <summary>
    /// 48 账户插件：配合器的 48 账户信息和充值
    /// </summary>
    [Serializable]
    public class ZALDANOPlugin : MarshalByRefObject
    {
        /// <summary>
        /// The last constructed instance, i.e. the one the host keeps and gives the dispatcher to.
        /// </summary>
        public static ZALDANOPlugin PluginInstance = null;
        private string PlugID = "e76c52c6-560f-48f0-b368-3ac40f1afa5a";
        private List<LangType> LangList = new List<LangType>();
        private JMAccountView mf;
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

                Dictionary<string, string> plugTitleDic = langTypeMoudules.getProperties<TitleName>(langTypeMoudules.modulesInfo.jmMoudule.titleName);
                Dictionary<string, string> plugTooltipDic = langTypeMoudules.getProperties<TooltipStr>(langTypeMoudules.modulesInfo.jmMoudule.tooltipStr);

                // A language is listed only when it has both a title and a tooltip; one that lacks
                // either is dropped without notice.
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

            PluginInstance = this;
        }

        public ZALDANOPluginCheckData GetInfo()
        {//插件客户端通过这个函数获取特征字，插件名和支持的语言
            return new ZALDANOPluginCheckData
            {
                Features = Encoding.UTF8.GetBytes("ZALDANO,PELTEFEN"),
                NameList = LangList,
                Version = "1.0.0.0",
                ID = PlugID,
            };
        }

        public void Show(string id, Object ParentForm, ShowType show, LangType lang, PriraVik.DevInfo devInfo)
        {//显示插件窗口
            try
            {
                if (id != PlugID) return;
                mCurrentLang = lang;
                // ParentForm must be a Grid: any other object makes the cast give null, and the
                // exception that follows is logged while nothing is shown.
                Grid parentGrid = ParentForm as Grid;
                // Clearing first removes whatever the grid held before, including the view from an
                // earlier Show, so it holds only the new view.
                parentGrid.Children.Clear();

                mf = new JMAccountView();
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
            mf.UpdateUI();
        }

        public void UpdateDeviceInfo(string id, PriraVik.DevInfo devInfo)
        {//更新设备信息
            if (id != PlugID) return;

            mDevInfo = devInfo;
            switch (devInfo.connetType)//配合器连上时查询 48 账户，断开时清空
            {
                case ZALDANOConnetType.ConnetDev:
                    mf.DevConnet();
                    break;
                case ZALDANOConnetType.OffConnetDev:
                    mf.DevOffConnet();
                    break;
                // Other connection states change only the stored device info.
                default:
                    break;
            }
        }

        public bool SetMSG(MSGType type, object msg = null)
        {//插件向主程序发送消息
            try
            {
                // Exceptions from the dispatch are caught and reported as false.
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
