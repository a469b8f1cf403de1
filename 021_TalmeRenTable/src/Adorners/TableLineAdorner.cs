/*
 * Hosts a TableLine control as the only visual child of an adorner over the table, so the table's
 * lines are drawn in the adorner layer above it. The line view's Width and Height are bound to the
 * table's Width and Height. ArrangeOverride places the view at its own render size from the
 * origin. ReDrawTableLine only invalidates the view's rendering.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using TalmeRen.Table.Controls;

namespace TalmeRen.Table.Adorners
{
    /// <summary>
    /// 表格线装饰器
    /// </summary>
    public class TableLineAdorner : Adorner
    {
        internal Table adornedElement;
        internal TableLine tableLineView;

        private VisualCollection visuals;

        public TableLineAdorner(Table adornedElement) : base(adornedElement)
        {
            // The collection is parented to this adorner. The VisualChildrenCount and
            // GetVisualChild overrides expose its contents to WPF.
            visuals = new VisualCollection(this);
            this.adornedElement = adornedElement;
            tableLineView = new TableLine();
            tableLineView.SetTable(this.adornedElement);
            Binding binding1 = new Binding()
            {
                Source = this.adornedElement,
                Path = new PropertyPath("Width")
            };
            BindingOperations.SetBinding(tableLineView, WidthProperty, binding1);

            Binding binding2 = new Binding()
            {
                Source = this.adornedElement,
                Path = new PropertyPath("Height")
            };
            BindingOperations.SetBinding(tableLineView, HeightProperty, binding2);
            visuals.Add(tableLineView);
        }

        public void ReDrawTableLine()
        {
            tableLineView.InvalidateVisual();
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            tableLineView.Arrange(new Rect(tableLineView.RenderSize));
            return finalSize;
        }

        protected override int VisualChildrenCount => visuals.Count;
    }
}
