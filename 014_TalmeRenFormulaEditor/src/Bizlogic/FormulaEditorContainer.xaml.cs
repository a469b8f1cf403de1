/*
 * Hosts the formula editor: one EditorView is the only visual child, and its FormulaData is shared
 * with the cursor, the input helpers and the undo history. Text typed by the user goes through
 * OnTextInput and the string InputSymbol, which filters each character into a symbol. The list
 * InputSymbol inserts the symbols at the cursor through Data, corrects the cursor and reports it
 * back to Data. DeleteSymbol follows the same cursor-report path. Data_UpdateCusor turns each
 * qualifying update into an old/new record pair for the history manager. The undo and redo
 * handlers rebuild the formula and cursor from those records, and UndoRedoContent keeps a restore
 * from being recorded as a fresh edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Security;
using System.Data;
using TalmeRen.FormulaEditor.Utility;
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.History;
using TalmeRen.History.Model;
using TalmeRen.FormulaEditor.View;

namespace TalmeRen.FormulaEditor.Bizlogic
{
    /// <summary>
    /// 公式编辑器容器
    /// </summary>
    public class FormulaEditorContainer : Control
    {
        /// <summary>
        ///   初始化公式编辑器容器类的新实例。
        /// </summary>
        public FormulaEditorContainer()
        {
            // The view is created first and Data is taken from it, so the view and the container
            // share one FormulaData. The cursor and the helpers built after this line receive the
            // container with Data already set.
            FormulaView = new EditorView();
            AddVisualChild(FormulaView);
            this.Data = this.FormulaView.Data;
            this.FormulaCursor = new PositionCursor(this);
            // CommandHandler and MouseHelper are built with this container, and no reference to
            // either is kept here.
            new CommandHandler(this);
            new MouseHelper(this);
            Input = new InputHelper(this);
            Ime = new ImeSupport(this);
            // Removing the handler before adding it keeps Data_UpdateCusor attached exactly once.
            this.Data.UpdateCusor -= new EventHandler<SymbolPosition>(Data_UpdateCusor);
            this.Data.UpdateCusor += new EventHandler<SymbolPosition>(Data_UpdateCusor);

            // Data_UpdateCusor fills this manager, and the two handlers below restore formulas
            // from its records.
            this.HistoryManager = new ObjHistoryManager(50);
            this.HistoryManager.UndoOperationHandler -= new ObjHistoryManager.UndoEventHandler(HistoryManager_UndoOperationHandler);
            this.HistoryManager.UndoOperationHandler += new ObjHistoryManager.UndoEventHandler(HistoryManager_UndoOperationHandler);
            this.HistoryManager.RedoOperationHandler -= new ObjHistoryManager.RedoEventHandler(HistoryManager_RedoOperationHandler);
            this.HistoryManager.RedoOperationHandler += new ObjHistoryManager.RedoEventHandler(HistoryManager_RedoOperationHandler);
        }

#region view

        /// <summary>
        /// 公式编辑器视图
        /// </summary>
        public EditorView FormulaView { get; private set; }

        /// <summary>
        /// The view is the control's sole visual child.
        /// </summary>
        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// The index is ignored, because the count above allows only index 0.
        /// </summary>
        protected override Visual GetVisualChild(int index) => FormulaView;

        /// <summary>
        /// Layout is handed to the view: the control asks for whatever size FormulaView wants and
        /// then gives it the whole arranged rectangle.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            FormulaView.Measure(constraint);
            return FormulaView.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            FormulaView.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        #endregion

        #region data

        /// <summary>
        /// 公式数据
        /// </summary>
        public FormulaData Data { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised from OnGotFocus. CustomLostFocus is raised from OnLostFocus and also by
        /// FinishInput.
        /// </summary>
        public event EventHandler<RoutedEventArgs> CustomGotFocus;

        public event EventHandler<RoutedEventArgs> CustomLostFocus;

        #endregion

        #region DependencyProperties

        /// <summary>
        /// 公式内容
        /// </summary>
        public static readonly DependencyProperty FormulaContentProperty =
            DependencyProperty.Register("FormulaContent", typeof(string), typeof(FormulaEditorContainer),
              new PropertyMetadata(new PropertyChangedCallback(ContentChanged)));

        /// <summary>
        /// Setting this property runs ContentChanged, which loads the text into Data.
        /// </summary>
        public string FormulaContent
        {
            get { return (string)GetValue(FormulaContentProperty); }
            set { SetValue(FormulaContentProperty, value); }
        }

        /// <summary>
        /// 是否可以编辑到完成公式
        /// </summary>
        public static readonly DependencyProperty CanEditToFinishProperty =
            DependencyProperty.Register("CanEditToFinish", typeof(bool), typeof(FormulaEditorContainer), new PropertyMetadata(true));

        /// <summary>
        /// 是否可以编辑到完成公式
        /// </summary>
        public bool CanEditToFinish
        {
            get { return (bool)GetValue(CanEditToFinishProperty); }
            set { SetValue(CanEditToFinishProperty, value); }
        }

        #endregion

        #region events

        /// <summary>
        /// Focus changes are forwarded to the custom events and nothing else is done here.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            if (CustomLostFocus != null)
            {
                CustomLostFocus(this, e);
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            if (CustomGotFocus != null)
            {
                CustomGotFocus(this, e);
            }
        }
        /// <summary>
        /// 公式内容发送改变后的处理事件
        /// 1.根据还原Tag构造Model
        /// 2.刷新界面
        /// </summary>
        /// <param name="d"></param>
        /// <param name="args"></param>
        private static void ContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // Editing is locked and the empty frame is hidden before the new text is loaded into
            // Data.
            var c = d as FormulaEditorContainer;
            c.SetEditable(false);
            c.FormulaView.Context.IsEmptyFrameVisible = false;
            // A null new value is treated as empty text.
            var formulaText = Convert.ToString(args.NewValue);
            c.Data.FormulaText = formulaText;
        }

        #endregion

        #region API

        /// <summary>
        /// 设置公式编辑器内容
        /// </summary>
        /// <param name="fomualtext">公式</param>
        /// <param name="formulaColor">公式颜色</param>
        public void SetContent(string fomualtext, Brush formulaColor)
        {
            // Any exception while loading or placing the caret is caught and discarded, so a
            // failing call leaves whatever state had been reached.
            try
            {
                Data.FormulaText = fomualtext;
                // A null brush keeps the current foreground colour.
                if (formulaColor!=null)
                {
                    this.FormulaView.Context.Foreground = formulaColor;
                }
                // The caret goes on the last symbol of the first top-level row, e.g. a row holding
                // 4 symbols gives CurrentIndex 3.
                SymbolPosition caretPosition = new SymbolPosition
                {
                    CurrentIndex = Data.MainFormula.Contents.First().Contents.Count - 1,
                    CurrentMathRow = Data.MainFormula.Contents.First()
                };
                FormulaCursor.SetPosition(caretPosition);
            }
            catch (Exception)
            {
            }
        }

        public void FinishInput()
        {
            // This acts only while CanEditToFinish is true, which is its default. CustomLostFocus
            // gets a fresh RoutedEventArgs because no routed event is being handled.
            if (CanEditToFinish == true)
            {
                SetEditable(false);

                #region 抛出OnLostFocus事件

                if (CustomLostFocus != null)
                {
                    CustomLostFocus(this, new RoutedEventArgs());
                }

                #endregion
            }
        }

        /// <summary>
        /// 控制公式编辑区是否可输入
        /// </summary>
        /// <param name="editable"></param>
        public void SetEditable(Boolean editable)
        {
            // IsEditable is written only when it changes. Focus is requested only when enabling;
            // disabling leaves focus where it is.
            if (!FormulaView.Context.IsEditable.Equals(editable))
            {
                FormulaView.Context.IsEditable = editable;
            }
            if (editable)
            {
                this.Focus();
            }
        }



        /// <summary>
        /// Adds undo records. Only updates whose InsertMaths and RemoveMaths are both empty are
        /// recorded.
        /// </summary>
        void Data_UpdateCusor(object sender, SymbolPosition e)
        {
            #region 判断当前输入事件是否在删除或添加元素
            if (e.InsertMaths.Count==0 && e.RemoveMaths.Count==0)
            {
                var curFormula = (sender as FormulaData).FormulaText;
                // The undo and redo handlers store the text they restore in UndoRedoContent, so an
                // update carrying exactly that text adds no record and a restore is not pushed as
                // a new edit.
                if (curFormula == UndoRedoContent)
                {
                    return;
                }
                //记录历史的元素
                FormulaRecord nextElement = new FormulaRecord();
                nextElement.element.Content = curFormula;
                nextElement.element.FormulaColor = this.FormulaView.Context.Foreground;
                nextElement.cusorLocation = FormulaCursor.Position.CurrentIndex;
                nextElement.position = FormulaHelper.SerializerSymbol(FormulaCursor.Position.CurrentMathRow);

                // On the first record the old state is baseStr with the current colour, so undoing
                // past the first edit takes the baseStr branch of the undo handler.
                if (currentElement == null)
                {
                    currentElement = new FormulaRecord();
                    currentElement.element.Content = FormulaEditorWindowBizlogic.baseStr;
                    currentElement.element.FormulaColor = this.FormulaView.Context.Foreground;
                }

                // The undo handler reads OldObj and the redo handler reads NewObj.
                ObjRecord record = new ObjRecord();
                //保存未修改之前的Element，以用作撤销
                record.NewObj = nextElement;
                record.OldObj =currentElement;


                //保存历史记录
                currentElement = nextElement;
                HistoryManager.Add(record);
            }
            #endregion
        }

        /// <summary>
        /// Holds the last recorded or restored state; null stands for baseStr.
        /// </summary>
        FormulaRecord currentElement;
        String UndoRedoContent = string.Empty;
        /// <summary>
        /// A null record is ignored.
        /// </summary>
        void HistoryManager_RedoOperationHandler(object record)
        {
            if (record == null)
                return;
            ObjRecord objRecord = record as ObjRecord;
            FormulaRecord element = objRecord.NewObj as FormulaRecord;
            UndoRedoContent = element.element.Content;
            // Restoring baseStr sets the text directly and clears currentElement, so the next edit
            // is recorded against baseStr again.
            if (element.element.Content == FormulaEditorWindowBizlogic.baseStr)
            {
                currentElement = null;
                Data.FormulaText = element.element.Content;
            }
            else
            {
                currentElement = element;
                // Otherwise the serialized row is deserialized and followed up through Father to
                // its root. That root becomes MainFormula, so the cursor row belongs to the
                // displayed formula.
                SymbolPosition position = new SymbolPosition();
                position.CurrentIndex = element.cusorLocation;
                position.CurrentMathRow = FormulaHelper.DeserializerSymbol(element.position);
                var root = position.CurrentMathRow;
                while (root.Father != null)
                {
                    root = root.Father;
                }
                Data.MainFormula = root as MainModel;

                // The cursor is moved first and the same position is then reported to Data.
                this.FormulaCursor.Position.SetNewPosition(position);
                Data.OnUpdateCusor(position);
            }
        }

        /// <summary>
        /// Mirrors the redo handler, but restores OldObj instead of NewObj.
        /// </summary>
        void HistoryManager_UndoOperationHandler(object record)
        {
            if (record == null)
                return;
            ObjRecord objRecord = record as ObjRecord;
            FormulaRecord element = objRecord.OldObj as FormulaRecord;
            UndoRedoContent = element.element.Content;
            if (element.element.Content == FormulaEditorWindowBizlogic.baseStr)
            {
                currentElement = null;
                Data.FormulaText = element.element.Content;
            }
            else
            {
                currentElement = objRecord.OldObj as FormulaRecord;
                SymbolPosition position = new SymbolPosition();
                position.CurrentIndex = element.cusorLocation;
                position.CurrentMathRow = FormulaHelper.DeserializerSymbol(element.position);
                var root = position.CurrentMathRow;
                while (root.Father != null)
                {
                    root = root.Father;
                }
                Data.MainFormula = root as MainModel;

                this.FormulaCursor.Position.SetNewPosition(position);
                Data.OnUpdateCusor(position);
            }
        }
        #endregion

        #region 公式编辑逻辑
        /// <summary>
        /// 光标
        /// </summary>
        public PositionCursor BCursor { get { return FormulaCursor; } }

        /// <summary>
        /// 光标
        /// </summary>
        public PositionCursor FormulaCursor { get; private set; }

        /// <summary>
        /// 输入法
        /// </summary>
        public ImeSupport Ime { get; private set; }

        /// <summary>
        /// 输入助手
        /// </summary>
        public InputHelper Input { get; private set; }

        /// <summary>
        /// 是否总是可编辑
        /// </summary>
        public bool AlwaysEditable { get; set; }
        #region 历史记录
        /// <summary>
        /// 历史记录
        /// </summary>
        public ObjHistoryManager HistoryManager { get; set; }

        #endregion
        /// <summary>
        /// 批量添加【输入字符串，或符号列表】
        /// </summary>
        /// <param name="text">输入字符串</param>
        public void InputSymbol(String text)
        {
            // Nothing happens for empty text or when the view is not editable.
            if (string.IsNullOrEmpty(text))
                return;
            if (!FormulaView.Context.IsEditable)
                return;
            for (Int32 i = 0; i < text.Length; i++)
            {
                var item = text[i];
                // Tabs, newlines and other whitespace are dropped, while a plain space continues
                // to the filter.
                if (char.IsWhiteSpace(item) && item != ' ')
                {
                    continue;
                }
                #region 字符过滤
                var source = (int)item;
                // The filter uses ASCII ranges. Non-digit, non-'.' characters from 0x20 up go
                // here: letters and other ASCII except space become StringModel, while space and
                // non-ASCII characters become CharModel. E.g. "a+ é" gives String a, String +,
                // Char space, Char é.
                if (source >= 0x20 && ((source < 0x30 || source > 0x39) && source != 0x2e))
                {
                    if ((source >= 0x41 && source <= 0x5a) || (source >= 0x61 && source <= 0x7a))
                    {
                        InputSymbol(new StringModel(item.ToString()));
                    }
                    else if (source <= 0x7f && source > 0 && item != ' ')
                    {
                        InputSymbol(new StringModel(item.ToString()));
                    }
                    else
                    {
                        InputSymbol(new CharModel(item.ToString()));
                    }
                }
                else if (source >= 0x20)
                {
                    InputSymbol(new StringModel(item.ToString()));
                }
                #endregion
            }

            if (this.AlwaysEditable)
            {
                this.Focus();
            }
        }
        /// <summary>
        /// 添加【单个符号】
        /// </summary>
        /// <param name="symbol"></param>
        public void InputSymbol(ISymbol symbol)
        {
            // A single symbol is wrapped in a one-item list.
            InputSymbol(new List<ISymbol> { symbol });
        }
        /// <summary>
        /// 批量添加【符号列表】
        /// </summary>
        /// <param name="symbols">符号列表</param>
        public void InputSymbol(List<ISymbol> symbols)
        {
            // Unlike the string overload, this overload does not check IsEditable.
            if (symbols.Count == 0)
                return;

            Data.Insert(FormulaCursor.Position, symbols);

            // The caret is taken at the last inserted symbol's index within its own father row.
            // E.g. if it lands at position 2 of its row, caretPosition is that row with index 2.
            var lastMath = symbols.Last(m => true);
            Int32 caretInsertCount = lastMath.Father.Contents.IndexOf(lastMath);

            SymbolPosition caretPosition = new SymbolPosition
            {
                CurrentMathRow = lastMath.Father,
                CurrentIndex = caretInsertCount
            };
            // MergeContents re-expresses the caret relative to the first symbol's father.
            MergeContents(symbols.First().Father, caretPosition);
            FormulaCursor.FixPosition();
            FormulaCursor.FixPosition();
            // The cursor is corrected, then its new position is reported to Data.
            SymbolPosition position = FormulaCursor.Position.GetNewPosition();
            Data.OnUpdateCusor(position);
            if (this.AlwaysEditable)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// 向后合并
        /// </summary>
        /// <param name="father"></param>
        private void MergeContents(ISymbol father, SymbolPosition caretPosition)
        {
            // The cursor is first set to caretPosition. CurrentMath is then read from
            // caretPosition, and the cursor is moved onto father.
            this.FormulaCursor.Position.CurrentIndex = caretPosition.CurrentIndex;
            this.FormulaCursor.Position.CurrentMathRow = caretPosition.CurrentMathRow;


            ISymbol ss = caretPosition.CurrentMath;
            foreach (var item in father.Contents.Where(i => false).ToList())
            {
                father.Contents.Remove(item);
            }
            // With no symbol at the caret the index becomes -1. Otherwise it is that symbol's
            // index in father, which IndexOf gives as -1 if the symbol is not a direct child.
            if (ss == null)
            {
                this.FormulaCursor.Position.CurrentIndex = -1;
                this.FormulaCursor.Position.CurrentMathRow = father;
            }
            else
            {
                this.FormulaCursor.Position.CurrentMathRow = father;
                this.FormulaCursor.Position.CurrentIndex = father.Contents.IndexOf(ss);
            }
        }
        /// <summary>
        /// 删除字符
        /// </summary>
        /// <param name="direction"></param>
        public void DeleteSymbol(LogicalDirection direction)
        {

            // Removes at the cursor in the given direction, corrects the cursor and reports the
            // new position to Data, the same path as insertion.
            Data.Remove(FormulaCursor.Position, direction);
            FormulaCursor.FixPosition();
            FormulaCursor.FixPosition();
            SymbolPosition position = FormulaCursor.Position.GetNewPosition();
            Data.OnUpdateCusor(position);
        }

        #region 重写事件

        /// <summary>
        /// 文本输入
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // If the base class or an earlier handler already handled the text, nothing is
            // inserted.
            base.OnTextInput(e);

            if (e.Handled)
            {
                return;
            }
            else
            {
                // '*' and '/' become the × and ÷ characters. All other text goes through the
                // character filter of the string InputSymbol.
                if (e.Text == "*")
                {
                    InputSymbol(new CharModel("×"));
                }
                else if (e.Text == "/")
                {
                    InputSymbol(new CharModel("÷"));
                }
                else
                {
                    InputSymbol(e.Text);
                }
                // The event is marked handled even when the filter dropped every character.
                e.Handled = true;
            }
        }

        #endregion

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters
            )
        {
            // Bounds are strict, so edge points miss: with ActualWidth 100, X = 0 or X = 100
            // returns null, while X = 50 hits.
            if (hitTestParameters.HitPoint.X > 0 && hitTestParameters.HitPoint.X < this.ActualWidth &&
                hitTestParameters.HitPoint.Y > 0 && hitTestParameters.HitPoint.Y < this.ActualHeight)
            {

                return new PointHitTestResult(this, hitTestParameters.HitPoint);
            }
            return null;
        }

        #endregion API
    }
}
