/*
 * Records a move, resize or rotation of a stroke as position, size, rotation and a stylus point
 * string for the states before and after. ConvertToHistoryInfo always writes both attributes as
 * six fields in the order X, Y, width, height, rotation, points. Parse reads them back by index 0
 * to 5, but only when the attribute is not empty.
 */
using System;
using TalmeRen.Utilities;
using System.Windows.Ink;

namespace BribeRex.HistoryCenter.OperaterParameter.Stroke
{
    /// <summary>
    /// 笔迹移动/旋转/缩放
    /// </summary>
    public class SWStrokeBoundsOperaterParam : OperaterParamBase
    {
        public double OldX { get; set; }
        public double OldY { get; set; }
        public double OldWidth { get; set; }
        public double OldHeight { get; set; }
        public double OldRotate { get; set; }
        /// <summary>
        /// Kept as a ready-made string and copied through unchanged, unlike the numeric fields.
        /// </summary>
        public string OldStylusPoints { get; set; }
        public double NewX { get; set; }
        public double NewY { get; set; }
        public double NewWidth { get; set; }
        public double NewHeight { get; set; }
        public double NewRotate { get; set; }
        public string NewStylusPoints { get; set; }       

        public SWStrokeBoundsOperaterParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.StrokeBoundsMoveResizeRotateOperation;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // The points string is the last field, after the five numbers, and reading it at index
            // 5 depends on this order. For example, X 10, Y 20, width 30, height 40 and rotation 0
            // fill fields 0 to 4, and the points string follows.
            this.OldAttribute = OldX + SP + OldY + SP + OldWidth + SP + OldHeight + SP + OldRotate + SP + OldStylusPoints;
            this.NewAttribute = NewX + SP + NewY + SP + NewWidth + SP + NewHeight + SP + NewRotate + SP + NewStylusPoints;
        }

        public override void Parse()
        {
            // An empty attribute is skipped, so the Old values stay as they were.
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                var strs = OldAttribute.SplitArray();
                this.OldX = strs[0].ToDouble();
                this.OldY = strs[1].ToDouble();
                this.OldWidth = strs[2].ToDouble();
                this.OldHeight = strs[3].ToDouble();
                this.OldRotate = strs[4].ToDouble();
                // A null points string becomes an empty field through concatenation; here it comes
                // back as whatever SplitArray yields for that field.
                this.OldStylusPoints = strs[5];                
            }
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var strs = NewAttribute.SplitArray();
                this.NewX = strs[0].ToDouble();
                this.NewY = strs[1].ToDouble();
                this.NewWidth = strs[2].ToDouble();
                this.NewHeight = strs[3].ToDouble();
                this.NewRotate = strs[4].ToDouble();
                this.NewStylusPoints = strs[5];                
            }
        }
    }
}
