/*
 * Customized toolbar for the prepare view whose child toolbars are typed as PrepareToolBarBase.
 */
using System.Collections.Generic;

namespace TalmeRen.Entity.ToolBar
{
    public class PrepareCustomizedToolBar : TeachingCustomizedToolBar
    {
        /// <summary>
        /// This property hides TeachingToolBar.DicChildToolBar instead of overriding it, so there
        /// are two dictionaries; code holding a TeachingToolBar reference sees the inherited one.
        /// </summary>
        private Dictionary<int, PrepareToolBarBase> dicChildToolBar = new Dictionary<int, PrepareToolBarBase>();

        /// <summary>
        /// 子工具栏状态
        /// </summary>
        public Dictionary<int, PrepareToolBarBase> DicChildToolBar
        {
            get
            {
                return dicChildToolBar;
            }
            set
            {
                dicChildToolBar = value;
                RaisePropertyChanged("DicChildToolBar");
            }
        }
    }
}
