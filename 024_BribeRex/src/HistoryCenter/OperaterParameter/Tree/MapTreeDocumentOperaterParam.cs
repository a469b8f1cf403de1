/*
 * Records a change to a tree node's document text: the node ID and direction, and the document
 * before and after. Each side is stored as ID, direction and document joined by SP, and Parse
 * takes the document unchanged as the third piece.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class MapTreeDocumentOperaterParam : OperaterParamBase
    {
        public Guid NodeID;
        public SWDirection Direction;

        public string OldDocument;
        public string NewDocument;

        public MapTreeDocumentOperaterParam()
        {
            Action =SWOperationAction.MapTreeDocument ;
        }

        public override bool CheckHasChanged()
        {
            // Returns true unconditionally, even for identical documents.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = NodeID + SP + Direction + SP + OldDocument;
            NewAttribute = NodeID + SP + Direction + SP + NewDocument;
        }

        public override void Parse()
        {
            try
            {
                string[] arrOld = OldAttribute.SplitArray();
                NodeID = Guid.Parse(arrOld[0]);
                Direction = arrOld[1].StringToEnum<SWDirection>();
                // The document is taken as the raw string piece, with no deserialization.
                OldDocument = arrOld[2];

                string[] arrNew = NewAttribute.SplitArray();
                NodeID = Guid.Parse(arrNew[0]);
                Direction = arrNew[1].StringToEnum<SWDirection>();
                NewDocument = arrNew[2];
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
