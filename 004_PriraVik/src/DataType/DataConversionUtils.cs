/*
 * Static helpers for turning bytes into hex text and back, computing a one-byte XOR checksum, and
 * testing the leading bytes of an array against 0x08. strToHexByte accepts both the plain and the
 * space-separated text the two formatters produce. None of the methods keeps state, so they can be
 * called in any order.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace DataType
{
    public class DataConversionUtils
    {

        /// <summary>
        /// byte数组转化为16进制(直接输出)  
        /// </summary>
        /// <param name="bytes">byte数组</param>
        /// <returns></returns>
        public static string byteToHexStr(byte[] bytes)
        {
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Each byte becomes two uppercase digits, so {0x0A, 0xFF} gives "0AFF". A null
                    // or empty array gives "".
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr;
        }

        /// <summary>
        /// byte数组转化为16进制(进行空格分割输出)
        /// </summary>
        /// <param name="bytes">byte数组</param>
        /// <returns></returns>
        public static string byteToHexStrWithBlank(byte[] bytes)
        {
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // A space follows every byte, including the last, so {0x0A, 0xFF} gives "0A FF
                    // ".
                    returnStr += bytes[i].ToString("X2") + " ";
                }
            }
            return returnStr;
        }

        /// <summary>
        /// 16进制字符串装换为匹配的Byte数组
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] strToHexByte(string hexString)
        {
            try
            {
                hexString = hexString.Replace(" ", "");
                // Spaces are removed before counting, and an odd digit count drops the final
                // digit: "AB C" becomes "ABC", which gives {0xAB}.
                byte[] returnBytes = new byte[hexString.Length / 2];
                for (int i = 0; i < returnBytes.Length; i++)
                    returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
                return returnBytes;
            }
            catch (Exception)
            {
                // Any bad digit, or a null string, returns null, so callers can tell failure from
                // real data.
                return null;
            }
        }

        /// <summary>
        /// 异或校验
        /// </summary>
        /// <param name="data">需要做检验的数据</param>
        /// <param name="start">数据中开始有效数据索引</param>
        /// <param name="cutLength">总数据长度减去有效数据长度</param>
        /// <returns></returns>
        public static Byte xorCheck(Byte[] data, int start, int cutLength)
        {
            // Take counts from the full original length, not the skipped one. For a 10-byte frame
            // with start 2 and cutLength 3, bytes 2 to 8 are XORed.
            data = data.Skip(start).Take(data.Length - cutLength).ToArray();

            Byte code = 0;

            for (int i = 0; i < data.Length; i++)
            {
                code = (Byte)(code ^ data[i]);
            }
            return code;
        }
        public static bool byteComparison(byte[] mdata1)
        {
            // Returns true when any of the first three bytes is above 0x08. The array must reach
            // the deciding byte: {0x09} is enough, but {0x01, 0x02} indexes past its end.
            if (mdata1[0] > 0x08)
                return true;
            else if (mdata1[0] <= 0x08 && mdata1[1] > 0x08)
                return true;
            else if (mdata1[0] <= 0x08 && mdata1[1] <= 0x08 && mdata1[2] > 0x08)
                return true;
            return false;
        }
    }

}
