/*
 * Shows the firmware update view CydeVoUpdate as a plug-in inside a host-provided Grid and passes
 * device and language changes on to it. The constructor builds LangList from the gjsj module's
 * titles and tooltips and records itself in PluginInstance. GetInfo returns those names with the
 * bytes of Features, PlugVer and PlugID. Show creates the view and keeps it in mf, which
 * SetLanguage and UpdateDeviceInfo then call, so Show has to run before them. Calls with any other
 * id are ignored.
 */
using DataType;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using PriraVik;
using CydeVo;
namespace GJSJ
{
    /// <summary>
    /// 固件升级插件：在主界面里显示配合器的固件升级界面 CydeVoUpdate。主界面的升级标签和新版本
    /// 对话框按 ID "icx26" 打开它。
    /// </summary>
    [Serializable]
    public class ZALDANOPlugin : MarshalByRefObject
    {
        /// <summary>
        /// 最后构造的实例，界面通过它向主程序发消息。
        /// </summary>
        public static ZALDANOPlugin PluginInstance = null;
        private string PlugID = "icx26";
        private string PlugVer = "1.0.0.0";
        private string Features = "zh-CN,en-US";
        private List<LangType> LangList = new List<LangType>();
        private CydeVoUpdate mf;
        private LangType mCurrentLang;
        private PriraVik.DevInfo mDevInfo;
        private MSGDispatchType mMSGDispatchType;

        public ZALDANOPlugin()
        {
            // Unlike the lookups below, errors while reading the language modules are not caught
            // here and reach the code that constructs the plug-in.
            LangTypeMoudules langTypeMoudules = new LangTypeMoudules();
            langTypeMoudules = langTypeMoudules.InitLangType<LangTypeMoudules>(langTypeMoudules);

            Dictionary<string, string> plugTitleDic = langTypeMoudules.getProperties<TitleName>(langTypeMoudules.modulesInfo.gjsjMoudule.titleName);
            Dictionary<string, string> plugTooltipDic = langTypeMoudules.getProperties<TooltipStr>(langTypeMoudules.modulesInfo.gjsjMoudule.tooltipStr);

            foreach (var lang in plugTitleDic.Keys)
            {
                try
                {
                    // plugTooltipDic[lang] throws when a language has a title but no tooltip, and
                    // the catch skips that language, so both texts must exist for it to be listed.
                    LangList.Add(new LangType(lang, plugTitleDic[lang], plugTooltipDic[lang]));
                }
                catch (Exception)
                {
                    continue;
                }
            }

            PluginInstance = this;
        }

        public PriraVik.ZALDANOPluginCheckData GetInfo()
        {//插件客户端通过这个函数获取特征字，插件名和支持的语言
            return new PriraVik.ZALDANOPluginCheckData
            {
                Features = Encoding.UTF8.GetBytes(Features),
                NameList = LangList,
                Version = PlugVer,
                ID = PlugID,
                Img = null,
            };
        }

        public void Show(string id, Object ParentForm, PriraVik.ShowType show, LangType lang, PriraVik.DevInfo devInfo)
        {//显示插件窗口
            try
            {
                if (id != PlugID) return;
                mCurrentLang = lang;
                // A ParentForm that is not a Grid makes parentGrid null; the exception that
                // follows is swallowed without logging and nothing is shown.
                Grid parentGrid = ParentForm as Grid;
                parentGrid.Children.Clear();

                mf = new CydeVoUpdate();
                parentGrid.Children.Add(mf);
            }
            catch (Exception)
            {
            }
        }

        public void SetLanguage(string id, LangType lang)
        {//设置显示语言
            if (id != PlugID) return;
            mf.setLang();
            mCurrentLang = lang;
        }

        public void UpdateDeviceInfo(string id, PriraVik.DevInfo devInfo)
        {//更新设备信息
            if (id != PlugID) return;

            mDevInfo = devInfo;
            switch (devInfo.connetType)//更新设备连接信息时相应通知插件
            {
                case ZALDANOConnetType.ConnetDev:
                    // On connection the view gets the full device info to refresh from; on
                    // disconnection it is only told that the device is gone.
                    mf.DevUpdaInfoRefresh(mDevInfo);
                    break;
                case ZALDANOConnetType.OffConnetDev:
                    mf.DevOffConnet();
                    break;
                default:
                    break;
            }
        }

        public bool SetMSG(MSGType type, object msg = null)
        {//插件向主程序发送消息
            try
            {
                // Any exception from the dispatch is swallowed and returned as false.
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
