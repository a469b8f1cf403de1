/*
 * Records a chart data change by storing the old and new DataTable as JSON, each prefixed with the
 * entry's ID. Parse splits each string, converts field 1 back into a DataTable, and takes the ID
 * from field 0 of the new string only.
 */
using System;
using System.Data;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Chart
{
    public class ChangeChartDataOperaterParam : OperaterParamBase
    {
        public DataTable OldData { get; set; }
        public DataTable NewData { get; set; }

        public ChangeChartDataOperaterParam()
        {
            this.Action = SWOperationAction.ChangeChartDataOperation;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // The ID goes into both strings, but Parse reads back only the copy in NewAttribute.
            this.OldAttribute = this.ID.ToString() + SP + JsonHelper.ToJson(this.OldData);
            this.NewAttribute = this.ID.ToString() + SP + JsonHelper.ToJson(this.NewData);
        }

        public override void Parse()
        {
            try
            {
                string[] strOldAttribute = this.OldAttribute.SplitArray();
                OldData = JsonHelper.ToObject<DataTable>(strOldAttribute[1]);

                string[] strNewAttribute = this.NewAttribute.SplitArray();
                NewData = JsonHelper.ToObject<DataTable>(strNewAttribute[1]);

                // The ID is set last, so if either data conversion throws, ID keeps its previous
                // value.
                this.ID = Guid.Parse(strNewAttribute[0]);
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.Message, e, "", "","");
            }
        }
    }
}
