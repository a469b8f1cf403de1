/*
 * Records a rotation of an erasable shape by an angle, kept only in NewAttribute. It counts as a
 * change only when the angle is not zero within the 1e-07 tolerance passed to Equal.
 */
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
    /// <summary>
    /// 有得擦转动一定角度操作
    /// </summary>
    public class ErasableShapeRotateOperaterParam : OperaterParamBase
    {

        /// <summary>
        /// 角度
        /// </summary>
        public double RotateAngle { get; set; }

        public ErasableShapeRotateOperaterParam()
        {
            Action = TalmeRen.Enumerates.SWOperationAction.Erasable_Rotate;
        }

        public override bool CheckHasChanged()
        {
           return !RotateAngle.Equal(0d, 1e-07);
        }

        public override void ConvertToHistoryInfo()
        {
            // The trailing separator leaves an empty last part, and Parse reads only the first.
            // OldAttribute is never written.
            NewAttribute = RotateAngle + OperaterParamBase.SP;
        }

        public override void Parse()
        {
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var arr = NewAttribute.SplitArray();
                RotateAngle = arr[0].ToDouble();
            }
        }
    }
}
