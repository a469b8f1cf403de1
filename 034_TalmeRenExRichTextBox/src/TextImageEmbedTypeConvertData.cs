/*
 * Carries one image's change of embed type: its id, path, margin and size, the type before and
 * after the change, and the document text before and after it.
 */
using System;
using System.Windows;
using TalmeRen.Enumerates;

namespace TalmeRen.ExRichTextBox
{
    /// <summary>
    /// 图片嵌入类型转换的数据（转换结束时传出，带转换前后的文档）
    /// </summary>
    public class TextImageEmbedTypeConvertData
    {
        public Guid ImageId { get; set; }

        public string ImagePath { get; set; }

        public Thickness ImageMargin { get; set; }

        public TextItemImageType OldImageType { get; set; }

        public TextItemImageType NewImageType { get; set; }

        public double ImageWidth { get; set; }

        public double ImageHeight { get; set; }

        public string OldDocument { get; set; }

        public string NewDocument { get; set; }
    }
}
