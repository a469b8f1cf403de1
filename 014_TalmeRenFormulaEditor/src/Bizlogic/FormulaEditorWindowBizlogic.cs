/*
 * Backs the editor window. It watches the container's data updates and cursor moves, switches the
 * window's visibility flags, matches typed text against saved formulas and scrolls to keep the
 * cursor visible. Its commands load a saved formula into the editor, delete a saved formula by ID,
 * or render the current formula to a PNG. The PNG path adds the formula to history and passes the
 * text, colour and size back to the owner window.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.View;
using System;

namespace TalmeRen.FormulaEditor.Bizlogic
{
    /// <summary>
    /// 该类包含公式编辑器基础业务层
    /// </summary>
    public class FormulaEditorWindowBizlogic : NotificationObject
    {
        #region Field

        /// <summary>
        /// Supplies the editor container, the scroll viewer and the view box used below.
        /// </summary>
        FormulaEditorWindow Owner;

        #endregion

        #region Base Property

        public HistoryRecordManager historyManager { get; set; }

        /// <summary>
        /// Text compared against to detect an empty formula. The container also uses it as the undo
        /// baseline.
        /// </summary>
        public static string baseStr = "<MainModel><InsertModel></InsertModel></MainModel>";

        private Boolean blShowHistory = false;

        /// <summary>
        /// Each flag setter raises change notification under the property's name, even when the
        /// value is unchanged.
        /// </summary>
        public Boolean BlShowHistory
        {
            get { return blShowHistory; }
            set
            {
                blShowHistory = value;
                RaisePropertyChanged("BlShowHistory");
            }
        }
        /// <summary>
        /// 自动联想历史公式可见性
        /// </summary>
        private Boolean blShowMatchHistory = false;

        public Boolean BlShowMatchHistory
        {
            get { return blShowMatchHistory; }
            set
            {
                blShowMatchHistory = value;
                RaisePropertyChanged("BlShowMatchHistory");
            }
        }
        /// <summary>
        /// 公式编辑状态提示
        /// </summary>
        private Boolean blEditStatusTips = false;

        public Boolean BlEditStatusTips
        {
            get { return blEditStatusTips; }
            set
            {
                blEditStatusTips = value;
                RaisePropertyChanged("BlEditStatusTips");
            }
        }
        /// <summary>
        /// 插入到应用按钮可用性
        /// </summary>
        private bool blInsertEnable = false;

        public bool BlInsertEnable
        {
            get { return blInsertEnable; }
            set
            {
                blInsertEnable = value;
                RaisePropertyChanged("BlInsertEnable");
            }
        }
        #endregion

        #region Command
        public DelegateCommand InsertToAppCommand { get; set; }
        public DelegateCommand<Object> InputFormulaFromHistoryCommand { get; set; }
        public DelegateCommand<Object> DeleteHistoryItemCommand { get; set; }
        #endregion
        /// <summary>
        /// 初始化公式编辑器业务逻辑类
        /// </summary>
        /// <param name="formulaEditorWindow"></param>
        public FormulaEditorWindowBizlogic(FormulaEditorWindow formulaEditorWindow)
        {
            // The history file is loaded by HistoryRecordManager's constructor, before
            // CheckShowHistory reads its count.
            this.Owner = formulaEditorWindow;
            historyManager = new HistoryRecordManager();
            InsertToAppCommand = new DelegateCommand(InsertToAppExecuted);
            InputFormulaFromHistoryCommand = new DelegateCommand<object>(InputFormulaFromHistoryExecuted);
            DeleteHistoryItemCommand = new DelegateCommand<object>(DeleteHistoryItemExecuted);
            // Subscribing here requires the owner's EditorContainer to be constructed already.
            this.Owner.EditorContainer.Data.UpdateCusor += new EventHandler<SymbolPosition>(Document_DocumentChanged);
            this.Owner.EditorContainer.FormulaCursor.PositionChanged += new EventHandler(BCursor_PositionChanged);
            CheckShowHistory();
            BlEditStatusTips = true;
        }


        /// <summary>
        ///  检查是否应该显示主历史列表
        /// </summary>
        private void CheckShowHistory()
        {
            // Called at construction and after an insert. A delete does not call it, so the flag
            // can stay true after the list empties.
            if (this.historyManager.LstHistoryItems.Count > 0)
                BlShowHistory = true;
            else
                BlShowHistory = false;
        }

        /// <summary>
        ///  公式编辑器内容改变后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Document_DocumentChanged(object sender, SymbolPosition e)
        {
            // An empty formula hides matches and the empty frame, shows the tips and disables
            // insert; any other text does the reverse and runs matching.
            var str = (sender as TalmeRen.FormulaEditor.Model.FormulaData).FormulaText;
            if (str == FormulaEditorWindowBizlogic.baseStr)
            {
                //改变状态
                this.BlShowMatchHistory = false;
                this.BlEditStatusTips = true;
                this.BlInsertEnable = false;
                this.Owner.EditorContainer.FormulaView.Context.IsEmptyFrameVisible = false;
            }
            else
            {
                this.Owner.EditorContainer.FormulaView.Context.IsEmptyFrameVisible = true;
                this.BlInsertEnable = true;
                //改变状态
                this.BlShowMatchHistory = true;
                this.BlEditStatusTips = false;

                //匹配历史公式
                var subStr = str.Substring(24, str.Length - 24 - 26);
                this.historyManager.MatchHistory(subStr);
            }
        }
        /// <summary>
        /// 光标位置改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BCursor_PositionChanged(object sender, EventArgs e)
        {

            var vviewWidth = this.Owner.FormulaScrollViewer.ViewportWidth;
                // If the rendered formula is narrower than the viewport, no scrolling is needed.
                if (this.Owner.EditorContainer.FormulaView._layer.Size.Width < vviewWidth)
                    return;
                var transform = this.Owner.MainViewBox.RenderTransform as System.Windows.Media.ScaleTransform;
                var scale = transform.ScaleX;
                // The cursor's X is scaled by the view box's ScaleX, so it is compared in
                // scroll-viewer units.
                var locationX = this.Owner.EditorContainer.FormulaCursor.LocationX * scale;
                var sourOffSetX = this.Owner.FormulaScrollViewer.HorizontalOffset;
                // The visible band starts at the offset plus the left margin and ends at the
                // offset plus the viewport, less both margins.
                var viewMinX = sourOffSetX + this.Owner.MainViewBox.Margin.Left;
                var viewMaxX = sourOffSetX + vviewWidth - this.Owner.MainViewBox.Margin.Left - this.Owner.MainViewBox.Margin.Right;
                // Example: offset 100, viewport 400 and margins 10/10 give a band of 110–480. A
                // cursor at 500 scrolls to 120; a cursor at 90 scrolls to 80.
                if (locationX <= viewMinX)
                {
                    this.Owner.FormulaScrollViewer.ScrollToHorizontalOffset(sourOffSetX - Math.Abs(locationX - viewMinX));
                }
                else if (locationX >= viewMaxX)
                {
                    this.Owner.FormulaScrollViewer.ScrollToHorizontalOffset(sourOffSetX + Math.Abs(locationX - viewMaxX));
                }
        }
        #region Command

        /// <summary>
        /// 从历史公式中输入
        /// </summary>
        /// <param name="obj"></param>
        public void InputFormulaFromHistoryExecuted(Object obj)
        {
            // The parameter is expected to be a FormulaElement.
            FormulaElement element = obj as FormulaElement;
            ImportFormula(element.Content, element.FormulaColor);
        }
        /// <summary>
        /// 导入公式
        /// </summary>
        /// <param name="formulatext"></param>
        /// <param name="formulaColor"></param>
        public void ImportFormula(String formulatext, System.Windows.Media.Brush formulaColor)
        {
            // Loads the text with SetContent, then focuses the editor so typing continues there.
            this.Owner.EditorContainer.SetContent(formulatext, formulaColor);
            this.Owner.EditorContainer.Focus();
        }

        /// <summary>
        /// 插入到应用
        /// </summary>
        public void InsertToAppExecuted()
        {
            // Editing is disabled and the cursor hidden, then UpdateLayout runs, so the captured
            // image shows neither.
            Owner.EditorContainer.FormulaView.Context.IsEditable = false;
            Owner.EditorContainer.FormulaCursor.Hide();
            Owner.UpdateLayout();
            //公式颜色
            var formulaColor = Owner.EditorContainer.FormulaView.Context.Foreground;
            //公式文本
            var formulaText = Owner.EditorContainer.Data.FormulaText;
            //图片储存位置(生成并储存图片)
            var bitmap = TalmeRen.Utilities.ImageHelper.Instance.RenderVisaulToBitmap(Owner.EditorContainer.FormulaView, (int)Owner.EditorContainer.ActualWidth, (int)Owner.EditorContainer.ActualHeight);
            var pixelWidth = bitmap.Width;
            var pixelHeight = bitmap.Height;
            // A new GUID name gives each render its own PNG file.
            var savepath = TalmeRen.Utilities.IOHelper.Instance.CombinePath(Entity.GlobalVariables.SWAppPath.MyCollection, Guid.NewGuid() + ".png");
            using (var stream = new System.IO.FileStream(savepath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                TalmeRen.Utilities.ImageHelper.Instance.GenerateImage(bitmap, Utilities.ImageHelper.ImageFormat.Png, stream);
                stream.Flush();
            }
            //把当前公式加入历史记录
            historyManager.AddItem(new FormulaElement { FormulaColor = formulaColor, BitmapPath = savepath, Content = formulaText });

            CheckShowHistory();
            this.BlShowMatchHistory = false;
            //回调到调用者
            this.Owner.ImportToApp(formulaText, formulaColor, pixelWidth, pixelHeight);
        }

        /// <summary>
        /// 删除历史公式
        /// </summary>
        /// <param name="obj"></param>
        public void DeleteHistoryItemExecuted(Object obj)
        {
            // The Guid constructor throws FormatException if the parameter's text is not a GUID.
            Guid guid = new Guid(obj.ToString());
            this.historyManager.DeleteItemByID(guid);
        }

        #endregion
    }

}
