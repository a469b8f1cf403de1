/*
 * Edits rich text that is laid out vertically and keeps a live preview of it. Toolbar formatting
 * properties write through to the RichTextBox selection, and each selection change reads the
 * selection's formatting back into those properties. Font sizes are shown as display sizes and
 * mapped to real sizes at 1.5 times through a fixed table. Every text change, and every change to
 * direction or spacing, reserializes the document, patches the paragraph font attributes, reparses
 * it and rebuilds one vertical label per block in the dock panel. Submit validates, writes the
 * patched document and spacing into the SWVerticalText passed in, and raises
 * CloseWinVerticalTextEditor.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Controls.SpecialLabel;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.UI.VerticalTextEditor
{
    public class WinVerticalTextEditorVM : NotificationObject
    {
        private string _selectedFontFamily = "微软雅黑";
        /// <summary>
        /// 字体名称集合
        /// </summary>
        public List<string> FontFamilies { get; set; }
        /// <summary>
        /// 当前选择的Font
        /// </summary>
        public string SelectedFontFamily
        {
            get
            {
                return _selectedFontFamily;
            }
            // A set from the binding also applies the font to the current selection.
            // UpdateTextPropertyValue writes the backing field directly, so reading the selection
            // back never reapplies the font to it.
            set
            {
                _selectedFontFamily = value;
                this.RaisePropertyChanged("SelectedFontFamily");
                this.SetSelectionFontFamily(value);
            }
        }

        /// <summary>
        /// This is a display size, not a real one: the default 24 maps to a real size of 36 through
        /// _dicFontSize. Null means the selection mixes sizes, which disables both size-step
        /// commands, because lifted comparisons with null are false.
        /// </summary>
        private double? _selectedFontSize = 24;
        /// <summary>
        /// 字号(实际的字体大小)
        /// </summary>
        public List<double> FontSizeCollection { get; set; }
        /// <summary>
        /// 当前选择的字体大小(实际的字体大小)
        /// </summary>
        public double? SelectedFontSize
        {
            get
            {
                return _selectedFontSize;
            }
            set
            {
                // A null value applies nothing to the selection but still refreshes the enabled
                // state of the size-step commands.
                _selectedFontSize = value;
                this.RaisePropertyChanged("SelectedFontSize");
                this.SetSelectionFontSize(value);
            }
        }

        /// <summary>
        /// Unlike the other format properties, setting this does not touch the selection. The
        /// colour is applied only when ForegroundChangedCommand runs, which the window triggers
        /// when its colour picker finishes.
        /// </summary>
        private Color _selectedForeground = Colors.Black;
        /// <summary>
        /// 当前选择的前景色
        /// </summary>
        public Color SelectedForeground
        {
            get
            {
                return _selectedForeground;
            }
            set
            {
                _selectedForeground = value;
                this.RaisePropertyChanged("SelectedForeground");
            }
        }

        /// <summary>
        /// The bold, italic and underline setters each apply their flag to the current selection
        /// immediately; UpdateTextPropertyValue writes these backing fields directly to avoid that.
        /// </summary>
        private bool _isBold;
        /// <summary>
        /// 是否粗体
        /// </summary>
        public bool IsBold
        {
            get
            {
                return _isBold;
            }
            set
            {
                _isBold = value;
                this.RaisePropertyChanged("IsBold");
                this.SetSelectionIsBold(value);
            }
        }

        private bool _isItalic;
        /// <summary>
        /// 是否斜体
        /// </summary>
        public bool IsItalic
        {
            get
            {
                return _isItalic;
            }
            set
            {
                _isItalic = value;
                this.RaisePropertyChanged("IsItalic");
                this.SetSelectionIsItalic(this.IsItalic);
            }
        }

        private bool _isUnderLine;
        /// <summary>
        /// 是否下划线底部
        /// </summary>
        public bool IsUnderLine
        {
            get
            {
                return _isUnderLine;
            }
            set
            {
                _isUnderLine = value;
                this.RaisePropertyChanged("IsUnderLine");
                this.SetSelectionIsUnderLine(value);
            }
        }

        #region  属性
        private string _ErrorTip;
        /// <summary>
        /// 保存失败的错误提示信息
        /// </summary>
        public string ErrorTip
        {
            get { return _ErrorTip; }
            set
            {
                // An unchanged value raises no notification; a selection change resets the tip to
                // an empty string, so an old error disappears once the user moves on.
                if (_ErrorTip == value)
                {
                    return;
                }
                _ErrorTip = value;
                this.RaisePropertyChanged("ErrorTip");
            }
        }

        /// <summary>
        /// Defaults to right to left. Changing it rebuilds the preview, so the columns move to the
        /// other side of the dock panel.
        /// </summary>
        private bool _isRightToLeft = true;
        /// <summary>
        /// 是否从右往左 是 从右往左，否 从左往右   默认  是
        /// </summary>
        public bool IsRightToLeft
        {
            get { return _isRightToLeft; }
            set
            {
                if (_isRightToLeft == value)
                {
                    return;
                }
                _isRightToLeft = value;
                this.RaisePropertyChanged("IsRightToLeft");

                this.UpdatePreviewUI();
            }
        }

        /// <summary>
        /// Defaults to 4; submit only accepts values from 1 to 100. Every change rebuilds the
        /// preview.
        /// </summary>
        private double _characterSpace = 4;
        /// <summary>
        /// 字间距
        /// </summary>
        public double CharacterSpace
        {
            get
            {
                return _characterSpace;
            }
            set
            {
                if (_characterSpace == value)
                {
                    return;
                }
                _characterSpace = value;
                this.RaisePropertyChanged("CharacterSpace");
                this.UpdatePreviewUI();
            }
        }

        /// <summary>
        /// Defaults to 40; submit only accepts values from 1 to 200. Every change rebuilds the
        /// preview.
        /// </summary>
        private double _lineSpace = 40;
        /// <summary>
        /// 行间距
        /// </summary>
        public double LineSpace
        {
            get
            {
                return _lineSpace;
            }
            set
            {
                if (_lineSpace == value)
                {
                    return;
                }
                _lineSpace = value;
                this.RaisePropertyChanged("LineSpace");
                this.UpdatePreviewUI();
            }
        }
        #endregion
        #region 事件
        /// <summary>
        /// Raised with true and the edited SWVerticalText on submit, and with false and null on
        /// cancel.
        /// </summary>
        public event Action<bool, SWVerticalText> CloseWinVerticalTextEditor;
        #endregion
        #region 字段
        private RichTextBox _richTextBox;
        private SWVerticalText _swVerticalText;
        /// <summary>
        /// Keys are display sizes and values are real sizes, for example 20 shown maps to 30
        /// applied.
        /// </summary>
        private Dictionary<double, double> _dicFontSize;//实际的字体大小和显示的字体大小对应关系(字体大小:实际大小)
        private DockPanel _dockPanel;
        #endregion
        #region 构造函数
        public WinVerticalTextEditorVM(RichTextBox richTextBox, DockPanel dockPanel, SWVerticalText swVerticalText)
        {
            _richTextBox = richTextBox;
            _dockPanel = dockPanel;
            // The handlers are attached before Initial loads any stored document. The size table
            // must exist before Initial as well, because syncing the toolbar converts real sizes
            // back to display sizes.
            this.AddRemoveEventHandler(true);
            //初始化字体名称集合
            this.InitialFontFamilies();
           
            this.InitialFontSizeCollection();

            _swVerticalText = swVerticalText;

            // With no stored document the editor starts empty, and spacing and direction keep
            // their field defaults (4, 40, right to left).
            if (!string.IsNullOrEmpty(swVerticalText.StrDocument))
            {
                this.Initial(_swVerticalText);
            }
        }
        #endregion

        #region 命令
        private DelegateCommand expandFontSizeCommand;
        /// <summary>
        /// 放大字号
        /// </summary>
        public DelegateCommand ExpandFontSizeCommand
        {
            get
            {
                if (this.expandFontSizeCommand == null)
                {
                    this.expandFontSizeCommand = new DelegateCommand(this.ExpandFontSizeCmdExecuted,this.ExpandFontSizeCmdCanExecuted);
                }
                return this.expandFontSizeCommand;
            }
        }
        /// <summary>
        /// Steps up to the first entry larger than the current size in the ascending list, for
        /// example 24 becomes 36. It assigns the backing field and applies the size itself, which
        /// has the same effect as going through the setter.
        /// </summary>
        private void ExpandFontSizeCmdExecuted()
        {
            if (SelectedFontSize >= FontSizeCollection.Last())
            {
                return;
            }
            double resultItem = FontSizeCollection.First(a => a > SelectedFontSize);

            this._selectedFontSize = resultItem;
            this.RaisePropertyChanged("SelectedFontSize");
            this.SetSelectionFontSize(resultItem);
        }
        private bool ExpandFontSizeCmdCanExecuted()
        {
            // This also turns false for a null (mixed) size, because comparing null with a double
            // yields false.
            return SelectedFontSize < FontSizeCollection.Last();
        }

        private DelegateCommand reduceFontSizeCommand;

        /// <summary>
        /// 缩小字体大小
        /// </summary>
        public DelegateCommand ReduceFontSizeCommand
        {
            get
            {
                if (this.reduceFontSizeCommand == null)
                {
                    this.reduceFontSizeCommand = new DelegateCommand(this.ReduceFontSizeCmdExecuted,this.ReduceFontSizeCmdCanExecuted);
                }
                return this.reduceFontSizeCommand;
            }
        }
        /// <summary>
        /// Steps down to the largest entry smaller than the current size, for example 24 becomes
        /// 20.
        /// </summary>
        private void ReduceFontSizeCmdExecuted()
        {
            if (SelectedFontSize <= FontSizeCollection.First())
            {
                return;
            }
            double resultItem = FontSizeCollection.Last(a => a < _selectedFontSize);

            this._selectedFontSize = resultItem;
            this.RaisePropertyChanged("SelectedFontSize");
            this.SetSelectionFontSize(resultItem);
        }
        private bool ReduceFontSizeCmdCanExecuted()
        {
            return SelectedFontSize > FontSizeCollection.First();
        }

        private DelegateCommand cancelCommand;
        /// <summary>
        /// 取消
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get
            {
                if (this.cancelCommand == null)
                {
                    this.cancelCommand = new DelegateCommand(this.CancelCmdExecuted);
                }
                return this.cancelCommand;
            }
        }
        private void CancelCmdExecuted()
        {
            // Cancelling leaves _swVerticalText untouched and passes null instead of the object.
            this.CloseWinVerticalTextEditor?.Invoke(false, null);
        }

        private DelegateCommand submitCommand;

        /// <summary>
        ///     确认保存
        /// </summary>
        public DelegateCommand SubmitCommand
        {
            get
            {
                if (this.submitCommand == null)
                {
                    this.submitCommand = new DelegateCommand(SubmitCmdExecuted);
                }
                return this.submitCommand;
            }
        }
        /// <summary>
        /// Validation runs first; on failure ErrorTip holds the reason and nothing is written. The
        /// live document is serialized with XamlWriter and then given explicit paragraph font
        /// attributes. The result and the spacing settings are stored into the SWVerticalText
        /// received at construction, so the caller's object is changed in place before the event
        /// fires.
        /// </summary>
        private void SubmitCmdExecuted()
        {
            if (!this.CheckCanSubmit())
            {
                return;
            }
            string xaml = XamlWriter.Save(this._richTextBox.Document);
            string strDoc = CheckToAddFontProperties(xaml);

            this._swVerticalText.StrDocument = strDoc;
            this._swVerticalText.CharSpace = this.CharacterSpace;
            this._swVerticalText.IsRightToLeft = this.IsRightToLeft;
            this._swVerticalText.LineSpace = this.LineSpace;
            this.CloseWinVerticalTextEditor?.Invoke(true, _swVerticalText);
        }

        private DelegateCommand _foregroundChangedCommand;
        /// <summary>
        /// 前景色改变
        /// </summary>
        public DelegateCommand ForegroundChangedCommand
        {
            get
            {
                if (this._foregroundChangedCommand == null)
                {
                    this._foregroundChangedCommand = new DelegateCommand(this.ForegroundChangedCmdExecuted);
                }
                return this._foregroundChangedCommand;
            }
        }
        private void ForegroundChangedCmdExecuted()
        {
            // Applies the colour the picker last wrote into SelectedForeground to the current
            // selection.
            this.SetSelectionForeground(this.SelectedForeground);
        }
        #endregion

        #region 事件及订阅

        /// <summary>
        /// Clears any earlier validation message and resyncs the toolbar with the formatting under
        /// the new selection.
        /// </summary>
        private void _richTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            this.ErrorTip = "";
            this.UpdateTextPropertyValue();
        }

        private void _richTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every edit, including a formatting change applied to the selection, rebuilds the
            // whole preview.
            this.UpdatePreviewUI();
        }
        #endregion

        #region 方法
        /// <summary>
        /// Removing before adding means repeated attach calls still leave exactly one subscription
        /// per event.
        /// </summary>
        private void AddRemoveEventHandler(bool isAdd)
        {
            if (isAdd)
            {
               
                this._richTextBox.SelectionChanged -= this._richTextBox_SelectionChanged;
                this._richTextBox.SelectionChanged += this._richTextBox_SelectionChanged;
                this._richTextBox.TextChanged -= this._richTextBox_TextChanged;
                this._richTextBox.TextChanged += this._richTextBox_TextChanged;
            }
            else
            {
                
                this._richTextBox.SelectionChanged -= _richTextBox_SelectionChanged;
                this._richTextBox.TextChanged -= _richTextBox_TextChanged;
            }
        }

        /// <summary>
        /// 初始化字号集合
        /// </summary>
        private void InitialFontSizeCollection()
        {
            // Each real size is 1.5 times its display size. The entries are listed in ascending
            // order, and the size-step commands rely on FontSizeCollection being ascending for
            // First, Last and the neighbour search.
            _dicFontSize = new Dictionary<double, double>
            {
                {14, 21}, {20, 30}, {24, 36}, {36, 54}, {40, 60},{48,72},{56,84},
                {64,96},{72,108},{80,120},{100,150},
            };
            FontSizeCollection = _dicFontSize.Keys.ToList();
            // The commands' enabled state depends on FontSizeCollection, which did not exist until
            // now.
            this.ExpandFontSizeCommand.RaiseCanExecuteChanged();
            this.ReduceFontSizeCommand.RaiseCanExecuteChanged();

        }

        /// <summary>
        /// 初始化字体集合
        /// </summary>
        private void InitialFontFamilies()
        {
            FontFamilies= new List<string>();
            // Lists the font family names installed on the machine through System.Drawing,
            // skipping any empty names.
            InstalledFontCollection installedFontCollection = new InstalledFontCollection();
            foreach (var item in installedFontCollection.Families)
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    FontFamilies.Add(item.Name);
                }
            }
        }

        /// <summary>
        /// 给当前选择的文字设置 字体
        /// </summary>
        /// <param name="fontFamily"></param>
        private void SetSelectionFontFamily(string fontFamily)
        {
            // A null family, as the toolbar holds after a selection that spans several fonts,
            // falls back to the default font name.
            this._richTextBox.Selection.ApplyPropertyValue(TextBlock.FontFamilyProperty,
                fontFamily==null?new FontFamily("微软雅黑"):new FontFamily(fontFamily));
        }

        /// <summary>
        /// 设置选择的文字字体大小
        /// </summary>
        /// <param name="displayFontSize"></param>
        private void SetSelectionFontSize(double? displayFontSize)
        {
            if (displayFontSize != null)
            {
                // The display size is converted before applying it, so choosing 48 sets a real
                // size of 72 on the text.
                double realFontSize = this.ConvertToRealFontSize(displayFontSize.Value);
                this._richTextBox.Selection.ApplyPropertyValue(TextBlock.FontSizeProperty,
                    realFontSize);
            }

            this.ExpandFontSizeCommand.RaiseCanExecuteChanged();
            this.ReduceFontSizeCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 实现 显示的字号 到 实际大标的转换
        /// </summary>
        /// <param name="displayFontSize"></param>
        /// <returns></returns>
        private double ConvertToRealFontSize(double displayFontSize)
        {
            // An unknown display size falls back to the real size for display 24, which is 36.
            if (this._dicFontSize.ContainsKey(displayFontSize))
            {
                return this._dicFontSize[displayFontSize];
            }
            else
            {
                return _dicFontSize[24];
            }
        }

        /// <summary>
        /// 给 选择的文字设置 前景色
        /// </summary>
        /// <param name="foreground"></param>
        private void SetSelectionForeground(Color? foreground)
        {
            if (foreground != null)
            {
                // A fresh SolidColorBrush is created for each application; a null colour applies
                // nothing.
                this._richTextBox.Selection.ApplyPropertyValue(TextElement.ForegroundProperty,new SolidColorBrush(foreground.Value));
            }
        }
        /// <summary>
        /// 设置选择的文字 是否是粗体
        /// </summary>
        /// <param name="isBold"></param>
        private void SetSelectionIsBold(bool isBold)
        {
            this._richTextBox.Selection.ApplyPropertyValue(TextElement.FontWeightProperty,
                isBold ? FontWeights.Bold : FontWeights.Normal);
        }

        /// <summary>
        /// 设置选择的文字 是否是 斜体
        /// </summary>
        /// <param name="isItalic"></param>
        private void SetSelectionIsItalic(bool isItalic)
        {
            this._richTextBox.Selection.ApplyPropertyValue(TextElement.FontStyleProperty,
                isItalic ? FontStyles.Italic : FontStyles.Normal);
        }

        /// <summary>
        /// 设置选择的文字 是否有下划线
        /// </summary>
        /// <param name="isUnderLine"></param>
        private void SetSelectionIsUnderLine(bool isUnderLine)
        {
            // Passing null removes the decorations from the selection.
            this._richTextBox.Selection.ApplyPropertyValue(TextBlock.TextDecorationsProperty,
                isUnderLine ? "UnderLine" : null);
        }

        /// <summary>
        /// 使用Xml设置可编辑区域显示的文字
        /// </summary>
        /// <param name="strXml"></param>
        private void LoadXmlData(string strXml)
        {
            // The parsed FlowDocument replaces the editor's whole document rather than being
            // merged into it.
            var document = (FlowDocument)XamlReader.Load(XmlReader.Create(new System.IO.StringReader(strXml)));
            _richTextBox.Document = document;
        }

        /// <summary>
        /// 检查是否可以提交
        /// </summary>
        /// <returns></returns>
        private bool CheckCanSubmit()
        {
            // The checks run in order and the first failure wins. For example, a CharacterSpace of
            // 0 reports the character-spacing message, and line spacing is not checked at all.
            // Text that is only whitespace counts as empty.
            this.ErrorTip = "";
            if (this._characterSpace < 1 || this._characterSpace > 100)
            {
                this.ErrorTip = "字间距超过限制范围(1~100)";
                return false;
            }
            if (this.LineSpace < 1 || this.LineSpace > 200)
            {
                this.ErrorTip = "列间距超过限制范围(1~200)";
                return false;
            }
            if (string.IsNullOrEmpty(_richTextBox.GetDocumentText().Trim()))
            {
                this.ErrorTip = "内容不允许为空，请输入文本内容";
                return false;
            }            
            return true;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="swVerticalText"></param>
        private void Initial(SWVerticalText swVerticalText)
        {
            // The stored document is loaded first. The spacing and direction are then assigned to
            // their backing fields and announced directly, which skips the setters, so
            // UpdatePreviewUI does not run once per property. Finally the toolbar is synced to the
            // initial selection.
            this.LoadXmlData(swVerticalText.StrDocument);
            this._characterSpace = swVerticalText.CharSpace;
            RaisePropertyChanged("CharacterSpace");
            this._lineSpace = swVerticalText.LineSpace;
            RaisePropertyChanged("LineSpace");
            this._isRightToLeft = swVerticalText.IsRightToLeft;
            RaisePropertyChanged("IsRightToLeft");
            this.UpdateTextPropertyValue();

        }

        /// <summary>
        ///     更新控件RichTextBox字符的属性
        /// </summary>
        private void UpdateTextPropertyValue()
        {
            // Handlers are detached for the whole sync and reattached at the end; the values are
            // written to backing fields, so nothing is applied back to the selection.
            this.AddRemoveEventHandler(false);

            TextSelection selection = this._richTextBox.Selection;

            //更新字体
            object objFontFamily = selection.GetPropertyValue(TextBlock.FontFamilyProperty);
            // GetPropertyValue returns UnsetValue when the selection spans several fonts, and the
            // toolbar then shows no font (null).
            string fontFamily = objFontFamily == DependencyProperty.UnsetValue ? null : objFontFamily.ToString();
            if (fontFamily != this._selectedFontFamily)
            {
                this._selectedFontFamily = fontFamily;
                this.RaisePropertyChanged("SelectedFontFamily");
            }
            //更新 字体大小
            object objFontSize = selection.GetPropertyValue(TextBlock.FontSizeProperty);
            double? displayFontSize;
            if (objFontSize != DependencyProperty.UnsetValue)
            {
                // The real size is mapped back to a display size, so 54 on the text shows as 36. A
                // real size that is not in the table shows as 24.
                double realFontSize = double.Parse(objFontSize.ToString());
                displayFontSize = this.ConvertToDisplayFontSize(realFontSize);
            }
            else
            {
                displayFontSize = null;
            }

            if (displayFontSize != this._selectedFontSize)
            {
                this._selectedFontSize = displayFontSize;

                this.RaisePropertyChanged("SelectedFontSize");

                this.ExpandFontSizeCommand.RaiseCanExecuteChanged();
                this.ReduceFontSizeCommand.RaiseCanExecuteChanged();
            }
            //更新  前景色
            object objForeground = selection.GetPropertyValue(TextElement.ForegroundProperty);
            Color newForeground;
            if (objForeground == DependencyProperty.UnsetValue)
            {
                // A mixed foreground is shown as black.
                newForeground = Colors.Black;
            }
            else
            {
                newForeground = (objForeground as SolidColorBrush).Color;
            }
            if (newForeground != this._selectedForeground)
            {
                this._selectedForeground = newForeground;

                this.RaisePropertyChanged("SelectedForeground");
            }

            //更新  是否是 粗体
            object objFontWeight = selection.GetPropertyValue(Control.FontWeightProperty);
            bool isBold;
            if (objFontWeight != DependencyProperty.UnsetValue)
            {
                // Only exactly Bold counts; weights such as SemiBold show as not bold.
                isBold = (((FontWeight) objFontWeight) == FontWeights.Bold);
            }
            else
            {
                isBold = false;
            }
            if (isBold != this._isBold)
            {
                this._isBold = isBold;
                this.RaisePropertyChanged("IsBold");
            }

            //更新 是否是 斜体
            object objFontStyle = selection.GetPropertyValue(TextElement.FontStyleProperty);
            bool isItalic;
            if (objFontStyle != DependencyProperty.UnsetValue)
            {
                isItalic = (((FontStyle)objFontStyle) == FontStyles.Italic);
            }
            else
            {
                isItalic = false;
            }
            if (isItalic != this._isItalic)
            {
                this._isItalic = isItalic;
                this.RaisePropertyChanged("IsItalic");
            }

            //更新 是否 带有下划线
            object objTextDecorations = selection.GetPropertyValue(Inline.TextDecorationsProperty);
            bool isUnderLine;
            if (objTextDecorations != DependencyProperty.UnsetValue && objTextDecorations != null)
            {
                // Underline is on when any decoration sits at the underline location. Null
                // decorations and mixed decorations (UnsetValue) both count as no underline.
                isUnderLine = ((objTextDecorations as TextDecorationCollection).Any(p =>  p.Location == TextDecorationLocation.Underline));
            }
            else
            {
                isUnderLine = false;
            }
            if (isUnderLine != this._isUnderLine)
            {
                this._isUnderLine = isUnderLine;
                this.RaisePropertyChanged("IsUnderLine");
            }
            this.AddRemoveEventHandler(true);
        }

        /// <summary>
        /// 当前实际文字大小 ==> 显示的文字大小
        /// </summary>
        /// <param name="realFontSize"></param>
        /// <returns></returns>
        private double? ConvertToDisplayFontSize(double realFontSize)
        {
            // This is a reverse lookup on the table, returning the key whose value equals the real
            // size. For example, 150 gives 100.
            if (this._dicFontSize.ContainsValue(realFontSize))
            {
                return _dicFontSize.FirstOrDefault(a => a.Value == realFontSize).Key;
            }
            return 24;
        }

        /// <summary>
        /// 检查是否需要给里面的每一段加字体
        /// </summary>
        /// <param name="strDoc"></param>
        /// <returns></returns>
        private string CheckToAddFontProperties(string strDoc)
        {
            string fontSize = @"<Paragraph";
            string toString = @">";

            // The names are misleading: fontSize holds the opening paragraph tag prefix and
            // toString holds the tag's closing bracket. A document with no paragraph tag is
            // returned unchanged.
            if (string.IsNullOrEmpty(strDoc) || !strDoc.Contains(fontSize)) return strDoc;

            List<string> targetStrings = new List<string>();

            // Each pass finds the next "<Paragraph", then the first ">" after it, and captures the
            // whole opening tag. The scan resumes from that ">" and stops as soon as either search
            // fails.
            for (int i = 0; i >= 0 && i < strDoc.Length; )
            {
                if ((i = strDoc.IndexOf(fontSize, i)) < 0) { break; }
                int j;
                if ((j = strDoc.IndexOf(toString, i + fontSize.Length)) < 0) { break; }

                string str = strDoc.Substring(i, j - i + toString.Length);
                targetStrings.Add(str);

                i = j;
            }
            if (!targetStrings.Any()) return strDoc;

            string newStr = strDoc;
            foreach (var target in targetStrings)
            {
                string newTarget = target;
                // Each missing attribute is inserted straight after the tag name, so later
                // insertions land before earlier ones. For example, "<Paragraph>" with a box
                // FontSize of 12 becomes "<Paragraph Foreground="#FF000000"  FontFamily="…"
                // FontSize="12" >". The size and family come from the RichTextBox control's own
                // properties, not from the toolbar selection.
                if (!newTarget.Contains(@" FontSize="""))
                {
                    newTarget = newTarget.Insert(fontSize.Length, string.Format(@" FontSize=""{0}"" ", _richTextBox.FontSize));
                }
                if (!newTarget.Contains(@" FontFamily="""))
                {
                    newTarget = newTarget.Insert(fontSize.Length, string.Format(@" FontFamily=""{0}"" ", _richTextBox.FontFamily));
                }
                if (!newTarget.Contains(@" Foreground="""))
                {
                    newTarget = newTarget.Insert(fontSize.Length, @" Foreground=""" + Colors.Black.ToString() + @""" ");
                }
                // Replace rewrites every occurrence of the tag, so identical opening tags are
                // patched together in one step.
                newStr = newStr.Replace(target, newTarget);
            }
            return newStr;
        }

        /// <summary>
        /// 更新预览界面
        /// </summary>
        public void UpdatePreviewUI()
        {
            // The preview is built from a serialized and patched copy, so the live document is
            // never changed here.
            string xaml = XamlWriter.Save(this._richTextBox.Document);
            string strDoc = this.CheckToAddFontProperties(xaml);
            // The panel is cleared before parsing, so an empty or unreadable document leaves the
            // preview blank.
            this._dockPanel.Children.Clear();

            var document = LoadFlowDocument(strDoc);
            if (document == null) return;

            if (!document.Blocks.Any()) return;

            // DockPanel stacks children that share a side inward from that edge in order. With
            // Dock.Right the first block becomes the rightmost column.
            Dock dock = this.IsRightToLeft ? Dock.Right : Dock.Left;
            foreach (Block block in document.Blocks)
            {
                var labelResult = this.CreateSpecialLabel(block);
                if (labelResult != null)
                {
                    DockPanel.SetDock(labelResult, dock);
                    this._dockPanel.Children.Add(labelResult);
                }
            }
        }

        /// <summary>
        ///     字符串转换为 块
        /// </summary>
        /// <param name="strXml"></param>
        /// <returns></returns>
        private FlowDocument LoadFlowDocument(string strXml)
        {
            // Returns null for empty input. A parse exception is shown in an error message box and
            // also yields null.
            try
            {
                if (string.IsNullOrEmpty(strXml))
                {
                    return null;
                }
                return (FlowDocument)XamlReader.Load(XmlReader.Create(new System.IO.StringReader(strXml)));

            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.Message, e);
            }
            return null;
        }

        /// <summary>
        /// 创建标签
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private SpecialLabel CreateSpecialLabel(Block block)
        {
            var results = GetAllRunDatas(block);
            // A block that has no runs gives no label, and UpdatePreviewUI skips it.
            if (results == null || !results.Any()) //如果取不到数据，直接返回
            {
                return null;
            }

            // Each label takes the current spacing values, so changing CharacterSpace or LineSpace
            // only shows after the preview is rebuilt.
            SpecialLabel label = new SpecialLabel
            {
                CharSpace = this.CharacterSpace,
                LineSpace=this.LineSpace,
                TextOrientation = Orientation.Vertical
            };
            label.AddRuns(results);
            return label;
        }

        /// <summary>
        /// 获取 块的所有数据
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private List<RunData> GetAllRunDatas(Block block)
        {
            if (block == null) return null;

            // Collects the Run elements inside the block through the helper, and copies each run's
            // text and formatting into a RunData in the order returned.
            var runs = FlowDocumentHelper.FindDocElements<Run>(block);
            List<RunData> results = new List<RunData>();
            foreach (Run run in runs)
            {
                RunData runData = new RunData
                {
                    Text = run.Text,
                    Fill = run.Foreground,
                    FontFamily = run.FontFamily,
                    FontSize = run.FontSize,
                    FontWeight = run.FontWeight,
                    FontStyle = run.FontStyle,
                    FontStretch = run.FontStretch,
                    ShowUnderLine = run.TextDecorations != null && run.TextDecorations.Any(a => a.Location == TextDecorationLocation.Underline)
                };
                results.Add(runData);
            }
            return results;
        }
        #endregion
    }
}
