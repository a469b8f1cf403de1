/*
 * Holds a line segment's bounding box (X, Y, width, height) and its start and end points, before
 * and after a point edit. ConvertToHistoryInfo writes each side as eight numbers joined with
 * OperaterParamBase.SP, and Parse reads them back by index. Both methods must keep the same order:
 * X, Y, width, height, start X, start Y, end X, end Y. CheckHasChanged compares all eight pairs.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.LineSegment
{
    public class LineSegmentPointChangeOperatorParam : OperaterParamBase
    {
        /// <summary>
        /// 旧的坐标与大小信息
        /// </summary>
        public double OldX;
        /// <summary>
        /// 新的坐标与大小信息
        /// </summary>
        public double NewX;
        /// <summary>
        /// 旧的坐标与大小信息
        /// </summary>
        public double OldY;
        /// <summary>
        /// 新的坐标与大小信息
        /// </summary>
        public double NewY;
        /// <summary>
        /// 旧的坐标与大小信息
        /// </summary>
        public double OldWidth;
        /// <summary>
        /// 新的坐标与大小信息
        /// </summary>
        public double NewWidth;
        /// <summary>
        /// 旧的坐标与大小信息
        /// </summary>
        public double OldHeight;
        /// <summary>
        /// 新的坐标与大小信息
        /// </summary>
        public double NewHeight;

        /// <summary>
        /// 旧的起点X值
        /// </summary>
        public double OldStartPointX;

        /// <summary>
        /// 新的起点X值
        /// </summary>
        public double NewStartPointX;

        /// <summary>
        /// 旧的起点Y值
        /// </summary>
        public double OldStartPointY;

        /// <summary>
        /// 新的起点Y值
        /// </summary>
        public double NewStartPointY;

        /// <summary>
        /// 旧的终点X值
        /// </summary>
        public double OldEndPointX;

        /// <summary>
        /// 新的终点X值
        /// </summary>
        public double NewEndPointX;

        /// <summary>
        /// 旧的终点Y值
        /// </summary>
        public double OldEndPointY;

        /// <summary>
        /// 新的终点Y值
        /// </summary>
        public double NewEndPointY;

        public LineSegmentPointChangeOperatorParam()
        {
            Action = SWOperationAction.LineSegmentPointChanged;
        }

        public override bool CheckHasChanged()
        {
            // Each pair is passed to Equal with a tolerance argument of 1. The eight results are
            // combined with AND and then negated, so a single unequal pair is enough to report a
            // change.
            return !(OldX.Equal(NewX, 1d) && OldY.Equal(NewY, 1d) && OldWidth.Equal(NewWidth, 1d) && OldHeight.Equal(NewHeight, 1d)
                && OldStartPointX.Equal(NewStartPointX, 1d)&& OldStartPointY.Equal(NewStartPointY, 1d)
                && OldEndPointX.Equal(NewEndPointX, 1d) && OldEndPointY.Equal(NewEndPointY, 1d));
        }

        public override void ConvertToHistoryInfo()
        {

            // Example: a box of 10, 20, 100, 50 with start (10, 20) and end (110, 70) yields those
            // eight numbers in exactly that order, separated by SP.
            OldAttribute = OldX.ToString() + OperaterParamBase.SP
                   + OldY.ToString() + OperaterParamBase.SP
                   + OldWidth.ToString() + OperaterParamBase.SP
                   + OldHeight.ToString() + OperaterParamBase.SP
                   + OldStartPointX.ToString() + OperaterParamBase.SP
                   + OldStartPointY.ToString() + OperaterParamBase.SP
                   + OldEndPointX.ToString() + OperaterParamBase.SP
                   + OldEndPointY.ToString();

            // The new side uses the same eight-part layout as the old side, so Parse can read both
            // with the same indices.
            NewAttribute = NewX.ToString() + OperaterParamBase.SP
               + NewY.ToString() + OperaterParamBase.SP
               + NewWidth.ToString() + OperaterParamBase.SP
               + NewHeight.ToString() + OperaterParamBase.SP
               + NewStartPointX.ToString() + OperaterParamBase.SP
               + NewStartPointY.ToString() + OperaterParamBase.SP
               + NewEndPointX.ToString() + OperaterParamBase.SP
               + NewEndPointY.ToString();


        }

        /// <summary>
        /// Unlike most other parameters in this folder, Parse has no try/catch here, so a short or
        /// malformed string throws to the caller.
        /// </summary>
        public override void Parse()
        {
            // A null or empty OldAttribute skips the old side entirely, leaving the old fields at
            // their current values (zero on a fresh instance).
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                // Indexing past the end of a string with fewer than eight parts throws after the
                // earlier fields have already been assigned.
                var arr = OldAttribute.SplitArray();
                OldX = arr[0].ToDouble();
                OldY = arr[1].ToDouble();
                OldWidth = arr[2].ToDouble();
                OldHeight = arr[3].ToDouble();
                OldStartPointX = arr[4].ToDouble();
                OldStartPointY = arr[5].ToDouble();
                OldEndPointX = arr[6].ToDouble();
                OldEndPointY = arr[7].ToDouble();
            }
            // The new side is handled independently, so a record holding only one attribute still
            // restores that half.
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var arr = NewAttribute.SplitArray();
                NewX = arr[0].ToDouble();
                NewY = arr[1].ToDouble();
                NewWidth = arr[2].ToDouble();
                NewHeight = arr[3].ToDouble();
                NewStartPointX = arr[4].ToDouble();
                NewStartPointY = arr[5].ToDouble();
                NewEndPointX = arr[6].ToDouble();
                NewEndPointY = arr[7].ToDouble();
            }
        }
    }
}
