/*
 * Opens a file dialog limited to jpg, jpeg, png and bmp files. It returns the full path of the
 * chosen file, or an empty string when the dialog ends any other way.
 */
using System.Windows.Forms;

namespace CheckCode
{
    /// <summary>
    /// 从磁盘选择图片
    /// </summary>
    public class FileChooseManager
    {
        /// <summary>
        /// 返回所选图片的完整路径，取消时返回 ""
        /// </summary>
        public string imagePathFormDisk()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "图片|*.jpg;*.jpeg;*.png;*.bmp";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                return openFileDialog.FileName;
            }
            return "";
        }
    }
}
