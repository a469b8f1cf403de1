/*
 * Stores the before and after state of a hyperlink on a relation or summary node of the map tree
 * as two SP-joined strings, and rebuilds the fields from them. ConvertToHistoryInfo packs nine
 * values per side in a fixed order, and Parse reads them back by position, so the two methods must
 * keep the same layout. The node ID and node type are written into both strings.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    /// <summary>
    /// 导图视图 关系/概要节点 关联链接参数
    /// </summary>
    public class MapTreeLinkOperaterParam : LinkOperaterParam
    {
        /// <summary>
        /// 关系节点/概要节点id
        /// </summary>
        public Guid NodeID
        {
            get;set;
        }

        /// <summary>
        /// 节点类型
        /// </summary>
        public SWNodeType NodeType
        {
            get;set;
        }

        public MapTreeLinkOperaterParam()
        {
            this.Action = SWOperationAction.TreeLinkEdit;
        }
        /// <summary>
        /// Layout per side: has-link flag, title, link type, local file, URL, page index, node ID,
        /// node type, tools type. For example, a page index of 3 becomes the text "3" at position
        /// 5.
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = HasHyperLinkOld.ToString() +
                 SP + StrTitleOld +
                 SP + SwLinkTypeOld.ToString() +
                 SP + StrLocalFileOld +
                 SP + StrUrlOld +
                 SP + IntPageIndexOld +
                 SP + this.NodeID.ToString()+
                 SP+ this.NodeType.ToString()+
                 SP+ this.OldToolsType.ToString();

            // HasHyperLinkNew is turned into text implicitly by concatenation, which gives the
            // same bool text as the explicit ToString on the old side.
            this.NewAttribute = HasHyperLinkNew +
                 SP + StrTitleNew +
                 SP + SwLinkTypeNew.ToString() +
                 SP + StrLocalFileNew +
                 SP + StrUrlNew +
                 SP + IntPageIndexNew +
                 SP + this.NodeID.ToString() +
                 SP + this.NodeType.ToString()+
                 SP+ this.NewToolsType.ToString();
        }

        public override void Parse()
        {
            try
            {
                string[] OldList = OldAttribute.SplitArray();
                HasHyperLinkOld = OldList[0].ToBool();
                StrTitleOld = OldList[1];
                SwLinkTypeOld = OldList[2].StringToEnum<SWObjectLinkType>();
                StrLocalFileOld = OldList[3];
                StrUrlOld = OldList[4];
                IntPageIndexOld = OldList[5].ToInt32();
                // Node ID and type are read from both sides, and the values from NewList, read
                // later, are the ones that remain.
                this.NodeID = Guid.Parse(OldList[6]);
                this.NodeType= OldList[7].StringToEnum<SWNodeType>();
                this.OldToolsType = OldList[8].StringToEnum<ToolsType>();


                string[] NewList = NewAttribute.SplitArray();
                HasHyperLinkNew = NewList[0].ToBool();
                StrTitleNew = NewList[1];
                SwLinkTypeNew = NewList[2].StringToEnum<SWObjectLinkType>();
                StrLocalFileNew = NewList[3];
                StrUrlNew = NewList[4];
                IntPageIndexNew = NewList[5].ToInt32();
                this.NodeID = Guid.Parse(NewList[6]);
                this.NodeType = NewList[7].StringToEnum<SWNodeType>();
                this.NewToolsType = NewList[8].StringToEnum<ToolsType>();
            }
            catch (Exception ex)
            {
                // A parse failure shows an error box instead of throwing. Fields before the
                // failing position are updated and the rest keep their previous values.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
