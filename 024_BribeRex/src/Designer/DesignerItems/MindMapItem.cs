/*
 * Hosts a mind-map tree control for a mind-map element, registers it with the tree base class,
 * sets bindings and then loads the element into the tree.
 */
using BribeRex.Common;
using System.Windows;
using TalmeRen.Entity.Elements.NodeTree.MindMap;
using TalmeRen.Tree.MindMap;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 思维导图
    /// </summary>
    public class MindMapItem : TreeBaseItem
    {
        /// <summary>
        /// 思维导图控件
        /// </summary>
        public MindMapTree MindMapTree { get; } = new MindMapTree();

        public MindMapItem(SWMindMapTree swMindMapTree)
        {
            SwElement = swMindMapTree;
            Content = MindMapTree;
            SetTreeBase(MindMapTree);
            SetBinding();
            MindMapTree.InitSWMapTree(swMindMapTree);
        }

        /// <summary>
        /// 根节点在画布上的位置
        /// </summary>
        public override Point GetRootNodeLocation()
        {
            // Returns the top-left corner of the root node in canvas coordinates, or the base
            // result while the root node or the canvas is missing.
            var rootNode = MindMapTree.UcMindMapRootNode;
            if (rootNode == null || ServiceRegistry.DesignerCanvas == null)
            {
                return base.GetRootNodeLocation();
            }
            return rootNode.TranslatePoint(new Point(0, 0), ServiceRegistry.DesignerCanvas);
        }
    }
}
