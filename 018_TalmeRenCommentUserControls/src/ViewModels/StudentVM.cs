using TalmeRen.Entity.Cloud.School;

namespace TalmeRen.Comment.ViewModels
{
    /// <summary>
    /// 学生卡片：名单、筛选与随机抽取的列表项
    /// </summary>
    public class StudentVM
    {
        /// <summary>
        /// One card per SWStudent, including the whole-class entry built in StudentListVM.
        /// </summary>
        public StudentVM(SWStudent swStudent)
        {
            SwStudent = swStudent;
        }

        /// <summary>
        /// 学生
        /// </summary>
        public SWStudent SwStudent { get; private set; }
    }
}
