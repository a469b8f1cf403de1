/*
 * Records a change to the visibility of a tree node's mask shade, keeping the node ID and the WPF
 * Visibility value before and after. Each side is the ID and the Visibility name joined by SP, and
 * Parse reads them back by index.
 */
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class NodeMaskShadeVisibilityOprParam : OperaterParamBase
    {
        public Guid NodeID { get; set; }

        public Visibility OldShadeVisibility { get; set; }
        public Visibility NewShadeVisibility { get; set; }

        public NodeMaskShadeVisibilityOprParam()
        {
            Action = SWOperationAction.SetNodeShadeVisibility;
        }

        public override bool CheckHasChanged()
        {
            // Returns true unconditionally, even when the visibility did not change.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = NodeID + SP + OldShadeVisibility;
            NewAttribute = NodeID + SP + NewShadeVisibility;
        }

        public override void Parse()
        {
            try
            {
                string[] arrOld = OldAttribute.SplitArray();
                NodeID = Guid.Parse( arrOld[0]);
                // Index 1 holds the name that ToString gave the Visibility value, for example
                // "Collapsed".
                OldShadeVisibility = arrOld[1].StringToEnum<Visibility>();

                string[] arrNew = NewAttribute.SplitArray();
                // NodeID is parsed again from the new side and overwrites the old side's value,
                // which ConvertToHistoryInfo writes identically.
                NodeID = Guid.Parse(arrNew[0]);
                NewShadeVisibility = arrNew[1].StringToEnum<Visibility>();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
