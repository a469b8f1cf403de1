/*
 * Records a text item whose embedded image is switched to another layout type. The old state holds
 * the document, item width, item height and image type. The new state holds those four plus the
 * image path, margin, width, height and ID. ConvertToHistoryInfo joins each state with SP and
 * Parse reads them back by position, so the four-field and nine-field layouts must match between
 * the two methods.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter.Text
{
    /// <summary>
    /// 回退文字内嵌图片类型文字重新布局
    /// </summary>
    public class TextImageEmbedTypeToOtherTypeOprParam : OperaterParamBase
    {

        #region OldAttribute

        /// <summary>
        /// 旧的文档
        /// </summary>
        public string OldDocument { get; set; }

        /// <summary>
        /// 旧的宽度
        /// </summary>
        public double OldItemWidth { get; set; }

        /// <summary>
        /// 旧的高度
        /// </summary>
        public double OldItemHeight { get; set; }

        /// <summary>
        /// 旧图片类型
        /// </summary>
        public TextItemImageType OldImageType { get; set; }


        #endregion


        #region NewAttribute

        /// <summary>
        /// 文档
        /// </summary>
        public string NewDocument { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public double NewItemWidth { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public double NewItemHeight { get; set; }

        /// <summary>
        /// 图片类型
        /// </summary>
        public TextItemImageType NewImageType { get; set; }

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


        #endregion


        public TextImageEmbedTypeToOtherTypeOprParam()
        {
            Action = SWOperationAction.TextImageEmbedTypeLayoutTypeToOther;
        }


        public override bool CheckHasChanged()
        {
            // Only the document, item size and image type decide whether an entry is made; the
            // image details stored in the new state are not compared.
            return OldDocument != NewDocument || !OldItemWidth.Equal(NewItemWidth, 1) ||
                   !OldItemHeight.Equal(NewItemHeight, 1) || OldImageType != NewImageType;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldDocument + SP + OldItemWidth + SP + OldItemHeight + SP + OldImageType;
            // Field order for the new state: 0 document, 1 width, 2 height, 3 image type, 4 path,
            // 5 margin, 6 image width, 7 image height, 8 image ID.
            NewAttribute = NewDocument + SP + NewItemWidth + SP + NewItemHeight + SP + NewImageType + SP + ImagePath + SP + ImageMargin + SP + ImageWidth + SP + ImageHeight + SP + ImageId;
        }

        public override void Parse()
        {
            // No emptiness check is made, so both strings must hold every field before Parse runs.
            var oldAttr = OldAttribute.SplitArray();
            OldDocument = oldAttr[0];
            OldItemWidth = oldAttr[1].ToDouble();
            OldItemHeight = oldAttr[2].ToDouble();
            OldImageType = oldAttr[3].StringToEnum<TextItemImageType>();

            var newAttr = NewAttribute.SplitArray();
            NewDocument = newAttr[0];
            NewItemWidth = newAttr[1].ToDouble();
            NewItemHeight = newAttr[2].ToDouble();
            NewImageType = newAttr[3].StringToEnum<TextItemImageType>();
            ImagePath = newAttr[4];
            // The margin was written in Thickness's string form and is rebuilt with
            // ThicknessConverter. The result is cast because ConvertFromString returns object.
            ThicknessConverter thicknessConverter = new ThicknessConverter();
            ImageMargin = (Thickness) thicknessConverter.ConvertFromString(newAttr[5]);
            ImageWidth = newAttr[6].ToDouble();
            ImageHeight = newAttr[7].ToDouble();
            // The ID string must be in a format the Guid constructor accepts, or Parse throws.
            ImageId = new Guid(newAttr[8]);
        }
    }
}
