using BribeRex.Designer.DesignerItems;
using System.Collections.Generic;

namespace TalmeRen.UserControls.OptionViews.Interface
{
    /// <summary>
    /// 选项视图：UcChildrenView 显示视图前以当前选择初始化它
    /// </summary>
    public interface IOptionView
    {
        /// <summary>
        /// Called before the view is shown; lstSelection holds the items currently selected.
        /// </summary>
        void InitData(List<ISelectable> lstSelection);
    }
}
