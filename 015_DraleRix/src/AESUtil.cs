/*
 * Encrypts and decrypts text with AES and creates random alphanumeric codes. Both cipher methods
 * build their cipher through CreateAes. A string encrypted by AesEncrypt therefore decrypts with
 * AesDecrypt only when given a key that pads or truncates to the same bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace NorreLor
{
    /// <summary>
    /// AES 加解密（ECB，PKCS7 填充，结果为 Base64）。密钥取 UTF-8 字节，不足补 0、超出截取到 16/24/32 字节
    /// </summary>
    public static class AESUtil
    {
        private static readonly string codeChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        private static readonly Random random = new Random();

        public static string AesEncrypt(string str, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(str);
            using (Aes aes = CreateAes(key))
            {
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string AesDecrypt(string str, string key)
        {
            // Input that is not valid Base64 throws FormatException here, and it is not caught.
            byte[] data = Convert.FromBase64String(str);
            using (Aes aes = CreateAes(key))
            {
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// 生成 len 位随机字母数字串
        /// </summary>
        public static string CreateRandomCode(int len)
        {
            StringBuilder code = new StringBuilder(len);
            // The lock guards the shared Random, which is not thread-safe.
            lock (random)
            {
                for (int i = 0; i < len; i++)
                {
                    code.Append(codeChars[random.Next(codeChars.Length)]);
                }
            }
            return code.ToString();
        }

        private static Aes CreateAes(string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            // For example, a 10-byte key becomes 16 bytes with six trailing zeros, a 20-byte key
            // grows to 24, and a 40-byte key is cut to its first 32.
            Array.Resize(ref keyBytes, keyBytes.Length <= 16 ? 16 : keyBytes.Length <= 24 ? 24 : 32);
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = keyBytes;
            return aes;
        }
    }
}
