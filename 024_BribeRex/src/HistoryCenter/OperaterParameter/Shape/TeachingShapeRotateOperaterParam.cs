/*
 * Records a rotation of a teaching shape as a single angle stored only in NewAttribute;
 * OldAttribute is not written. An angle of 0 reports no change, so no entry is made.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
    /// <summary>
    /// 教学图形移动角度变化的历史参数
    /// </summary>
    public class TeachingShapeRotateOperaterParam : OperaterParamBase
    {

        /// <summary>
        /// 角度属性
        /// </summary>
        public double RotateAngle { get; set; }

        public TeachingShapeRotateOperaterParam()
        {
            Action = SWOperationAction.ShapeRotateAngleChange;
        }

        public override bool CheckHasChanged()
        {
            return RotateAngle != 0;
        }

        public override void ConvertToHistoryInfo()
        {
            // The trailing SP puts the angle in element 0; for example, 30 becomes 30 followed by
            // SP.
            NewAttribute = RotateAngle + SP;
        }

        public override void Parse()
        {
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var array = NewAttribute.SplitArray();
                RotateAngle = array[0].ToDouble();
            }
        }
    }
}
