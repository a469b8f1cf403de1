/*
 * Records a curtain eraser pass by keeping the stylus points and a bounding Rect for the state
 * before and after. Each attribute holds the points as JSON followed by the Rect's Left, Top,
 * Width and Height. Parse rebuilds the Rect from fields 1 to 4. A side whose points are null is
 * not written, and Parse skips an empty attribute, so that side's points and Rect keep their prior
 * values.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Stroke
{
    /// <summary>
    /// 帘子橡皮擦擦除笔迹
    /// </summary>
    public class EraseStrokeCurtainOperaterParam : OperaterParamBase
    {
        public Rect OldRect { get; set; }
        public Rect NewRect { get; set; }
        public StylusPointCollection OldPoints { get; set; }
        public StylusPointCollection NewPoints { get; set; }
        public EraseStrokeCurtainOperaterParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.EraseStrokeCurtainOperation;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            if(this.OldPoints != null)
            { 
                // The string ends with a trailing separator, and Parse reads only the first five
                // fields.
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
                // The Rect constructor takes x, y, width and height in the order they were
                // written, and it throws for a negative width or height; nothing here catches that
                // or a conversion error.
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
