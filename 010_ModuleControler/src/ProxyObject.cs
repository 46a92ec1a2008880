/*
 * Lives in the AppDomain that creates it, so callers in other domains reach it through a proxy
 * while the loaded assembly stays on this side. LoadAssembly must run before Invoke, or Invoke
 * returns false.
 */
using System;
using System.Reflection;
using PriraVik;
using Log;

namespace ModuleControler
{
    //通过该代理可以加载DLL并卸载
    public class ProxyObject : MarshalByRefObject
    {
        private Assembly assembly;

        //调用该方法，加载DLL文件
        public void LoadAssembly(string path)
        {
            try
            {
                // On failure the field keeps its earlier value, which is null on a fresh proxy.
                assembly = Assembly.LoadFile(path);
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog("Load DLL file error: " + e);
            }
        }

        //调用该方法创建实例并调用实例方法，最后尽量把调用结果返回到方法的ref参数
        public bool Invoke(string fullClassName, string methodName, ref object result)
        {
            try
            {
                if (assembly == null)
                    return false;
                Type type = assembly.GetType(fullClassName);

                if (type == null)
                    return false;
                MethodInfo methodinfo = type.GetMethod(methodName);
                if (methodinfo == null)
                    return false;
                object obj = Activator.CreateInstance(type);
                // Only parameterless methods work, because no arguments are passed, and every call
                // creates a new instance. On any false return, result is left untouched.
                result = methodinfo.Invoke(obj, null);
                return true;
            }
            catch (Exception e)
            {
                ZALDANOLog.WriteLog("Invoke method error: " + e);
            }
            return false;
        }
    }
}
