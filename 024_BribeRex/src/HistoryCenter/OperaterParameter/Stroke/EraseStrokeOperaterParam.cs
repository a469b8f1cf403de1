/*
 * Records an eraser pass over ink, keeping the erased stylus points and a Rect for the state
 * before and after. ConvertToHistoryInfo writes points as JSON, then Left, Top, Width and Height,
 * but only for a side whose points are not null. Parse restores each non-empty attribute by
 * position: points at index 0 and the Rect from indices 1 to 4.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Stroke
{
    /// <summary>
    /// 橡皮擦擦除笔迹
    /// </summary>
    public class EraseStrokeOperaterParam : OperaterParamBase
    {
        public Rect OldRect { get; set; }
        public Rect NewRect { get; set; }
        public StylusPointCollection OldPoints { get; set; }
        public StylusPointCollection NewPoints { get; set; }
        public EraseStrokeOperaterParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.EraseStrokeOperation;
        }


        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            if(this.OldPoints!=null)
            {
                // A trailing separator follows the height; it is not read back, since Parse uses
                // only fields 0 to 4.
                this.OldAttribute = JsonHelper.ToJson(OldPoints) + SP + OldRect.Left + SP + OldRect.Top + SP + OldRect.Width + SP + OldRect.Height + SP;
            }
            if(this.NewPoints!=null)
            {
                this.NewAttribute = JsonHelper.ToJson(NewPoints) + SP + NewRect.Left + SP + NewRect.Top + SP + NewRect.Width + SP + NewRect.Height + SP;
            }
        }

        public override void Parse()
        {
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                var strs = OldAttribute.SplitArray();
                this.OldPoints = JsonHelper.ToObject<StylusPointCollection>(strs[0]);
                // No try/catch surrounds this, so a bad number, bad JSON, or a negative width or
                // height rejected by the Rect constructor reaches the caller.
                this.OldRect = new Rect(strs[1].ToDouble(), strs[2].ToDouble(), strs[3].ToDouble(), strs[4].ToDouble());
            }
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var strs = NewAttribute.SplitArray();
                this.NewPoints = JsonHelper.ToObject<StylusPointCollection>(strs[0]);
                this.NewRect = new Rect(strs[1].ToDouble(), strs[2].ToDouble(), strs[3].ToDouble(), strs[4].ToDouble());
            }
        }
    }
}
