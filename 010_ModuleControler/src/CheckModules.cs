/*
 * Reads a plugin's descriptor from a DLL without leaving that DLL loaded here. A temporary
 * AppDomain is created, and a ProxyObject inside it loads the file and calls GetPluginData on
 * ZALDANODeviceController in MySettings.ModuleNameSpace. The domain is then unloaded, and any
 * failure yields null.
 */
using System;
using PriraVik;

namespace ModuleControler
{
    public class CheckModules : MarshalByRefObject
    {
        public ZALDANOPluginCheckData JDMCheckModules(String path)
        {
            ZALDANOPluginCheckData retPlugin=null;
            AppDomain appDomain = null;
            try
            {
                // Each call gets its own domain, so unloading it frees the probed assembly.
                appDomain = AppDomain.CreateDomain("domain1");
                ProxyObject po = (ProxyObject)appDomain.CreateInstanceFromAndUnwrap(
                    "ModuleControler.dll",
                    "ModuleControler.ProxyObject"
                    );
                po.LoadAssembly(path);
                string typeName = MySettings.ModuleNameSpace + ".ZALDANODeviceController";
                string methName = "GetPluginData";
                object obj = null;
                // The bool result is ignored: obj stays null when the type or method is missing,
                // and the cast below turns that into a null return.
                po.Invoke(typeName, methName, ref obj);

                // The result crosses the domain boundary, so ZALDANOPluginCheckData has to be
                // serializable or marshal-by-ref; any other return type becomes null.
                retPlugin = obj as ZALDANOPluginCheckData;
            }
            catch (Exception e)
            {
            }
            finally
            {
                try
                {
                    if (appDomain != null)
                        AppDomain.Unload(appDomain);
                }
                catch (Exception ex)
                {
                }
            }
            return retPlugin;
        }
    }
}
