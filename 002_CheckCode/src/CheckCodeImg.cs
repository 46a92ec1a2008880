/*
 * Makes a random four-character captcha. It draws the text over six light noise lines on a 100×36
 * bitmap and returns the PNG bytes, with the text itself returned through the out parameter.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CheckCode
{
    /// <summary>
    /// 生成登录用的图片验证码
    /// </summary>
    public class CheckCodeImg
    {
        /// <summary>
        /// The 32 letters and digits without I, O, 0 and 1. Each of the four characters is drawn
        /// from these independently.
        /// </summary>
        private const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        /// <summary>
        /// One Random shared by all instances and calls.
        /// </summary>
        private static Random random = new Random();

        /// <summary>
        /// 随机 4 位验证码画在 100×36 的图上，返回 PNG 数据，code 为图上的文字
        /// </summary>
        public byte[] getImageData(out string code)
        {
            code = "";
            for (int i = 0; i < 4; i++)
            {
                code += chars[random.Next(chars.Length)];
            }

            using (Bitmap bitmap = new Bitmap(100, 36))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font("Arial", 18, FontStyle.Bold))
            {
                g.Clear(Color.White);
                // 干扰线
                for (int i = 0; i < 6; i++)
                {
                    // Channels from 120 to 219 keep the noise lines lighter than the text, whose
                    // channels run from 0 to 119.
                    using (Pen pen = new Pen(Color.FromArgb(random.Next(120, 220), random.Next(120, 220), random.Next(120, 220))))
                    {
                        g.DrawLine(pen, random.Next(100), random.Next(36), random.Next(100), random.Next(36));
                    }
                }
                for (int i = 0; i < code.Length; i++)
                {
                    using (Brush brush = new SolidBrush(Color.FromArgb(random.Next(0, 120), random.Next(0, 120), random.Next(0, 120))))
                    {
                        // Characters sit 23 px apart starting at x = 4, so the fourth starts at
                        // 73. A y offset of 0 to 5 jitters each one vertically.
                        g.DrawString(code[i].ToString(), font, brush, 4 + i * 23, random.Next(0, 6));
                    }
                }

                MemoryStream ms = new MemoryStream();
                bitmap.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }
}
