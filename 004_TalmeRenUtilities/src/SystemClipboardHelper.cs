/*
 * Reads or clears the WPF system clipboard through a single shared instance, which is created the
 * first time Instance is read. GetClipboard tries formats in a fixed order: non-empty text first,
 * then a bitmap, then a file drop list. It returns the first one found, so callers must check the
 * runtime type of the object they get back. Clipboard failures are swallowed, so a failed read
 * returns null and a failed clear does nothing.
 */
using System.Collections.Specialized;
using System.Windows;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 系统剪切板工具类
    /// </summary>
    public class SystemClipboardHelper
    {
        private static SystemClipboardHelper _instance;

        /// <summary>
        /// SystemClipboardHelper单一实例
        /// </summary>
        public static SystemClipboardHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SystemClipboardHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 获取剪切板
        /// </summary>
        /// <returns>剪切板数据对象</returns>
        public object GetClipboard()
        {
            try
            {
                //优先尝试获取文本
                string resultText = Clipboard.GetText();
                // Empty text falls through to the next format, so a clipboard that holds only an
                // empty string is treated as having no text.
                if (!string.IsNullOrEmpty(resultText))
                {
                    return resultText;
                }
                // The bitmap object is returned as GetData gives it, without a type check.
                object resultBitmap = Clipboard.GetData(DataFormats.Bitmap);
                if (resultBitmap != null)
                {
                    return resultBitmap;
                }
                //获取文件列表
                StringCollection _fileNameCollection = Clipboard.GetFileDropList();
                // When there is no file drop list, the collection is empty, so callers get an
                // empty array rather than null.
                string[] _filenameString = new string[_fileNameCollection.Count];
                _fileNameCollection.CopyTo(_filenameString, 0);
                return _filenameString;
            }
            catch (System.Exception)
            {

            }
            // This is reached only when one of the clipboard calls throws.
            return null;
        }

        /// <summary>
        /// 清除系统剪切板
        /// </summary>
        public void ClearClipboard()
        {
            try
            {
                // A failure to clear, for example while another process holds the clipboard open,
                // is ignored.
                Clipboard.Clear();
            }
            catch (System.Exception)
            {

            }
        }
    }
}
