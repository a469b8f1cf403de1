/*
 * Keeps the default text font settings as mutable state: a family name, a size of 36 and a black
 * foreground brush, with getters and setters for size and family so later reads return whatever
 * was last set.
 */
using System.Windows.Media;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 服务类，获取各内容的
    /// </summary>
    public class DesignerItemDefaltFontFormart
    {
        private string defaultFontFamily = "微软雅黑";

        private double defaultFontSize = 36;

        public Brush DefaultForeground { get; } = Brushes.Black;

        /// <summary>
        /// 获取默认的大小
        /// </summary>
        /// <returns></returns>
        public double GetDefaultFontSize()
        {
            return this.defaultFontSize;
        }

        /// <summary>
        /// 获取默认的字体
        /// </summary>
        /// <returns></returns>
        public FontFamily GetDefaultFontFaily()
        {
            // A new FontFamily is built from the stored name on each call, so a name passed to
            // SetDefaultFontFamily takes effect on the next read.
            return new FontFamily(this.defaultFontFamily);
        }

        /// <summary>
        /// 设置默认的文本大小
        /// </summary>
        /// <param name="fontSize"></param>
        public void SetDefaultFontSize(double fontSize)
        {
            this.defaultFontSize = fontSize;
        }

        /// <summary>
        /// 设置默认的文本字体
        /// </summary>
        /// <param name="fontFamily"></param>
        public void SetDefaultFontFamily(string fontFamily)
        {
            this.defaultFontFamily = fontFamily;
        }
    }
}
