/*
 * Records a change of chart settings, the 3D flag and the chart style, as old and new attribute
 * strings laid out as ID, flag, style. Parse reads the flag with bool.Parse from field 1 and the
 * style with StringToEnum from field 2. It then sets the ID from field 0 of the new string.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.Extension.Entity.Chart;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Chart
{
    public class UpdateChartPropertyOperaterParam : OperaterParamBase
    {
        public bool OldIs3D { get; set; }
        public bool NewIs3D { get; set; }
        public ExChartStyle OldStyle { get; set; }
        public ExChartStyle NewStyle { get; set; }

        public UpdateChartPropertyOperaterParam()
        {
            this.Action = SWOperationAction.UpdateChartPropertyOperation;
        }

        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // bool.ToString writes "True" or "False", which bool.Parse accepts when the string is
            // read back.
            this.OldAttribute = this.ID.ToString() + SP + this.OldIs3D.ToString() + SP + this.OldStyle.ToString();
            this.NewAttribute = this.ID.ToString() + SP + this.NewIs3D.ToString() + SP + this.NewStyle.ToString();
        }

        public override void Parse()
        {
            try
            {
                string[] strOldAttribute = this.OldAttribute.SplitArray();
                OldIs3D = bool.Parse(strOldAttribute[1]);
                OldStyle = strOldAttribute[2].StringToEnum<ExChartStyle>();

                string[] strNewAttribute = this.NewAttribute.SplitArray();
                NewIs3D = bool.Parse(strNewAttribute[1]);
                NewStyle = strNewAttribute[2].StringToEnum<ExChartStyle>();

                // Assigned only after all four values parse, so a failure leaves the previous ID
                // in place.
                this.ID = Guid.Parse(strNewAttribute[0]);
            }
            catch (Exception e)
            {
                // Errors such as a flag field that is not True or False are shown in a message box
                // and not rethrown.
                ShowMessageBox.ShowError(e.Message, e, "", "","");
            }
        }
    }
}
