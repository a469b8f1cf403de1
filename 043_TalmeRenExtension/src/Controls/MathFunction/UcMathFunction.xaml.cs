/*
 * Hosts a graphing control for up to eight math functions. It shows either an editable list of
 * formula editors beside a plotting canvas or a read-only preview list. Init casts the extension
 * data and takes its FuncManager. It then links the eight fixed XAML rows into Tag chains (row
 * panel, editor, close button or dash line, toggle ellipse, back to the panel) and draws the axis
 * once mathView has loaded. Each formula edit, template button, deletion or focus change goes
 * through the manager: the row's function is removed and re-added under the row's panel name,
 * redrawn and revalidated. Counters, colors, editor states and the empty-row tip are then
 * refreshed. Mouse, wheel and touch input pan and zoom by moving the canvas inside mathView,
 * keeping the axis position equal to the canvas offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalmeRen.Entity.Extension;
using TalmeRen.Extension.Entity.MathFunction;
using TalmeRen.Extension.Enums;
using TalmeRen.Extension.Interface;
using TalmeRen.Extension.Controls.MathFunction;
using TalmeRen.FormulaEditor.View;
using TalmeRen.FormulaEditor.Utility;
using System.Windows.Controls.Primitives;
using MahApps.Metro.Controls;
using System.Diagnostics;

namespace TalmeRen.Extension.Controls.MathFunction
{
    public partial class UcMathFunction : UserControl, IExtension
    {
        public UcMathFunction()
        {
            InitializeComponent();
        }
        public static readonly DependencyProperty IsPanelManiputationEnabledProperty =
            DependencyProperty.Register("IsPanelManiputationEnabled", typeof(bool), 
            typeof(UcMathFunction), new PropertyMetadata(false));
        public bool IsPanelManiputationEnabled
        {
            get { return (bool)GetValue(IsPanelManiputationEnabledProperty); }
            set { SetValue(IsPanelManiputationEnabledProperty, value); }
        }
        /// <summary>
        /// Any state other than Visible, whether Hidden or Collapsed, turns the template button
        /// panel Visible.
        /// </summary>
        private void funcButtons_Toggle(object sender, RoutedEventArgs e)
        {
            if (funcButtons.Visibility == Visibility.Visible)
            {
                funcButtons.Visibility = Visibility.Collapsed;
            }
            else
            {
                funcButtons.Visibility = Visibility.Visible;
            }
        }
        private void gridButton_Toggle(object sender, RoutedEventArgs e)
        {
            funcMgr.FunctionAxis.AxisGridToggle();
        }
        private void axis_ZoomIn(object sender, RoutedEventArgs e)
        {
            // Zoom is delegated to the manager; true zooms in and false zooms out.
            funcMgr.FuncMgr_FuncZoom(true);
        }
        private void axis_ZoomOut(object sender, RoutedEventArgs e)
        {
            funcMgr.FuncMgr_FuncZoom(false);
        }
        private void axis_backToOrgPoint(object sender, RoutedEventArgs e)
        {
            Axis fAxis = funcMgr.FunctionAxis;
            Canvas panel = funcMgr.FuncCanvas;
            // Centers the axis area in the view. With an axis 2000 wide and a view 800 wide, the
            // left offset is (2000 - 800) / 2 * -1 = -600.
            double panelOgrX = (fAxis.AxisSize.Width - mathView.ActualWidth) / 2 * -1;
            double panelOgrY = (fAxis.AxisSize.Height - mathView.ActualHeight) / 2 * -1;

            // Axis position and canvas offsets are set together, as in DoRealMove, so a later drag
            // starts from the offset the axis reports.
            fAxis.AxisPosition = new Point(panelOgrX, panelOgrY);
            Canvas.SetLeft(panel, panelOgrX);
            Canvas.SetTop(panel, panelOgrY);
        }
        #region Canvas ManiPulate
        /// <summary>
        /// NaN in both coordinates means no drag is in progress. MouseDown sets a real point;
        /// MouseUp, and any move without the left button, clear it again.
        /// </summary>
        private Point canvasMoveStartPoint = new Point(double.NaN, double.NaN);
        private void mathView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Canvas panel = funcMgr.FuncCanvas;
            // The position is taken relative to the moving canvas, so it records which point of
            // the canvas was grabbed rather than a point in the view.
            canvasMoveStartPoint = e.GetPosition(panel);
            panel.Focus();
            e.Handled = true;
        }
        private void mathView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            canvasMoveStartPoint = new Point(double.NaN, double.NaN);
            e.Handled = true;
        }
        private void mathView_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging continues only while the left button is down and a start point exists. If
            // the button was released outside the control, the else branch ends the drag on the
            // next move.
            if (e.LeftButton == MouseButtonState.Pressed && !double.IsNaN(canvasMoveStartPoint.X) &&
                !double.IsNaN(canvasMoveStartPoint.Y))
            {
                Canvas panel = funcMgr.FuncCanvas;
                // movePt is in canvas coordinates and DoRealMove shifts the canvas, so the offset
                // is the remaining gap between the pointer and the grabbed point, and the start
                // point is never updated. Example: a pointer 30 units right of the grabbed point
                // moves the canvas 10. If the pointer stays still, the next event sees 20 and
                // moves it 6.67, so the canvas eases after the pointer.
                Point movePt = e.GetPosition(panel);
                double xoffset = movePt.X - canvasMoveStartPoint.X;
                double yoffset = movePt.Y - canvasMoveStartPoint.Y;

                DoRealMove(xoffset, yoffset);
                e.Handled = true;
            }
            else
            {
                canvasMoveStartPoint = new Point(double.NaN, double.NaN);
            }
        }
        /// <summary>
        /// Margin by which the canvas may be pulled past each edge of the view; DoRealMove clamps
        /// both directions with it.
        /// </summary>
        double canvasDragPad = 200;
        /// <summary>
        /// Moves the canvas by a scaled offset, clamps it, then mirrors the result into the axis
        /// position. Mouse offsets are divided by 3 and touch offsets by 0.8. A 30-unit mouse
        /// offset and an 8-unit touch translation therefore both move the canvas 10 units.
        /// </summary>
        private void DoRealMove(double xoffset, double yoffset, bool bFromTouch = false)
        {
            Canvas panel = funcMgr.FuncCanvas;
            Axis fAxis = funcMgr.FunctionAxis;
            double unitXY = 3.0;
            if (bFromTouch)
            {
                unitXY = 0.8;
            }
            double x = Canvas.GetLeft(panel) + xoffset / unitXY;
            double y = Canvas.GetTop(panel) + yoffset / unitXY;
            // The left edge may sit at most canvasDragPad inside the view, and the right edge (x +
            // axis width) no further left than canvasDragPad short of the view's right side.
            // Example: with a view 800 wide and an axis 2000 wide, x stays between 800 - 200 -
            // 2000 = -1400 and 200.
            if (x > canvasDragPad)
            {
                x = canvasDragPad;
            }
            else if ((x + fAxis.AxisSize.Width) < (mathView.ActualWidth - canvasDragPad))
            {
                x = mathView.ActualWidth - canvasDragPad - fAxis.AxisSize.Width;
            }
            // Same clamp vertically, but the lower bound is computed from mathView.Height, the set
            // height, not ActualHeight. When Height is NaN, that comparison is always false and
            // only the upper limit applies.
            if (y > canvasDragPad)
            {
                y = canvasDragPad;
            }
            else if ((y + fAxis.AxisSize.Height) < (mathView.Height - canvasDragPad))
            {
                y = mathView.Height - canvasDragPad - fAxis.AxisSize.Height;
            }
            Canvas.SetLeft(panel, x);
            Canvas.SetTop(panel, y);

            // The axis position always equals the canvas offset after a move, matching
            // axis_backToOrgPoint.
            fAxis.AxisPosition = new Point(x, y);
        }
        private void mathView_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel event zooms exactly one step whatever the size of Delta; zero or negative
            // Delta zooms out.
            if (e.Delta > 0)
            {
                axis_ZoomIn(null, null);
            }
            else
            {
                axis_ZoomOut(null, null);
            }
            e.Handled = true;
        }

        #endregion
        #region ExtensionFunction Process
        /// <summary>
        /// Hovering a row shows its delete button and highlights its toggle strip. It also asks the
        /// manager to highlight the plotted curve, using the row panel's name as the function name.
        /// </summary>
        private void func_editPanelMouseEnter(object sender, MouseEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            MathEditorUserControl mc = (sp.Tag as MathEditorUserControl);
            Button delBT = (mc.Tag) as Button;
            Ellipse el = delBT.Tag as Ellipse;
            delBT.Visibility = Visibility.Visible;
            ui_ProcessFuncPathMouseEnterLeave(sp.Name, true);

            //highlight function
            if (mc.Status == EditorStatus.Preview && mc.Status != EditorStatus.Error)
            {
                // Only an editor in Preview is switched to Focus; editors in Edit or Error keep
                // their state.
                mc.SetEditorStatus(EditorStatus.Focus);
            }
            funcMgr.FuncMgr_FocusFunctionByName(sp.Name, true);

            e.Handled = true;
        }
        /// <summary>
        /// Mirrors mouse enter: hides the delete button, clears the strip highlight and the curve
        /// highlight.
        /// </summary>
        private void func_editPanelMouseLeave(object sender, MouseEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            MathEditorUserControl mc = (sp.Tag as MathEditorUserControl);
            Button delBT = (mc.Tag) as Button;
            Ellipse el = delBT.Tag as Ellipse;
            delBT.Visibility = Visibility.Collapsed;
            ui_ProcessFuncPathMouseEnterLeave(sp.Name, false);

            //highlight function
            funcMgr.FuncMgr_FocusFunctionByName(sp.Name, false);

            // Unless the row is being edited, it is revalidated on leave. An invalid function
            // turns red and goes to Error only if it is not already in Error; a valid one gets its
            // stroke color back and returns to Preview.
            if (mc.Status != EditorStatus.Edit)
            {
                if (!funcMgr.FuncMgr_CheckFuncIsValidFuncByName(sp.Name))
                {
                    Console.WriteLine(" {0} 离开时校验一次,有异常需设置为Error,当前为{1}模式", mc.Name, mc.Status);
                    if (mc.Status != EditorStatus.Error)
                    {
                        mc.SetEditorStatus(EditorStatus.Error);
                        func_edit_Invalid(mc, true);
                    }
                }
                else
                {
                    mc.SetEditorStatus(EditorStatus.Preview);
                    func_edit_Invalid(mc, false);

                }
            }
            e.Handled = true;
        }
        private void func_editControlMouseEnter(object sender, MouseEventArgs e)
        {
        }
        private void func_editControlMouseLeave(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Hides the row, resets its editor, removes its function and moves the row behind the
        /// remaining functions. It then renumbers grid rows and refreshes the counters through the
        /// CurFuncCount setter.
        /// </summary>
        private void DeleteFunction(StackPanel sp)
        {
            MathEditorUserControl mc = (sp.Tag as MathEditorUserControl);
            sp.Visibility = Visibility.Collapsed;
            // The editor is reset to the empty template, so a later reuse of this slot starts
            // blank.
            mc.SetMathContent(szEditNull);
            DeleteSortEditControls(sp);

            for (int i = 0; i < this.editControlStackPanels.Count; i++)
            {
                Grid.SetRow(editControlStackPanels[i], i);
            }
            this.CurFuncCount = funcMgr.FuncsList.Count;
        }
        private void DeleteSortEditControls(StackPanel sp)
        {
            funcMgr.FuncMgr_RemoveFunctionByName(sp.Name);
            DeleteFunc_RebuildStackpanelIndex(sp);
        }
        /// <summary>
        /// The insert index is the function count after removal, so DeleteSortEditControls must
        /// remove from the manager first. Example: with functions in rows 0–3, deleting row 1
        /// leaves 3 functions. The panel is taken out at index 1 and reinserted at index 3, giving
        /// order 0, 2, 3, 1 followed by the collapsed rows, and each panel's grid row becomes its
        /// list index.
        /// </summary>
        private void DeleteFunc_RebuildStackpanelIndex(StackPanel sp)
        {
            int curIndex = this.editControlStackPanels.IndexOf(sp);
            int resetToLast = funcMgr.FuncsList.Count;

            editControlStackPanels.RemoveAt(curIndex);
            editControlStackPanels.Insert(resetToLast, sp);
            sp.Visibility = Visibility.Collapsed;
            foreach (StackPanel child in editControlStackPanels)
            {
                int newRowIndex = editControlStackPanels.IndexOf(child);
                Grid.SetRow(child, newRowIndex);
            }

        }
        /// <summary>
        /// The delete button's Tag chain (button to ellipse to row panel) locates the row. After
        /// deletion all functions are revalidated with the error tip allowed, and the empty-row tip
        /// is recomputed.
        /// </summary>
        private void func_deleteBTClicked(object sender, RoutedEventArgs e)
        {
            Button bt = sender as Button;
            Ellipse el = bt.Tag as Ellipse;
            StackPanel sp = el.Tag as StackPanel;

            DeleteFunction(sp);
            Console.WriteLine("删除函数触发:检测函数");
            CheckAllFuncValid(true);
            UpdateInputTipsVisibility();
            e.Handled = true;
        }
        /// <summary>
        /// Revalidates each row whose name the manager knows; other rows are skipped. A failing row
        /// gets red text and Error, a passing row its stroke color and Preview. The count includes
        /// every row whose status reads Error after being set.
        /// </summary>
        private void CheckAllFuncValid(bool bInform)
        {
            int invalidCount = 0;
            //check all function users valid
            foreach (StackPanel child in editControlStackPanels)
            {
                if (funcMgr.FuncMgr_CheckFuncExistByName(child.Name) == null) continue;
                if (!funcMgr.FuncMgr_CheckFuncIsValidFuncByName(child.Name))
                {
                    MathEditorUserControl mc = (child.Tag as MathEditorUserControl);
                    Console.WriteLine(mc.Name + " 校验函数异常，设置为 Error ");
                    func_edit_Invalid(mc, true);
                    
                    mc.SetEditorStatus(EditorStatus.Error);
                    Console.WriteLine(mc.Name + " 校验函数异常，设置为 Error End ,当前状态 " + mc.Status);
                    if (mc.Status == EditorStatus.Error)
                    {
                        invalidCount++;
                    }
                }
                else
                {
                    MathEditorUserControl mc = (child.Tag as MathEditorUserControl);
                    Console.WriteLine(mc.Name + " 校验函数正常，设置为 Preview ");
                    func_edit_Invalid(mc, false);
                    mc.SetEditorStatus(EditorStatus.Preview);
                    Console.WriteLine(mc.Name + " 校验函数正常，设置为 Preview End ,当前状态 " + mc.Status);
                    if (mc.Status == EditorStatus.Error)
                    {
                        invalidCount++;
                    }
                }

            }

            // With any invalid row, the error text is raised only when bInform is true; with none,
            // null is raised to clear the tip. An invalid row with bInform false raises nothing,
            // so the tip shown before stays as it was.
            if (invalidCount > 0)
            {
                if (ErrorTipChanged != null && bInform)
                {
                    ErrorTipChanged(szFuncErrorInfo);
                }
            }
            else
            {
                ErrorTipChanged?.Invoke(null);
            }

        }
        /// <summary>
        /// A mouse click on a row's toggle strip flips whether its curve is shown. Mouse events
        /// promoted from a stylus or touch are ignored here because func_GraphShowTouchDown handles
        /// them.
        /// </summary>
        private void func_GraphShowToggle(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null) return;
            StackPanel sp = sender as StackPanel;
            // The strip's first child is the toggle ellipse, whose Tag leads back to the row
            // panel.
            Ellipse el = (sp.Children[0]) as Ellipse;
            StackPanel spParent = el.Tag as StackPanel;
            MathEditorUserControl mc = (spParent.Tag as MathEditorUserControl);
            string szFuncName = spParent.Name;
            if (Mode == EditMode.Preview)
            {
                // Preview rows are named with a trailing p (func_3p) while the manager knows the
                // function as func_3. TrimEnd strips every trailing p.
                szFuncName = szFuncName.TrimEnd('p');
            }
            bool currentToggle = true;
            // Functions that fail validation cannot be toggled, and the event is left unhandled.
            if (funcMgr.FuncMgr_CheckFuncIsValidFuncByName(szFuncName))
            {
                currentToggle = funcMgr.FuncMgr_ShowToggleByName(szFuncName);
            }
            else
            {
                return;
            }

            // The manager returns the new shown state. A shown curve's dot gets the row color kept
            // in the ellipse DataContext; a hidden one gets the button panel background, so the
            // dot looks empty.
            if (currentToggle)
            {
                el.Fill = el.DataContext as Brush;
            }
            else
            {
                el.Fill = funcButtons.Background;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Touch counterpart of func_GraphShowToggle, with the same name handling, validity check
        /// and fill rules.
        /// </summary>
        private void func_GraphShowTouchDown(object sender, TouchEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            Ellipse el = (sp.Children[0]) as Ellipse;
            StackPanel spParent = el.Tag as StackPanel;
            MathEditorUserControl mc = (spParent.Tag as MathEditorUserControl);
            string szFuncName = spParent.Name;
            if (Mode == EditMode.Preview)
            {
                szFuncName = szFuncName.TrimEnd('p');
            }
            bool currentToggle = true;
            if (funcMgr.FuncMgr_CheckFuncIsValidFuncByName(szFuncName))
            {
                currentToggle = funcMgr.FuncMgr_ShowToggleByName(szFuncName);
            }
            else
            {
                return;
            }

            if (currentToggle)
            {
                el.Fill = el.DataContext as Brush;
            }
            else
            {
                el.Fill = funcButtons.Background;
            }
            e.Handled = true;
        }
        #endregion
        #region Function Picker button

        /// <summary>
        /// Raised through ErrorTipChanged and returned by CheckCanSave when a function does not
        /// validate.
        /// </summary>
        private const string szFuncErrorInfo = "表达式不正确";
        /// <summary>
        /// Returned by CheckCanSave when the manager holds no functions.
        /// </summary>
        private const string FuncNoEmptyErrorInfo = "当前没有表达式";
        private SWMathFunctionEntity dataContext;
        private FuncManager funcMgr = null;
        /// <summary>
        /// The eight row panels in display order, where index i is grid row i. Rows holding
        /// functions come first and unused collapsed rows follow. The list is rebuilt by
        /// build_stackpanelListFromFuncList and reordered on delete.
        /// </summary>
        private List<StackPanel> editControlStackPanels = new List<StackPanel>();
        private int curFuncCount = -1;
        private Brush invalidBrush = Brushes.Red;
        /// <summary>
        /// Set after the first full preview build or graph init; after that, later calls run even
        /// when the element reports it is not loaded.
        /// </summary>
        private bool bPreviewInited = false;
        private bool bDataInited = false;
        /// <summary>
        /// Appended to a function name to find its toggle strip: func_3_toggle_canvas in edit mode,
        /// func_3p_toggle_canvas in preview.
        /// </summary>
        private string tgCanvasNameSuffix = "_toggle_canvas";
        private string tgPCanvasNameSuffix = "p_toggle_canvas";
        /// <summary>
        /// Index in editControlStackPanels of the row last focused or filled, and -1 after an
        /// editor loses focus. FindFirstValidEditControl reuses this row for template buttons while
        /// its editor is still in Edit.
        /// </summary>
        private int curFuncIndex = 0;
        /// <summary>
        /// Reads the manager's list count, or 0 before Init has set the manager.
        /// </summary>
        public int CurFuncCount
        {
            get
            {
                if (funcMgr == null)
                {
                    return 0;
                }
                else
                {
                    return this.funcMgr.FuncsList.Count;
                }
            }
            set
            {
                // The assigned value is replaced by the manager's count, so any assignment just
                // refreshes the two count labels and the add button. Add stays enabled while there
                // are fewer functions than row panels: 5 of 8 enables it, 8 of 8 disables it.
                curFuncCount = value;
                curFuncCount = this.funcMgr.FuncsList.Count;
                this.txtBlockFuncCount.Text = curFuncCount.ToString();
                this.txtBlockFuncTotalCount.Text = this.editControlStackPanels.Count.ToString();
                if (curFuncCount < this.editControlStackPanels.Count)
                {
                    this.addFunctionBT.IsEnabled = true;
                }
                else
                {
                    this.addFunctionBT.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// Handles the add button and the six template buttons. It picks a row, shows it and loads
        /// the template (the empty one for add). It then registers the function through the change
        /// handler and leaves the editor in Edit.
        /// </summary>
        private void func_bt_click(object sender, RoutedEventArgs e)
        {
            Button bt = sender as Button;
            StackPanel sp = FindFirstValidEditControl(bt == addFunctionBT);
            // A null row means no row panel is collapsed, so every slot is in use and nothing
            // happens.
            if (sp == null) return;

            // With no functions yet, any leftover error tip is cleared first.
            if (CurFuncCount == 0)
            {
                ErrorTipChanged?.Invoke(null);
            }

            MathEditorUserControl mc = (sp.Tag as MathEditorUserControl);
            Button delBT = (mc.Tag) as Button;
            Ellipse el = delBT.Tag as Ellipse;
            // The editor text takes the row's ellipse stroke color, its normal non-error color.
            mc.Foreground = el.Stroke;
            if (sp.Visibility == Visibility.Collapsed)
            {
                sp.Visibility = Visibility.Visible;
            }
            string s = szEditNull;
            if (bt == func_ychs_bt)
            {
                s = szEditLine;
            }
            else if (bt == func_mhs_bt)
            {
                s = szEditPowRevert;
            }
            else if (bt == func_sjhs_bt)
            {
                s = szEditSin;
            }
            else if (bt == func_zshs_bt)
            {
                s = szEditPow;
            }
            else if (bt == func_dshs_bt)
            {
                s = szEditLog;
            }
            else if (bt == func_echs_bt)
            {
                s = szEditSqure;
            }
            mc.SetMathContent(s);
            // The wrapper runs the change handler with null text, so no error tip is raised for
            // the fresh template. It then restores the curFuncIndex that was current before the
            // call.
            mathEdit_FormulaChangedWrap(mc, s, curFuncIndex);

            mc.SetEditorStatus(EditorStatus.Edit);
            // The filled row then becomes current, so a following template button replaces its
            // content while it stays in Edit.
            curFuncIndex = this.editControlStackPanels.IndexOf(sp);
            UpdateInputTipsVisibility();
        }
        /// <summary>
        /// For template buttons, reuses the current row if its editor is in Edit. Otherwise, and
        /// always for the add button, it takes the first collapsed row in display order. Returns
        /// null when no row is collapsed.
        /// </summary>
        private StackPanel FindFirstValidEditControl(bool bAddFuncBt)
        {
            Console.WriteLine("Find first valid edit control curidx = {0}", curFuncIndex);
            if (!bAddFuncBt && curFuncIndex != -1)
            {
                // The bounds check keeps a stale index from reading past the list.
                if (curFuncIndex < this.editControlStackPanels.Count)
                {
                    MathEditorUserControl tmpMc = (this.editControlStackPanels[curFuncIndex].Tag as MathEditorUserControl);
                    if (tmpMc.Status == EditorStatus.Edit)
                    {
                        return this.editControlStackPanels[curFuncIndex];
                    }
                }
                foreach (StackPanel sp in editControlStackPanels)
                {
                    if (sp.Visibility == Visibility.Collapsed)
                    {
                        return sp;
                    }
                }
                return null;
            }
            else
            {
                foreach (StackPanel sp in editControlStackPanels)
                {
                    if (sp.Visibility == Visibility.Collapsed)
                    {
                        return sp;
                    }
                }
                return null;
            }

        }
        #endregion
        #region Mode and interface implementation
        public EditMode Mode { get; set; }
        public SWExtensionBase Data { get; set; }
        #region event

        public event Action<string, string> DataChanged;
        public event Action<DragStartedEventArgs> DragStarted;
        public event Action<DragDeltaEventArgs> DragDelta;
        public event Action<DragCompletedEventArgs> DragCompleted;
        #endregion event
        public event Action<Rect> BoundsChanged;
        public event Action<string> ErrorTipChanged;
        /// <summary>
        /// Must run before the control is used. Mode is assigned only after the rows are set up and
        /// before InitGraphByData, which passes it to the manager.
        /// </summary>
        public void Init(SWExtensionBase swExtension, EditMode mode = EditMode.Default)
        {
            Data = swExtension;
            this.DataContext = swExtension;
            // The cast throws InvalidCastException if the data is not an SWMathFunctionEntity.
            dataContext = (SWMathFunctionEntity)swExtension;
            InitButtonSytle();

            funcMgr = dataContext.funcManager;
            // The manager calls back into ui_ProcessFuncPathMouseEnterLeave, so hovering a plotted
            // curve lights the matching row strip.
            funcMgr.onFuncMouseEnterLeave = ui_ProcessFuncPathMouseEnterLeave;
            // Only EditMode.Default shows the edit grid and template buttons; every other mode is
            // handled as preview, with a 1-unit border.
            if (mode == EditMode.Default)
            {
                this.gridForPreviewMode.Visibility = Visibility.Collapsed;
                this.gridForEditMode.Visibility = Visibility.Visible;
                this.funcButtons.Visibility = Visibility.Visible;
                this.BorderThickness = new Thickness(0);

                InitEditControls(dataContext.funcManager.FuncsList);
            }
            else
            {
                this.gridForPreviewMode.Visibility = Visibility.Visible;
                this.gridForEditMode.Visibility = Visibility.Collapsed;
                this.funcButtons.Visibility = Visibility.Collapsed;
                this.BorderThickness = new Thickness(1);

                InitPreviewCanvasBTEnterLeave();
                InitPreviewEditControls(dataContext.funcManager.FuncsList);
            }
            Mode = mode;
            //显示前需要把轴线绘制出来
            InitGraphByData();
        }

        public void Release()
        {
            //Nothing
        }

        public void Redo(string newData)
        {
            //Nothing
        }

        public void Undo(string oldData)
        {
            //Nothing
        }

        /// <summary>
        /// Returns the set Width and Height, not the rendered size; either is NaN if it was never
        /// set.
        /// </summary>
        public Size GetDefaultSize()
        {
            return new Size(Width, Height);
        }

        /// <summary>
        /// Returns null when saving may proceed, otherwise a message. An empty function list gives
        /// the no-expression text, and the first function that fails validation gives the error
        /// text.
        /// </summary>
        public string CheckCanSave()
        {
            if (funcMgr.FuncsList.Count == 0)
            {
                return FuncNoEmptyErrorInfo;
            }
            foreach (Function funcInfo in funcMgr.FuncsList)
            {
                string szFuncName = funcInfo.FuncName;
                bool bValid = funcMgr.FuncMgr_CheckFuncIsValidFuncByName(szFuncName);
                if (!bValid)
                {
                    return szFuncErrorInfo;
                }
            }
            return null;
        }
        #endregion
        #region edit control
        /// <summary>
        /// Formula templates in the editor's XML model, used by the template buttons: x + 1, x
        /// squared, log base 2 of x, 2 to the x, x to the -1 and sin(x). szEditNull is the empty
        /// formula and also marks an unfilled function.
        /// </summary>
        private string szEditLine = @"<MainModel><InsertModel><StringModel>x</StringModel><StringModel>+</StringModel><StringModel>1</StringModel></InsertModel></MainModel>";
        private string szEditSqure = @"<MainModel><InsertModel><SupModel><InsertModel><CharModel>x</CharModel></InsertModel><InsertModel><StringModel>2</StringModel></InsertModel></SupModel></InsertModel></MainModel>";
        private string szEditLog = @"<MainModel><InsertModel><StringModel>l</StringModel><StringModel>o</StringModel><StringModel>g</StringModel><LogModel><InsertModel><StringModel>2</StringModel></InsertModel><InsertModel><StringModel>x</StringModel></InsertModel></LogModel></InsertModel></MainModel>";
        private string szEditPow = @"<MainModel><InsertModel><SupModel><InsertModel><StringModel>2</StringModel></InsertModel><InsertModel><CharModel>x</CharModel></InsertModel></SupModel></InsertModel></MainModel>";
        private string szEditPowRevert = @"<MainModel><InsertModel><SupModel><InsertModel><CharModel>x</CharModel></InsertModel><InsertModel><StringModel>-</StringModel><StringModel>1</StringModel></InsertModel></SupModel></InsertModel></MainModel>";
        private string szEditSin = @"<MainModel><InsertModel><StringModel>s</StringModel><StringModel>i</StringModel><StringModel>n</StringModel><StringModel>(</StringModel><StringModel>x</StringModel><StringModel>)</StringModel></InsertModel></MainModel>";
        private string szEditNull = @"<MainModel><InsertModel></InsertModel></MainModel>";

        /// <summary>
        /// Repeats the builds that need layout. The preview list measures row heights and
        /// InitGraphByData needs mathView loaded, so their calls from Init return early before
        /// loading and run here instead.
        /// </summary>
        private void UcMathFunction_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Mode == EditMode.Preview)
            {
                build_PreviewStackpanelListFromFuncList(funcMgr.FuncsList);
            }

            InitGraphByData();
        }

        private void PreviewGrid_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void DragThumb_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            DragStarted?.Invoke(e);
        }

        private void DragThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            DragDelta?.Invoke(e);
        }

        private void DragThumb_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            DragCompleted?.Invoke(e);
        }

        /// <summary>
        /// Touch manipulation is measured relative to mathView, with translation, rotation and
        /// scaling enabled.
        /// </summary>
        private void Canvas_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            e.ManipulationContainer = mathView;
            e.Mode = ManipulationModes.All;
            e.Handled = true;
        }

        private void Canvas_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            // Translation is applied only when X and Y both change in the same delta, so a purely
            // horizontal or vertical swipe does not pan. Touch offsets go through DoRealMove's 0.8
            // divisor.
            if (e.DeltaManipulation.Translation.X != 0 && e.DeltaManipulation.Translation.Y != 0)
            {
                Console.WriteLine("Canvas move offset X = {0}, Y = {1}", e.DeltaManipulation.Translation.X,
                    e.DeltaManipulation.Translation.Y);
                DoRealMove(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y, true);
            }
            Console.WriteLine("Canvas Zoom X = {0}, Y = {1}", e.DeltaManipulation.Scale.X.ToString(), e.DeltaManipulation.Scale.Y.ToString());
            // A delta with scale above 1 zooms in one step and one below 1 zooms out one step,
            // whatever the factor's size; exactly 1 does nothing.
            if (e.DeltaManipulation.Scale.X > 1.0)
            {
                axis_ZoomIn(null, null);
            }
            else if (e.DeltaManipulation.Scale.X < 1.0)
            {
                axis_ZoomOut(null, null);
            }
            e.Handled = true;
        }
        private void Canvas_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            e.Handled = true;
        }
        #endregion
        #region edit control UI

        /// <summary>
        /// Builds the Tag ring for each of the eight edit rows: panel to editor to close button to
        /// toggle ellipse and back to the panel. Handlers walk this ring from whichever element
        /// raised the event, so every link must be set before any handler runs.
        /// </summary>
        void InitEditControls(List<Function> funcList)
        {
            func_0.Tag = func_0_edit;
            func_1.Tag = func_1_edit;
            func_2.Tag = func_2_edit;
            func_3.Tag = func_3_edit;
            func_4.Tag = func_4_edit;
            func_5.Tag = func_5_edit;
            func_6.Tag = func_6_edit;
            func_7.Tag = func_7_edit;
            func_0_edit.Tag = func_0_close;
            func_1_edit.Tag = func_1_close;
            func_2_edit.Tag = func_2_close;
            func_3_edit.Tag = func_3_close;
            func_4_edit.Tag = func_4_close;
            func_5_edit.Tag = func_5_close;
            func_6_edit.Tag = func_6_close;
            func_7_edit.Tag = func_7_close;
            func_0_close.Tag = func_0_toggle;
            func_1_close.Tag = func_1_toggle;
            func_2_close.Tag = func_2_toggle;
            func_3_close.Tag = func_3_toggle;
            func_4_close.Tag = func_4_toggle;
            func_5_close.Tag = func_5_toggle;
            func_6_close.Tag = func_6_toggle;
            func_7_close.Tag = func_7_toggle;

            func_0_toggle.Tag = func_0;
            func_1_toggle.Tag = func_1;
            func_2_toggle.Tag = func_2;
            func_3_toggle.Tag = func_3;
            func_4_toggle.Tag = func_4;
            func_5_toggle.Tag = func_5;
            func_6_toggle.Tag = func_6;
            func_7_toggle.Tag = func_7;

            // Each toggle ellipse keeps its row color in DataContext, partly transparent (alpha 77
            // of 255); the toggle handlers copy it into Fill when the curve is shown.
            func_0_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 94, 99, 107));
            func_1_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 115, 182, 234));
            func_2_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 227, 108, 88));
            func_3_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 156, 88, 226));
            func_4_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 135, 206, 152));
            func_5_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 213, 178, 104));
            func_6_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 213, 104, 155));
            func_7_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 104, 112, 213));

            func_0_edit.Focusable = true;
            func_1_edit.Focusable = true;
            func_2_edit.Focusable = true;
            func_3_edit.Focusable = true;
            func_4_edit.Focusable = true;
            func_5_edit.Focusable = true;
            func_6_edit.Focusable = true;
            func_7_edit.Focusable = true;
            func_0_edit.CustomLostFocus += func_edit_LostFocus;
            func_0_edit.CustomGotFocus += func_edit_GotFocus;
            func_1_edit.CustomLostFocus += func_edit_LostFocus;
            func_1_edit.CustomGotFocus += func_edit_GotFocus;
            func_2_edit.CustomLostFocus += func_edit_LostFocus;
            func_2_edit.CustomGotFocus += func_edit_GotFocus;
            func_3_edit.CustomLostFocus += func_edit_LostFocus;
            func_3_edit.CustomGotFocus += func_edit_GotFocus;
            func_4_edit.CustomLostFocus += func_edit_LostFocus;
            func_4_edit.CustomGotFocus += func_edit_GotFocus;
            func_5_edit.CustomLostFocus += func_edit_LostFocus;
            func_5_edit.CustomGotFocus += func_edit_GotFocus;
            func_6_edit.CustomLostFocus += func_edit_LostFocus;
            func_6_edit.CustomGotFocus += func_edit_GotFocus;
            func_7_edit.CustomLostFocus += func_edit_LostFocus;
            func_7_edit.CustomGotFocus += func_edit_GotFocus;

            // The list is rebuilt before MathFormulaChanged is subscribed, so change events raised
            // while saved formulas are loaded do not reach mathEdit_FormulaChanged.
            build_stackpanelListFromFuncList(funcList);
            func_0_edit.MathFormulaChanged += mathEdit_FormulaChanged;
            func_1_edit.MathFormulaChanged += mathEdit_FormulaChanged;
            func_2_edit.MathFormulaChanged += mathEdit_FormulaChanged;
            func_3_edit.MathFormulaChanged += mathEdit_FormulaChanged;
            func_4_edit.MathFormulaChanged += mathEdit_FormulaChanged;
            func_5_edit.MathFormulaChanged += mathEdit_FormulaChanged;
            func_6_edit.MathFormulaChanged += mathEdit_FormulaChanged;
            func_7_edit.MathFormulaChanged += mathEdit_FormulaChanged;
        }

        /// <summary>
        /// Same ring for the preview rows, except that the editor's Tag is the row's dash line
        /// (func_Np_l). build_PreviewStackpanelListFromFuncList reads that link as a Rectangle.
        /// </summary>
        void InitPreviewEditControls(List<Function> funcList)
        {
            func_0p.Tag = func_0p_edit;
            func_1p.Tag = func_1p_edit;
            func_2p.Tag = func_2p_edit;
            func_3p.Tag = func_3p_edit;
            func_4p.Tag = func_4p_edit;
            func_5p.Tag = func_5p_edit;
            func_6p.Tag = func_6p_edit;
            func_7p.Tag = func_7p_edit;
            func_0p_edit.Tag = func_0p_l;
            func_1p_edit.Tag = func_1p_l;
            func_2p_edit.Tag = func_2p_l;
            func_3p_edit.Tag = func_3p_l;
            func_4p_edit.Tag = func_4p_l;
            func_5p_edit.Tag = func_5p_l;
            func_6p_edit.Tag = func_6p_l;
            func_7p_edit.Tag = func_7p_l;

            func_0p_edit.SetEditorMode(EditorMode.Preview);
            func_1p_edit.SetEditorMode(EditorMode.Preview);
            func_2p_edit.SetEditorMode(EditorMode.Preview);
            func_3p_edit.SetEditorMode(EditorMode.Preview);
            func_4p_edit.SetEditorMode(EditorMode.Preview);
            func_5p_edit.SetEditorMode(EditorMode.Preview);
            func_6p_edit.SetEditorMode(EditorMode.Preview);
            func_7p_edit.SetEditorMode(EditorMode.Preview);
            func_0p_l.Tag = func_0p_toggle;
            func_1p_l.Tag = func_1p_toggle;
            func_2p_l.Tag = func_2p_toggle;
            func_3p_l.Tag = func_3p_toggle;
            func_4p_l.Tag = func_4p_toggle;
            func_5p_l.Tag = func_5p_toggle;
            func_6p_l.Tag = func_6p_toggle;
            func_7p_l.Tag = func_7p_toggle;

            func_0p_toggle.Tag = func_0p;
            func_1p_toggle.Tag = func_1p;
            func_2p_toggle.Tag = func_2p;
            func_3p_toggle.Tag = func_3p;
            func_4p_toggle.Tag = func_4p;
            func_5p_toggle.Tag = func_5p;
            func_6p_toggle.Tag = func_6p;
            func_7p_toggle.Tag = func_7p;

            func_0p_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 94, 99, 107));
            func_1p_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 115, 182, 234));
            func_2p_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 227, 108, 88));
            func_3p_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 156, 88, 226));
            func_4p_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 135, 206, 152));
            func_5p_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 213, 178, 104));
            func_6p_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 213, 104, 155));
            func_7p_toggle.DataContext = new SolidColorBrush(Color.FromArgb(77, 104, 112, 213));

            // In preview, every toggle starts filled, that is, shown.
            func_0p_toggle.Fill = func_0p_toggle.DataContext as Brush;
            func_1p_toggle.Fill = func_1p_toggle.DataContext as Brush;
            func_2p_toggle.Fill = func_2p_toggle.DataContext as Brush;
            func_3p_toggle.Fill = func_3p_toggle.DataContext as Brush;
            func_4p_toggle.Fill = func_4p_toggle.DataContext as Brush;
            func_5p_toggle.Fill = func_5p_toggle.DataContext as Brush;
            func_6p_toggle.Fill = func_6p_toggle.DataContext as Brush;
            func_7p_toggle.Fill = func_7p_toggle.DataContext as Brush;
            //fill preview grid
            build_PreviewStackpanelListFromFuncList(funcList);
        }
        void mathEdit_FormulaChangedWrap(MathEditorUserControl mc, string e, int curIdx)
        {
            this.mathEdit_FormulaChanged(mc, null);
            //这里防止切换时误触发函数判定
            this.curFuncIndex = curIdx;
        }
        /// <summary>
        /// Replaces the row's function with one built from the editor's current XML. The row panel
        /// name becomes the function name and the ellipse stroke its curve brush.
        /// </summary>
        void mathEdit_FormulaChanged(object sender, string e)
        {
            MathEditorUserControl mc = sender as MathEditorUserControl;
            Button delBT = (mc.Tag) as Button;
            Ellipse el = delBT.Tag as Ellipse;
            StackPanel sp = el.Tag as StackPanel;
            string szCurFormula = mc.GetMathContent();
            Console.WriteLine("Edit control {0} function changed, total func {1}, changed str: {2}", sp.Name, funcMgr.FuncMgr_GetFuncNameList().Count.ToString(), szCurFormula);
            Function curFunc = null;
            Function findFunc = funcMgr.FuncMgr_CheckFuncExistByName(sp.Name);
            if (findFunc != null)
            {
                // Nothing is rebuilt when the stored function already has a math string and
                // identical XML.
                if (!String.IsNullOrEmpty(findFunc.FuncMathString) && szCurFormula.Equals(findFunc.FuncXMLString))
                {
                    return;
                }
                funcMgr.FuncMgr_RemoveFunctionByFunction(findFunc);
            }
            // The toggle is refilled, so a re-entered curve starts shown.
            el.Fill = el.DataContext as Brush;
            curFunc = new Function();
            curFunc.FuncBrush = el.Stroke;
            curFunc.FuncXMLString = szCurFormula;
            curFunc.FuncName = sp.Name;
            curFunc.ThisFuncCanvas = funcMgr.FuncCanvas;

            string szToolTip = null;
            bool createRet = false;
            //只有非空函数才计算数值;
            if (!szCurFormula.Equals(szEditNull))
            {
                createRet = curFunc.CreateFunc();
            }
            // An empty formula is still added so the row keeps its slot, but createRet stays
            // false. The editor turns red until CheckAllFuncValid below reassesses every row.
            funcMgr.FuncMgr_AddFunction(curFunc);

            if (createRet)
            {
                funcMgr.FuncMgr_DrawFuncs(curFunc);
                CurFuncCount = funcMgr.FuncsList.Count;
                szToolTip = null;
                func_edit_Invalid(mc, false);
            }
            else
            {
                func_edit_Invalid(mc, true);
                szToolTip = szFuncErrorInfo;
            }

            CurFuncCount = funcMgr.FuncsList.Count;
            Console.WriteLine("DataChange触发:检测函数");
            // The error tip is raised only when the event carried text; the template path passes
            // null.
            CheckAllFuncValid(!string.IsNullOrEmpty(e));
            UpdateInputTipsVisibility();
        }
        /// <summary>
        /// Clearing curFuncIndex makes the next template button fill a new collapsed row instead of
        /// this one, and the revalidation may raise the error tip.
        /// </summary>
        void func_edit_LostFocus(object sender, object e)
        {
            MathEditorUserControl mc = sender as MathEditorUserControl;
            Button delBT = (mc.Tag) as Button;
            Ellipse el = delBT.Tag as Ellipse;
            StackPanel sp = el.Tag as StackPanel;
            curFuncIndex = -1;
            Console.WriteLine("Lost focus {0}, status: {1}", mc.Name, mc.Status);
            Console.WriteLine("丢失焦点触发:检测函数");
            CheckAllFuncValid(true);
            UpdateInputTipsVisibility();
        }
        /// <summary>
        /// Records the focused row as current, restores its normal color and puts a Preview or
        /// Error editor into Edit.
        /// </summary>
        void func_edit_GotFocus(object sender, RoutedEventArgs e)
        {
            MathEditorUserControl mc = sender as MathEditorUserControl;
            Button delBT = (mc.Tag) as Button;
            Ellipse el = delBT.Tag as Ellipse;
            StackPanel sp = el.Tag as StackPanel;
            curFuncIndex = this.editControlStackPanels.IndexOf(sp);
            func_edit_Invalid(mc, false);
            curFuncIndex = this.editControlStackPanels.IndexOf(sp);
            Console.WriteLine("Custom Got focus {0}, index: {1}, status: {2}", mc.Name, curFuncIndex.ToString(), mc.Status);
            if (mc.Status == EditorStatus.Preview || mc.Status == EditorStatus.Error)
            {
                mc.SetEditorStatus(EditorStatus.Edit);
            }
        }
        void func_edit_Invalid(MathEditorUserControl mc, bool bInvalid)
        {
            if (bInvalid)
            {
                mc.Foreground = invalidBrush;
            }
            else
            {
                Button delBT = (mc.Tag) as Button;
                Ellipse el = delBT.Tag as Ellipse;
                mc.Foreground = el.Stroke;
            }
        }
        /// <summary>
        /// Orders rows with saved functions first, in list order, then the remaining names
        /// collapsed. Example: saved func_5 and func_2 give func_5, func_2, func_0, func_1, func_3,
        /// func_4, func_6, func_7 in grid rows 0–7. Each FuncName must match one of the eight panel
        /// names, since FindName resolves it directly.
        /// </summary>
        void build_stackpanelListFromFuncList(List<Function> funcList)
        {
            string[] szArrays = { "func_0", "func_1", "func_2", "func_3", "func_4", "func_5", "func_6", "func_7" };
            List<StackPanel> newStackPanels = new List<StackPanel>();
            int idx = 0;
            //从起始数据添加函数;
            if (funcList != null && funcList.Count > 0)
            {
                foreach (Function curFunc in funcList)
                {
                    string funcName = curFunc.FuncName;
                    StackPanel fsp = this.FindName(funcName) as StackPanel;
                    MathEditorUserControl mc = (fsp.Tag as MathEditorUserControl);
                    mc.SetMathContent(curFunc.FuncXMLString);
                    // Non-empty formulas start in Preview unless the editor already shows the
                    // invalid color.
                    if (curFunc.FuncXMLString != szEditNull && mc.Foreground != invalidBrush)
                    {
                        mc.SetEditorStatus(EditorStatus.Preview);
                    }
                    fsp.Visibility = Visibility.Visible;
                    newStackPanels.Add(fsp);
                    Grid.SetRow(fsp, idx);
                    idx++;
                }
            }

            foreach (string fsp in szArrays)
            {
                StackPanel sp = this.FindName(fsp) as StackPanel;
                if (!newStackPanels.Contains(sp))
                {
                    newStackPanels.Add(sp);
                    sp.Visibility = Visibility.Collapsed;
                    Grid.SetRow(sp, idx);
                    idx++;
                }
            }
            this.editControlStackPanels = newStackPanels;
        }
        /// <summary>
        /// Lays out preview rows between a top and a bottom padding row. Non-empty functions fill
        /// grid rows from 1 in list order, the rest follow collapsed, and the padding rows are
        /// sized to center the content within a height of 720.
        /// </summary>
        void build_PreviewStackpanelListFromFuncList(List<Function> funcList)
        {
            // Before the grid has loaded and before any successful build, this returns at once;
            // UcMathFunction_OnLoaded calls it again.
            if (!this.previewGrid.IsLoaded && !bPreviewInited)
                return;
            string[] szArrays = { "func_0p", "func_1p", "func_2p", "func_3p", "func_4p", "func_5p", "func_6p", "func_7p" };
            List<StackPanel> newStackPanels = new List<StackPanel>();
            int idx = 1;
            double allHight = 0;
            #region 替换默认高度
            // Both padding rows are set to 42 first, so the layout pass below measures the
            // function rows against a fixed padding.
            previewGrid.RowDefinitions[0].Height = new GridLength(42);
            previewGrid.RowDefinitions[previewGrid.RowDefinitions.Count - 1].Height = new GridLength(42);
            #endregion
            //从起始数据添加函数;
            if (funcList != null && funcList.Count > 0)
            {
                foreach (Function curFunc in funcList)
                {
                    // Empty formulas get no preview row.
                    if (curFunc.FuncXMLString.Equals(szEditNull))
                    {
                        continue;
                    }

                    string funcName = curFunc.FuncName + "p";
                    StackPanel fsp = this.FindName(funcName) as StackPanel;
                    MathEditorUserControl mc = (fsp.Tag as MathEditorUserControl);
                    #region Set Preview Row Height;
                    previewGrid.RowDefinitions[idx].Height = GridLength.Auto;
                    #endregion
                    mc.SetMathContent(curFunc.FuncXMLString);
                    mc.SetEditorStatus(EditorStatus.Preview);
                    fsp.Visibility = Visibility.Visible;
                    Rectangle dashLine = mc.Tag as Rectangle;
                    dashLine.Visibility = Visibility.Visible;
                    newStackPanels.Add(fsp);
                    Grid.SetRow(fsp, idx);
                    idx++;
                }
            }

            foreach (string fsp in szArrays)
            {
                StackPanel sp = this.FindName(fsp) as StackPanel;
                if (!newStackPanels.Contains(sp))
                {
                    sp.Visibility = Visibility.Collapsed;
                    Grid.SetRow(sp, idx);
                    idx++;
                }
            }

            // UpdateLayout forces a layout pass so ActualHeight holds the heights of the rows just
            // made visible.
            this.UpdateLayout();
            foreach (StackPanel child in newStackPanels)
            {
                allHight += child.ActualHeight;
            }
            // Example: three rows of 80 sum to 240, giving (720 - 240) / 2 = 240 above and below.
            // Rows totalling more than 720 give 0.
            double blank = (720 - allHight)/2;
            if (blank < 0)
            {
                blank = 0;
            }
            previewGrid.RowDefinitions[0].Height = new GridLength(blank);
            previewGrid.RowDefinitions[previewGrid.RowDefinitions.Count - 1].Height = new GridLength(blank);

            // The last shown row has no dash line beneath it.
            if (newStackPanels.Count > 0)
            {
                MathEditorUserControl mc = newStackPanels[newStackPanels.Count - 1].Tag as MathEditorUserControl;
                Rectangle dashLine = mc.Tag as Rectangle;
                dashLine.Visibility = Visibility.Collapsed;
            }
            bPreviewInited = true;
        }
        /// <summary>
        /// Runs once mathView has loaded, or at any time after one successful run. It makes sure an
        /// edit row exists, initializes the manager with mathView and the mode, and draws the axis
        /// and curves.
        /// </summary>
        void InitGraphByData()
        {
            if (!this.mathView.IsLoaded && !bDataInited)
                return;

            if (funcMgr.FuncsList != null && funcMgr.FuncsList.Count > 0)
            {
                CurFuncCount = funcMgr.FuncsList.Count;
            }
            else
            {
                // With no saved functions, the first row is shown and an empty function is
                // registered for it in Edit, so editing never starts without a row. In preview
                // mode this list is empty, so with no functions the method returns before anything
                // is initialized or drawn.
                if (editControlStackPanels.Count == 0)
                    return;
                StackPanel sp = editControlStackPanels[0];
                MathEditorUserControl mc = (sp.Tag as MathEditorUserControl);
                Button delBT = (mc.Tag) as Button;
                Ellipse el = delBT.Tag as Ellipse;

                editControlStackPanels[0].Visibility = Visibility.Visible;
                Function curFunc = new Function();
                curFunc.FuncBrush = el.Stroke;
                curFunc.FuncXMLString = szEditNull;
                curFunc.FuncName = sp.Name;
                curFunc.ThisFuncCanvas = funcMgr.FuncCanvas;
                funcMgr.FuncMgr_AddFunction(curFunc);
                mc.SetEditorStatus(EditorStatus.Edit);
                CurFuncCount = funcMgr.FuncsList.Count;
            }
            funcMgr.FuncMgr_Init(mathView, Mode);
            funcMgr.FunctionAxis.DrawAxis();
            funcMgr.FuncMgr_DrawFuncs(null);
            bDataInited = true;
        }

        private void InitButtonSytle()
        {
        }
        /// <summary>
        /// Quick-select buttons take the application resource C5_Brush on hover and go transparent
        /// on leave.
        /// </summary>
        private void BT_QuickSelectBTMouseEnter(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            btn.Background = Application.Current.TryFindResource("C5_Brush") as SolidColorBrush;
        }
        private void BT_QuickSelectBTMouseLeave(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            btn.Background = Brushes.Transparent;
        }

        /// <summary>
        /// The add button's text switches between two fixed opaque colors on hover and leave.
        /// </summary>
        private void BT_AddFunctionMouseEnter(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            btn.Foreground = new SolidColorBrush(Color.FromArgb(255, 72, 132, 199));
        }
        private void BT_AddFunctionMouseLeave(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            btn.Foreground = new SolidColorBrush(Color.FromArgb(255, 94, 99, 107));
        }
        #endregion
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        #region ExtensionFunction UI Process
        /// <summary>
        /// Finds the row's toggle strip by function name plus suffix. It paints the strip with the
        /// C1A1_Brush application resource on enter and transparent on leave. Called for row hover,
        /// preview strip hover and the manager's curve-hover callback.
        /// </summary>
        void ui_ProcessFuncPathMouseEnterLeave(string szFuncName, bool bEnter)
        {
            string szNameToggleCanvas = szFuncName + tgCanvasNameSuffix;
            if (Mode == EditMode.Preview)
            {
                szNameToggleCanvas = szFuncName + tgPCanvasNameSuffix;
            }
            StackPanel tgPanel = func_EditGrid.FindName(szNameToggleCanvas) as StackPanel;
            if (bEnter)
            {
                tgPanel.Background = tgPanel.Background = Application.Current.FindResource("C1A1_Brush") as Brush;
            }
            else
            {
                tgPanel.Background = Brushes.Transparent;
            }
        }
        /// <summary>
        /// Only preview strips get these handlers.
        /// </summary>
        void InitPreviewCanvasBTEnterLeave()
        {
            func_0p_toggle_canvas.MouseEnter += PreviewCanvasToggleEnter;
            func_1p_toggle_canvas.MouseEnter += PreviewCanvasToggleEnter;
            func_2p_toggle_canvas.MouseEnter += PreviewCanvasToggleEnter;
            func_3p_toggle_canvas.MouseEnter += PreviewCanvasToggleEnter;
            func_4p_toggle_canvas.MouseEnter += PreviewCanvasToggleEnter;
            func_5p_toggle_canvas.MouseEnter += PreviewCanvasToggleEnter;
            func_6p_toggle_canvas.MouseEnter += PreviewCanvasToggleEnter;
            func_7p_toggle_canvas.MouseEnter += PreviewCanvasToggleEnter;

            func_0p_toggle_canvas.MouseLeave += PreviewCanvasToggleLeave;
            func_1p_toggle_canvas.MouseLeave += PreviewCanvasToggleLeave;
            func_2p_toggle_canvas.MouseLeave += PreviewCanvasToggleLeave;
            func_3p_toggle_canvas.MouseLeave += PreviewCanvasToggleLeave;
            func_4p_toggle_canvas.MouseLeave += PreviewCanvasToggleLeave;
            func_5p_toggle_canvas.MouseLeave += PreviewCanvasToggleLeave;
            func_6p_toggle_canvas.MouseLeave += PreviewCanvasToggleLeave;
            func_7p_toggle_canvas.MouseLeave += PreviewCanvasToggleLeave;
        }

        private void PreviewCanvasToggleEnter(object sender, MouseEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            // Removing the suffix turns func_3p_toggle_canvas into func_3;
            // ui_ProcessFuncPathMouseEnterLeave adds it back in preview mode.
            string szFuncName = sp.Name.Replace(tgPCanvasNameSuffix, "");
            ui_ProcessFuncPathMouseEnterLeave(szFuncName, true);

        }

        private void PreviewCanvasToggleLeave(object sender, MouseEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            string szFuncName = sp.Name.Replace(tgPCanvasNameSuffix, "");
            ui_ProcessFuncPathMouseEnterLeave(szFuncName, false);

        }

        /// <summary>
        /// Clicking an editor restores its normal, non-error color.
        /// </summary>
        private void func_editControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MathEditorUserControl mc = sender as MathEditorUserControl;
            this.func_edit_Invalid(mc, false);
        }
        #endregion
        /// <summary>
        /// 当点码空时，会出现一句话字样，去除没必要的焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MathView_TouchDown(object sender, TouchEventArgs e)
        {
            funcMgr.FuncCanvas.Focus();
        }

        /// <summary>
        /// Shows the input tip only on the first visible empty editor in row order and turns it off
        /// on all others. Example: rows 0–1 filled, row 2 visible and empty, row 3 empty but
        /// collapsed, so only row 2 shows the tip. Skipped in preview mode.
        /// </summary>
        private void UpdateInputTipsVisibility()
        {
            if (this.Mode == EditMode.Preview)
                return;
            var allInputList = GetSortedAllFuncEditor();
            if (!allInputList.Any()) return;
            for (var index = 0; index < allInputList.Count; index++)
            {
                var current = allInputList[index];
                if (allInputList[index].IsVisible && current.IsEmpty)
                {
                    current.TipsEnable = true;
                    for (var i = index + 1; i < allInputList.Count; i++)
                    {
                        allInputList[i].TipsEnable = false;
                    }

                    return;
                }
                else
                {
                    current.TipsEnable = false;
                }
            }
        }

        /// <summary>
        /// Returns the first MathEditorUserControl inside each StackPanel that is a direct child of
        /// func_EditGrid, ordered by grid row; panels without one are skipped. FindChildren comes
        /// from the MahApps.Metro tree helpers.
        /// </summary>
        private List<MathEditorUserControl> GetSortedAllFuncEditor()
        {
            var funcControlList = func_EditGrid.Children.OfType<StackPanel>().OrderBy(Grid.GetRow);
            var result = new List<MathEditorUserControl>();
            foreach (var item in funcControlList)
            {
                var funcControls = item.FindChildren<MathEditorUserControl>();
                var controlList = funcControls.ToList();
                if (controlList.Any())
                    result.Add(controlList[0]);
            }

            return result;
        }
    }
}
