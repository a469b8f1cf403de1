/*
 * Captures the before and after state of a 3D cube pack expansion: the expanded flag, the
 * expansion type and the time span on each side, plus a rotation center point held only once.
 * ConvertToHistoryInfo joins the values with OperaterParamBase.SP in a fixed order, and Parse
 * reads them back by the same positions, so the two methods must change together.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Geometry3D
{
    public class Geometry3DExpandPackOperaterParam : OperaterParamBase
    {
        public bool IsExpandedOld;
        public bool IsExpandedNew;
        public Cube3DExpansionType Cube3DExpansionTypeOld;
        public Cube3DExpansionType Cube3DExpansionTypeNew;
        public double ExpandTimeSpanOld;
        public double ExpandTimeSpanNew;
        /// <summary>
        /// The rotation center has no old/new pair; it is stored only inside OldAttribute, as its
        /// fourth and fifth parts.
        /// </summary>
        public double RotateCenterPointX;
        public double RotateCenterPointY;
        public Geometry3DExpandPackOperaterParam()
        {
            Action = SWOperationAction.Geometry3DExpandCube3DPack;
        }
        /// <summary>
        /// The rotation center is not compared, so moving only the center reports no change.
        /// </summary>
        public override bool CheckHasChanged()
        {
           return IsExpandedOld != IsExpandedNew || Cube3DExpansionTypeOld != Cube3DExpansionTypeNew || ExpandTimeSpanOld != ExpandTimeSpanNew;
        }

        public override void ConvertToHistoryInfo()
        {
            // The old side has five parts in this order: flag, type, time span, X, Y. For example,
            // true with a time span of 1.5 gives "True", the type's name and "1.5" as the first
            // three parts.
            OldAttribute = IsExpandedOld.ToString() + OperaterParamBase.SP + 
                Cube3DExpansionTypeOld.ToString() + OperaterParamBase.SP +
                ExpandTimeSpanOld.ToString()+OperaterParamBase.SP+
                RotateCenterPointX.ToString()+OperaterParamBase.SP+
                RotateCenterPointY.ToString();
            // The new side carries only three parts, which is why Parse reads indices 0 to 2 here.
            NewAttribute = IsExpandedNew.ToString() + OperaterParamBase.SP +
                           Cube3DExpansionTypeNew.ToString() + OperaterParamBase.SP +
                           ExpandTimeSpanNew.ToString();
        }

        public override void Parse()
        {
            try
            {
                // The index order must match ConvertToHistoryInfo. Indexing past the end of a
                // short string throws into the catch below, and fields assigned before that point
                // keep their new values.
                var arr = OldAttribute.SplitArray();
                IsExpandedOld = arr[0].ToBool();
                 Cube3DExpansionTypeOld = arr[1].StringToEnum< Cube3DExpansionType>();
                  ExpandTimeSpanOld = arr[2].ToDouble();
                 RotateCenterPointX = arr[3].ToDouble();
                 RotateCenterPointY = arr[4].ToDouble();

                 arr = NewAttribute.SplitArray();
                 IsExpandedNew = arr[0].ToBool();
                 Cube3DExpansionTypeNew = arr[1].StringToEnum<Cube3DExpansionType>();
                 ExpandTimeSpanNew = arr[2].ToDouble();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
