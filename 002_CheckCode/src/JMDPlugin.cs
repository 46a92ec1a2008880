/*
 * Connects this plugin to its host and shows its login screen. The constructor builds a list of
 * languages from the language modules, pairing each title with the tooltip under the same key, and
 * publishes the instance through a static field. Most host calls carry an id; a call whose id
 * differs from PlugID returns without effect. GetInfo packs the plugin's metadata and logo for the
 * host. Show mounts the shared MainFrom control into the Grid the host supplies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;
using PriraVik;
using System.Windows.Controls;
using System.Drawing.Drawing2D;
using System.Windows;  

namespace CheckCode
{
    [Serializable]
    public class ZALDANOPlugin:MarshalByRefObject
    {
        /// <summary>
        /// The constructor and GetInfo do not compare ids; SetMSGDispatcher, Show, SetLanguage and
        /// UpdateDeviceInfo do, and each returns with no change when the id does not match.
        /// </summary>
        private string PlugID = "ac344fa4-ef0e-40c5-9151-34c423c31b34";
        /// <summary>
        /// Assigned at the end of the constructor, so it holds the most recently built instance.
        /// </summary>
        public static ZALDANOPlugin PluginInstance = null;

        private List<LangType> LangList;
        MSGDispatchType mMSGDispatchType;
        LangType mCurrentLang;
        DevInfo mDevInfo;

        public ZALDANOPlugin() 
        {
            LangList = new List<LangType>();            

            // 宿主在同一个 try 中加载全部插件，语言文件缺失或不完整时不能抛出
            try
            {
                DataType.LangTypeMoudules langTypeMoudules = new DataType.LangTypeMoudules();
                DataType.LangTypeMoudules Exemple = (DataType.LangTypeMoudules)langTypeMoudules.InitLangType(langTypeMoudules);

                var dirTitle = Exemple.getProperties<DataType.TitleName>(Exemple.modulesInfo.checkCodeMoudule.titleName);
                var dirTooltip = Exemple.getProperties<DataType.TooltipStr>(Exemple.modulesInfo.checkCodeMoudule.tooltipStr);

                // Titles drive the loop, so a title key that has no tooltip makes the indexer
                // throw; the entries added before that key stay in LangList.
                foreach (string key in dirTitle.Keys)
                {
                    LangList.Add(new LangType(key, dirTitle[key], dirTooltip[key]));
                }
            }
            catch (Exception ex)
            {
                Log.ZALDANOLog.WriteLog(ex);
            }
            // Outside the try so the instance is published even when language loading fails.
            PluginInstance = this;
        }

        public void SetMSGDispatcher(String id, MSGDispatchType MSGDispatch)
        {
            if (id != PlugID)
            {
                return ;
            }
            mMSGDispatchType = MSGDispatch;
        }

        /// <summary>
        /// Returns false whenever the dispatch throws, including when SetMSGDispatcher has not yet
        /// stored a dispatcher for this id.
        /// </summary>
        public bool SetMSG(MSGType type, Object msg = null)
        {
            try
            {
                mMSGDispatchType.dispatch_func(type,msg);
                return true;
            }
            catch (Exception ex)
            {

            }
            return false;
        }

        private byte[] LoadImg()
        {
            try
            {
                using (Bitmap bm =  CheckCode.Properties.Resources.logo)
                using (MemoryStream MS = new MemoryStream())
                {
                    // Saving in the bitmap's own RawFormat keeps the resource's original encoding
                    // instead of converting it.
                    bm.Save(MS, bm.RawFormat);
                    byte[] img = MS.ToArray();
                    MS.Close();
                    return img;
                }
            }
            catch (Exception E)
            {
                
            }
            // Reached only after an exception, so GetInfo can hand the host a null Img.
            return null;
        }

        public ZALDANOPluginCheckData GetInfo()
        {
            ZALDANOPluginCheckData info = new ZALDANOPluginCheckData();
            info.Features = Encoding.UTF8.GetBytes("JMD,kidsbox");
            info.NameList = LangList;
            info.Version = "1.0.0.0";
            info.ID = PlugID;
            info.TooltipStr = "显示鉴定信息";
            info.Img = LoadImg();
            return info;
        }

        public void Show(string id, Object ParentForm, ShowType show, LangType lang, DevInfo devInfo)
        {
            try
            {
                if (id != PlugID)
                {
                    return;
                }
                mCurrentLang = lang;

                // If ParentForm is not a Grid, grid is null and the Clear call throws; the catch
                // below logs it.
                Grid grid = ParentForm as Grid;
                grid.Children.Clear();
                grid.Children.Add(MainFrom.Instance);
                // Resetting puts a fresh LoginView in place every time the page is shown, so
                // earlier content does not persist.
                MainFrom.Instance.reSetContent();
            }
            catch (Exception ex)
            {
                Log.ZALDANOLog.WriteLog(ex);
            }

        }

        public void SetLanguage(String id, LangType lang)
        {
            if (id != PlugID)
            {
                return;
            }
            mCurrentLang = lang;
        }

        public void UpdateDeviceInfo(String id, DevInfo devInfo)
        {
            if (id != PlugID)
            {
                return;
            }
            mDevInfo = devInfo;
        }
    }
}
