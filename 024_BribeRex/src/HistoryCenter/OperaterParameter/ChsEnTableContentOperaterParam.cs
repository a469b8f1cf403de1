/*
 * Stores the before and after content of a tracing table cell in one of two forms, chosen by the
 * base Type. Chinese-character cells carry SWChsCharacter objects serialized to JSON, and every
 * other type carries the plain content strings unchanged. ConvertToHistoryInfo and Parse branch on
 * the same Type test, so Type must be set before either is called and must stay the same between
 * them.
 */
using System;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class ChsEnTableContentOperaterParam : OperaterParamBase
    {
        public string OldEnTableContent { get; set; }

        public string NewEntableContent { get; set; }

        public SWChsCharacter OldChasCharactor { get; set; }

        public SWChsCharacter NewChasCharactor { get; set; }

        public ChsEnTableContentOperaterParam()
            : base()
        {
            Action = SWOperationAction.ChsEnTableContent;
        }

        public override bool CheckHasChanged()
        {
            // Every record of this kind is treated as a change; old and new content are never
            // compared.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            if (Type == SWElementType.ChsCharacter)
            {
                ///汉字描红单元格
                this.OldAttribute = OldChasCharactor.ToJson();
                this.NewAttribute = NewChasCharactor.ToJson();
            }
            else
            {
                ///中英文字描红单元格
                OldAttribute = OldEnTableContent;
                NewAttribute = NewEntableContent;
            }
        }

        public override void Parse()
        {
            // The same Type test as in ConvertToHistoryInfo picks the decoding, so JSON is only
            // read back for Chinese-character cells.
            if (Type == SWElementType.ChsCharacter)
            {
                this.OldChasCharactor = this.OldAttribute.ToObject<SWChsCharacter>();
                this.NewChasCharactor = this.NewAttribute.ToObject<SWChsCharacter>();
            }
            else
            {
                OldEnTableContent = OldAttribute;
                NewEntableContent = NewAttribute;
            }
        }
    }
}
