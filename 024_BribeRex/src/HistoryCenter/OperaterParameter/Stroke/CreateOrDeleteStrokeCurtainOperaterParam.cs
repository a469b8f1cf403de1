/*
 * Records creating or deleting a curtain stroke by holding the StrokeElement before and after the
 * action as JSON. A null stroke is not serialized and an empty attribute is not parsed, so an
 * entry can carry only one of the two strokes.
 */
using System;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.WritingPaper;

namespace BribeRex.HistoryCenter.OperaterParameter.Stroke
{
    /// <summary>
    /// 创建帘子(新建笔迹) 或 删除帘子（删除笔迹）
    /// </summary>
    public class CreateOrDeleteStrokeCurtainOperaterParam : OperaterParamBase
    {
        public StrokeElement OldStroke { get; set; }
        public StrokeElement NewStroke { get; set; }

        public CreateOrDeleteStrokeCurtainOperaterParam() : base()
        {
            this.Action = TalmeRen.Enumerates.SWOperationAction.CreateOrDeleteCurtainStrokeOperation;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // When OldStroke is null, OldAttribute is left untouched and keeps any value it
            // already had; the same holds for the new side.
            if (this.OldStroke != null)
            {
                this.OldAttribute = JsonHelper.ToJson(OldStroke);
            }
            if (this.NewStroke != null)
            {
                this.NewAttribute = JsonHelper.ToJson(NewStroke);
            }
        }

        public override void Parse()
        {
            // Null or empty attributes are skipped, leaving the matching stroke property as it
            // was.
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                this.OldStroke = JsonHelper.ToObject<StrokeElement>(OldAttribute);
            }
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                this.NewStroke = JsonHelper.ToObject<StrokeElement>(NewAttribute);
            }
        }
    }
}
