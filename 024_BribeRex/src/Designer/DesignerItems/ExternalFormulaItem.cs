/*
 * Shows a formula by passing the element's formula text and colour to a formula editor that takes
 * no mouse input or focus. The editor sits in a Viewbox that stretches it to the item size. Both
 * the constructor and SetDynamicAssignment call UpdateFormula, which reapplies the read-only
 * settings each time.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TalmeRen.Entity.Elements.External;
using TalmeRen.FormulaEditor.Bizlogic;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 公式：以只读的公式编辑器显示元素中的公式文本，缩放到元件大小
    /// </summary>
    public class ExternalFormulaItem : DesignerItem
    {
        /// <summary>
        /// 显示公式的编辑器
        /// </summary>
        protected FormulaEditorContainer FormulaContainer { get; } = new FormulaEditorContainer { IsHitTestVisible = false, Focusable = false };

        public ExternalFormulaItem(SWExternalFormula swExternalFormula)
        {
            SwElement = swExternalFormula;
            // Stretch.Fill matches the item's width and height separately, so the formula can be
            // stretched out of proportion.
            Content = new Viewbox { Stretch = Stretch.Fill, Child = FormulaContainer };
            SetBinding();
            UpdateFormula();
        }

        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            UpdateFormula();
        }

        /// <summary>
        /// 按元素的公式文本和颜色重新显示公式
        /// </summary>
        public void UpdateFormula()
        {
            var swExternalFormula = SwElement as SWExternalFormula;
            // Empty text leaves whatever the editor already shows.
            if (!string.IsNullOrEmpty(swExternalFormula.FormulaContent))
            {
                FormulaContainer.SetContent(swExternalFormula.FormulaContent, swExternalFormula.FormulaColor);
            }
            FormulaContainer.SetEditable(false);
            // Empty frames and the cursor are hidden, because the editor is only used for display
            // here.
            FormulaContainer.FormulaView.Context.IsEmptyFrameVisible = false;
            FormulaContainer.FormulaCursor.Hide();
            // Layout runs at once, so the item's size reflects the new content.
            UpdateLayout();
        }
    }
}
