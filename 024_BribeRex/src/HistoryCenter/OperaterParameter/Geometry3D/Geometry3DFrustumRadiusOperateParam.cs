/*
 * Stores an old and new frustum radius as plain number strings. The two count as unchanged when
 * Equal, given a tolerance argument of 0.0001, reports them equal.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Geometry3D
{
    public class Geometry3DFrustumRadiusOperateParam : OperaterParamBase
    {

        public double OldFrustumRadius { get; set; }
        public double NewFrustumRadius { get; set; }

        public Geometry3DFrustumRadiusOperateParam()
        {
            this.Action = SWOperationAction.Geometry3DFrustumRadius;
        }

        public override bool CheckHasChanged()
        {
            return !OldFrustumRadius.Equal(NewFrustumRadius, 0.0001);
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldFrustumRadius.ToString();
            NewAttribute = NewFrustumRadius.ToString();
        }

        public override void Parse()
        {
            try
            {
                OldFrustumRadius = OldAttribute.ToDouble();
                NewFrustumRadius = NewAttribute.ToDouble();

            }
            catch (Exception ex)
            {
                // A conversion failure is reported through the error box and not rethrown.
                // OldFrustumRadius may already hold its parsed value when NewAttribute fails.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
