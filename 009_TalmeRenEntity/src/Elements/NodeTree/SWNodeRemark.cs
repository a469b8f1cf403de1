/*
 * Stores a node's remark: a title and content with change notification, the IDs of the tree and
 * node it belongs to, and a display scale. Clone copies all of it shallowly and then applies
 * SetANewID.
 */
using System;

namespace TalmeRen.Entity.Elements.NodeTree
{
    /// <summary>
    /// 节点备注
    /// </summary>
    public class SWNodeRemark : SWElement
    {
        /// <summary>
        /// The owning tree and node are held as IDs, not references. Their setters, like
        /// DblScale's, raise no PropertyChanged.
        /// </summary>
        private Guid mapTreeID;

        private Guid nodeID;

        private double dblScale = 1.0;

        /// <summary>
        /// 节点备注
        /// </summary>
        public SWNodeRemark()
        {
            SwElementType = Enumerates.SWElementType.SWNodeRemark;
            StrTypeName = "备注";
        }

        public Guid MapTreeID
        {
            get { return mapTreeID; }
            set { mapTreeID = value; }
        }

        public Guid NodeID
        {
            get { return nodeID; }
            set { nodeID = value; }
        }

        private string strTitle;
        public string StrTitle
        {
            get { return strTitle; }
            set
            {
                strTitle = value;
                RaisePropertyChanged("StrTitle");
            }
        }

        private string strContent;
        public string StrContent
        {
            get { return strContent; }
            set
            {
                strContent = value;
                RaisePropertyChanged("StrContent");
            }
        }

        public double DblScale
        {
            get { return dblScale; }
            set { dblScale = value; }
        }



        /// <summary>
        /// The fields are Guids, strings and a double, so the shallow copy is independent of the
        /// source. MapTreeID and NodeID are copied unchanged, so the copy still names the same tree
        /// and node.
        /// </summary>
        public override SWElement Clone(bool newID = true)
        {
            var swElement = this.MemberwiseClone() as SWNodeRemark;
            if (swElement != null)
            {
                swElement.SetANewID(newID);
            }
            return swElement;
        }
    }
}
