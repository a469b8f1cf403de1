/*
 * Wraps a formula editor surface (EditorContainer) in a bordered control with an editing state
 * machine, a popup keypad toggle and horizontal auto-scroll that follows the cursor.
 * SetEditorStatus moves between Editing, PreEdit, Preview and Error, changing editability, cursor
 * visibility and border colour. When a move leaves Editing with text that differs from the stored
 * baseline, MathFormulaChanged is raised. The continueflag field mutes the focus overrides while a
 * transition or programmatic focus is running. Mouse clicks and focus events drive the
 * transitions, and data-change callbacks toggle the empty-formula tip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.Utility;
using TalmeRen.FormulaEditor.Bizlogic;

namespace TalmeRen.FormulaEditor.View
{
    public partial class MathEditorUserControl : UserControl
    {
        /// <summary>
        /// Raised with the full formula text, only from SetEditorStatus when leaving Editing and
        /// CheckMathChanged finds the text differs from currentMathContent.
        /// </summary>
        public event EventHandler<string> MathFormulaChanged;
        public event EventHandler<RoutedEventArgs> CustomGotFocus;
        public event EventHandler<RoutedEventArgs> CustomLostFocus;

        /// <summary>
        /// Baseline text for change detection, set by the constructor and SetMathContent and
        /// advanced by CheckMathChanged, so programmatic loads never count as a user change.
        /// </summary>
        private string currentMathContent = string.Empty;
        /// <summary>
        /// Status held before the latest transition, so PreEdit, Preview and Error can tell whether
        /// they are ending an edit session.
        /// </summary>
        private EditorStatus preStatus;
        private bool tipsEnable=true;
        /// <summary>
        /// Cleared during SetEditorStatus so the focus changes it causes don't re-run
        /// OnGotFocus/OnLostFocus logic or raise the custom focus events again.
        /// </summary>
        private bool continueflag = true;
        private Brush borderColor
        {
            get;
            set;
        }

        /// <summary>
        /// The tip shows only while tips are enabled and the text equals
        /// FormulaEditorWindowBizlogic.baseStr; turning tips on re-checks the current text
        /// immediately.
        /// </summary>
        public bool TipsEnable
        {
            get
            {
                return tipsEnable;
            }
            set
            {
                tipsEnable = value;
                if(tipsEnable)
                {
                    string content= GetMathContent();
                    if(content == FormulaEditorWindowBizlogic.baseStr)
                        tbInsertTips.Visibility = Visibility.Visible;
                    else
                        tbInsertTips.Visibility = Visibility.Collapsed;
                }
                else
                {
                    tbInsertTips.Visibility = Visibility.Collapsed;

                }
            }
        }

        /// <summary>
        /// Compares the editor's live text against baseStr, so any edit away from the base markup
        /// makes this false.
        /// </summary>
        public bool IsEmpty
        {
            get => EditorContainer.Data.FormulaText == FormulaEditorWindowBizlogic.baseStr;
        }

        public EditorMode Mode
        {
            get;
            private set;
        } 

        public EditorStatus Status
        {
            get;
            private set;
        }

        public MathEditorUserControl()
        {
            this.InitializeComponent();
            this.SetEditorMode(EditorMode.Edit);

            this.currentMathContent = "<MainModel><InsertModel></InsertModel></MainModel>";
            this.EditorContainer.Data.FormulaText = "<MainModel><InsertModel></InsertModel></MainModel>";
            // Removing before adding keeps exactly one subscription to the editor's cursor-update
            // callback.
            this.EditorContainer.Data.UpdateCusor -= Data_DataChanged;
            this.EditorContainer.Data.UpdateCusor += Data_DataChanged;
            EditorContainer.CustomGotFocus += EditorContainer_CustomGotFocus;
            EditorContainer.CustomLostFocus += EditorContainer_CustomLostFocus;
            EditorContainer.FormulaCursor.PositionChanged+=BCursor_PositionChanged;
            if(!tipsEnable){
                tbInsertTips.Visibility = Visibility.Collapsed;
            }
        }

  
        /// <summary>
        /// Forwards the inner editor's focus without checking continueflag, unlike the OnGotFocus
        /// path.
        /// </summary>
        private void EditorContainer_CustomGotFocus(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Custom Got focus {0}, status: {1}",this.Name,Status);
            CustomGotFocus?.Invoke(this, e);
        }

        /// <summary>
        /// Routed through OnLostFocus so the continueflag check also applies to the inner editor's
        /// lost-focus notice.
        /// </summary>
        private void EditorContainer_CustomLostFocus(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Custom Lost focus {0}, status: {1}",this.Name,Status);
            OnLostFocus(e );
        }
        /// <summary>
        /// In Edit mode, gaining focus starts editing; the Status read in the log line is the value
        /// after that transition.
        /// </summary>
        protected override void OnGotFocus( RoutedEventArgs e)
        {
            if(continueflag){
                if (Mode == EditorMode.Edit)
                {
                    this.SetEditorStatus(EditorStatus.Editing);
                }
                Console.WriteLine("Got focus {0}, status: {1}",this.Name,Status);
                CustomGotFocus?.Invoke(this, e);
            }
        }

       protected override void OnLostFocus(RoutedEventArgs e)
        {
            if(continueflag){
                Console.WriteLine("Lost focus {0}, status: {1}",this.Name,Status);
                CustomLostFocus?.Invoke(this,e);
            }
        }

        /// <summary>
        /// Runs on each cursor update: empty content (equal to baseStr) shows the tip and hides the
        /// empty-frame markers, any other content does the reverse.
        /// </summary>
        private void Data_DataChanged(object sender, SymbolPosition e)
        {
            string content = (sender as FormulaData).FormulaText;
            if(content==FormulaEditorWindowBizlogic.baseStr)
            {
                if(tipsEnable){
                    tbInsertTips.Visibility = Visibility.Visible;
                }
                EditorContainer.FormulaView.Context.IsEmptyFrameVisible=false;
            }
            else
            {
                EditorContainer.FormulaView.Context.IsEmptyFrameVisible=true;
                tbInsertTips.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Scrolls only when the formula layer is at least as wide as the viewport. Example:
        /// viewport 300, margins 10 and 10, offset 100 gives a visible band from 110 to 380; a
        /// cursor at 400 (zoom 1) scrolls to 120, and a cursor at 50 scrolls to 40.
        /// </summary>
        private void BCursor_PositionChanged(object sender,EventArgs e){
           
            double scrollviewaradis = FormulaScrollViewer.ViewportWidth;
            if (!(EditorContainer.FormulaView._layer.Size.Width < scrollviewaradis)) {
                // The cursor's X is in unscaled layout units, so it is multiplied by the view
                // box's ScaleX; without a ScaleTransform the factor stays 1.0.
                ScaleTransform viewboxZoom = MainViewBox.LayoutTransform as ScaleTransform;
                double zoom = 1.0;
                if (viewboxZoom != null) {
                    zoom = viewboxZoom.ScaleX;
                }
                double cursorX = EditorContainer.FormulaCursor.LocationX * zoom;
                double offset = FormulaScrollViewer.HorizontalOffset;
                double vboxL = offset + MainViewBox.Margin.Left;
                double vboxR = offset + scrollviewaradis -
                                 MainViewBox.Margin.Left - MainViewBox.Margin.Right;
                if (cursorX <= vboxL) {
                    FormulaScrollViewer.ScrollToHorizontalOffset(offset -
                                                          Math.Abs(cursorX - vboxL));
                }
                else if (cursorX >= vboxR) {
                    FormulaScrollViewer.ScrollToHorizontalOffset(offset +
                                                          Math.Abs(cursorX - vboxR));
                }
            }
        }
        
        /// <summary>
        /// Changing and then restoring VerticalOffset makes the open popup recompute its position
        /// after the border resizes, so the keypad stays attached.
        /// </summary>
        private void Editborder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (PopKey.IsOpen)
            {
                double verticalOffset = PopKey.VerticalOffset;
                PopKey.VerticalOffset = verticalOffset + 1;
                PopKey.VerticalOffset = verticalOffset;
            }
        }


        /// <summary>
        /// Runs in the preview (tunnelling) phase, so marking the event handled stops the click
        /// from reaching the inner elements.
        /// </summary>
        private void Editborder_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            switch (Status)
            {
                case EditorStatus.Null:
                    break;
                case EditorStatus.Editing:
                    // While editing, any click whose original source is not the editor element
                    // itself is swallowed.
                    if (!e.OriginalSource.Equals(EditorContainer))
                    {
                        e.Handled = true;
                    }
                    break;
                // In PreEdit or Error the first click only switches to Editing and is consumed, so
                // it does not also act on the formula.
                case EditorStatus.PreEdit:
                    Console.WriteLine(this.Name+" mouse down "+ Status);
                    this.SetEditorStatus(EditorStatus.Editing);
                    e.Handled = true;
                    break;
                case EditorStatus.Preview:
                    break;
                case EditorStatus.Error:
                    Console.WriteLine(this.Name+" mouse down "+ Status);
                    this.SetEditorStatus(EditorStatus.Editing);
                    e.Handled = true;
                    break;
            }
        }

        private void UpdateBorderColor(Brush brushColor)
        {
            this.editborder.BorderBrush = brushColor;
        }
    
        /// <summary>
        /// Compares the live text with the baseline and, when they differ, adopts the new text as
        /// baseline, so a second call without edits returns false.
        /// </summary>
        private bool CheckMathChanged()
        {
            string newContent = this.GetMathContent();
            if (!newContent.Equals(currentMathContent))
            {
                Console.WriteLine("DataChanged   true");
                currentMathContent = newContent;
                return true;
            }
            else
            {
                Console.WriteLine("DataChanged   false");
                return false;
            }
        }

        /// <summary>
        /// A new Foreground is stored in borderColor and passed to the formula view's context so
        /// the rendered formula uses that brush.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ForegroundProperty)
            {
                borderColor = (Brush)this.GetValue(ForegroundProperty);
                EditorContainer.FormulaView.Context.Foreground = borderColor;
            }
        }

        private void CbKeyShow_Checked(object sender, RoutedEventArgs e)
        {
            PopKey.IsOpen = true;
        }

        private void PopKey_Closed(object sender, EventArgs e)
        {
            cbKeyShow.IsChecked = false;
        }

        #region API
        //获取内容
        public string GetMathContent()
        {
            // Returns the editor's live text, not the currentMathContent baseline.
            string content = this.EditorContainer.Data.FormulaText;
            return content;
        }

        //设置内容
        public void SetMathContent(string text)
        {
            // The baseline is set before loading, so the loaded text is not later reported through
            // MathFormulaChanged.
            this.currentMathContent=text;
            Console.WriteLine(this.Name + " Set Content ");
            this.EditorContainer.SetContent(text, null);
        }

        //设置编辑器的Mode
        public void SetEditorMode(EditorMode mode)
        {
            // Only the Mode property is stored; OnGotFocus reads it to decide whether focus starts
            // editing.
            this.Mode = mode;
            switch (mode)
            {
                case EditorMode.Edit:
                    break;
                case EditorMode.Preview:
                    break;
            }
        }

        //设置编辑器的状态
        public void SetEditorStatus(EditorStatus editorstatus)
        {
            // Re-requesting the current status does nothing, except that Editing re-focuses the
            // inner editor with continueflag cleared so the focus overrides don't fire.
            if(this.Status.Equals(editorstatus))
            {
                Console.WriteLine(this.Name +" Set Status : 已经处于 "+editorstatus+ " 不需要设置");
                if(editorstatus==EditorStatus.Editing){
                    continueflag=false;
                    this.EditorContainer.Focus();
                    continueflag=true;
                }
                return;
            }
            // continueflag stays false through each case and is set back to true at the end of the
            // Editing, PreEdit, Preview and Error cases.
            continueflag=false;
            preStatus = this.Status;
            this.Status = editorstatus;

            switch (Status)
            {
                //编辑状态
                case EditorStatus.Editing:
                    Console.WriteLine(this.Name + "Set Status : Editing ");
                    this.EditorContainer.SetEditable(true);
                    EditorContainer.FormulaView.Context.IsEmptyFrameVisible=true;
                    EditorContainer.FormulaCursor.Show();
                    Brush brush1 = new SolidColorBrush(Color.FromArgb(0xFF, 0x73, 0xB6, 0xEA));
                    UpdateBorderColor(brush1);
                    this.cbKeyShow.Visibility = Visibility.Visible;
                    continueflag = true;
                    Console.WriteLine(this.Name + "Set Status : Editing End");
                    break;
                //预编辑状态
                case EditorStatus.PreEdit:
                    Console.WriteLine(this.Name + "Set Status : PreEdit ");
                     // Change detection runs only when leaving Editing; moves between the other
                     // states never raise MathFormulaChanged.
                     if (preStatus == EditorStatus.Editing)
                     {
                         if (CheckMathChanged())
                         {
                             Console.WriteLine("DataChanged {0}, status: {1}",this.Name,Status);
                             MathFormulaChanged?.Invoke(this,this.GetMathContent());
                         }

                     }
                    this.EditorContainer.FormulaView.Context.IsEmptyFrameVisible=false;
                    this.EditorContainer.FormulaCursor.Hide();
                    this.EditorContainer.SetEditable(false);
                    Brush brush2 = new SolidColorBrush(Color.FromArgb(0xFF, 0x73, 0xB6, 0xEA));
                    UpdateBorderColor(brush2);
                    continueflag=true;
                    Console.WriteLine(this.Name + "Set Status : PreEdit End");
                    break;
                //预览状态
                case EditorStatus.Preview:
                    Console.WriteLine(this.Name + "Set Status : Preview ");
                    // Preview also closes the keypad popup and hides its toggle, and uses a
                    // transparent border so the formula reads as plain content.
                    PopKey.IsOpen = false;
                    this.cbKeyShow.Visibility = Visibility.Collapsed;
                    this.EditorContainer.FormulaView.Context.IsEmptyFrameVisible=false;
                    this.EditorContainer.FormulaCursor.Hide();
                    UpdateBorderColor(Brushes.Transparent);
                    this.EditorContainer.SetEditable(false);
                    // The change check runs after the editor is made read-only, so the compared
                    // text is final.
                    if (preStatus == EditorStatus.Editing)
                    {
                        if (CheckMathChanged())
                        {
                            Console.WriteLine("DataChanged {0}, status: {1}",this.Name,Status);
                             MathFormulaChanged?.Invoke(this,this.GetMathContent());
                        }

                    }
                    continueflag = true;
                    Console.WriteLine(this.Name + "Set Status : Preview End");
                    break;
                case EditorStatus.Error:
                    Console.WriteLine(this.Name + "Set Status : Error ");
                    this.cbKeyShow.Visibility = Visibility.Collapsed;
                    this.EditorContainer.FormulaView.Context.IsEmptyFrameVisible=false;
                    this.EditorContainer.FormulaCursor.Hide();
                    Brush brush3 = new SolidColorBrush(Color.FromArgb(0xFF, 0xE2, 0x6C, 0x58));
                    UpdateBorderColor(brush3);
                    this.EditorContainer.SetEditable(false);
                     if (preStatus == EditorStatus.Editing)
                     {
                         if (CheckMathChanged())
                         {
                             Console.WriteLine("DataChanged {0}, status: {1}",this.Name,Status);
                             MathFormulaChanged?.Invoke(this,this.GetMathContent());
                         }

                     }
                    continueflag=true;
                    Console.WriteLine(this.Name + "Set Status : Error End");
                    break;
            }

             
        }
        #endregion
    }
}
