using TalmeRen.Enumerates;
using System.Windows.Media.Animation;

namespace TalmeRen.Tree
{
    /// <summary>
    /// TalmeRen版本的VSM
    /// </summary>
    public class VisualStateManager
    {
        /// <summary>
        /// 持有者
        /// </summary>
        private readonly TreeBase treeBase ;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner"></param>
        public VisualStateManager(TreeBase owner)
        {
            this.treeBase = owner;
        }

        /// <summary>
        /// 折叠
        /// </summary>
        public void Fold(NodeBase nodeBase, SWDirection direction)
        {
            // Folding is left entirely to the node; the direction picks which side's children
            // fold.
            nodeBase.FoldNode(direction);
        }

        /// <summary>
        /// 展开
        /// </summary>
        public void Expand(NodeBase nodeBase, SWDirection direction)
        {
            // Expanding is left entirely to the node; the direction picks which side's children
            // expand.
            nodeBase.ExpandNode(direction);
        }




    }
}
