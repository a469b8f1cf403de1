/*
 * Captures a geometric circle item's position, size, rotation and circle-data JSON before and
 * after a change. ConvertToHistoryInfo writes six SP-joined fields per side in the order X, Y,
 * width, height, rotation, JSON. Parse reads them back by the same indexes, so the two orders must
 * stay matched. CheckHasChanged decides whether the step is worth recording.
 */
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 几何圆及对应点操作参数
    /// </summary>
  public  class GeometryCircleChangeOperatorParam : OperaterParamBase
    {
        public GeometryCircleChangeOperatorParam()
        {
            Action = TalmeRen.Enumerates.SWOperationAction.GeometryCircleChange;
        }


        public double OldItemX { get; set; }
        public double NewItemX { get; set; }
        public double OldItemY { get; set; }
        public double NewItemY { get; set; }
        public double OldItemWidth { get; set; }
        public double NewItemWidth { get; set; }
        public double OldItemHeight { get; set; }
        public double NewItemHeight { get; set; }
        public double OldItemRotate { get; set; }
        public double NewItemRotate { get; set; }
        /// <summary>
        /// The circle data is kept as raw JSON text and compared as a plain string.
        /// </summary>
        public string OldCirclesDataJson { get; set; }
        public string NewCirclesDataJson { get; set; }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldItemX.ToString() + SP + OldItemY.ToString() + SP + OldItemWidth.ToString() + SP + OldItemHeight.ToString() + SP + OldItemRotate.ToString() + SP + OldCirclesDataJson;
            NewAttribute = NewItemX.ToString() + SP + NewItemY.ToString() + SP + NewItemWidth.ToString() + SP + NewItemHeight.ToString() + SP + NewItemRotate.ToString() + SP + NewCirclesDataJson;
        }

        /// <summary>
        /// The five numbers go through Equal with 1d as its second argument, while the JSON is
        /// compared exactly. A difference in any one of the six marks a change.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return (!OldItemX.Equal(NewItemX, 1d) || !OldItemY.Equal(NewItemY, 1d) || !OldItemWidth.Equal(NewItemWidth, 1d)
                    || !OldItemHeight.Equal(NewItemHeight, 1d) || !OldItemRotate.Equal(NewItemRotate, 1d) || OldCirclesDataJson != NewCirclesDataJson);
        }

        /// <summary>
        /// There is no try block here, so a string with fewer than six fields makes the
        /// index-out-of-range exception reach the caller.
        /// </summary>
        public override void Parse()
        {
            var oldAttr = OldAttribute.SplitArray();
            var newAttr = NewAttribute.SplitArray();

            OldItemX = oldAttr[0].ToDouble();
            OldItemY = oldAttr[1].ToDouble();
            OldItemWidth = oldAttr[2].ToDouble();
            OldItemHeight = oldAttr[3].ToDouble();
            OldItemRotate = oldAttr[4].ToDouble();
            OldCirclesDataJson = oldAttr[5];
            NewItemX = newAttr[0].ToDouble();
            NewItemY = newAttr[1].ToDouble();
            NewItemWidth = newAttr[2].ToDouble();
            NewItemHeight = newAttr[3].ToDouble();
            NewItemRotate = newAttr[4].ToDouble();
            NewCirclesDataJson = newAttr[5];
        }
    }
}
