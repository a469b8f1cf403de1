/*
 * Records adding a relation node, keeping the relation before and after as JSON in OldAttribute
 * and NewAttribute and restoring both in Parse.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.NodeTree;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class AddRelationNodeOperaterParam : OperaterParamBase
    {
        public SWRelationNode OldRelation { get; set; }
        public SWRelationNode NewRelation { get; set; }

        public AddRelationNodeOperaterParam()
        {
            Action = SWOperationAction.AddRelationNode;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // Each side holds one JSON value with no SP joins, yet Parse still splits it and takes
            // element 0.
            OldAttribute = OldRelation.ToJson();
            NewAttribute = NewRelation.ToJson();
        }

        /// <summary>
        /// Deserializes element 0 of each split string back into an SWRelationNode. Any exception
        /// is shown with its full text and swallowed.
        /// </summary>
        public override void Parse()
        {
            try
            {
                string[] arrOld = OldAttribute.SplitArray();
                OldRelation = arrOld[0].ToObject<SWRelationNode>();

                string[] arrNew = NewAttribute.SplitArray();
                NewRelation = arrNew[0].ToObject<SWRelationNode>();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
