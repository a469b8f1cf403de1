/*
 * Markup extension that gives XAML an array of an enum's values. The EnumType setter checks the
 * type as it is set, and ProvideValue reads it later. A plain enum type yields the values
 * unchanged. A Nullable<TEnum> type yields them shifted one slot to the right, with index 0 left
 * at the enum's zero value.
 */
using System;
using System.Windows.Markup;

namespace TalmeRen.Enumerates.EnumBinding
{
    /// <summary>
    /// 枚举类型扩展
    /// </summary>
    public class EnumBindingSourceExtension : MarkupExtension
    {
        private Type _enumType;

        /// <summary>
        /// 枚举类型
        /// </summary>
        public Type EnumType
        {
            get
            {
                return this._enumType;
            }
            set
            {
                if (value != this._enumType)
                {
                    if (null != value)
                    {
                        // Unwrapping lets a Nullable<TEnum> pass the enum check. The field still
                        // stores the nullable type, so ProvideValue can tell the two cases apart.
                        Type enumType = Nullable.GetUnderlyingType(value) ?? value;

                        if (!enumType.IsEnum)
                        {
                            throw new ArgumentException("必须为枚举类型");
                        }
                    }
                    this._enumType = value;
                }
            }
        }


        public EnumBindingSourceExtension() { }

        public EnumBindingSourceExtension(Type enumType)
        {
            this.EnumType = enumType;
        }

        /// <summary>
        /// 提供枚举类型数组
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>枚举类型数组</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (null == this._enumType)
            {
                throw new InvalidOperationException("必须指定枚举类型");
            }

            Type enumType = Nullable.GetUnderlyingType(this._enumType) ?? this._enumType;

            Array enumValues = Enum.GetValues(enumType);
            if (enumType == this._enumType)
            {
                return enumValues;
            }

            // For an enum with three values the array gets four slots. Index 0 keeps the enum's
            // default (zero) value, and indexes 1 to 3 receive the copied values.
            Array tempArray = Array.CreateInstance(enumType, enumValues.Length + 1);
            enumValues.CopyTo(tempArray, 1);

            return tempArray;
        }
    }
}
