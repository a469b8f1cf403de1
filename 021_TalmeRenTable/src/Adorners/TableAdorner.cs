/*
 * Holds the state shared by the table drag guides: the adorned table, stroke brush, line width and
 * current mouse position. It also holds the DragResult that each subclass creates and fills while
 * it renders.
 */
using TalmeRen.Table.Drag.Results;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TalmeRen.Table.Adorners
{
    /// <summary>
    /// 表格拖动装饰器基类
    /// </summary>
    public class TableAdorner : Adorner
    {
        internal Table adornedElement;
        internal SolidColorBrush strokeColor;
        internal double borderThickness;
        public Point MousePos { get; set; }
        internal DragResult Result;

        public TableAdorner(UIElement adornedElement) : base(adornedElement)
        {
        }

        public DragResult GetResult()
        {
            return Result;
        }
    }
}
