/*
 * Teaching toolbar variant whose child toolbars are keyed by int and typed as PrepareToolBarBase.
 */
using System.Collections.Generic;

namespace TalmeRen.Entity.ToolBar
{
    public class PrepareToolBar : TeachingToolBar
    {
        /// <summary>
        /// Hides the inherited dictionary of the same name; the base one stays empty unless set or
        /// filled through a TeachingToolBar reference.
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
