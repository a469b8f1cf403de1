/*
 * Records an alignment step as an element's position before and after, turning each Point into
 * text for the history entry and reading it back. ConvertToHistoryInfo writes X then Y joined by
 * SP, and Parse expects that same order.
 */
using System;
using System.Windows;
using TalmeRen.Utilities;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class AlignOperaterParam : OperaterParamBase
    {
        public Point OldPoint { get; set; }

        public Point NewPoint { get; set; }

        public AlignOperaterParam()
            : base()
        {
            Action = SWOperationAction.Align;
        }

        public override bool CheckHasChanged()
        {
            // Point equality compares both coordinates, so a move on either axis counts as a
            // change, while a point aligned to where it already was is reported as unchanged.
            return !this.OldPoint.Equals(this.NewPoint);
        }

        public override void ConvertToHistoryInfo()
        {
            // For example, an OldPoint of (10, 20) is stored as "10", SP, "20", and Parse reads
            // element 0 as X and element 1 as Y.
            OldAttribute = this.OldPoint.X.ToString() + SP + this.OldPoint.Y.ToString();
            NewAttribute = this.NewPoint.X.ToString() + SP + this.NewPoint.Y.ToString();
        }

        public override void Parse()
        {
            // An empty attribute leaves the matching point at its current value instead of failing
            // on the split.
            if (!string.IsNullOrEmpty(this.OldAttribute))
            {
                string[] oldArray = this.OldAttribute.SplitArray();
                OldPoint = new Point(oldArray[0].ToDouble(), oldArray[1].ToDouble());
            }

            if (!string.IsNullOrEmpty(this.NewAttribute))
            {
                string[] newArray = this.NewAttribute.SplitArray();
                NewPoint = new Point(newArray[0].ToDouble(), newArray[1].ToDouble());
            }
        }
    }
}
