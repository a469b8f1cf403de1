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
        No
    }

}
