/*
 * Carries one non-embedded image's id, path, image type, margin and size, without any document
 * text.
 */
using System;
using System.Windows;
using TalmeRen.Enumerates;

namespace TalmeRen.ExRichTextBox
{
    /// <summary>
    /// 非内嵌图片的数据（删除、拖拽开始和结束时传出）
    /// </summary>
    public class TextUnEmbedImageData
    {
        public Guid ImageId { get; set; }

        public string ImagePath { get; set; }

        public TextItemImageType ImageType { get; set; }

        public Thickness ImageMargin { get; set; }

        public double ImageWidth { get; set; }

        public double ImageHeight { get; set; }
    }
}
