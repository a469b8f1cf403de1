/*
 * Keeps the caret's logical place in the formula tree and draws it. A position is a row, which is
 * a caret-anchor slot, plus the index of the child the caret sits after, with -1 meaning the row's
 * start. MoveLeft and MoveRight walk the tree by asking nodes for their caret anchors and keep
 * stepping until IsLegal passes. Each move ends in DispatchShow, which queues Show; Show maps the
 * row to its rendered symbol and places the caret layer there.
 */
using TalmeRen.FormulaEditor.Bizlogic;
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Symbol;
using TalmeRen.FormulaEditor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

namespace TalmeRen.FormulaEditor.Model
{
    public class PositionCursor
    {
        /// <summary>
        /// 渲染编辑器区域大小
        /// </summary>
        private FormulaEditorContainer editArea;
        /// <summary>
        /// Cleared by Hide. The queued drawing step checks it, so a Hide between queueing and
        /// running keeps the caret hidden.
        /// </summary>
        private bool _visible;
        /// <summary>
        /// True while a drawing step is queued, so repeated Show calls, for instance from recursive
        /// moves, collapse into one draw.
        /// </summary>
        private bool _showScheduled;
        private bool _hasWin32Caret;
        /// <summary>
        /// 渲染光标模型
        /// </summary>
        private readonly CursorLayer cLayer = new CursorLayer();
        /// <summary>
        /// 光标矩形框
        /// </summary>
        public Rect CaretRect { get; private set; }
        /// <summary>
        /// 位置
        /// </summary>
        public SymbolPosition Position { get; private set; }
        /// <summary>
        /// Horizontal caret coordinate: the right edge of the rendered symbol before the caret, or
        /// the row's left edge when the row is empty or the caret is at its start.
        /// </summary>
        public double LocationX { get; private set; }
        /// <summary>
        /// 光标位置发生变化
        /// </summary>
        public event EventHandler PositionChanged;

        #region 构造函数
        public PositionCursor(FormulaEditorContainer formulaEditArea)
        {
            editArea = formulaEditArea;

            this.cLayer = new CursorLayer();
            this.editArea.FormulaView.InsertLayer(cLayer);
            // Removing each handler before adding it keeps this instance from being subscribed
            // twice to the same event.
            editArea.Data.UpdateCusor -= Data_UpdateCusor;
            editArea.Data.UpdateCusor += Data_UpdateCusor;

            this.editArea.FormulaView.Context.PropertyChanged -= this.Context_PropertyChanged;
            this.editArea.FormulaView.Context.PropertyChanged += Context_PropertyChanged;

            this.Position = new SymbolPosition
            {
                CurrentMathRow = formulaEditArea.Data.MainFormula.Contents.First()
            };
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 属性变化
        /// </summary>
        private void Context_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any context property change, not only Foreground, recolours and redraws the caret. A
            // change to IsEditable therefore hides or shows it through Show.
            this.cLayer.CaretBrush = this.editArea.FormulaView.Context.Foreground;
            this.DispatchShow();
        }
        /// <summary>
        /// 数据位置变化
        /// </summary>
        private void Data_UpdateCusor(object sender, SymbolPosition e)
        {
            this.Position = e.GetNewPosition();
            this.DispatchShow();
        }
        #endregion

        #region 光标位置修正
        /// <summary>
        /// 强制设置光标位置，输入参数如果是合法的话，则定位到；否则，移动到最近合法位置
        /// </summary>
        public void SetPosition(SymbolPosition position)
        {
            // Stored as given, with no legality check; call FixPosition when the position may be
            // illegal.
            this.Position = position;
            this.DispatchShow();
        }

        /// <summary>
        /// 判断光标当前是否合法。不合法则强制移动到合法位置
        /// </summary>
        public void FixPosition()
        {
            // IsLegal reports which way the position fails. A Backward failure is resolved by
            // stepping left and any other failure by stepping right, repeating until the position
            // is legal.
            while (!Position.IsLegal(out var failDirection))
            {
                if (failDirection == LogicalDirection.Backward)
                {
                    MoveLeft();
                }
                else
                {
                    MoveRight();
                }
            }
        }

        /// <summary>
        /// 光标向左移动(设置位置到符号前面，即左侧)
        /// </summary>
        public void MoveLeft(SymbolPosition position)
        {
            this.Position = position;
            this.MoveLeft();
        }

        /// <summary>
        /// 光标向左移动
        /// </summary>
        public void MoveLeft()
        {
            // Kept to tell at the end whether the move changed anything. It is read through the
            // edit area's FormulaCursor, while MoveRight reads this.Position.
            var oldPosition = this.editArea.FormulaCursor.Position.GetNewPosition();

            var currMath = this.Position.CurrentMath;
            var currMathRow = this.Position.CurrentMathRow;
            if (currMath == null)
            {
                // A null CurrentMath is handled as the row's start, so moving left leaves the row.
                // The container is the node listing this row among its caret anchors; if none is
                // found, nothing moves or redraws.
                var container = GetWhichContainsICaretAnchor(currMathRow);
                if (container == null)
                {
                    return;
                }

                var symbols = container.GetCaretAnchors();
                var currIndex = symbols.IndexOf(currMathRow);
                // From the first anchor of a non-root container, the caret exits to the left of
                // that container in the parent row. At the root, nothing changes.
                if (currIndex == 0)
                {
                    if (container is MainModel)
                    {
                        //keep
                    }
                    else
                    {
                        currIndex = container.Father.Contents.IndexOf(container);
                        // The caret lands after the element before the container; Math.Max keeps
                        // it at -1 when the container is first. For a parent row [x, frac, y], the
                        // caret lands after x.
                        this.Position.CurrentIndex = Math.Max(currIndex - 1, -1);
                        this.Position.CurrentMathRow = container.Father;
                    }
                }
                else
                {
                    // Moves to the end of the previous anchor, for example from a fraction's
                    // bottom slot to after the last child of its top slot, or to -1 if that slot
                    // is empty.
                    var previousSlot = symbols[currIndex - 1];
                    this.Position.CurrentIndex = previousSlot.Contents.Any() ? previousSlot.Contents.Count - 1 : -1;
                    this.Position.CurrentMathRow = previousSlot;
                }
            }
            else
            {
                // The caret is right of currMath. A structure with anchors is entered at the end
                // of its last anchor, while a leaf is stepped over by decrementing the index.
                var caretAnchors = currMath.GetCaretAnchors();
                if (caretAnchors.Any())
                {
                    var lastContainer = caretAnchors.Last();
                    this.Position.CurrentIndex = lastContainer.Contents.Any() ? lastContainer.Contents.Count - 1 : -1;
                    this.Position.CurrentMathRow = lastContainer;
                }
                else
                {
                    this.Position.CurrentIndex--;
                }
            }

            // An unchanged position only redraws. A changed but illegal one keeps stepping left
            // recursively, each step queueing its own redraw, which Show collapses into one.
            if (Position.CurrentIndex == oldPosition.CurrentIndex && Position.CurrentMathRow == oldPosition.CurrentMathRow)
            {
                DispatchShow();
            }
            else
            {
                if (!Position.IsLegal())
                {
                    this.MoveLeft();
                }
                this.DispatchShow();
            }
        }

        /// <summary>
        /// 光标向右移动(设置位置到符号后面，即右侧)
        /// </summary>
        public void MoveRight(SymbolPosition position)
        {
            this.Position = position;
            this.MoveRight();
        }

        /// <summary>
        /// 光标向右移动
        /// </summary>
        public void MoveRight()
        {
            var oldPosition = this.Position.GetNewPosition();

            var currMath = this.Position.CurrentMath;
            var currMathRow = this.Position.CurrentMathRow;

            // The caret is at the row's end: either the row is empty with index -1, or the index
            // is on the last child.
            if ((Position.CurrentIndex == -1 && !this.Position.CurrentMathRow.Contents.Any()) || this.Position.CurrentIndex == Position.CurrentMathRow.Contents.Count - 1)
            {
                //当前行游标在最后一列，看它的容器是哪个撇，游标要跳转到撇的末尾
                var container = GetWhichContainsICaretAnchor(currMathRow);
                if (container == null)
                {
                    return;
                }

                var symbols = container.GetCaretAnchors();
                var currIndex = symbols.IndexOf(currMathRow);
                // Leaving the last anchor of a non-root container puts the caret after that
                // container in the parent row, at the container's own index. At the root, the
                // method returns without redrawing.
                if (currIndex == symbols.Count - 1)
                {
                    if (container is MainModel)
                    {
                        return;
                    }
                    else
                    {
                        this.Position.CurrentIndex = container.Father.Contents.IndexOf(container);
                        this.Position.CurrentMathRow = container.Father;
                    }
                }
                else
                {
                    // Otherwise the caret goes to the start of the next anchor, for example from a
                    // fraction's top slot to its bottom slot.
                    this.Position.CurrentIndex = -1;
                    this.Position.CurrentMathRow = symbols[currIndex + 1];
                }
            }
            else
            {
                //当前行游标不在最后一例，游标要向后移动一格
                var index = currMathRow.Contents.IndexOf(currMath);
                // IndexOf gives -1 for a null CurrentMath, so the first child is examined. A next
                // child with anchors is entered at the start of its first anchor; a leaf is passed
                // by incrementing the index.
                var anchors = currMathRow.Contents[index + 1].GetCaretAnchors();
                if (anchors.Any())
                {
                    this.Position.CurrentIndex = -1;
                    this.Position.CurrentMathRow = anchors.First();
                }
                else
                {
                    this.Position.CurrentIndex++;
                }
            }

            if (Position.CurrentIndex == oldPosition.CurrentIndex && Position.CurrentMathRow == oldPosition.CurrentMathRow)
            {
                this.DispatchShow();
            }
            else
            {
                if (!Position.IsLegal())
                {
                    this.MoveRight();
                }
                this.DispatchShow();
            }
        }
        #endregion

        #region 光标显示
        /// <summary>
        /// 分发显示时间，保证在渲染后执行
        /// </summary>
        private void DispatchShow()
        {
            // Show is queued on the edit area's dispatcher instead of being called directly, so it
            // runs after the current handler has finished.
            this.editArea.Dispatcher.BeginInvoke(new Action(this.Show));
        }

        /// <summary>
        /// 光标显示
        /// </summary>
        public void Show()
        {
            // A formula that is not editable never shows a caret, even after moves.
            if (!this.editArea.FormulaView.Context.IsEditable)
            {
                this.Hide();
                return;
            }

            _visible = true;
            if (!_showScheduled)
            {
                _showScheduled = true;

                this.editArea.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    _showScheduled = false;

                    if (_visible && this.editArea.FormulaView.GetVath() != null)
                    {
                        var compareTo = this.Position.CurrentMathRow;
                        // No rendered symbol means the logical and visual trees disagree, so the
                        // caret keeps its previous drawing.
                        var symbol = FormulaHelper.GetBaseSymbol(compareTo, editArea);
                        if (symbol == null)
                        {
                            return;
                        }

                        if (symbol.Contents.Count == 0)
                        {
                            this.LocationX = symbol.Location.X;
                        }
                        else
                        {
                            var pos = FormulaHelper.GetBaseSymbol(this.Position.CurrentMath, editArea);
                            if (pos == null)
                            {
                                this.LocationX = symbol.Location.X;
                            }
                            else
                            {
                                // Right edge of the symbol before the caret: a symbol at X 30 with
                                // width 20 puts the caret at 50.
                                this.LocationX = pos.Location.X + pos.Width;
                            }
                        }

                        this.CaretRect = new Rect(symbol.Location, symbol.Size);
                        // The last argument is false only when the main formula's first child has
                        // no children.
                        if (!this.editArea.Data.MainFormula.Contents.First().Contents.Any())
                        {
                            this.cLayer.Show(this.LocationX, this.CaretRect, false);
                        }
                        else
                        {
                            this.cLayer.Show(this.LocationX, this.CaretRect, true);
                        }

                        // Make sure the input method's composition window is updated
                        this.editArea.Ime.UpdateCompositionWindow();
                        PositionChanged?.Invoke(this, EventArgs.Empty);
                    }
                }));
            }
        }

        /// <summary>
        /// 隐藏光标
        /// </summary>
        public void Hide()
        {
            this._visible = false;
            this.cLayer.Hide();
        }
        #endregion

        #region 获取渲染符号
        /// <summary>
        /// 获得渲染符号
        /// </summary>
        public static BaseSymbol GetBaseSymbol(ISymbol math, FormulaEditorContainer mathArea)
        {
            if (math == null)
            {
                return null;
            }

            // Nodes are matched by position in breadth-first order: the i-th logical node maps to
            // the i-th rendered node, which holds only while both trees have the same shape.
            // Unequal node counts give null.
            var mathNodes = ToMathTree(math);
            var vathNodes = ToVathTree(mathArea.FormulaView.GetVath());
            if (mathNodes.Count != vathNodes.Count)
            {
                //逻辑结构和视图结构发生了偏差
                return null;
            }

            var index = mathNodes.IndexOf(math);
            return vathNodes[index];
        }
        /// <summary>
        /// 获取树
        /// </summary>
        public static List<ISymbol> ToMathTree(ISymbol item)
        {
            // Climbs to the root first, so the whole tree is listed whichever node is passed. The
            // list acts as a queue: Main[S[a, F[T, B]]] yields Main, S, a, F, T, B.
            while (item.Father != null)
            {
                item = item.Father;
            }

            var nodes = new List<ISymbol>();
            var sets = new List<ISymbol> { item };
            while (sets.Count > 0)
            {
                var node = sets[0];
                nodes.Add(node);
                sets.RemoveAt(0);
                sets.AddRange(node.Contents);
            }
            return nodes;
        }
        /// <summary>
        /// 获得渲染树
        /// </summary>
        public static List<BaseSymbol> ToVathTree(BaseSymbol item)
        {
            // Same breadth-first walk over the rendered tree, so its indices line up with
            // ToMathTree.
            while (item.Father != null)
            {
                item = item.Father;
            }

            var nodes = new List<BaseSymbol>();
            var sets = new List<BaseSymbol> { item };
            while (sets.Count > 0)
            {
                var node = sets[0];
                nodes.Add(node);
                sets.RemoveAt(0);
                sets.AddRange(node.Contents);
            }
            return nodes;
        }

        public static ISymbol GetWhichContainsICaretAnchor(ISymbol math)
        {
            // A parent precedes its children in breadth-first order, so a parent listing the row
            // is found before the row itself. A slot whose parent does not list it matches itself,
            // because InsertModel lists itself. Returns null when no node lists it.
            return ToMathTree(math).FirstOrDefault(m => m.GetCaretAnchors().Contains(math));
        }
        #endregion
    }
}
