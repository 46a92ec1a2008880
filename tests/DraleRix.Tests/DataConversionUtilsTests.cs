/*
 * Checks that strToHexByte turns space-separated hex pairs into bytes ("0A FF" gives 10, 255) and
 * that non-hex or null text gives null.
 */
using DataType;
using Xunit;

namespace DraleRix.Tests
{
    public class DataConversionUtilsTests
    {
        [Fact]
        public void HexText_GivesItsBytes_AndBadTextGivesNull()
        {
            Assert.Equal(new byte[] { 0x0A, 0xFF }, DataConversionUtils.strToHexByte("0A FF"));
            Assert.Null(DataConversionUtils.strToHexByte("0G"));
            Assert.Null(DataConversionUtils.strToHexByte(null));
        }
    }
}
