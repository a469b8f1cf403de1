/*
 * Acts as the root of a formula tree: it has no Father and resets the level to 1 at the start of
 * each measure pass, which cascades down through the children's Level setters. Its size and
 * baseline are taken from the first content only. Arrange places every content at the origin and
 * sets this symbol's Location to (0,0).
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace TalmeRen.FormulaEditor.Symbol
{
    /// <summary>
    /// 最上层符号
    /// </summary>
    public class MainSymbol : BaseSymbol
    {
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

                foreach (var contentItem in Contents)
                {
                    contentItem.Level = _level;
                }
            }
        }

        /// <summary>
        /// 默认构造
        /// </summary>
        public MainSymbol()
            : this(new List<BaseSymbol>())
        {
        }

        /// <summary>
        /// 空符号
        /// </summary>
        /// <param name="content">字符串</param>
        public MainSymbol(string content)
            : this(new List<BaseSymbol>())
        {
        }

        /// <summary>
        /// 符号构造
        /// </summary>
        /// <param name="content"></param>
        public MainSymbol(BaseSymbol content)
            : this(new List<BaseSymbol> { content })
        {
        }

        /// <summary>
        /// 符号列表构造
        /// </summary>
        /// <param name="contents"></param>
        public MainSymbol(List<BaseSymbol> contents)
        {
            // The root has no parent. Each given child is re-parented to this symbol in order.
            Father = null;
            foreach (var contentItem in contents)
            {
                contentItem.Father = this;
                Contents.Add(contentItem);
            }
        }

        /// <summary>
        /// 测量
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Setting Level here, before any child is measured, pushes level 1 down the whole tree
            // so that level-dependent sizes are current.
            Level = 1;
            
            //最外层符号，只取列表中的第一个
            foreach (var content in Contents)
            {
                // The loop returns during its first iteration, so any content after the first is
                // neither measured nor counted in the size.
                content.Measure(availableSize);

                Width = content.Width;
                Height = content.Height;
                AlignY = content.AlignY;

                return Size;
            }

            // With no contents the size collapses to zero; AlignY keeps whatever value it had.
            Width = 0;
            Height = 0;

            return Size;
        }

        /// <summary>
        /// 布局
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            RelativeLoctions.Clear();

            foreach (var content in Contents)
            {
                // Every content is placed at (0,0), so any beyond the first would overlap it.
                RelativeLoctions.Add(content, new Point(0, 0));
                content.Arrange(new Rect(RelativeLoctions[content], content.Size));
            }
            Location = new Point(0, 0);

            return finalSize;
        }
    }
}
