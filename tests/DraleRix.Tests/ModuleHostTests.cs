/*
 * Tests how the host drives plug-ins. An object with Show, SetLanguage, UpdateDeviceInfo and
 * SetMSGDispatcher is wrapped by ModuleManager.GetModule and called through
 * ZALDANOModuleControler. SearchModules scans a folder of DLLs and keeps only listed names whose
 * features suit the host. The DLLs are compiled during the test with CSharpCodeProvider, so the
 * test decides what their GetPluginData returns.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.CSharp;
using ModuleControler;
using PriraVik;
using Xunit;

namespace DraleRix.Tests
{
    public class ModuleHostTests
    {
        /// <summary>
        /// A plug-in as the host sees it: the four methods it looks up by name.
        /// </summary>
        public class RecordingPlugin
        {
            /// <summary>
            /// The list is static and outlives each run, so the test clears it before use.
            /// </summary>
            public static List<string> Calls = new List<string>();
            public MSGDispatchType Dispatcher;

            public void Show(string id, Object ParentForm, ShowType show, LangType lang, DevInfo devInfo)
            {
                // Each call records its id and arguments in one string, so order and content are
                // checked in a single assertion.
                Calls.Add("Show " + id + " " + ParentForm + " " + show + " " + lang.code + " " + devInfo.devCode);
            }

            public void SetLanguage(string id, LangType lang)
            {
                Calls.Add("SetLanguage " + id + " " + lang.code);
            }

            public void UpdateDeviceInfo(string id, DevInfo devInfo)
            {
                Calls.Add("UpdateDeviceInfo " + id + " " + devInfo.connetType);
            }

            public void SetMSGDispatcher(string id, MSGDispatchType MSGDispatch)
            {
                Dispatcher = MSGDispatch;
            }
        }

        [Fact]
        public void HostDrivesAPluginByNameAndHearsItsMessages()
        {
            RecordingPlugin.Calls.Clear();
            RecordingPlugin t = new RecordingPlugin();
            // The check data's ID becomes the first argument of every call the host makes, which
            // is why "icx1" starts each expected string.
            ZALDANOPluginData pd = new ModuleManager().GetModule(ref t, new ZALDANOPluginCheckData { ID = "icx1", titleName = "title" });
            ZALDANOModuleControler host = new ZALDANOModuleControler();
            List<string> received = new List<string>();
            LangType lang = new LangType("zh-CN", "名称", "提示");

            host.SetMSGDispatcher(pd, new MSGDispatchType((type, msg) => received.Add(type + " " + msg)));
            host.ShowModule(pd, "grid", ShowType.Normal, lang, new DevInfo { devCode = "1-2-3" });
            host.SetLanguage(pd, lang);
            host.UpdateDevInfo(pd, new DevInfo { connetType = ZALDANOConnetType.ConnetDev });
            ((RecordingPlugin)pd.Instance).Dispatcher.dispatch_func(MSGType.LockHost, LockHostType.Lock);

            Assert.Equal(new[] { "Show icx1 grid Normal zh-CN 1-2-3", "SetLanguage icx1 zh-CN", "UpdateDeviceInfo icx1 ConnetDev" }, RecordingPlugin.Calls);
            Assert.Equal(new[] { "LockHost Lock" }, received);
        }

        private static void BuildModule(string dir, string fileName, string features)
        {
            // The module references System.dll and the assembly that defines
            // ZALDANOPluginCheckData, so GetPluginData can return the host's own type.
            CompilerParameters options = new CompilerParameters(new[] { "System.dll", typeof(ZALDANOPluginCheckData).Assembly.Location }, Path.Combine(dir, fileName));
            // The generated MyModule.ZALDANODeviceController returns its file name as ID and the
            // feature list as UTF-8 bytes.
            string source = "namespace MyModule { public class ZALDANODeviceController { public PriraVik.ZALDANOPluginCheckData GetPluginData() { "
                + "return new PriraVik.ZALDANOPluginCheckData { ID = \"" + fileName + "\", Features = System.Text.Encoding.UTF8.GetBytes(\"" + features + "\") }; } } }";
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options, source);
            Assert.False(results.Errors.HasErrors);
        }

        [Fact]
        public void SearchFindsListedDllsWithTheHostFeaturesOnly()
        {
            string dir = Path.Combine(Path.GetTempPath(), "modules-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // Bt has the same features as Bp80, yet the single-result assertion expects it to be
            // left out. So the name list decides as well as the features, while Dif130 lacks
            // zh-CN.
            BuildModule(dir, "DecodeDeviceLibBp80.dll", "zh-CN,en-US");
            BuildModule(dir, "DecodeDeviceLibDif130.dll", "en-US");
            BuildModule(dir, "DecodeDeviceLibBt.dll", "zh-CN,en-US");
            List<ZALDANOPluginData> found = new List<ZALDANOPluginData>();
            ZALDANOModuleControler host = new ZALDANOModuleControler();
            host.setModulesFunc(found.Add);

            host.SearchModules(dir, (int)ModelType.USB);

            ZALDANOPluginData module = Assert.Single(found);
            Assert.Equal("DecodeDeviceLibBp80.dll", module.ID);
            Assert.Equal(Path.Combine(dir, "DecodeDeviceLibBp80.dll"), module.Path);
            // LoadModules is expected to fill Instance for the module the search reported.
            Assert.True(host.LoadModules(ref module));
            Assert.NotNull(module.Instance);
        }
    }
}
