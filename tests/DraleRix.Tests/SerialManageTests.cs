using System.Collections.Generic;
using IxleMex;
using PriraVik;
using Xunit;

namespace DraleRix.Tests
{
    /// <summary>
    /// The status events the main window switches on. Mono's SerialPort.Open fails on a
    /// pseudo-terminal (the kernel answers its TIOCMGET with ENOTTY) and Mono never raises
    /// SerialPort.DataReceived, so the open/send/receive path cannot run under Mono.
    /// </summary>
    public class SerialManageTests
    {
        [Fact]
        public void FailedOpenAndClose_RaiseOpenFailAndCloseSuccess()
        {
            SerialManage serialManage = SerialManage.GetSerialManageInstance();
            List<string> events = new List<string>();
            SerialManage.DevStatusFunc handler = (type, status) => events.Add(type + " " + status);
            serialManage.DevStatusEven += handler;
            try
            {
                Assert.False(serialManage.OpenSerial("/nonexistent/ttyNone", 115200, 8, false));
                Assert.False(serialManage.IsOpen());
                serialManage.Close();
            }
            finally
            {
                serialManage.DevStatusEven -= handler;
            }

            Assert.Equal(new[] { DevType.Serial + " " + DevStatusType.OpenFail, DevType.Serial + " " + DevStatusType.CloseSuccess }, events);
        }
    }
}
