/*
 * Lays out a horizontal row of child symbols that share one baseline, and serves as an empty
 * placeholder when it has no children. The constructors drop null children and unwrap a single
 * nested InsertSymbol. MeasureOverride sums the widths and takes the tallest extent above and
 * below the baseline. ArrangeOverride then places the children left to right, shifted so their
 * AlignY values line up. An empty row is sized like the letter "a" at the current level and, when
 * Context.IsEmptyFrameVisible is set, shows a dashed frame.
 */
using TalmeRen.FormulaEditor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace TalmeRen.FormulaEditor.Symbol
{
    /// <summary>
    /// 插入符号
    /// </summary>
    public class InsertSymbol : BaseSymbol
    {
        /// <summary>
        /// Backing field for Level. The setter passes the same level to every child.
        /// </summary>
        private int _level;
        /// <summary>
        /// 公式等级
        /// </summary>
        public override int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;

                foreach (var child in Contents)
                {
                    child.Level = _level;
                }
            }
        }

        /// <summary>
        /// 无子构造
        /// </summary>
        public InsertSymbol()
            : this(new List<BaseSymbol>())
        {
        }

        /// <summary>
        /// 字符串构造
        /// </summary>
        /// <param name="content">字符</param>
        public InsertSymbol(string content)
            : this(new List<BaseSymbol>())
        {
        }

        /// <summary>
        /// 单符号构造
        /// </summary>
        /// <param name="content"></param>
        public InsertSymbol(BaseSymbol content)
            : this(new List<BaseSymbol> { content })
        {
        }

        /// <summary>
        /// 双符号构造
        /// </summary>
        /// <param name="content1"></param>
        /// <param name="content2"></param>
        public InsertSymbol(BaseSymbol content1, BaseSymbol content2)
            : this(new List<BaseSymbol> { content1, content2 })
        {
        }

        /// <summary>
        /// 三符号构造
        /// </summary>
        /// <param name="content1"></param>
        /// <param name="content2"></param>
        /// <param name="content3"></param>
        public InsertSymbol(BaseSymbol content1, BaseSymbol content2, BaseSymbol content3)
            : this(new List<BaseSymbol> { content1, content2, content3 })
        {
        }

        /// <summary>
        /// 多子符号构造
        /// </summary>
        /// <param name="contents"></param>
        public InsertSymbol(List<BaseSymbol> contents)
        {
            // Null entries are discarded, so callers may pass optional children.
            var children = contents.Where(c => c != null).ToList();
            //分辨是否有已经被InsertSymbol包裹过的BaseSymbol

            if (children.Count == 1 && children.First() is InsertSymbol)
            {
                // A lone InsertSymbol argument is not nested. Its children are taken over and
                // re-parented here instead.
                children = children.First().Contents;
            }

            foreach (BaseSymbol content in children)
            {
                content.Father = this;
            }

            Contents.AddRange(children);
        }

        /// <summary>
        /// 测量
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (Contents.Count < 1) //空矩形
            {
                // The placeholder takes the size of the letter "a" formatted at this level, with
                // the baseline at half its height.
                var line = TextFormater.Format(Context, "a", ContentType.Alphabet, Level);

                Width = line.Width;
                Height = line.Height;
                AlignY = Height / 2;

                return Size;
            }


            foreach (var c in Contents) //平铺处理InsertSymbol组合矩形
            {
                c.Measure(availableSize);
            }

            // maxAlignY is the tallest part above the baseline and maxHeight the deepest part
            // below it. For children with (AlignY 10, Height 20) and (AlignY 15, Height 18), these
            // are 15 and 10, so Height is 25.
            var maxAlignY = Contents.Aggregate(0d, (c, o) => Math.Max(c, o.AlignY));
            var maxHeight = Contents.Aggregate(0d, (c, o) => Math.Max(c, o.Height - o.AlignY));

            // The children sit side by side with no gaps, so the row width is the sum of their
            // widths.
            Width = Contents.Aggregate(0d, (c, o) => c + o.Width);//累加器
            Height = maxAlignY + maxHeight;
            // Gives the same value as maxAlignY: the row's baseline is the highest baseline among
            // its children.
            AlignY = Contents.Aggregate(0d, (c, o) => Math.Max(c, o.AlignY));

            return Size;

        }

        /// <summary>
        /// 布局
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            RelativeLoctions.Clear(); //清空RelativeLoctions，也就是对象->位置字典，重新登记。
            var x = 0d;
            foreach (var c in Contents) //按顺序横向排列
            {
                // Each child is shifted down by the difference between the row baseline and its
                // own baseline. In the example above, the first child lands at y 5 and the second
                // at y 0.
                RelativeLoctions.Add(c, new Point(x, AlignY - c.AlignY));
                c.Arrange(new Rect(RelativeLoctions[c], c.Size));
                x += c.Width;
            }

            return finalSize;
        }

        /// <summary>
        /// 绘制
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // The frame is drawn only for an empty row, and only when the context enables empty
            // frames.
            if (Contents.Count <= 0 && Context.IsEmptyFrameVisible)
            {
                //虚线框'a'
                var line = TextFormater.Format(Context, "a", ContentType.Alphabet, Level);

                var pen = new Pen(Context.Foreground, 1.0);

                pen.DashStyle = new DashStyle(new double[] { 3, 3, 3 }, 3);

                // The dashed rectangle is inset 2 units from the left and top and is 4 units
                // narrower and 5 units shorter than the box of the formatted "a".
                drawingContext.DrawRectangle(null, pen, new Rect(2, 2, line.Width - 4, line.Height - 5));
            }
        }
    }
}
