/*
 * Bundles a mind map's tree and branch styles with its lists of map-tree, summary and relation
 * nodes. The two style properties raise no change notifications.
 */
using System.Collections.Generic;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Node
{
    /// <summary>
    /// 多个节点集合信息
    /// </summary>
    public class SWNodeListInfo
    {
        private SWMapTreeStyle swMapTreeStyle;
        private SWBranchStyle swBranchStyle;

        public SWMapTreeStyle SwMapTreeStyle
        {
            get { return swMapTreeStyle; }
            set { swMapTreeStyle = value; }
        }

        /// <summary>
        /// The three lists below are public fields created empty, so they are never null unless a
        /// caller assigns null.
        /// </summary>
        public SWBranchStyle SwBranchStyle
        {
            get { return swBranchStyle; }
            set { swBranchStyle = value; }
        }
        //思维导图节点集合
        public List<SWMapTreeNode> LstSwMapTreeNode = new List<SWMapTreeNode>();
        //总结性概括/联系节点集合
        public List<SWSummaryNode> LstSwSummaryNode = new List<SWSummaryNode>();
        //相互联系的节点集合
        public List<SWRelationNode> LstSwRelationNode = new List<SWRelationNode>();
    }
}
