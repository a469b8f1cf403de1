/*
 * Describes a relation line between two nodes, identified by StartNodeID and EndNodeID, with a
 * label and four points. Level -2 marks it as a Relation through SWNodeBase.
 */
using System;
using System.Windows;

namespace TalmeRen.Entity.Elements.NodeTree
{
    using Point = System.Windows.Point;

    public class SWRelationNode : SWNodeBase
    {
        private string strContent;

        public SWRelationNode()
        {
            ID = Guid.NewGuid();
            // The value -2 makes the IntLevel setter set SwNodeType to Relation.
            IntLevel = -2;
            StrContent = "关联";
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
        /// Point is a struct, so MemberwiseClone in Clone copies these four values rather than
        /// sharing them.
        /// </summary>
        public Point Point0
        {
            get;
            set;
        }
        public Point Point1
        {
            get;
            set;
        }
        public Point Point2
        {
            get;
            set;
        }
        public Point Point3
        {
            get;
            set;
        }

        /// <summary>
        /// Node IDs that SWMindMapSubNode.ResetNodeID and SWMindMapTree.Clone rewrite when the
        /// referenced nodes receive new IDs.
        /// </summary>
        public Guid StartNodeID
        {
            get;
            set;
        }

        public Guid EndNodeID
        {
            get;
            set;
        }
        public override SWElement Clone(bool newID = true)
        {
            var swElement = this.MemberwiseClone() as SWRelationNode;
            if (swElement != null)
            {
                swElement.SetANewID(newID);
            }
            return swElement;
        }
    }
}
