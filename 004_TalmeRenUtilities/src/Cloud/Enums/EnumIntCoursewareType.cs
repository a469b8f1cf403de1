namespace TalmeRen.Utilities.Cloud.Enums
{
    /// <summary>
    /// 云课件条目类型：0 课件，1 课件分组
    /// </summary>
    public enum EnumIntCoursewareType
    {
        OrgSource = 0,
        OrgFloder = 1
    }
}
