/*
 * Hosts one arbitrary UIElement as an adorner over another element. The constructor registers the
 * child as both a logical child and a visual child. Layout measures and arranges the child to the
 * space it is given. The overrides report that child as the only member of the visual and logical
 * trees.
 */
using System.Collections;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TalmeRen.FileExplorer.Extention
{
    class UIElementAdorner : Adorner
    {
        private UIElement child;

        public UIElementAdorner(UIElement element, UIElement child)
            : base(element)
        {
            this.child = child;
            // Registering the child in both trees lets it render and take part in inherited
            // property and resource lookup; without AddVisualChild it would not be drawn.
            this.AddLogicalChild(child);
            this.AddVisualChild(child);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            // Returns the adorned element's rendered size rather than the child's desired size, so
            // the adorner is sized to its element.
            return this.AdornedElement.RenderSize;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }

        protected override System.Collections.IEnumerator LogicalChildren
        {
            get
            {
                var arr = new ArrayList();
                arr.Add(child);
                return arr.GetEnumerator();
            }
        }

        public UIElement Child
        {
            get { return child; }
        }
    }
}
