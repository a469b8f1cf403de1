/*
 * Records a change of image layout type for a non-embedded text image, keyed by the image's ID.
 * Each side stores the ID followed by the image type, and only the type comparison decides whether
 * an entry is made.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Text
{
    /// <summary>
    /// 文字转换属性历史参数
    /// </summary>
    public class TextImageUnEmbedTypeConvertOprParam : OperaterParamBase
    {

        /// <summary>
        /// 图片类型
        /// </summary>
        public TextItemImageType NewImageType { get; set; }

        /// <summary>
        /// 图片类型
        /// </summary>
        public TextItemImageType OldImageType { get; set; }

        /// <summary>
        /// 图片id
        /// </summary>
        public Guid ImageId { get; set; }


        public TextImageUnEmbedTypeConvertOprParam()
        {
            Action = SWOperationAction.TextUnEmbedLayoutTypeConvert;
        }


        public override bool CheckHasChanged()
        {
            return NewImageType != OldImageType;
        }

        public override void ConvertToHistoryInfo()
        {

            OldAttribute = ImageId + SP + OldImageType;

            NewAttribute = ImageId + SP + NewImageType;
        }

        public override void Parse()
        {
            var oldAttr = OldAttribute.SplitArray();
            ImageId = new Guid(oldAttr[0]);
            OldImageType = oldAttr[1].StringToEnum<TextItemImageType>();

            var newAttr = NewAttribute.SplitArray();
            // ImageId is set from both strings in turn, and the new string's value is the one
            // kept. It matches the old one when both were written by ConvertToHistoryInfo.
            ImageId = new Guid(newAttr[0]);
            NewImageType = newAttr[1].StringToEnum<TextItemImageType>();
        }
    }
}
