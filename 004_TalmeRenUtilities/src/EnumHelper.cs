/*
 * Finds an enum member by exact, case-sensitive name and returns its value as an int. It returns
 * -1 when no name matches and throws when the type is not an enum.
 */
using System;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 枚举帮助类
    /// </summary>
    public class EnumHelper
    {
        /// <summary>
        /// 根据枚举的成员名获取枚举值
        /// </summary>
        public static int GetEnumValue(Type enumType, string enumName)
        {
            try
            {
                if (!enumType.IsEnum)
                {
                    throw new ArgumentException("enumType必须是枚举类型");
                }
                Array objEnumArray = Enum.GetValues(enumType);
                foreach (object objEnum in objEnumArray)
                {
                    if (Enum.GetName(enumType, objEnum) == enumName)
                    {
                        // Unboxing to int succeeds only when the enum's underlying type is int.
                        // Other underlying types throw InvalidCastException.
                        return (int)objEnum;
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }

}
