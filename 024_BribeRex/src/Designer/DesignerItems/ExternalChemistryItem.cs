/*
 * A chemistry item that keeps the formula display as it is, plus a call that lays out the item and
 * then has the canvas show or hide its selection frame.
 */
using BribeRex.Common;
using TalmeRen.Entity.Elements.External;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 化学式：与公式相同的显示方式
    /// </summary>
    public class ExternalChemistryItem : ExternalFormulaItem
    {
        public ExternalChemistryItem(SWExternalChemistry swExternalChemistry) : base(swExternalChemistry)
        {
        }

        /// <summary>
        /// 重新布局后刷新选择框
        /// </summary>
        public void UpdateDecorator(bool isShow)
        {
            // Layout runs first, so the frame fits the current size.
            UpdateLayout();
            ServiceRegistry.DesignerCanvas.SetSelectorDecorator(isShow);
        }
    }
}
