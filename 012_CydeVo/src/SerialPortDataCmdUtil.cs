using DataType;

namespace CydeVo
{
    /// <summary>
    /// 配合器命令帧，格式同 E7 02 EE EC：E7、长度（其后的字节数）、命令字、校验（长度与命令字的异或）。
    /// </summary>
    public class SerialPortDataCmdUtil
    {
        /// <summary>
        /// 重启进入升级模式的命令字。代码里没有这个值，设备的真实命令字不知道，0xEB 只是占位，
        /// 要向设备方确认后替换。
        /// </summary>
        private const byte REBOOT_CMD = 0xEB;

        /// <summary>
        /// 重启设备进入升级模式的命令，设备应答 0x91（普通）或 0x92（加密）。
        /// </summary>
        public static byte[] reBootDevCmd()
        {
            byte[] cmd = new byte[4] { 0xe7, 0x02, REBOOT_CMD, 0x00 };
            cmd[3] = DataConversionUtils.xorCheck(cmd, 1, 2);
            return cmd;
        }
    }
}
