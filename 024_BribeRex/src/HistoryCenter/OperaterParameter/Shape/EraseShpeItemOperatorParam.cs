/*
 * Records a change to a shape's erased flag and its erase geometry data. Each state is saved as
 * the flag followed by the geometry string, joined with SP. Parse reads element 0 as a bool and
 * element 1 as the data.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Shape
{
    /// <summary>
    /// 擦除图形历史参数
    /// </summary>
    public class EraseShpeItemOperatorParam : OperaterParamBase
    {
        public EraseShpeItemOperatorParam()
        {
            Action = SWOperationAction.EraseShapeGeometryDataChange;
        }

        public bool OldIsErased { get; set; }

        public bool NewIsErased { get; set; }

        public string OldEraseGeometryData { get; set; }

        public string NewEraseGeometryData { get; set; }

        public override bool CheckHasChanged()
        {
            // An entry is needed only when the flag or the geometry string differs. Equal strings,
            // including both being null, count as unchanged.
            return OldIsErased != NewIsErased || OldEraseGeometryData != NewEraseGeometryData;
        }

        public override void ConvertToHistoryInfo()
        {
            NewAttribute = NewIsErased + SP + NewEraseGeometryData;
            OldAttribute = OldIsErased + SP + OldEraseGeometryData;
        }

        public override void Parse()
        {
            // An empty string leaves that side's properties as they were.
            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var arrayNew = NewAttribute.SplitArray();
                NewIsErased = arrayNew[0].ToBool();
                NewEraseGeometryData = arrayNew[1];
            }

            if (!string.IsNullOrEmpty(OldAttribute))
            {
                var arrayOld = OldAttribute.SplitArray();
                OldIsErased = arrayOld[0].ToBool();
                OldEraseGeometryData = arrayOld[1];
            }
        }
    }
}
