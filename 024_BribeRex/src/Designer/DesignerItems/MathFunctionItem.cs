/*
 * Hosts a function-graph control in read mode for a math-function element. Each data change the
 * control reports becomes one history entry with the item ID, element type, and old and new data
 * strings. Undo and Redo hand those strings back to the control, and UpdateData replaces the
 * element's data and reinitialises the control.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using System.Windows;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Extension.Controls.MathFunction;
using TalmeRen.Extension.Entity.MathFunction;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 函数图像：以预览模式显示元素中的函数，函数在编辑窗口中修改
    /// </summary>
    public class MathFunctionItem : DesignerItem
    {
        /// <summary>
        /// 函数图像控件
        /// </summary>
        public UcMathFunction MathFunction { get; } = new UcMathFunction();

        public MathFunctionItem(SWMathFunction swMathFunction)
        {
            SwElement = swMathFunction;
            Content = MathFunction;
            SetBinding();
            // Only data that is a SWMathFunctionEntity initialises the control; otherwise it stays
            // as created.
            if (swMathFunction.Data is SWMathFunctionEntity)
            {
                MathFunction.Init(swMathFunction.Data, TalmeRen.Extension.Enums.EditMode.Read);
            }
            // From here on, each change the control reports becomes one undo step.
            MathFunction.DataChanged += MathFunction_DataChanged;
        }

        private void MathFunction_DataChanged(string strOldData, string strNewData)
        {
            ServiceRegistry.HistoryHelper.AddHistory(new MathFunctionInternalOperaterParam
            {
                ID = ID,
                Type = SwElement.SwElementType,
                StrOldData = strOldData,
                StrNewData = strNewData,
            });
        }

        public override Size GetDefaultSize()
        {
            return new Size(600, 450);
        }

        /// <summary>
        /// 换成新的函数数据并重新显示
        /// </summary>
        public void UpdateData(SWMathFunctionEntity entity)
        {
            (SwElement as SWMathFunction).Data = entity;
            // The element already holds the entity, so the control and the saved data show the
            // same function.
            MathFunction.Init(entity, TalmeRen.Extension.Enums.EditMode.Read);
        }

        public void Undo(string strOldData)
        {
            // The old data string from a history entry goes back to the control; Redo does the
            // same with the new string.
            MathFunction.Undo(strOldData);
        }

        public void Redo(string strNewData)
        {
            MathFunction.Redo(strNewData);
        }
    }
}
