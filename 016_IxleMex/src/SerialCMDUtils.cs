/*
 * Checks that a buffer is 20 bytes long and starts with 0xE7 0x12, then reads its third byte as a
 * device state.
 */
using System.Runtime.CompilerServices;

namespace IxleMex
{
    class SerialCMDUtils
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void getDevCode(byte[] buffer)
        {
            if ((buffer.Length == 20) && (buffer[0] == 0xE7) && (buffer[1] == 0x12))
            {
                int devState = buffer[2];
            }
        }
    }
}
