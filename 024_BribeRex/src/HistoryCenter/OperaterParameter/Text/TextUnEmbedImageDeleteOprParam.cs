/*
 * Records the deletion of a non-embedded image from a text item. The old state carries the item
 * size and everything needed to restore the image: type, path, margin, width, height and ID. The
 * new state carries only the item size after deletion. CheckHasChanged always returns true, so
 * each deletion is recorded.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter.Text
{
    /// <summary>
    /// 图片非内嵌排版磁贴纸删除事件
    /// </summary>
    public class TextUnEmbedImageDeleteOprParam : OperaterParamBase
    {

        /// <summary>
        /// 旧的宽度
        /// </summary>
        public double OldItemWidth { get; set; }

        /// <summary>
        /// 旧的高度
        /// </summary>
        public double OldItemHeight { get; set; }

        /// <summary>
        /// 新的宽度
        /// </summary>
        public double NewItemWidth { get; set; }

        /// <summary>
        /// 新的高度
        /// </summary>
        public double NewItemHeight { get; set; }


        /// <summary>
        /// 图片类型
        /// </summary>
        public TextItemImageType ImageType { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string ImagePath { get; set; }

        /// <summary>
        /// 图片边距
        /// </summary>
        public Thickness ImageMargin { get; set; }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public double ImageWidth { get; set; }

        /// <summary>
        /// 图片高度
        /// </summary>
        public double ImageHeight { get; set; }

        /// <summary>
        /// 图片id
        /// </summary>
        public Guid ImageId { get; set; }


        public TextUnEmbedImageDeleteOprParam()
        {
            Action = SWOperationAction.TextUnEmbedDelete;
        }



        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {

            // Old field order: 0 item width, 1 item height, 2 image type, 3 path, 4 margin, 5
            // image width, 6 image height, 7 image ID.
            OldAttribute = OldItemWidth + SP + OldItemHeight + SP + ImageType + SP + ImagePath + SP + ImageMargin + SP + ImageWidth + SP + ImageHeight + SP + ImageId;

            // Two fields only, for example 300 and 120 for the item size after the image is gone.
            NewAttribute = NewItemWidth + SP + NewItemHeight;

        }

        public override void Parse()
        {
            var oldAttr = OldAttribute.SplitArray();
            OldItemWidth = oldAttr[0].ToDouble();
            OldItemHeight = oldAttr[1].ToDouble();
            ImageType = oldAttr[2].StringToEnum<TextItemImageType>();
            ImagePath = oldAttr[3];
            // The margin is rebuilt from its Thickness string form by ThicknessConverter.
            ThicknessConverter thicknessConverter = new ThicknessConverter();
            ImageMargin = (Thickness)thicknessConverter.ConvertFromString(oldAttr[4]);
            ImageWidth = oldAttr[5].ToDouble();
            ImageHeight = oldAttr[6].ToDouble();
            ImageId = new Guid(oldAttr[7]);

            // Both strings must be non-null and hold their full field counts, eight and two, since
            // nothing is checked before indexing.
            var newAttr = NewAttribute.SplitArray();
            NewItemWidth = newAttr[0].ToDouble();
            NewItemHeight = newAttr[1].ToDouble();
        }
    }
}
