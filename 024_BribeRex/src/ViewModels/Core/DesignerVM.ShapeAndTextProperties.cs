/*
 * Exposes the bindable state and commands behind the designer's shape and text property panels, as
 * one part of the partial DesignerVM. Shape colour changes are written straight onto the SwElement
 * of items in ServiceRegistry.Selection. Undo history is built in two phases: a Started method
 * snapshots the old values of the selection into the shared lstShapeOperaterParam field, and the
 * matching End method fills in the new values and hands the entries to
 * ServiceRegistry.HistoryHelper.AddHistory. Shape history and move/resize/rotate history both
 * reassign that same field, so each End works on whatever the most recent Started stored. For
 * text, InitialTextOptionVM gathers font formats from the selection and subscribes to RichTextItem
 * events that keep the superscript, line-space and marker selectors in step with the caret.
 */
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Entity.Font;
using TalmeRen.ExMessageBox;
using TalmeRen.Interface.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using TalmeRen.FileExplorer;
using TalmeRen.Enumerates;

namespace BribeRex.ViewModels.Core
{
    public partial class DesignerVM : NotificationObject
    {
        #region 形状属性

        /// <summary>
        /// Bound border colour shown in the shape panel; unlike the text properties below, the
        /// setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public string CurrentShapeBorderColor
        {
            get { return currentShapeBorderColor; }
            set
            {
                currentShapeBorderColor = value;
                RaisePropertyChanged("CurrentShapeBorderColor");
            }
        }

        public DelegateCommand<object> ChangeShapeFillColorCommand { get; set; }
        public DelegateCommand ChangeShapeFillColorStartedCommand { get; set; }
        public DelegateCommand ChangeShapeFillColorEndCommand { get; set; }

        public DelegateCommand<object> ChangeShapeBorderColorCommand { get; set; }
        public DelegateCommand ChangeShapeBorderColorStartedCommand { get; set; }
        public DelegateCommand ChangeShapeBorderColorEndCommand { get; set; }

        public DelegateCommand ResetCurvePointCommand { get; set; }

        public DelegateCommand FillImageCommand { get; set; }

        /// <summary>
        /// Both static handlers go through ServiceRegistry.DesignerVM rather than an instance, so
        /// they act on the registered designer VM and bracket an offset-point drag as one
        /// Started/End history pair.
        /// </summary>
        private static void ShapeOffsetPointChangeStartedExecuted(object obj)
        {
            ServiceRegistry.DesignerVM.ShapeHistoryStarted();
        }

        private static void ShapeOffsetPointChangeUpExecuted(object obj)
        {
            ServiceRegistry.DesignerVM.ShapeHistoryEnd();
        }

        /// <summary>
        /// 设置形状配置项与ＭＶＭ值
        /// </summary>
        /// <param name="swElement"></param>
        /// <param name="fillColor"></param>
        /// <param name="strokeColor"></param>
        public void SetShapeOptionElement(SWShape swElement, string fillColor, string strokeColor)
        {
            // A null swElement keeps the previously stored ShapeSwElement, but both colour
            // properties are still overwritten with the given strings.
            if (swElement != null) ShapeSwElement = swElement;
            CurrentShapeFillColor = fillColor;
            CurrentShapeBorderColor = strokeColor;
        }

        /// <summary>
        /// The parameter's ToString() is the new fill colour, so a null obj throws
        /// NullReferenceException. Non-ShapeItem selections and shapes whose fill already equals
        /// the new colour are skipped. Every other field is copied into both the Old and New slots,
        /// so the recorded entry differs only in fill colour.
        /// </summary>
        public void ChangeShapeFillColorExecuted(object obj)
        {
            // A fresh list is created here, replacing any snapshot a pending ShapeHistoryStarted
            // left in the shared field.
            lstShapeOperaterParam = new List<OperaterParamBase>();
            foreach (var item in ServiceRegistry.Selection)
            {
                ShapeItem shapeitem = item as ShapeItem;
                if (shapeitem != null && shapeitem.SwElement.StrFillColor != obj.ToString())
                {
                    ShapeOperaterParam param = new ShapeOperaterParam
                    {
                        ID = shapeitem.ID,
                        DblOffsetPointOld = (shapeitem.SwElement as SWShape).DblOffsetPoint,
                        IntStrokeThicknessOld = shapeitem.SwElement.IntStrokeThickness,
                        CurrentShapeBorderColorOld = shapeitem.SwElement.StrStrokeColor,
                        CurrentShapeFillColorOld = shapeitem.SwElement.StrFillColor,
                        SwDottedStyleOld = (shapeitem.SwElement as SWShape).SwDottedStyle,
                        //New
                        DblOffsetPointNew = (shapeitem.SwElement as SWShape).DblOffsetPoint,
                        IntStrokeThicknessNew = shapeitem.SwElement.IntStrokeThickness,
                        CurrentShapeBorderColorNew = shapeitem.SwElement.StrStrokeColor,
                        CurrentShapeFillColorNew = obj.ToString(),
                        SwDottedStyleNew = (shapeitem.SwElement as SWShape).SwDottedStyle
                    };
                    // The element is changed only after its param was built, so
                    // CurrentShapeFillColorOld still holds the previous colour.
                    shapeitem.SwElement.StrFillColor = obj.ToString();
                    lstShapeOperaterParam.Add(param);
                }
            }

            // Only shapes whose fill actually changed are recorded; picking the colour the
            // selection already has adds no history entry.
            if (lstShapeOperaterParam.Count > 0)
            {
                //添加历史记录
                ServiceRegistry.HistoryHelper.AddHistory(lstShapeOperaterParam);
            }
            // The panel reads back from ShapeSwElement, the element set by SetShapeOptionElement,
            // not from the selection, so ShapeSwElement must be non-null here.
            CurrentShapeFillColor = ShapeSwElement.StrFillColor;
        }

        /// <summary>
        /// Writes the stroke colour onto every selected ShapeItem, including those that already
        /// have it. Unlike the fill path, this method records no history itself.
        /// </summary>
        public void ChangeShapeBorderColorExecuted(object obj)
        {
            foreach (var item in ServiceRegistry.Selection)
            {
                if (item is ShapeItem)
                {
                    (item as ShapeItem).SwElement.StrStrokeColor = obj.ToString();
                }
            }
            CurrentShapeBorderColor = ShapeSwElement.StrStrokeColor;
        }

        /// <summary>
        /// Snapshots the old shape values of every selected item. The foreach casts each item to
        /// DesignerItem and each SwElement is cast to SWShape, so every selected item must be a
        /// DesignerItem whose element is an SWShape, or the cast or member access throws.
        /// </summary>
        public void ShapeHistoryStarted()
        {
            lstShapeOperaterParam = new List<OperaterParamBase>();
            foreach (DesignerItem item in ServiceRegistry.Selection)
            {
                ShapeOperaterParam param = new ShapeOperaterParam
                {
                    ID = item.ID,
                    DblOffsetPointOld = (item.SwElement as SWShape).DblOffsetPoint,
                    IntStrokeThicknessOld = item.SwElement.IntStrokeThickness,
                    CurrentShapeBorderColorOld = item.SwElement.StrStrokeColor,
                    CurrentShapeFillColorOld = item.SwElement.StrFillColor,
                    SwDottedStyleOld = (item.SwElement as SWShape).SwDottedStyle
                };
                lstShapeOperaterParam.Add(param);
            }
        }

        public void ShapeHistoryEnd()
        {
            // Each snapshot is matched back to its live item on the canvas by ID, so an item
            // removed between Started and End would have no SwElement to read.
            foreach (var item in lstShapeOperaterParam)
            {
                DesignerItem shapeitem = (ServiceRegistry.DesignerCanvas.GetDesignerItemByID(item.ID));
                // Searches the same list being iterated; with unique IDs this returns the current
                // entry itself.
                var param = lstShapeOperaterParam.FirstOrDefault(o => o.ID == item.ID);
                if (param != null)
                {
                    (param as ShapeOperaterParam).DblOffsetPointNew = (shapeitem.SwElement as SWShape).DblOffsetPoint;
                    (param as ShapeOperaterParam).IntStrokeThicknessNew = shapeitem.SwElement.IntStrokeThickness;
                    (param as ShapeOperaterParam).CurrentShapeBorderColorNew = shapeitem.SwElement.StrStrokeColor;
                    (param as ShapeOperaterParam).CurrentShapeFillColorNew = shapeitem.SwElement.StrFillColor;
                    (param as ShapeOperaterParam).SwDottedStyleNew = (shapeitem.SwElement as SWShape).SwDottedStyle;
                }
            }

            // Keeps only entries where at least one of the five tracked properties changed.
            // Example: thickness 1 to 1 and fill red to blue is kept; an entry where all five old
            // and new values match is dropped, so a drag that ends where it began records nothing.
            var query = lstShapeOperaterParam.Select(operaterParam => new { operaterParam, temp = operaterParam as ShapeOperaterParam }).Where(a => a.temp.DblOffsetPointOld != a.temp.DblOffsetPointNew || a.temp.IntStrokeThicknessOld != a.temp.IntStrokeThicknessNew || a.temp.CurrentShapeBorderColorOld != a.temp.CurrentShapeBorderColorNew || a.temp.CurrentShapeFillColorOld != a.temp.CurrentShapeFillColorNew || a.temp.SwDottedStyleOld != a.temp.SwDottedStyleNew).Select(b => b.operaterParam).ToList();
            
            if (query.Count > 0)
            {
                //添加历史记录
                ServiceRegistry.HistoryHelper.AddHistory(query);
            }
        }

        /// <summary>
        /// Snapshots geometry for move, resize and rotate. Locked elements get no entry, so
        /// ItemRotateResizeMoveHistoryEnd finds nothing for them and skips them.
        /// </summary>
        public void ItemRotateResizeMoveHistoryStarted()
        {
            lstShapeOperaterParam = new List<OperaterParamBase>();
            foreach (DesignerItem item in ServiceRegistry.Selection)
            {

                if (!item.SwElement.IsLock)
                {
                    MoveResizeRotateOperaterParam param = new MoveResizeRotateOperaterParam
                    {
                        ID = item.ID,
                        Type = item.SwElement.SwElementType,
                        DblWidthOld = item.SwElement.DblWidth,
                        DblHeightOld = item.SwElement.DblHeight,
                        DblLocationXOld = item.SwElement.DblX,
                        DblLocationYOld = item.SwElement.DblY,
                        RotateAngelOld = item.SwElement.DblRotate
                    };
                    lstShapeOperaterParam.Add(param);
                }
            }
        }

        public void ItemRotateResizeMoveHistoryEnd()
        {
            // Iterates the current selection rather than the snapshot; items without a snapshot
            // entry, such as locked ones, yield a null param and are skipped.
            foreach (DesignerItem item in ServiceRegistry.Selection)
            {
                MoveResizeRotateOperaterParam param = lstShapeOperaterParam.FirstOrDefault(p => p.ID == item.ID) as MoveResizeRotateOperaterParam;
                if (param != null)
                {
                    param.ID = item.ID;
                    param.Type = item.SwElement.SwElementType;
                    param.DblWidthNew = item.SwElement.DblWidth;
                    param.DblHeightNew = item.SwElement.DblHeight;
                    param.DblLocationXNew = item.SwElement.DblX;
                    param.DblLocationYNew = item.SwElement.DblY;
                    param.RotateAngelNew = item.SwElement.DblRotate;

                    // The moved flag is read before OnDragCompleted and again after it, so the
                    // entry holds both states around the drag completion. OnDragCompleted runs
                    // only when param.IsMoved is true.
                    param.IsMovedOld = item.SwElement.IsMoved;
                    if (param.IsMoved)
                    {
                        item.OnDragCompleted();
                    }
                    param.IsMovedNew = item.SwElement.IsMoved;
                }
            }

            // Records every snapshotted item whenever the list is non-empty, with no
            // unchanged-value filter like ShapeHistoryEnd applies.
            if (lstShapeOperaterParam.Count > 0)
            {
                //添加历史记录
                ServiceRegistry.HistoryHelper.AddHistory(lstShapeOperaterParam);
            }
        }

        /// <summary>
        /// Any exception from entering curve-edit mode is shown in an error message box instead of
        /// propagating out of the command.
        /// </summary>
        private void ResetCurvePointExecuted()
        {
            try
            {
                ServiceRegistry.DesignerMode.OnEditCurveShape(true);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
        #endregion
        private void FillImageExecuted()
        {
            // The dialog is limited to jpg, jpeg, png and bmp files; its second argument is true
            // whenever the startup mode is not Cloud.
            FileExploreWnd fileExploreWnd = new FileExploreWnd("*.jpg|*.jpeg|*.png|*.bmp", StartupManager.Instance.Mode != AppStartupMode.Cloud)
            {
                Owner = ServiceRegistry.WinBase
            };
            // ShowDialog returns bool?, so only an explicit false cancels; a null result continues
            // to the copy.
            if (fileExploreWnd.ShowDialog() == false)
            {
                return;
            }
            // Only the first chosen file is used. The fill colour field is given the copied file's
            // path rather than a colour string.
            var result = ImportFileHelper.CopyFile(fileExploreWnd.ArrayChosedFiles[0]);
            // The snapshot is taken after the copy but before the assignment, so ShapeHistoryEnd
            // sees the fill change from the old value to the copied path and records it.
            ShapeHistoryStarted();
            foreach (DesignerItem item in ServiceRegistry.Selection)
            {
                item.SwElement.StrFillColor = result.NewCopyedPath;
            }
            // The panel colour is set to "Transparent" directly instead of being read back,
            // because the element's fill now holds a file path.
            CurrentShapeFillColor = "Transparent";
            ShapeHistoryEnd();
        }

        /// <summary>
        /// Builds a new list from the selection on every get, so callers receive a snapshot that
        /// does not track later selection changes.
        /// </summary>
        public List<RichTextItem> SelectedRichTextItems
        {
            get
            {
                return ServiceRegistry.Selection.OfType<RichTextItem>().ToList();
            }
        }

        #region 文本字体
        /// <summary>
        /// Gets or sets font size.
        /// </summary>
        public double? FontSize
        {
            get { return fontSize; }
            set
            {
                // The equality guard suppresses PropertyChanged when the same size is assigned
                // again; the nullable type also lets the panel show no size.
                if (fontSize != value)
                {
                    fontSize = value;
                    RaisePropertyChanged("FontSize");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the text is bold.
        /// </summary>
        public bool IsBold
        {
            get { return isBold; }
            set
            {
                if (isBold != value)
                {
                    isBold = value;
                    RaisePropertyChanged("IsBold");
                }
            }
        }


        /// <summary>
        /// Gets or sets whether the text is italic.
        /// </summary>
        public bool IsItalic
        {
            get { return isItalic; }
            set
            {
                if (isItalic != value)
                {
                    isItalic = value;
                    RaisePropertyChanged("IsItalic");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the text has underline line.
        /// </summary>
        public bool IsUnderLine
        {
            get { return isUnderLine; }
            set
            {
                if (isUnderLine != value)
                {
                    isUnderLine = value;
                    RaisePropertyChanged("IsUnderLine");
                }
            }
        }

        /// <summary>
        /// Gets or sets font family.
        /// </summary>
        public string FontFamily
        {
            get { return fontFamily; }
            set
            {
                if (fontFamily != value)
                {
                    fontFamily = value;
                    RaisePropertyChanged("FontFamily");
                }
            }
        }

        /// <summary>
        /// Gets or sets text foreground.
        /// </summary>
        public Color? Foreground
        {
            get { return foreground; }
            set
            {
                // Nullable Equals handles the no-value case, so assigning null when foreground is
                // already null raises nothing.
                if (!foreground.Equals(value))
                {
                    foreground = value;
                    RaisePropertyChanged("Foreground");
                }
            }
        }

        public int FontIndex
        {
            get { return fontIndex; }
            set
            {
                if (fontIndex != value)
                {
                    fontIndex = value;
                    RaisePropertyChanged("FontIndex");
                }
            }
        }

        /// <summary>
        /// 字体尺寸集合
        /// </summary>
        public Dictionary<double, double> FontSizeCollection
        {
            get
            {
                // Zero marks the bounds as not yet read. The maximum and minimum are taken from
                // the values of the last and first entries in enumeration order. An empty
                // dictionary gives a default entry with value 0, so the bounds stay 0 and are
                // retried on the next get.
                if (_maxFontSize == 0)
                {
                    _maxFontSize = this.fontSizeCollection.LastOrDefault().Value;
                }
                if (_minFontSize == 0)
                {
                    _minFontSize = this.fontSizeCollection.FirstOrDefault().Value;
                }
                return fontSizeCollection;
            }
            set
            {
                // Compares references, so assigning a different dictionary with identical contents
                // still replaces it and raises the change.
                if (fontSizeCollection == value) return;
                fontSizeCollection = value;
                RaisePropertyChanged(() => FontSizeCollection);
            }
        }
        #endregion

        #region 文本对齐
        /// <summary>
        /// 左对齐
        /// </summary>
        public bool? IsLeftAlign
        {
            // The three horizontal alignment flags are nullable and notify on every set without
            // comparing against the old value.
            get { return _isLeftAlign; }
            set
            {
                _isLeftAlign = value;
                RaisePropertyChanged("IsLeftAlign");
            }
        }

        /// <summary>
        /// 居中对齐
        /// </summary>
        public bool? IsCenterAlign
        {
            get { return _isCenterAlign; }
            set
            {
                _isCenterAlign = value;
                RaisePropertyChanged("IsCenterAlign");
            }
        }

        /// <summary>
        /// 右对齐
        /// </summary>
        public bool? IsRightAlign
        {
            get { return _isRightAlign; }
            set
            {
                _isRightAlign = value;
                RaisePropertyChanged("IsRightAlign");
            }
        }

        /// <summary>
        /// 上标
        /// </summary>
        public bool IsSuperScriptChecked
        {
            // This flag and the subscript flag are driven together by
            // ChangeBaselineAlignmentCheckboxState, which keeps at most one of them true.
            get { return _IsSuperScriptChecked; }
            set
            {
                _IsSuperScriptChecked = value;
                RaisePropertyChanged("IsSuperScriptChecked");
            }
        }

        /// <summary>
        /// 下标
        /// </summary>
        public bool IsSubScriptChecked
        {
            get { return _IsSubScriptChecked; }
            set
            {
                _IsSubScriptChecked = value;
                RaisePropertyChanged("IsSubScriptChecked");
            }
        }

        /// <summary>
        /// 顶端对齐
        /// </summary>
        public bool IsTopAlignChecked
        {
            // The three vertical alignment flags notify on every set and are independent booleans;
            // nothing in these setters clears the others.
            get { return _IsTopAlignChecked; }
            set
            {
                _IsTopAlignChecked = value;
                RaisePropertyChanged("IsTopAlignChecked");
            }
        }
        /// <summary>
        /// 垂直方向居中对齐
        /// </summary>
        public bool IsVerticalCenterAlignChecked
        {
            get { return _IsVerticalCenterAlignChecked; }
            set
            {
                _IsVerticalCenterAlignChecked = value;
                RaisePropertyChanged("IsVerticalCenterAlignChecked");
            }
        }

        /// <summary>
        /// 底部对齐
        /// </summary>
        public bool IsBottomAlignChecked
        {
            get { return _IsBottomAlignChecked; }
            set
            {
                _IsBottomAlignChecked = value;
                RaisePropertyChanged("IsBottomAlignChecked");
            }
        }
        #endregion

        /// <summary>
        /// 文本标记的类型
        /// </summary>
        public int SelectedTextMarkerStyleIndex
        {
            // Notifies on every set; the value is updated from RichTextItem marker events through
            // ChangeTextMarkerStyleSelectedIndex.
            get { return selectedTextMarkerStyleIndex; }
            set
            {
                selectedTextMarkerStyleIndex = value;
                RaisePropertyChanged("SelectedTextMarkerStyleIndex");
            }
        }

        /// <summary>
        /// 字体艺术样式
        /// </summary>
        public int SelectedTextArtStyleIndex
        {
            get { return selectedTextArtStyleIndex; }
            set
            {
                selectedTextArtStyleIndex = value;
                RaisePropertyChanged("SelectedTextArtStyleIndex");
            }
        }

        /// <summary>
        /// 选中的行距索引
        /// </summary>
        public int SelectedLineSpaceIndex
        {
            // Index into the line-space choices; ChangeLineSpaceSelectedIndex maps multipliers
            // onto it, with -1 meaning no choice.
            get { return _selectedLineSpaceIndex; }
            set
            {
                _selectedLineSpaceIndex = value;
                RaisePropertyChanged("SelectedLineSpaceIndex");
            }
        }

        /// <summary>
        /// 文本背景颜色
        /// </summary>
        public Color? FontBackground
        {
            get { return _fontBackground; }
            set
            {
                // Uses the lifted == on Color?, so two nulls compare equal and no notification is
                // raised.
                if (this._fontBackground == value) return;
                _fontBackground = value;
                RaisePropertyChanged("FontBackground");
            }
        }

        public DelegateCommand<object> ChangeTextForegroundCommand { get; set; }

        public DelegateCommand<object> ChangeTextBackgroundCommand { get; set; }

        public DelegateCommand<string> FontFamilyCommand { get; set; }

        public DelegateCommand<double?> FontSizeCommand { get; set; }

        public DelegateCommand<bool?> BoldCommand { get; set; }

        public DelegateCommand<bool?> ItalicCommand { get; set; }

        public DelegateCommand<bool?> UnderLineCommand { get; set; }

        public DelegateCommand<string> TextAlignCommand { get; set; }

        public DelegateCommand<object> TextVerticalAlignCommand { get; set; }

        public DelegateCommand<string> SetIndentCommand { get; set; }

        public DelegateCommand<object> ChangeLineSpaceCommand { get; set; }

        public DelegateCommand<object> TextMarkerStyleListClickCommand { get; set; }

        public DelegateCommand<object> TextArtClickCommand { get; set; }

        public DelegateCommand FormattingBrushCommand { get; set; }

        public DelegateCommand LongFormattingBrushCommand { get; set; }

        public DelegateCommand ClearAllFormatCommand { get; set; }

        public DelegateCommand ExpandFontSizeCommand { get; set; }
        public DelegateCommand ReduceFontSizeCommand { get; set; }
        public DelegateCommand<string> SuperOrSubScriptCommand { get; set; }

        #region 设置文本样式选项字体值
        /// <summary>
        /// 设置文本样式选项字体值
        /// </summary>
        public void InitialTextOptionVM()
        {
            // Runs two passes over the selection. The first collects font formats from every
            // ITextInputable; items that return null or an empty list add nothing.
            List<FontFormat> textFormats = new List<FontFormat>();
            ServiceRegistry.Selection.ForEach(item =>
            {
                ITextInputable textInputable = item as ITextInputable;
                if (textInputable == null)
                {
                    return;
                }
                // Assignment replaces any earlier callback, so repeated calls do not stack
                // handlers.
                textInputable.TextSelectionChangedCallBack = HandleTextSelectionChanged;
                List<FontFormat> textFormat = textInputable.GetFontFormat();
                if (textFormat != null && textFormat.Any())
                {
                    textFormats.AddRange(textFormat);
                }
            });
            // The second pass hooks only RichTextItem instances; ITextInputable items of other
            // types get the callback but no event subscriptions.
            ServiceRegistry.Selection.ForEach(a =>
            {
                RichTextItem richTextItem = a as RichTextItem;
                if (richTextItem == null)
                {
                    return;
                }
                // Each handler is removed before being added, so calling this method again for the
                // same item leaves exactly one subscription per event.
                richTextItem.BaselineAlignmentChanged -= this.RichTextItem_BaselineAlignmentChanged;
                richTextItem.BaselineAlignmentChanged += this.RichTextItem_BaselineAlignmentChanged;

                richTextItem.LineSpaceChanged -= this.RichTextItem_LineSpaceChanged;
                richTextItem.LineSpaceChanged += this.RichTextItem_LineSpaceChanged;
                richTextItem.MarkerStyleChanged -= this.RichTextItem_MarkerStyleChanged;
                richTextItem.MarkerStyleChanged += this.RichTextItem_MarkerStyleChanged;
            });
            // The merged list may be empty when no text item is selected; it is still passed on so
            // the panel values are refreshed.
            this.SetTextOptionValue(textFormats);
        }

        /// <summary>
        /// These three handlers ignore the sending item and update the shared panel state from the
        /// event value alone.
        /// </summary>
        private void RichTextItem_MarkerStyleChanged(RichTextItem richTextItem, TextMarkerStyle markerStyle)
        {
            this.ChangeTextMarkerStyleSelectedIndex(markerStyle);
        }

        private void RichTextItem_LineSpaceChanged(RichTextItem richTextItem, double times)
        {
            ChangeLineSpaceSelectedIndex(times);
        }

        private void RichTextItem_BaselineAlignmentChanged(RichTextItem richTextItem, BaselineAlignment baselineAlignment)
        {
            ChangeBaselineAlignmentCheckboxState(baselineAlignment);
        }

        /// <summary>
        /// 添加文本操作历史参数
        /// </summary>
        /// <param name="paramBase"></param>
        public void AddTextOprHistoryParam(OperaterParamBase paramBase)
        {
            // Text operations accumulate in historyRecords, separate from the shape list used by
            // the Started/End methods.
            this.historyRecords.Add(paramBase);
        }

        /// <summary>
        /// 添加文本操作历史参数
        /// </summary>
        /// <param name="lstParamBase"></param>
        public void AddTextOprHistoryParam(List<OperaterParamBase> lstParamBase)
        {
            this.historyRecords.AddRange(lstParamBase);
        }
        /// <summary>
        /// 上标或下标设置
        /// </summary>
        /// <param name="baselineAlignment"></param>
        public void ChangeBaselineAlignmentCheckboxState(BaselineAlignment baselineAlignment)
        {
            // Both flags are cleared first so a change never leaves two checked. Example:
            // Superscript sets only IsSuperScriptChecked; Baseline or any other value leaves both
            // unchecked.
            this.IsSuperScriptChecked = false;
            this.IsSubScriptChecked = false;
            if (baselineAlignment == BaselineAlignment.Subscript)
            {
                this.IsSubScriptChecked = true;
                return;
            }
            if (baselineAlignment == BaselineAlignment.Superscript)
            {
                this.IsSuperScriptChecked = true;
            }
        }

        /// <summary>
        /// 改变行距选中的索引
        /// </summary>
        /// <param name="times"></param>
        public void ChangeLineSpaceSelectedIndex(double times)
        {
            // Maps a line-space multiplier to the selector index by exact floating-point equality:
            // 1 to 0, 1.5 to 1, 2 to 2, 2.5 to 3, 3 to 4, 4 to 5. -1 clears the selection to -1.
            // Any other value, such as 1.2, returns without changing the current index.
            if (times == -1d)
            {
                this.SelectedLineSpaceIndex = -1;
                return;
            }
            if (1d == times)
            {
                this.SelectedLineSpaceIndex = 0;
                return;
            }
            if (1.5 == times)
            {
                this.SelectedLineSpaceIndex = 1;
                return;
            }
            if (2d == times)
            {
                this.SelectedLineSpaceIndex = 2;
                return;
            }
            if (2.5 == times)
            {
                this.SelectedLineSpaceIndex = 3;
                return;
            }
            if (3d == times)
            {
                this.SelectedLineSpaceIndex = 4;
                return;
            }
            if (4d == times)
            {
                this.SelectedLineSpaceIndex = 5;
            }
        }

        #endregion
    }
}
