/*
 * One drop hint: a line in tree coordinates, the node and parent it refers to, the branch
 * direction and the insertion side.
 */
using System.Windows;
using TalmeRen.Enumerates;

namespace TalmeRen.Tree.LayoutHelper
{
    class DragTips
    {
        internal Point StartPoint;
        internal Point EndPoint;
        internal NodeBase NodeBase;
        internal NodeBase ParentNode;
        internal SWDirection LayoutDirection;
        internal SWDirection AddDirecion;
        public DragTips()
        {

        }
    }
}
