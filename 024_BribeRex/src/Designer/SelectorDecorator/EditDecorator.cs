/*
 * Places a tools panel just right of the selected designer item and keeps it aligned as the page
 * zooms and scrolls. Show(item) records the item and attaches one lazily created
 * EditDecoratorTools, whose visibility is bound to the item's IsWorking. SetSelecctorLocation sets
 * this canvas's Margin from the zoom held in Tag as a ScaleTransform and from the scroll offsets
 * of the svFrontArea viewer in the parent Grid. Close hides the panel and drops the item but keeps
 * the tools for reuse.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using MahApps.Metro.Controls;
using Brasator.Controls.ZoomBoxes.ScrollViewers;
using BribeRex.Designer.DesignerItems;
using BribeRex.Common;
using BribeRex.Converters;

namespace BribeRex.Designer.SelectorDecorator
{
    public class EditDecorator : Canvas
    {
        public EditDecoratorTools decoratorTools { get; set; }

        public DesignerItem CurrentItem { get; private set; }

        public EditDecorator()
        {
            // Starts collapsed and anchored top-left, so the Margin set in SetSelecctorLocation
            // acts as an offset from the parent Grid's top-left corner.
            this.Width = 50;
            this.Height = 50;
            this.Visibility = Visibility.Collapsed;
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
        }


        public void Show(DesignerItem item)
        {
            // An unselected item is ignored: nothing is hidden and the previous CurrentItem stays.
            if (item.IsSelected)
            {
                CurrentItem = item;
                Show();
            }
        }

        private void Show()
        {
            this.Visibility = Visibility.Visible;
            // Children are cleared before the single tools instance is added again, so repeated
            // Show calls never add it twice.
            this.Children.Clear();

            if (decoratorTools == null)
            {
                decoratorTools = new EditDecoratorTools();
                decoratorTools.IsVisibleChanged -= DecoratorTools_IsVisibleChanged;
                decoratorTools.IsVisibleChanged += DecoratorTools_IsVisibleChanged;
            }

            // 数学条形码工作中不显示选择器
            var binding = new Binding();
            binding.Source = CurrentItem;
            binding.Path = new PropertyPath("IsWorking");
            binding.Converter = new BoolToVisibilityConverter();
            binding.ConverterParameter = "invert"; // 取反
            BindingOperations.SetBinding(decoratorTools, UIElement.VisibilityProperty, binding);

            this.Children.Add(decoratorTools);

            // 先设置一次位置
            SetSelecctorLocation();
        }

        private void DecoratorTools_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //选择区移动的时候元素也跟着移动
            if (decoratorTools.Visibility == Visibility.Visible)
            {
                SetSelecctorLocation();
            }
        }

        public void Close()
        {
            this.Visibility = Visibility.Collapsed;
            this.Children.Clear();
            CurrentItem = null;
        }

        public void SetSelecctorLocation()
        {
            // Needs an item, a ScaleTransform in Tag and a Grid parent; without any of them the
            // margin is left unchanged.
            if (CurrentItem == null || this.Tag == null)
                return;

            var parentGrid = this.Parent as Grid;
            if (parentGrid == null)
                return;

            //编辑工具区与当前编辑元素区域联动
            var transform = this.Tag as ScaleTransform;
            if (transform == null)
                return;

            PageScrollViewer scrollViewer = TreeHelper.FindChild<PageScrollViewer>(parentGrid, "svFrontArea");
            var element = CurrentItem.SwElement;

            double left = element.DblX * transform.ScaleX;
            double top = element.DblY * transform.ScaleY;
            double width = element.DblWidth * transform.ScaleX;

            if (parentGrid.ActualWidth > ServiceRegistry.DesignerPage.ActualWidth * transform.ScaleX)
            {
                // The scaled page is narrower than the grid, so it sits centred: x is half the
                // spare width plus the element's scaled right edge. E.g. a grid of 1000 and a page
                // of 600 at 0.5 leave 700 spare, half 350; an element at x 100 with width 40
                // scales to 50 + 20, giving x 420 and a left margin of 428, 8 past the edge.
                double x = (parentGrid.ActualWidth - ServiceRegistry.DesignerPage.ActualWidth * transform.ScaleX) / 2 + left + width;
                double y = parentGrid.ActualHeight > ServiceRegistry.DesignerPage.ActualHeight * transform.ScaleY
                    ? (parentGrid.ActualHeight - ServiceRegistry.DesignerPage.ActualHeight * transform.ScaleY) / 2 + top
                    : top - scrollViewer.VerticalOffset;

                this.Margin = new Thickness(x + 8, y, 0, 0);
            }
            else
            {
                // Forces a layout pass before the scroll offsets are read; here the page overflows
                // horizontally, so both offsets are subtracted.
                parentGrid.UpdateLayout();
                this.Margin = new Thickness(left + width - scrollViewer.HorizontalOffset + 8, top - scrollViewer.VerticalOffset, 0, 0);
            }
        }
    }
}
