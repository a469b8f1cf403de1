/*
 * Records an element's inverted type before and after a change, storing each enum's name as the
 * attribute string. Parse turns the names back into values and falls back to InvertedType.None
 * when the looked-up number lies outside 1 to 9.
 */
using System;
using TalmeRen.Enumerates;
using System.Windows;
using TalmeRen.Utilities;
using TalmeRen.Entity.Table;
using TalmeRen.ExMessageBox;
using System.Runtime.Serialization.Json;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class SetInvertedOperaterParam : OperaterParamBase
    {
        public SetInvertedOperaterParam()
        {
            this.Action = SWOperationAction.INVERT_TYPE;
        }

        /// <summary>
        /// 旧参数
        /// </summary>
        public InvertedType OldType { get; set; }

        /// <summary>
        /// 新参数
        /// </summary>
        public InvertedType NewType { get; set; }

        public override bool CheckHasChanged()
        {
            // Unlike most parameters here, this reports a change only when the two types differ.
            return this.OldType != this.NewType;
        }
        public override void ConvertToHistoryInfo()
        {
            this.OldAttribute = this.OldType.ToString();
            this.NewAttribute = this.NewType.ToString();
        }

        public override void Parse()
        {

            // An empty or null attribute leaves OldType at its current value.
            if (!string.IsNullOrEmpty(OldAttribute))
            {
                var oldStr = OldAttribute.SplitArray();
                // Only the first part is used, since the attribute was written as a single enum
                // name.
                var enumInt = EnumHelper.GetEnumValue(typeof(InvertedType), oldStr[0]);
                // For example, a value of 3 is cast to InvertedType, while 0, a negative value, or
                // 10 and above becomes None.
                if (enumInt > 0 && enumInt < 10)
                {
                    this.OldType = (InvertedType)enumInt;
                }
                else
                {
                    this.OldType = InvertedType.None;
                }
            }

            if (!string.IsNullOrEmpty(NewAttribute))
            {
                var newStr = NewAttribute.SplitArray();
                var enumInt = EnumHelper.GetEnumValue(typeof(InvertedType), newStr[0]);
                if (enumInt > 0 && enumInt < 10)
                {
                    this.NewType = (InvertedType)enumInt;
                }
                else
                {
                    this.NewType = InvertedType.None;
                }
            }


        }
    }
}
