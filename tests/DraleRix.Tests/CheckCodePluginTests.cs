/*
 * Loads the check-code plug-in through ModuleManager the way the main window does and checks that
 * the host found every entry point it calls. It then gives the plug-in a dispatcher that records
 * messages and sends one through the plug-in's static instance. The dispatcher has to be set
 * before SetMSG for the message to reach the list.
 */
using System.Collections.Generic;
using ModuleControler;
using PriraVik;
using Xunit;

namespace DraleRix.Tests
{
    public class CheckCodePluginTests
    {
        [Fact]
        public void HostLoadsPluginAndReceivesItsMessages()
        {
            // As MainWindow.InitPlugin and InitModules do it
            CheckCode.ZALDANOPlugin plugin = new CheckCode.ZALDANOPlugin();
            // GetModule takes the plug-in by ref along with its own check data, and returns the
            // record the host calls it through.
            ZALDANOPluginData data = new ModuleManager().GetModule<CheckCode.ZALDANOPlugin>(ref plugin, plugin.GetInfo());

            Assert.NotNull(data.miShow);
            Assert.NotNull(data.miSetLang);
            Assert.NotNull(data.miUpdateDevInfo);
            Assert.NotNull(data.miSetMSGDispatcher);

            List<KeyValuePair<MSGType, object>> received = new List<KeyValuePair<MSGType, object>>();
            // The lambda keeps each (type, message) pair, so the exact sequence received can be
            // compared.
            new ZALDANOModuleControler().SetMSGDispatcher(data, new MSGDispatchType((type, msg) => received.Add(new KeyValuePair<MSGType, object>(type, msg))));

            // The views send through the static instance, as LoginView does
            Assert.True(CheckCode.ZALDANOPlugin.PluginInstance.SetMSG(MSGType.CheckCodeModule, "Login Module"));
            Assert.Equal(new[] { new KeyValuePair<MSGType, object>(MSGType.CheckCodeModule, "Login Module") }, received);
        }
    }
}
