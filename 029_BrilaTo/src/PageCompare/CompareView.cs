/*
 * Shows pages side by side, each drawn by a VisualBrush on a rectangle whose MatrixTransform is
 * changed by touch manipulation or the mouse wheel. Each item hands its gesture to the owner's
 * Transform. That applies it to the item alone or, when sync is on and the item takes part, to
 * every non-excluded item with the same scale, centre and translation. The jump and delete buttons
 * only invoke the owner's callbacks; the item leaves the view through RemoveCompareItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.PageCompare
{
    /// <summary>
    /// 图片对比视图：并排显示参与对比的页面，每一项可用手势（或滚轮）缩放拖动；
    /// 联动模式下，一项上的手势同时作用于所有参与比对的项
    /// </summary>
    public class CompareView : UserControl
    {
        /// <summary>
        /// Lays items out in equal cells; rows and columns follow the number of children.
        /// </summary>
        private readonly UniformGrid plItems = new UniformGrid();

        /// <summary>
        /// Mirrors the grid's children, so items can be found by page and sync targets chosen.
        /// </summary>
        private readonly List<CompareItem> items = new List<CompareItem>();

        /// <summary>
        /// 是否联动手势
        /// </summary>
        public bool IsItemsSyncGuesture { get; set; }

        /// <summary>
        /// 删除对比项回调（参数为该项的页面）
        /// </summary>
        public Action<Visual> OnDeleteCallback { get; set; }

        /// <summary>
        /// 跳转到该页回调（参数为该项的页面）
        /// </summary>
        public Action<Visual> OnJumpToPageCallback { get; set; }

        public CompareView()
        {
            this.Background = Brushes.White;
            this.Content = this.plItems;
        }

        /// <summary>
        /// 添加对比项
        /// </summary>
        /// <param name="visual">页面</param>
        /// <param name="isExcluded">为true时只显示，不参与比对（不随联动手势变化）</param>
        public void AddCompareItem(Visual visual, bool isExcluded)
        {
            // Each page appears at most once; a second add of the same Visual is ignored, even
            // with a different isExcluded.
            if (this.items.Any(p => p.Visual == visual)) return;
            var item = new CompareItem(this, visual, isExcluded);
            this.items.Add(item);
            this.plItems.Children.Add(item);
        }

        /// <summary>
        /// 移除对比项
        /// </summary>
        public void RemoveCompareItem(Visual visual)
        {
            var item = this.items.FirstOrDefault(p => p.Visual == visual);
            if (item == null) return;
            this.items.Remove(item);
            this.plItems.Children.Remove(item);
        }

        private void Transform(CompareItem source, double scale, Point center, Vector translation)
        {
            // An excluded source moves alone even in sync mode, and a participating source never
            // moves excluded items. Take items A, B and C, with B excluded and sync on: a pinch on
            // A scales A and C, while a pinch on B scales only B.
            var targets = this.IsItemsSyncGuesture && !source.IsExcluded
                ? this.items.Where(p => !p.IsExcluded)
                : new[] { source };
            foreach (var item in targets)
            {
                // The centre comes from the source host's coordinates and is reused unchanged for
                // every target.
                item.Transform(scale, center, translation);
            }
        }

        private class CompareItem : Grid
        {
            /// <summary>
            /// Holds the item's accumulated zoom and pan; nothing in the view resets it.
            /// </summary>
            private readonly MatrixTransform transform = new MatrixTransform();

            public Visual Visual { get; }

            public bool IsExcluded { get; }

            public CompareItem(CompareView owner, Visual visual, bool isExcluded)
            {
                this.Visual = visual;
                this.IsExcluded = isExcluded;
                this.Margin = new Thickness(4);

                // The buttons sit beside the manipulation host, not inside it, so touch still clicks them.
                var host = new Border
                {
                    ClipToBounds = true,
                    Background = Brushes.Transparent,
                    BorderBrush = Brushes.LightGray,
                    BorderThickness = new Thickness(1),
                    IsManipulationEnabled = true,
                    Child = new Rectangle
                    {
                        Fill = new VisualBrush(visual) { Stretch = Stretch.Uniform },
                        RenderTransform = this.transform
                    }
                };
                host.ManipulationStarting += (s, e) =>
                {
                    // Making the host the container puts ManipulationOrigin in host coordinates,
                    // the same space GetPosition(host) gives the wheel.
                    e.ManipulationContainer = host;
                    e.Handled = true;
                };
                host.ManipulationDelta += (s, e) =>
                {
                    // Only the X scale is passed, so zoom stays uniform.
                    owner.Transform(this, e.DeltaManipulation.Scale.X, e.ManipulationOrigin, e.DeltaManipulation.Translation);
                    e.Handled = true;
                };
                host.MouseWheel += (s, e) =>
                {
                    // Each wheel event is one step whatever its Delta: up zooms by 1.1 and down by
                    // 1/1.1, so one of each cancels out.
                    owner.Transform(this, e.Delta > 0 ? 1.1 : 1 / 1.1, e.GetPosition(host), new Vector());
                    e.Handled = true;
                };
                this.Children.Add(host);

                var bar = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Top
                };
                var btnJump = new Button { Content = "跳转", Margin = new Thickness(2) };
                btnJump.Click += (s, e) => owner.OnJumpToPageCallback?.Invoke(visual);
                var btnDelete = new Button { Content = "×", Margin = new Thickness(2) };
                btnDelete.Click += (s, e) => owner.OnDeleteCallback?.Invoke(visual);
                bar.Children.Add(btnJump);
                bar.Children.Add(btnDelete);
                this.Children.Add(bar);
            }

            public void Transform(double scale, Point center, Vector translation)
            {
                var m = this.transform.Matrix;
                // The order matters: the scale about the centre is applied first, then the pan in
                // unscaled units. From identity, a scale of 2 at (50,50) and then a pan of (10,0)
                // map the point (50,50) to (60,50) and (60,50) to (80,50).
                m.ScaleAt(scale, scale, center.X, center.Y);
                m.Translate(translation.X, translation.Y);
                this.transform.Matrix = m;
            }
        }
    }
}
