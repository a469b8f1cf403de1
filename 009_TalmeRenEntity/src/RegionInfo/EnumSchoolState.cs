using Newtonsoft.Json;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.RegionInfo
{
    /// <summary>
    /// 学校是否上架
    /// </summary>
    public enum EnumSchoolState
    {
        /// <summary>
        /// 已上架
        /// </summary>
        Yes = 1,
        /// <summary>
        /// 未上架
        /// </summary>
        No,

        // The cloud screens' names for the same states; a school that is not listed is barred.
        Opened = Yes,
        Closed = No,
        Ban = No
    }

}
