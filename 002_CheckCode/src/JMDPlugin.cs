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
    public class JMDPlugin:MarshalByRefObject
    {
        private string PlugID = "ac344fa4-ef0e-40c5-9151-34c423c31b34";
        public static JMDPlugin PluginInstance = null;

        private List<LangType> LangList;
        MSGDispatchType mMSGDispatchType;
        LangType mCurrentLang;
        DevInfo mDevInfo;

        public JMDPlugin() 
        {
            LangList = new List<LangType>();            

            DataType.LangTypeMoudules langTypeMoudules = new DataType.LangTypeMoudules();
            DataType.LangTypeMoudules Exemple = (DataType.LangTypeMoudules)langTypeMoudules.InitLangType(langTypeMoudules);

            var dirTitle = Exemple.getProperties<DataType.TitleName>(Exemple.modulesInfo.checkCodeMoudule.titleName);
            var dirTooltip = Exemple.getProperties<DataType.TooltipStr>(Exemple.modulesInfo.checkCodeMoudule.tooltipStr);

            foreach (string key in dirTitle.Keys)
            {
                LangList.Add(new LangType(key, dirTitle[key], dirTooltip[key]));
            }
            PluginInstance = this;
        }

        public void SetMSGDispather(String id, MSGDispatchType MSGDispatch)
        {
            if (id != PlugID)
            {
                return ;
            }
            mMSGDispatchType = MSGDispatch;
        }

        public bool SetMSG(MSGType type, Object msg)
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
                Bitmap bm =  CheckCode.Properties.Resources.logo;
                MemoryStream MS = new MemoryStream();
                bm.Save(MS, bm.RawFormat);
                byte[] img = MS.GetBuffer();
                MS.Close();
                return img;
            }
            catch (Exception E)
            {
                
            }
            return null;
        }

        public JMDPluginCheckData GetInfo()
        {
            JMDPluginCheckData info = new JMDPluginCheckData();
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

                Grid grid = ParentForm as Grid;
                grid.Children.Clear();
                UserLogin login = new UserLogin();
                grid.Children.Add(login);
            }
            catch (Exception ex)
            {
            }

        }

        public void SetLang(String id, LangType lang)
        {
            if (id != PlugID)
            {
                return;
            }
            mCurrentLang = lang;
        }

        public void UpdateDevInfo(String id, DevInfo devInfo)
        {
            if (id != PlugID)
            {
                return;
            }
            mDevInfo = devInfo;
        }
    }
}
