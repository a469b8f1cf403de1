/*
 * Holds whole curtain elements from before and after a create or delete. Each is carried as JSON
 * in the history attributes and rebuilt as an SWElement in Parse, and every record counts as a
 * change.
 */
using System;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class CreateDeleteCurtainOperaterParam : OperaterParamBase
    {
        public CreateDeleteCurtainOperaterParam()
            : base()
        {
            Action = SWOperationAction.CreateDeleteCurtain;
        }
        /// <summary>
        /// The element before the operation; ConvertToHistoryInfo serializes it and Parse replaces
        /// it with the result of ToObject.
        /// </summary>
        public SWElement SWElementOld { get; set; }

        public SWElement SWElementNew { get; set; }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = SWElementOld.ToJson();
            NewAttribute = SWElementNew.ToJson();
        }

        public override void Parse()
        {
            SWElementOld = OldAttribute.ToObject<SWElement>();
            SWElementNew = NewAttribute.ToObject<SWElement>();
        }
    }
}
