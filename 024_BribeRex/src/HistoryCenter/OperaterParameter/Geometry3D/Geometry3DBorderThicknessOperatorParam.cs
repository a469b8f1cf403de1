/*
 * Records an old and new integer border thickness for a 3D geometry operation. Each value is
 * written to its own attribute string and read back into an integer.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Geometry3D
{
    public class Geometry3DBorderThicknessOperatorParam : OperaterParamBase
    {

        public int IntStrokeThicknessOld;
        public int IntStrokeThicknessNew;
        public Geometry3DBorderThicknessOperatorParam()
        {
            this.Action = SWOperationAction.Geometry3DBorderThickness;
        }

        /// <summary>
        /// Any difference between the two integers counts as a change, and equal values report
        /// none.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return  IntStrokeThicknessOld != IntStrokeThicknessNew;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = IntStrokeThicknessOld.ToString();
            NewAttribute = IntStrokeThicknessNew.ToString();
        }

        public override void Parse()
        {
            try
            {
                IntStrokeThicknessOld = OldAttribute.ToInt32();
                IntStrokeThicknessNew = NewAttribute.ToInt32();
            }
            catch (Exception ex)
            {
                // A failed conversion is shown through the error box instead of being thrown.
                // OldAttribute is converted first, so if NewAttribute then fails, the old field
                // already holds its parsed value.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
