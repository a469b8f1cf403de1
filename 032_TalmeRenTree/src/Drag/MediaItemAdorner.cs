/*
 * Draws a floating copy of the dragged media item that follows the cursor, plus a blue insertion
 * line over the current drop target. The manager sets MousePos in screen coordinates and
 * SetDragInfo sets the target; OnRender converts both into the adorner's own space.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using TalmeRen.Enumerates;
using TalmeRen.Tree.LayoutHelper;
using TalmeRen.Tree.UserControls;

namespace TalmeRen.Tree.Drag
{
    /// <summary>
    /// 用鼠标移动控件的装饰器
    /// </summary>
    public class MediaItemAdorner : Adorner
    {
        internal Point MousePos { get; set; }
        private readonly Point downPos;
        private readonly NodeBase nodeBase;
        private readonly MediaItem dragItem;

        private readonly Pen drawPen;
        private readonly VisualBrush visualBrush;
        internal MediaItemLayoutInfo LayoutInfo;

        public MediaItemAdorner(NodeBase nodeBase, MediaItem dragItem, Point downPos)
            : base(dragItem)
        {
            // Not hit-testable, so the copy under the cursor does not block drop targets beneath
            // it.
            this.IsHitTestVisible = false;
            this.nodeBase = nodeBase;
            this.dragItem = dragItem;
            this.downPos = downPos;
            this.drawPen = new Pen(Brushes.Transparent, 0);
            this.visualBrush = new VisualBrush(this.dragItem);
        }

        //装饰画面定制
        protected override void OnRender(DrawingContext drawingContext)
        {
            Point ptMouse = PointFromScreen(MousePos);
            // The copy is offset by the grab point: with the cursor at local (200,150) and downPos
            // (30,10), the rect starts at (170,140), keeping the grabbed spot under the cursor.
            Rect rect = new Rect(ptMouse.X - downPos.X,
                                 ptMouse.Y - downPos.Y,
                                 this.dragItem.ActualWidth,
                                 this.dragItem.ActualHeight);

            drawingContext.DrawRoundedRectangle(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f7f8fa")),
                new Pen(Brushes.Gray, 1), rect, 4, 4);
            drawingContext.DrawRectangle(visualBrush, drawPen, rect);
            if (LayoutInfo != null)
            {
                Point startPoint = new Point();
                Point endPoint = new Point();

                double height = 0;//上分支从0坐标开始定位线条
                // The line lies along the target item's top edge, or along its bottom edge when
                // the slot is below it, translated into adorner coordinates.
                if (LayoutInfo.LayoutDirection == SWDirection.Bottom)//下分支是从结束点开始定位线条
                {
                    height = LayoutInfo.MediaItem.ActualHeight;
                }
                startPoint = this.LayoutInfo.MediaItem.TranslatePoint(new Point(0, height), this);
                endPoint = this.LayoutInfo.MediaItem.TranslatePoint(new Point(LayoutInfo.MediaItem.ActualWidth, height), this);
                drawingContext.DrawLine(new Pen(Brushes.SkyBlue, 3), startPoint, endPoint);
            }
        }

        internal void SetDragInfo(MediaItemLayoutInfo layoutInfo)
        {
            this.LayoutInfo = layoutInfo;
        }
    }
}
