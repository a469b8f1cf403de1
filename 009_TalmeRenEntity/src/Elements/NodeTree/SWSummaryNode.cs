/*
 * Describes a summary that spans a set of nodes, listed by ID in LstChildID, with a label and an
 * area size. Level -1 marks it as a Summary. ResetNodeID gives it a new ID and updates any summary
 * that lists the old one. Clone copies the child list, so the copy's span can change without
 * affecting the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalmeRen.Entity.Elements.NodeTree
{
    public class SWSummaryNode : SWNodeBase
    {
        private string strContent;

        /// <summary>
        /// 概要区域宽
        /// </summary>
        private double dblAreaWidth;

        /// <summary>
        /// 概要区域高
        /// </summary>
        private double dblAreaHeight;

        /// <summary>
        /// 所包含的节点
        /// </summary>
        private List<Guid> lstChildID;

        public SWSummaryNode()
        {
            ID = Guid.NewGuid();
            // The value -1 makes SWNodeBase set SwNodeType to Summary.
            IntLevel = -1;
            StrContent = "概要";
            // The list starts empty rather than null because ResetNodeID and Clone iterate it. The
            // LstChildID setter raises no PropertyChanged.
            lstChildID = new List<Guid>();
        }

        public string StrContent
        {
            get { return strContent; }
            set
            {
                strContent = value;
                RaisePropertyChanged("StrContent");
            }
        }

        /// <summary>
        /// 概要区域宽
        /// </summary>
        public double DblAreaWidth
        {
            get { return dblAreaWidth; }
            set
            {
                dblAreaWidth = value;
                RaisePropertyChanged("DblAreaWidth");
            }
        }

        /// <summary>
        /// 概要区域高
        /// </summary>
        public double DblAreaHeight
        {
            get { return dblAreaHeight; }
            set
            {
                dblAreaHeight = value;
                RaisePropertyChanged("DblAreaHeight");
            }
        }

        /// <summary>
        /// 所包含的节点
        /// </summary>
        public List<Guid> LstChildID
        {
            get { return lstChildID; }
            set
            {
                lstChildID = value;
            }
        }

        /// <summary>
        /// 重设概要及概要所包含节点ID
        /// </summary>
        /// <param name="lstSummaryNode"></param>
        public void ResetNodeID(List<SWSummaryNode> lstSummaryNode)
        {
            // Summary IDs can appear in LstChildID. Each summary in the given list that contains
            // the old ID has it removed and the new one appended; for example, [A, S, B] becomes
            // [A, B, S'].
            var id = this.ID;
            this.ID = Guid.NewGuid();
            foreach (var item in lstSummaryNode)
            {
                if (item.LstChildID.Contains(id))
                {
                    item.LstChildID.Remove(id);
                    item.LstChildID.Add(this.ID);
                }
            }
        }
        public override SWElement Clone(bool newID = true)
        {
            var swElement = this.MemberwiseClone() as SWSummaryNode;
            if (swElement != null)
            {
                // A fresh list with the same IDs in the same order, so adding or removing IDs on
                // the copy leaves the source's span intact. SWMindMapTree.Clone remaps these IDs
                // afterwards when new IDs are requested.
                swElement.LstChildID = new List<Guid>();
                foreach (var item in lstChildID)
                {
                    swElement.LstChildID.Add(item);
                }
                swElement.SetANewID(newID);
            }
            return swElement;
        }
    }
}
