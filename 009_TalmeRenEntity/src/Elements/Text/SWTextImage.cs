/*
 * Describes one image tied to a text: its ID, size, path, margin and embed type, which defaults to
 * Flow.
 */
using TalmeRen.Enumerates;
using System;
using System.Windows;

namespace TalmeRen.Entity.Elements.Text
{
    public class SWTextImage
    {
        public SWTextImage()
        {
            EmbedType = TextItemImageType.Flow;
        }

        public Guid ImageId { get; set; }

        public double ImageWidth { get; set; }

        public double ImageHeight { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string StrImagePath { get; set; }

        /// <summary>
        /// 图片嵌入类型
        /// </summary>
        public TextItemImageType EmbedType { get; set; }

        /// <summary>
        /// 图片的margin值
        /// </summary>
        public Thickness ImageMargin { get; set; }

        public SWTextImage Clone()
        {
            // Every property is a value type or a string, so this member copy is independent of
            // the original, ImageId included.
            return MemberwiseClone() as SWTextImage;
        }



    }
}
