using DataType;
using Xunit;

namespace DraleRix.Tests
{
    public class DevNumberCodeTests
    {
        // The device's 20-byte reply to E7 02 EE EC: E7 12 EE, then three little-endian words.
        private static readonly byte[] Reply =
        {
            0xE7, 0x12, 0xEE,
            0x01, 0x00, 0x00, 0x00,
            0x02, 0x00, 0x00, 0x00,
            0x10, 0x01, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0xAA
        };

        [Fact]
        public void SerialIsThreeWordsOfTheReply()
        {
            Assert.Equal("1-2-272", GetDevNumberCode.checkCode(Reply));
        }

        [Fact]
        public void ObdCodeIsTwoWordsFromOffsetSix()
        {
            Assert.Equal("512-69632", GetDevNumberCode.GetOBDCode(Reply));
        }
    }
}
