/*
 * Finds device plugin DLLs, checks them and drives them by reflection. SearchModules lists a
 * directory, by default MySettings.ModuleDir under the current directory, and keeps only fixed
 * file names for the Bluetooth or USB model type. SetMoudle probes each of these in a throwaway
 * domain and passes accepted ones to the callback from setModulesFunc. LoadModules later loads a
 * chosen DLL into the current domain and fills in the instance and method handles. The Show,
 * language, device-info and dispatcher calls then invoke those handles, with the plugin ID as the
 * first argument.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using PriraVik;
using System.Reflection;
using Log;



namespace ModuleControler
{
    public class ZALDANOModuleControler
    {
        /// <summary>
        /// Receives every plugin that passes SetMoudle; while it is null, found plugins are
        /// silently discarded.
        /// </summary>
        private LoadModulesFunc loadModulesFunc;

        public void setModulesFunc(LoadModulesFunc func)
        {
            loadModulesFunc = func;
        }

        public delegate void LoadModulesFunc(ZALDANOPluginData plugindata);

        public void SearchModules(String PluginDir, int type)
        {
            try
            {
                DirectoryInfo dir=new DirectoryInfo(PluginDir);
                // Only the top level of the directory is listed. A missing directory throws, and
                // the outer catch logs it, so nothing is reported.
                FileInfo[] files =  dir.GetFiles();
                foreach (FileInfo di in files)
                {
                   
                    // One failing file is logged and the scan continues with the next.
                    try
                    {
                        if (type == (int)ModelType.BlueTooth)
                        {
                            // Names must match exactly and case-sensitively, so
                            // decodedevicelibbt.dll is skipped. A type value that is neither
                            // BlueTooth nor USB matches no file.
                            if (di.Name.Equals("DecodeDeviceLibBt.dll") ||
                                           di.Name.Equals("DecodeDeviceLibBPG.dll") ||
                                           di.Name.Equals("DecodeDeviceLibER.dll") ||
                                           di.Name.Equals("DecodeDeviceLibGlu.dll")||
                                           di.Name.Equals("DecodeDeviceLibBP.dll")||
                                           di.Name.Equals("DecodeDeviceLibTemp.dll")||
                                           di.Name.Equals("DecodeDeviceLibWt.dll"))
                            {
                                SetMoudle(di.FullName);
                            }
                        }
                        else if (type == (int)ModelType.USB)
                        {
                            if (di.Name.Equals("DecodeDeviceLibBp80.dll") ||
                                di.Name.Equals("DecodeDeviceLibDif130.dll"))
                            {
                                SetMoudle(di.FullName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ZALDANOLog.WriteLog(ex);
                    }

                }

            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
        }

        public void SetMoudle(String FullName)
        {
            CheckModules cModule = new CheckModules();
            ZALDANOPluginCheckData plugin = cModule.JDMCheckModules(FullName);
            if (plugin != null)
            {
                // The UTF-8 text of Features must equal MySettings.JDMFeatures exactly:
                // zh-CN,en-US passes, but en-US,zh-CN is rejected. A null Features array makes
                // GetString throw.
                if (Encoding.UTF8.GetString(plugin.Features) != MySettings.JDMFeatures)
                {
                    return;
                }
                ZALDANOPluginData zaldanoPlugin = new ZALDANOPluginData();
                zaldanoPlugin.ID = plugin.ID;
                // Path is kept so that LoadModules can reload the DLL, since the probe domain is
                // already gone.
                zaldanoPlugin.Path = FullName;
                zaldanoPlugin.NameList = plugin.NameList;
                zaldanoPlugin.Version = plugin.Version;
                zaldanoPlugin.Img = plugin.Img;
                zaldanoPlugin.TootipStr = plugin.TooltipStr;
                zaldanoPlugin.TitleName = plugin.titleName;

                if (loadModulesFunc != null)
                {
                    loadModulesFunc(zaldanoPlugin);
                }
            }
        }

        public void SearchModules(int type)
        {
            try
            {
                String PluginDir = System.Environment.CurrentDirectory;
                // The path is relative to the process's working directory, which can differ from
                // the executable's folder.
                PluginDir = PluginDir + "\\" + MySettings.ModuleDir ;
                SearchModules(PluginDir, type);
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
        }

        public bool LoadModules(ref ZALDANOPluginData PluginData)
        {
                        
            try
            {
                // LoadFrom loads into the current domain, so unlike the probe this assembly stays
                // loaded for the life of the domain.
                Assembly ass = Assembly.LoadFrom(PluginData.Path);
                string typeName = MySettings.ModuleNameSpace + ".ZALDANODeviceController";
                Type type = ass.GetType(typeName);

                // Only the type is checked. Any of the four GetMethod lookups may still be null,
                // and that surfaces later as a logged exception in the invoking method.
                if (type == null)
                {
                    return false;
                }

                PluginData.miShow = type.GetMethod("Show");
                PluginData.miSetLang = type.GetMethod("SetLanguage");
                PluginData.miUpdateDevInfo = type.GetMethod("UpdateDeviceInfo");
                PluginData.miSetMSGDispatcher = type.GetMethod("SetMSGDispatcher");

                PluginData.Instance = Activator.CreateInstance(type);

                return true;
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog(e);
            }
            return false;
        }

        public void ShowModule(ZALDANOPluginData PluginData, Object Parent, ShowType show, LangType lang, DevInfo devInfo)
        {
            try
            {
                // The argument order must match the plugin's Show signature; a count or type
                // mismatch throws and is logged. Exceptions raised inside the plugin arrive
                // wrapped in TargetInvocationException.
                Object[] param = new Object[5];
                param[0] = PluginData.ID;
                param[1] = Parent;
                param[2] = show;
                param[3] = lang;
                param[4] = devInfo;

                PluginData.miShow.Invoke(PluginData.Instance, param);
            }

            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }

        }

        public void SetLanguage(ZALDANOPluginData PluginData, LangType lang)
        {
            try
            {
                Object[] param = new Object[2];
                param[0] = PluginData.ID;
                param[1] = lang;
                // If LoadModules has not filled in miSetLang and Instance, this throws and the
                // exception is only logged.
                PluginData.miSetLang.Invoke(PluginData.Instance, param);


            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
        }

        public void UpdateDevInfo(ZALDANOPluginData PluginData, DevInfo devInfo)
        {
            try
            {
                Object[] param = new Object[2];
                param[0] = PluginData.ID;
                param[1] = devInfo;
                // Failures here are only logged, and the void return gives the caller no signal.
                PluginData.miUpdateDevInfo.Invoke(PluginData.Instance, param);

            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
        }

        public void SetMSGDispatcher(ZALDANOPluginData PluginData, MSGDispatchType MSGDispatch)
        {
            try
            {
                Object[] param = new Object[2];
                param[0] = PluginData.ID;
                param[1] = MSGDispatch;
                PluginData.miSetMSGDispatcher.Invoke(PluginData.Instance, param);

            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
        }

    }
}
