using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.WritingPaper.ViewModel
{
    /// <summary>
    /// 书写纸（草稿纸、画板）的数据上下文
    /// </summary>
    public class WritingPaperVM : NotificationObject
    {
        /// <summary>
        /// 页面控制
        /// </summary>
        public PageControlVM PageControlVM { get; } = new PageControlVM();
    }
}
