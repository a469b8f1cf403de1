/*
 * Keeps two SWLine objects that describe a line before and after a point drag, and converts them
 * to history strings and back. ConvertToHistoryInfo writes each line as eight numbers (X, Y,
 * width, height, start X, start Y, end X, end Y) joined with OperaterParamBase.SP. Parse builds a
 * new SWLine from each non-empty string using the same order. CheckHasChanged works on the live
 * objects and also compares the line angle.
 */
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Enumerates;
using System;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
   /// <summary>
   /// 线操作
   /// </summary>
    public class SWLinePointChangeOperaterParam : OperaterParamBase
    {
        //旧线段的拖拽
        public SWLine OldLine { get; set; }
        //新线段的拖拽
        public SWLine NewLine { get; set; }
        public SWLinePointChangeOperaterParam()
        {
            Action = SWOperationAction.LineChangePoint;
        }
        public override bool CheckHasChanged()
        {
            // Without both lines there is nothing to compare, so a missing side reports no change.
            if (OldLine == null || NewLine == null)
                return false;
            // Box and point coordinates are passed to Equal with a tolerance of 1, and the angle
            // with 0.1. Any single unequal pair makes the result a change.
            return !(OldLine.DblX.Equal(NewLine.DblX, 1d) && OldLine.DblY.Equal(NewLine.DblY, 1d) && OldLine.DblWidth.Equal(NewLine.DblWidth, 1d) && OldLine.DblHeight.Equal(NewLine.DblHeight, 1d)
                && OldLine.DblLineAngle.Equal(NewLine.DblLineAngle, 0.1) && OldLine.StartSwPoint.DblX.Equal(NewLine.StartSwPoint.DblX, 1d) && OldLine.StartSwPoint.DblY.Equal(NewLine.StartSwPoint.DblY, 1d)
                && OldLine.EndSwPoint.DblX.Equal(NewLine.EndSwPoint.DblX, 1d) && OldLine.EndSwPoint.DblY.Equal(NewLine.EndSwPoint.DblY, 1d));
        }

        public override void ConvertToHistoryInfo()
        {
            // A null line leaves its attribute at whatever value it already had. The angle is not
            // written, so it is used only by CheckHasChanged.
            if (OldLine != null)
                OldAttribute = OldLine.DblX.ToString() + OperaterParamBase.SP
                   + OldLine.DblY.ToString() + OperaterParamBase.SP
                   + OldLine.DblWidth.ToString() + OperaterParamBase.SP
                   + OldLine.DblHeight.ToString() + OperaterParamBase.SP
                   + OldLine.StartSwPoint.DblX.ToString() + OperaterParamBase.SP
                   + OldLine.StartSwPoint.DblY.ToString() + OperaterParamBase.SP
                   + OldLine.EndSwPoint.DblX.ToString() + OperaterParamBase.SP
                   + OldLine.EndSwPoint.DblY.ToString();
            // The new line uses the same eight-part order as the old one.
            if (NewLine != null)
                NewAttribute = NewLine.DblX.ToString() + OperaterParamBase.SP
               + NewLine.DblY.ToString() + OperaterParamBase.SP
               + NewLine.DblWidth.ToString() + OperaterParamBase.SP
               + NewLine.DblHeight.ToString() + OperaterParamBase.SP
               + NewLine.StartSwPoint.DblX.ToString() + OperaterParamBase.SP
               + NewLine.StartSwPoint.DblY.ToString() + OperaterParamBase.SP
               + NewLine.EndSwPoint.DblX.ToString() + OperaterParamBase.SP
               + NewLine.EndSwPoint.DblY.ToString();
        }

        public override void Parse()
        {
            // There is no try/catch here: a short string or a bad number throws to the caller,
            // while an empty string leaves that line untouched.
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                var arr = OldAttribute.SplitArray();
                // A fresh SWLine is created on each Parse, replacing any earlier object. Its angle
                // is not in the string, so it keeps whatever value a new SWLine starts with.
                OldLine = new SWLine();
                OldLine.DblX = arr[0].ToDouble();
                OldLine.DblY = arr[1].ToDouble();
                OldLine.DblWidth = arr[2].ToDouble();
                OldLine.DblHeight = arr[3].ToDouble();
                // Start and end coordinates are set through StartSwPoint and EndSwPoint on the new
                // line, so those objects must already exist right after construction.
                OldLine.StartSwPoint.DblX = arr[4].ToDouble();
                OldLine.StartSwPoint.DblY = arr[5].ToDouble();
                OldLine.EndSwPoint.DblX = arr[6].ToDouble();
                OldLine.EndSwPoint.DblY = arr[7].ToDouble();
            }
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var arr = NewAttribute.SplitArray();
                // The new line is rebuilt the same way, from its own eight parts.
                NewLine = new SWLine();
                NewLine.DblX = arr[0].ToDouble();
                NewLine.DblY = arr[1].ToDouble();
                NewLine.DblWidth = arr[2].ToDouble();
                NewLine.DblHeight = arr[3].ToDouble();
                NewLine.StartSwPoint.DblX = arr[4].ToDouble();
                NewLine.StartSwPoint.DblY = arr[5].ToDouble();
                NewLine.EndSwPoint.DblX = arr[6].ToDouble();
                NewLine.EndSwPoint.DblY = arr[7].ToDouble();
            }
        }
    }
}
