/*
 * Records an ungroup step as two GUID lists: the group's former child IDs and the resulting
 * separate elements. ConvertToHistoryInfo joins each list with SP, and Parse splits the strings
 * and parses each item back. The constructor fixes the action to UNGROUP.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 取消组合历史参数类
    /// </summary>
    public class UnGroupOperaterParam : OperaterParamBase
    {
        public UnGroupOperaterParam()
        {
            this.Action = SWOperationAction.UNGROUP;
        }

        /// <summary>
        /// 取消组合前 组合元素 字元素ID集合（老）
        /// </summary>
        public List<Guid> LstOldChildID { get; set; }

        /// <summary>
        /// 取消组合后 单个元素集合 （新）
        /// </summary>
        public List<Guid> LstNewChildID { get; set; }
        /// <summary>
        /// Always reports a change.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }
        //unGroupParam
        public override void ConvertToHistoryInfo()
        {
            // A null or empty list leaves OldAttribute untouched, and Parse then leaves the list
            // as it was.
            if (LstOldChildID != null && LstOldChildID.Count > 0)
            {
                for (int i = 0; i < LstOldChildID.Count; i++)
                {
                    var item = LstOldChildID[i];
                    // Appends to the existing string, so calling this twice on one object repeats
                    // the IDs. A null starting string concatenates as empty.
                    OldAttribute += item.ToString();
                    // SP goes only between items, so three IDs a, b and c give a, SP, b, SP, c.
                    if (i < LstOldChildID.Count - 1)
                    {
                        OldAttribute += SP;
                    }
                }
            }

            if (LstNewChildID != null && LstNewChildID.Count > 0)
            {
                for (int i = 0; i < LstNewChildID.Count; i++)
                {
                    var item = LstNewChildID[i];
                    NewAttribute += item.ToString();
                    if (i < LstNewChildID.Count - 1)
                    {
                        NewAttribute += SP;
                    }
                }
            }
        }

        public override void Parse()
        {
            if (!string.IsNullOrEmpty(this.OldAttribute))
            {
                // A new list is built on every call, so earlier contents are replaced rather than
                // merged.
                LstOldChildID = new List<Guid>();

                this.OldAttribute.SplitArray().ToList().ForEach(item =>
                {
                    // Guid.Parse throws on a malformed item, and nothing in this method catches
                    // it.
                    LstOldChildID.Add(Guid.Parse(item));
                });
            }

            if (!string.IsNullOrEmpty(this.NewAttribute))
            {
                LstNewChildID = new List<Guid>();

                this.NewAttribute.SplitArray().ToList().ForEach(item =>
                {
                    LstNewChildID.Add(Guid.Parse(item));
                });
            }
        }


    }
}
