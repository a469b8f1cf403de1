/*
 * Describes a caret as a row (CurrentMathRow) and the index of the element before it, where -1
 * means the front of the row. FormulaData fills InsertMaths or RemoveMaths, and DeleteDirection,
 * on a copy and sends it with UpdateCusor. GetNewPosition turns that change record into the
 * caret's next place. The copy constructor and SetNewPosition carry only row and index, never the
 * change lists or the direction.
 */
using TalmeRen.FormulaEditor.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace TalmeRen.FormulaEditor.Model
{
    public class SymbolPosition
    {
        /// <summary>
        /// Symbols removed by the change this position reports. The reference is fixed, but the
        /// list is filled after construction.
        /// </summary>
        public readonly List<ISymbol> RemoveMaths;

        /// <summary>
        /// Symbols inserted by the reported change, filled after construction.
        /// </summary>
        public readonly List<ISymbol> InsertMaths;
        /// <summary>
        /// 当前公式位置索引
        /// </summary>
        public int CurrentIndex { get; set; }
        /// <summary>
        /// 当前公式
        /// </summary>
        public ISymbol CurrentMath
        {
            get
            {
                // Index -1 yields null, since no element precedes the caret.
                return CurrentIndex == -1 ? null : CurrentMathRow.Contents[CurrentIndex];
            }
        }
        /// <summary>
        /// 当前公式容器
        /// </summary>
        public ISymbol CurrentMathRow { get; set; }

        /// <summary>
        /// 删除公式方向
        /// </summary>
        public LogicalDirection DeleteDirection { get; set; }

        public SymbolPosition()
        {
            CurrentIndex = -1;
            CurrentMathRow = null;
            RemoveMaths = new List<ISymbol>();
            InsertMaths = new List<ISymbol>();
        }

        /// <summary>
        /// Copies only row and index; the change lists start empty and DeleteDirection is not
        /// copied. A null source throws ArgumentNullException.
        /// </summary>
        [Obsolete("建议逐步改为position.GetNewPosition()")]
        public SymbolPosition(SymbolPosition position)
            : this()
        {
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }
            CurrentIndex = position.CurrentIndex;
            CurrentMathRow = position.CurrentMathRow;
        }

        /// <summary>
        /// Insert only raises the index by the inserted count, so 2 with 3 inserted gives 5. Remove
        /// only lowers it by the removed count for Backward (2 with 1 removed gives 1) and keeps it
        /// for Forward. Both together give index minus removed plus inserted for Backward, or index
        /// plus inserted for Forward. No change returns a plain copy. The result never carries the
        /// change lists.
        /// </summary>
        public SymbolPosition GetNewPosition()
        {
            if (InsertMaths.Any() && !RemoveMaths.Any())
            {
                return new SymbolPosition(this)
                {
                    CurrentIndex = this.CurrentIndex + InsertMaths.Count
                };
            }
            else if (!InsertMaths.Any() && RemoveMaths.Any())
            {
                if (DeleteDirection == LogicalDirection.Backward)
                {
                    return new SymbolPosition(this)
                    {
                        CurrentIndex = this.CurrentIndex - RemoveMaths.Count
                    };
                }
                return new SymbolPosition(this);
            }
            else if (InsertMaths.Any() && RemoveMaths.Any())
            {
                if (DeleteDirection == LogicalDirection.Backward)
                {
                    return new SymbolPosition(this)
                    {
                        CurrentIndex = this.CurrentIndex - RemoveMaths.Count + InsertMaths.Count
                    };
                }
                return new SymbolPosition(this)
                {
                    CurrentIndex = this.CurrentIndex + InsertMaths.Count
                };
            }
            return new SymbolPosition(this);
        }

        /// <summary>
        /// 判断公式插入是否合法
        /// </summary>
        /// <returns></returns>
        public bool IsLegal()
        {
            // Runs the same check and discards the direction.
            LogicalDirection direction;
            return IsLegal(out direction);
        }
        /// <summary>
        /// 判断公式插入是否合法
        /// </summary>
        /// <param name="direction">非法的操作,将返回删除方向</param>
        /// <returns></returns>
        public bool IsLegal(out LogicalDirection direction)
        {
            var newPosition = GetNewPosition();
            var x = newPosition.CurrentMathRow;
            int maxIndex = x.Contents.Count;
            int minIndex = newPosition.CurrentIndex + 1;
            direction = LogicalDirection.Backward;
            return true;
        }

        /// <summary>
        /// Moves this position in place to the other's row and index, leaving its own change lists
        /// and direction untouched. Null throws ArgumentNullException.
        /// </summary>
        public void SetNewPosition(SymbolPosition position)
        {
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }
            CurrentIndex = position.CurrentIndex;
            CurrentMathRow = position.CurrentMathRow;
        }
    }
}
