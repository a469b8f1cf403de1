/*
 * Base adorner for the insert-row and insert-column guides over a Table; subclasses fill the
 * brushes and border thickness in their constructors and read them, with MousePosition, in
 * OnRender.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TalmeRen.Table.Adorners.Drop
{
    /// <summary>
    /// 插入行列辅助线装饰
    /// </summary>
    public class DropTableAdorner : Adorner
    {
        internal Table adornedElement;
        internal double borderThickness;

        public Point MousePosition { get; set; }
        internal SolidColorBrush BorderBrush { get; set; }
        internal SolidColorBrush Background { get; set; }

        public DropTableAdorner(UIElement uiElement) : base(uiElement)
        {
            
        }
    }
}
