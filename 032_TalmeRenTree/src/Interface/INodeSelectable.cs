/*
 * Contract for a selectable tree item: its SWNodeBase, a selection flag, a switch for tool
 * visibility, and its bounds.
 */
using System.Windows;
using TalmeRen.Entity.Elements.NodeTree;

namespace TalmeRen.Tree.Interface
{
    public interface INodeSelectable
    {
        SWNodeBase SwNode { get; set; }

        bool IsSelected { get; set; }

        void SetToolsVisibility(bool isShow);

        Rect GetBounds();
    }
}
