/*
 * Records a move or resize of an image inside a text element, holding the item size, the image
 * size and the image margin before and after. The image's Guid is written only at the head of
 * OldAttribute, so the old string has six fields and the new one five, and Parse reads the new
 * fields one index lower. Parse has no try/catch, so a bad Guid, number or margin string raises an
 * exception to the caller.
 */
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter.Text
{
    public class TextUnEmbedImageMoveResizeOprParam : OperaterParamBase
    {
        public Guid ImageId { get; set; }

        public double OldItemWidth { get; set; }
        public double OldItemHeight { get; set; }
        public double NewItemWidth { get; set; }
        public double NewItemHeight { get; set; }

        public double OldImageWidth { get; set; }
        public double OldImageHeight { get; set; }
        public double NewImageWidth { get; set; }
        public double NewImageHeight { get; set; }

        public Thickness OldImageMargin { get; set; }
        public Thickness NewImageMargin { get; set; }

        public TextUnEmbedImageMoveResizeOprParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.TextUnEmbedImageMoveResizeOperation;
        }

        public override bool CheckHasChanged()
        {
           // Reports a change when any of the four sizes differs by the Equal helper or the margin
           // differs; Thickness equality compares all four sides.
           return !OldItemWidth.Equal(NewItemWidth) || !OldItemHeight.Equal(NewItemHeight)
                || !OldImageWidth.Equal(NewImageWidth) || !OldImageHeight.Equal(NewImageHeight)                
                || OldImageMargin != NewImageMargin;
        }

        /// <summary>
        /// The old string is ID, item width, item height, image width, image height, margin; the
        /// new string has the same layout without the ID.
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            //保存到日志对象
            OldAttribute = ImageId.ToString() + SP + OldItemWidth + SP + OldItemHeight + SP + OldImageWidth + SP + OldImageHeight + SP + OldImageMargin;
            // With no ID in front, the new item width sits at index 0 where the old one sits at
            // index 1.
            NewAttribute = NewItemWidth + SP + NewItemHeight + SP + NewImageWidth + SP + NewImageHeight + SP + NewImageMargin;
        }

        public override void Parse()
        {
            var strs = OldAttribute.SplitArray();
            // new Guid throws a FormatException when field 0 is not a valid Guid string.
            this.ImageId = new Guid(strs[0]);
            this.OldItemWidth = strs[1].ToDouble();
            this.OldItemHeight = strs[2].ToDouble();
            this.OldImageWidth = strs[3].ToDouble();
            this.OldImageHeight = strs[4].ToDouble();
            // One ThicknessConverter is created here and reused for both margins, reading back the
            // text that Thickness.ToString produced.
            var conv = new ThicknessConverter();
            this.OldImageMargin = (Thickness)conv.ConvertFromString(strs[5]);

            strs = NewAttribute.SplitArray();
            this.NewItemWidth = strs[0].ToDouble();
            this.NewItemHeight = strs[1].ToDouble();
            this.NewImageWidth = strs[2].ToDouble();
            this.NewImageHeight = strs[3].ToDouble();
            this.NewImageMargin = (Thickness)conv.ConvertFromString(strs[4]);
        }
    }
}
