using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.FormulaEditor.Symbol
{
    /// <summary>
    /// 图层类
    /// </summary>
    public abstract class Layer : FrameworkElement
    {
        /// <summary>
        /// 已知图层种类
        /// </summary>
        public readonly KnownLayer KnownLayer;

        /// <summary>
        /// 构造图层
        /// </summary>
        /// <param name="knownLayer">图层类型</param>
        protected Layer(KnownLayer knownLayer)
        {
            //不响应事件
            Focusable = false;
            // Layers are never hit-test targets, so mouse input passes through to whatever lies
            // beneath.
            IsHitTestVisible = false;

            //已知图层种类
            KnownLayer = knownLayer;
        }
    }
}
