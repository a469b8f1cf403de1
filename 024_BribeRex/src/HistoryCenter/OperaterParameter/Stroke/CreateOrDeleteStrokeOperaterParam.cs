/*
 * Records a pen stroke being drawn or removed by keeping the SWStroke before and after as JSON
 * strings. Each side is written only when its stroke is not null and read back only when its
 * attribute is not empty, so an entry may hold just one stroke.
 */
using System;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.Pen;

namespace BribeRex.HistoryCenter.OperaterParameter.Stroke
{
    /// <summary>
    /// 画笔画出笔迹
    /// </summary>
    public class CreateOrDeleteStrokeOperaterParam : OperaterParamBase
    {
        public SWStroke OldSWStroke { get; set; }
        public SWStroke NewSWStroke { get; set; }

        public CreateOrDeleteStrokeOperaterParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.CreateStroke;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // A null stroke leaves its attribute unchanged and writes nothing for that side.
            if (this.OldSWStroke != null)
            {
                this.OldAttribute = JsonHelper.ToJson(OldSWStroke);
            }
            if (this.NewSWStroke != null)
            {
                this.NewAttribute = JsonHelper.ToJson(NewSWStroke);
            }            
        }

        public override void Parse()
        {
            // Skipping an empty attribute keeps the matching SWStroke at its current value, which
            // may be null.
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                this.OldSWStroke = JsonHelper.ToObject<SWStroke>(OldAttribute);
            }
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                this.NewSWStroke = JsonHelper.ToObject<SWStroke>(NewAttribute);
            }   
        }
    }

}
