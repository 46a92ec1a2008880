/*
 * Reads fixed windows of a device frame and formats them as dash-separated decimal numbers.
 * checkCode takes 12 bytes from offset 3 and GetOBDCode takes 8 bytes from offset 6. Each method
 * reverses its window, renders it as hex with byteToHexStr, cuts the hex into 8-digit pieces and
 * converts every piece with GetHexadecimalValue. Because of the reversal, each piece is a
 * little-endian 32-bit value, and the pieces are emitted from the lowest bytes up.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataType
{
    //解析设备序列号的 类
    public class GetDevNumberCode
    {
        /// <summary>
        /// 解析序列号
        /// </summary>
        /// <param name="devCode"></param>
        /// <returns></returns>
        public static String checkCode(Byte[] devCode)
        {
            // devCode needs at least 15 bytes. With fewer, tmc is shorter than 24 characters and
            // the Substring calls below throw.
            Byte[] codeBytes = (devCode.Skip(3).Take(12)).ToArray();
            Byte[] useBytes = new Byte[codeBytes.Length];
            int count2 = codeBytes.Length - 1;
            for (int i = 0; i < codeBytes.Length; i++)
            {
                useBytes[i] = codeBytes[count2];
                count2--;
            }
            String tmc = byteToHexStr(useBytes);
            String str1, str2, str3;
            // After reversal, characters 16 to 23 hold window bytes 3 down to 0. For example,
            // window bytes 01 00 00 00 become "00000001", which gives 1. A window starting 01 00
            // 00 00 02 00 00 00 03 00 00 00 gives "1-2-3".
            str1 = tmc.Substring(16, 8);
            str2 = tmc.Substring(8, 8);
            str3 = tmc.Substring(0, 8);
            return GetHexadecimalValue(str1) + "-" + GetHexadecimalValue(str2) + "-" + GetHexadecimalValue(str3);
        }

        /// <summary>
        /// 解析序列号
        /// </summary>
        /// <param name="devCode"></param>
        /// <returns></returns>
        public static String checkCode(List<Byte> devCode)
        {
            // Same steps as the array overload, applied to a list.
            Byte[] codeBytes = (devCode.Skip(3).Take(12)).ToArray();
            Byte[] useBytes = new Byte[codeBytes.Length];
            int count2 = codeBytes.Length - 1;
            for (int i = 0; i < codeBytes.Length; i++)
            {
                useBytes[i] = codeBytes[count2];
                count2--;
            }
            String tmc = byteToHexStr(useBytes);
            String str1, str2, str3;
            str1 = tmc.Substring(16, 8);
            str2 = tmc.Substring(8, 8);
            str3 = tmc.Substring(0, 8);
            return GetHexadecimalValue(str1) + "-" + GetHexadecimalValue(str2) + "-" + GetHexadecimalValue(str3);
        }

        //类似byte数组转为字符串
        public static String byteToHexStr(Byte[] bytes)
        {
            String returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr;
        }

        /// <summary>
        /// 类似Int类型的16进制转10进制方法
        /// </summary>
        /// <param name="strColorValue">16进制字符串</param>
        /// <returns></returns>
        public static double GetHexadecimalValue(String strColorValue)
        {
            //字符串转为字符数组
            char[] strArrayValue = strColorValue.ToCharArray();
            //保存16进制转换为10进制的结果
            double strResultValue = 0;
            try
            {
                for (int i = 0; i < strArrayValue.Length; i++)
                {
                    //将循环出的值转换为大写
                    String strCharValue = strArrayValue[i].ToString().ToUpper();
                    switch (strCharValue)
                    {
                        //须根据16进制转换的基本规则
                        case "A":
                            strCharValue = "10";
                            break;
                        case "B":
                            strCharValue = "11";
                            break;
                        case "C":
                            strCharValue = "12";
                            break;
                        case "D":
                            strCharValue = "13";
                            break;
                        case "E":
                            strCharValue = "14";
                            break;
                        case "F":
                            strCharValue = "15";
                            break;
                    }
                    //需要先将16进制数据转换为10进制数据
                    strResultValue += Convert.ToInt64(strCharValue) * (Convert.ToInt64(Math.Pow(16, Convert.ToDouble(strArrayValue.Length - i - 1))));
                }
            }
            catch
            {
                //无法转换的字符串，将会使程序跳转到catch方法中，此方法可根据项目需求返回一个值
                return 0;
            }
            return strResultValue;
        }

        /// <summary>
        /// 获取OBD端口号
        /// </summary>
        /// <param name="devCode"></param>
        /// <returns></returns>
        public static String GetOBDCode(Byte[] devCode)
        {
            // devCode needs at least 14 bytes. str1 is the little-endian value of window bytes 0
            // to 3 and str2 that of bytes 4 to 7, so window 05 00 00 00 07 00 00 00 gives "5-7".
            Byte[] codeBytes = (devCode.Skip(6).Take(8)).ToArray();
            Byte[] useBytes = new Byte[codeBytes.Length];
            int count2 = codeBytes.Length - 1;
            for (int i = 0; i < codeBytes.Length; i++)
            {
                useBytes[i] = codeBytes[count2];
                count2--;
            }
            String tmc = byteToHexStr(useBytes);
            String str1, str2;
            str1 = tmc.Substring(8, 8);
            str2 = tmc.Substring(0, 8);
            return GetHexadecimalValue(str1) + "-" + GetHexadecimalValue(str2);
        }
    }
}
