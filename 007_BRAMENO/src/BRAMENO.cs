/*
 * Exposes a plugin object that a host can use by reference across application domains, and wraps
 * its embedded bitmaps in a lazily created resource manager. The constructor builds the language
 * list, and GetInfo reports it to the host together with the features, version, ID and logo bytes.
 * Show must run first, because it creates the view that SetLanguage and UpdateDeviceInfo call
 * into. Host calls carrying an id other than PlugID are ignored, and SetMSG relays messages
 * through whatever dispatcher SetMSGDispatcher last stored.
 */
using DataType;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Controls;
using PriraVik;
using System.IO;
using System.Windows;
using BRAMENO.Properties;
using NorviRio;
namespace BRAMENO
{
    [Serializable]
    public class ZALDANOPlugin : MarshalByRefObject
    {
        /// <summary>
        /// Points at the most recently constructed instance, because the constructor assigns it as
        /// its last step.
        /// </summary>
        public static ZALDANOPlugin PluginInstance = null;
        private string PlugID = BRAMENOStr.PlugID;
        /// <summary>
        /// Holds one entry for each title key that also has a tooltip under the same key.
        /// </summary>
        private List<LangType> LangList = new List<LangType>();
        private XBUpdateView mf;
        private LangType mCurrentLang;
        private PriraVik.DevInfo mDevInfo;
        private MSGDispatchType mMSGDispatchType;
        public string PCNotice = "";
        public string langType = "";

        public ZALDANOPlugin()
        {
            LangTypeMoudules langTypeMoudules = new LangTypeMoudules();
            // InitLangType returns the initialized object, which replaces the freshly constructed
            // local.
            langTypeMoudules = langTypeMoudules.InitLangType<LangTypeMoudules>(langTypeMoudules);

            Dictionary<string, string> plugTitleDic = langTypeMoudules.getProperties<TitleName>(langTypeMoudules.modulesInfo.bramenoMoudule.titleName);
            Dictionary<string, string> plugTooltipDic = langTypeMoudules.getProperties<TooltipStr>(langTypeMoudules.modulesInfo.bramenoMoudule.tooltipStr);

            // Suppose titles hold "en" and "zh" but tooltips hold only "en": the "zh" lookup
            // throws KeyNotFoundException, the catch skips it, and only "en" is added.
            foreach (var lang in plugTitleDic.Keys)
            {
                try
                {
                    LangList.Add(new LangType(lang, plugTitleDic[lang], plugTooltipDic[lang]));
                }
                catch (Exception)
                {
                    continue;
                }
            }

            PluginInstance = this;
        }
        private byte[] LoadImg()
        {
            try
            {
                // The property fetches the bitmap from the resource manager on each call, so
                // disposing it after saving does not affect later calls.
                System.Drawing.Bitmap image = BRAMENO.Properties.Resource.logo;

                MemoryStream ms = new MemoryStream();
                // Saving with RawFormat keeps the image's original encoding in the returned bytes.
                image.Save(ms, image.RawFormat);
                image.Dispose();
                byte[] buffer = ms.ToArray();
                ms.Close();
                return buffer;
            }
            catch (Exception)
            {
                // Any failure, such as a missing logo resource, leaves the reported Img as null.
                return null;
            }
        }

        public PriraVik.ZALDANOPluginCheckData GetInfo()
        {//插件客户端通过这个函数获取特征字，插件名和支持的语言
            // LoadImg runs again on every call, so each call returns a new byte array.
            return new PriraVik.ZALDANOPluginCheckData
            {
                Features = Encoding.UTF8.GetBytes(BRAMENOStr.Features),
                NameList = LangList,
                Version = BRAMENOStr.PlugVer,
                ID = PlugID,
                Img = LoadImg(),
            };
        }

        public void Show(string id, Object ParentForm, PriraVik.ShowType show, LangType lang, PriraVik.DevInfo devInfo)
        {//显示插件窗口
            try
            {
                if (id != PlugID) return;
                mCurrentLang = lang;
                // ParentForm must be a Grid; otherwise the cast yields null, Clear throws, the
                // catch swallows it, and mf keeps its previous value.
                Grid parentGrid = ParentForm as Grid;
                // Removes every existing child of the host grid, so only this plugin's view
                // remains visible.
                parentGrid.Children.Clear();

                // Each Show replaces mf with a new view, and later calls act on that newest one.
                mf = new XBUpdateView();
                parentGrid.Children.Add(mf);
            }
            catch (Exception)
            {
            }
        }

        public void SetLanguage(string id, LangType lang)
        {//设置显示语言
            if (id != PlugID) return;
            // Depends on an earlier successful Show, because mf is assigned only there.
            mf.refreshUI();
            mCurrentLang = lang;
        }

        public void UpdateDeviceInfo(string id, PriraVik.DevInfo devInfo)
        {//更新设备信息
            if (id != PlugID) return;

            mDevInfo = devInfo;
            // Other connection states only store devInfo and send nothing to the view.
            switch (devInfo.connetType)//更新设备连接信息时相应通知插件
            {
                case ZALDANOConnetType.ConnetDev:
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
                // Any exception from the dispatch, including calling it before a dispatcher was
                // set, is turned into a false return.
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
            // Must be called before SetMSG can deliver anything.
            mMSGDispatchType = MSGDispatch;
        }
    }
}

namespace BRAMENO.Properties
{
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource
    {

        /// <summary>
        /// Created on first access to ResourceManager and reused after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// While this is null, lookups use the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    // The base name has to match the embedded .resources name, or every GetObject
                    // call fails.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BRAMENO.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap close1
        {
            get
            {
                // A missing entry makes GetObject return null, and the cast passes that null on to
                // the caller.
                object obj = ResourceManager.GetObject("close1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap close2
        {
            get
            {
                object obj = ResourceManager.GetObject("close2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap left_selece_01
        {
            get
            {
                object obj = ResourceManager.GetObject("left_selece_01", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap logo {
            get {
                object obj = ResourceManager.GetObject("logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
