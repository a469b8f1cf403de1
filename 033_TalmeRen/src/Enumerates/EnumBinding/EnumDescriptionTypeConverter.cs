/*
 * Enum converter that, when converting to string, returns the text of the value's Description
 * attribute, or the member name if the attribute is missing or empty. Every other destination type
 * is passed on to EnumConverter. ToolsType in SWEnumerations names this converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace TalmeRen.Enumerates.EnumBinding
{
    /// <summary>
    /// 获取枚举描述类
    /// </summary>
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type)
            : base(type)
        {

        }

        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns>字段描述</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value != null)
                {
                    // The field is looked up by the name that ToString returns. A number with no
                    // member, such as 99 cast to the enum, prints as "99" and finds no field, so
                    // the result is an empty string, as it is for a null value.
                    FieldInfo fi = value.GetType().GetField(value.ToString());
                    if (fi != null)
                    {
                        var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        return ((attributes.Length > 0) && (!String.IsNullOrEmpty(attributes[0].Description))) ? attributes[0].Description : value.ToString();
                    }
                }
                return string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
