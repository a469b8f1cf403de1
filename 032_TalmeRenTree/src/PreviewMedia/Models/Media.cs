/*
 * Holds one previewed media item: its type, its path or URI in Content, a list of location values,
 * and its display number.
 */
using System.Collections.ObjectModel;

namespace TalmeRen.PreviewMedia.Models
{
    /// <summary>
    /// 预览的一个媒体：类型、文件路径、标记的位置和在列表中的序号（从1开始）
    /// </summary>
    public class Media
    {
        public MediaType Type { get; set; }

        public string Content { get; set; }

        public ObservableCollection<double> LstLocation { get; set; }

        /// <summary>
        /// The player shows this as the first number of its position text, so it need not equal the
        /// list index.
        /// </summary>
        public int IntNodeIndex { get; set; }
    }
}
