/*
 * Records the child IDs before and after a group or ungroup step. ConvertToHistoryInfo joins each
 * list's GUIDs with SP, and Parse parses them back into new lists.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 组合、取消组合操作参数
    /// </summary>
    public class GroupOperaterParam : OperaterParamBase
    {
        public List<Guid> LstOldChildID { get; set; }

        public List<Guid> LstNewChildID { get; set; }

        public GroupOperaterParam()
        {
            Action = SWOperationAction.Group;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        /// <summary>
        /// Appends to whatever each attribute already holds, so each call adds to the text left by
        /// earlier calls. With IDs A and B the result is A, SP, B, with no trailing separator. A
        /// null or empty list leaves its attribute untouched.
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            if (LstOldChildID != null)
            {
                for (int i = 0; i < LstOldChildID.Count; i++)
                {
                    OldAttribute += LstOldChildID[i].ToString();
                    if (i != LstOldChildID.Count - 1) { OldAttribute += SP; }
                }
            }
            if (LstNewChildID != null)
            {
                for (int i = 0; i < LstNewChildID.Count; i++)
                {
                    NewAttribute += LstNewChildID[i].ToString();
                    if (i != LstNewChildID.Count - 1) { NewAttribute += SP; }
                }
            }
        }

        /// <summary>
        /// An empty attribute leaves its list as it was, possibly null. There is no try block, so
        /// an entry that is not a GUID makes Guid.Parse throw FormatException to the caller.
        /// </summary>
        public override void Parse()
        {
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                LstOldChildID = new List<Guid>();
                OldAttribute.SplitArray().ToList().ForEach(item =>
                {
                    LstOldChildID.Add(Guid.Parse(item));
                });
            }
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                LstNewChildID = new List<Guid>();
                NewAttribute.SplitArray().ToList().ForEach(item =>
                {
                    LstNewChildID.Add(Guid.Parse(item));
                });
            }
        }
    }
}
