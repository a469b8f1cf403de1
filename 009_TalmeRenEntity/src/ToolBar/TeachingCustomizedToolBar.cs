/*
 * Teaching toolbar that also stores the id of the saved customized toolbar and its position in the
 * order, both notifying on change.
 */
namespace TalmeRen.Entity.ToolBar
{
    public class TeachingCustomizedToolBar : TeachingToolBar
    {
        private int customizedId;

        /// <summary>
        /// 保存工具栏对应的ID
        /// </summary>
        public int CustomizedId
        {
            get
            {
                return customizedId;
            }
            set
            {
                customizedId = value;
                RaisePropertyChanged("CustomizedId");
            }
        }

        /// <summary>
        /// Plain int starting at 0; nothing here sorts by it or keeps values unique.
        /// </summary>
        private int orderIndex;

        /// <summary>
        /// 顺序
        /// </summary>
        public int OrderIndex
        {
            get
            {
                return orderIndex;
            }
            set
            {
                orderIndex = value;
                RaisePropertyChanged("OrderIndex");
            }
        }
    }
}
