namespace TalmeRen.Entity.RegisterLogin
{
    /// <summary>
    /// 注册流程类型
    /// </summary>
    public enum EnumRegisterProcessType
    {
        /// <summary>
        /// 注册类型
        /// </summary>
        RegisterType,

        /// <summary>
        /// 学校审核
        /// </summary>
        SchoolCheck,

        /// <summary>
        /// 注册审核
        /// </summary>
        RegisterCheck,

        // After registering: a new school waits for its review, a user joining a school for
        // theirs.
        CreateSchoolSuccess = SchoolCheck,
        JoinSchoolSuccess = RegisterCheck
    }
}
