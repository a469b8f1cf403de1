/*
 * Records a move or resize of a teaching line by capturing ten values per state: position, size,
 * start and end point coordinates, clip geometry data and the erased flag. ConvertToHistoryInfo
 * joins them with SP, and Parse builds a fresh SWTeachingLine from each non-empty string by
 * position, so both methods must keep the same order. CheckHasChanged compares every numeric value
 * through Equal with 1 as its last argument, and compares the clip data and erased flag directly.
 */
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
    /// <summary>
    /// 教学直线的拖动和大小变化历史参数
    /// </summary>
    public class TeachingLinePointOperatorParam : OperaterParamBase
    {
        public TeachingLinePointOperatorParam()
        {
            Action = SWOperationAction.TeachingLinePointChange;
        }

        public SWTeachingLine OldLine { get; set; }

        public SWTeachingLine NewLine { get; set; }

        public override bool CheckHasChanged()
        {
            // Both OldLine and NewLine must be set before this is called. Any single differing
            // value makes an entry; for example, only the end point's Y moving is enough.
            return !OldLine.DblX.Equal(NewLine.DblX, 1) || !OldLine.DblY.Equal(NewLine.DblY, 1) ||
                   !OldLine.DblWidth.Equal(NewLine.DblWidth, 1) || !OldLine.DblHeight.Equal(NewLine.DblHeight, 1) ||
                   !OldLine.StartSwPoint.DblX.Equal(NewLine.StartSwPoint.DblX, 1) ||
                   !OldLine.StartSwPoint.DblY.Equal(NewLine.StartSwPoint.DblY, 1) ||
                   !OldLine.EndSwPoint.DblX.Equal(NewLine.EndSwPoint.DblX, 1) ||
                   !OldLine.EndSwPoint.DblY.Equal(NewLine.EndSwPoint.DblY, 1) || OldLine.ClipGeometryData != NewLine.ClipGeometryData || OldLine.IsErased != NewLine.IsErased;
        }

        public override void ConvertToHistoryInfo()
        {
            // A null line leaves its attribute string untouched rather than writing an empty one.
            if (OldLine != null)
                OldAttribute = OldLine.DblX + SP + OldLine.DblY + SP + OldLine.DblWidth + SP + OldLine.DblHeight + SP + OldLine.StartSwPoint.DblX + SP + OldLine.StartSwPoint.DblY
                    + SP + OldLine.EndSwPoint.DblX + SP + OldLine.EndSwPoint.DblY + SP + OldLine.ClipGeometryData + SP + OldLine.IsErased;
            if (NewLine != null)
                NewAttribute = NewLine.DblX + SP + NewLine.DblY + SP + NewLine.DblWidth + SP + NewLine.DblHeight + SP + NewLine.StartSwPoint.DblX + SP + NewLine.StartSwPoint.DblY
                    + SP + NewLine.EndSwPoint.DblX + SP + NewLine.EndSwPoint.DblY + SP + NewLine.ClipGeometryData + SP + NewLine.IsErased;
        }

        public override void Parse()
        {
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                var array = OldAttribute.SplitArray();

                // Index map: 0 X, 1 Y, 2 width, 3 height, 4 and 5 start point X and Y, 6 and 7 end
                // point X and Y, 8 clip data, 9 erased flag.
                OldLine = new SWTeachingLine();
                OldLine.DblX = array[0].ToDouble();
                OldLine.DblY = array[1].ToDouble();
                OldLine.DblWidth = array[2].ToDouble();
                OldLine.DblHeight = array[3].ToDouble();
                OldLine.StartSwPoint.DblX = array[4].ToDouble();
                OldLine.StartSwPoint.DblY = array[5].ToDouble();
                OldLine.EndSwPoint.DblX = array[6].ToDouble();
                OldLine.EndSwPoint.DblY = array[7].ToDouble();
                OldLine.ClipGeometryData = array[8];
                OldLine.IsErased = array[9].ToBool();
            }
            // Same layout as the old string; an empty string keeps the existing NewLine.
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var array = NewAttribute.SplitArray();

                NewLine = new SWTeachingLine();
                NewLine.DblX = array[0].ToDouble();
                NewLine.DblY = array[1].ToDouble();
                NewLine.DblWidth = array[2].ToDouble();
                NewLine.DblHeight = array[3].ToDouble();
                NewLine.StartSwPoint.DblX = array[4].ToDouble();
                NewLine.StartSwPoint.DblY = array[5].ToDouble();
                NewLine.EndSwPoint.DblX = array[6].ToDouble();
                NewLine.EndSwPoint.DblY = array[7].ToDouble();
                NewLine.ClipGeometryData = array[8];
                NewLine.IsErased = array[9].ToBool();
            }
        }
    }
}
