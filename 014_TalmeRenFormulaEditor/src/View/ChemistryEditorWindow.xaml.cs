/*
 * Hosts a dialog for editing a chemistry formula, either typed through the keyboard panel or drawn
 * by hand and recognized. The constructor picks which mode panels show, creates the bizlogic data
 * context, and sets the formula foreground, background and color radio button from the
 * dark-background flag. Loaded then re-syncs those controls with the foreground that ShowDialog
 * may have replaced. In hand mode, each collected stroke schedules recognition on a timer thread.
 * Recognition fills the result list, clears the ink and schedules insertion of the first
 * candidate, and a new pen-down cancels both pending timers. OK raises ImportFormulaToApp and
 * Cancel raises Canceled, or closes the window if nobody handles it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Linq;
using TalmeRen.FormulaEditor.Bizlogic;
using TalmeRen.FormulaEditor.Utility;
using System.Threading;
using System.Collections.Generic;
using TalmeRen.Handwriting.Core;
using TalmeRen.Utilities;

namespace TalmeRen.FormulaEditor.View
{
    /// <summary>
    /// ChemistryEditorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChemistryEditorWindow : Window
    {

        /// <summary>
        /// 导入数据回调
        /// </summary>
        public delegate void ImportToAppEventHandler(object sender, string document, Brush formulaColor, double width, double height);
        /// <summary>
        /// Raised by OK with the formula text, color and doubled view size; the window does not
        /// close itself here, so the handler decides whether to close it.
        /// </summary>
        public event ImportToAppEventHandler ImportFormulaToApp;

        /// <summary>
        /// When a handler is attached, cancelling leaves closing the window to that handler;
        /// without one, cancel closes the window directly.
        /// </summary>
        public event EventHandler Canceled;

        /// <summary>
        /// Ids of the pending recognition and auto-insert timeouts; Guid.Empty means nothing is
        /// pending.
        /// </summary>
        private Guid _taskAnalyzeGuid = Guid.Empty;
        private Guid _taskInputGuid = Guid.Empty;
        /// <summary>
        /// Shared by every window instance and touched from timer threads under a lock; each
        /// entry lives only until its callback fires or is cleared.
        /// </summary>
        private static readonly Dictionary<Guid, Thread> _setTimeoutHandles = new Dictionary<Guid, Thread>();
        /// <summary>
        /// Milliseconds between a collected stroke and recognition. A pen-down inside this window
        /// cancels the pending recognition, so strokes drawn in quick succession are recognized as
        /// one batch.
        /// </summary>
        private const int BUFF_TIME = 1000;

        public ChemistryEditorWindow(EditorMode editorMode = EditorMode.prepare, bool isTeachingDarkBg = false)
        {
            InitializeComponent();

            // prepare hides both mode buttons and leaves the keyboard panel visible; teaching
            // starts in keyboard mode with the hand button visible. Any other value keeps the XAML
            // defaults.
            switch (editorMode)
            {
                case EditorMode.prepare:
                    //隐藏模式切换按钮
                    HideModeControl();
                    break;
                case EditorMode.teaching:
                    //默认为键盘模式
                    SetKeyboardMode();
                    break;


            }

            // BtnOK_Click later casts DataContext back to this type to save the formula record.
            DataContext = new ChemistryEditorWindowBizlogic(this);

            EditorContainer.AlwaysEditable = true;
            EditorContainer.Focus();
            EditorContainer.FormulaView.Context.IsEditable = true;
            if (isTeachingDarkBg)
            {
                EditorContainer.FormulaView.Context.Foreground = System.Windows.Media.Brushes.White;
                RadioButton1.IsChecked = true;
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#8e9ea0");
            }
            else
            {
                EditorContainer.FormulaView.Context.Foreground = System.Windows.Media.Brushes.Black;
                RadioButton2.IsChecked = true;
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#f7f8fa");
            }
            // Loaded runs after ShowDialog has set the caller's color, so it corrects the radio
            // button and background chosen here.
            this.Loaded += ChemistryEditorWindow_Loaded;

        }

        private void ChemistryEditorWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Brush equality here is by reference to the shared Brushes instances, so a separately
            // created brush of the same color falls through to the else branch and checks
            // RadioButton3.
            if (EditorContainer.FormulaView.Context.Foreground == System.Windows.Media.Brushes.White)
            {
                RadioButton1.IsChecked = true;
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#8e9ea0");
            }
            else
            {
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#f7f8fa");
                if (EditorContainer.FormulaView.Context.Foreground == System.Windows.Media.Brushes.Black) RadioButton2.IsChecked = true;
                else RadioButton3.IsChecked = true;
            }

        }

        /// <summary>
        /// Sends keyboard focus back to the formula editor whenever the window itself receives
        /// focus.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            EditorContainer.Focus();
        }

        /// <summary>
        /// Hides Window.ShowDialog. Text and color must be set before base.ShowDialog because that
        /// call blocks until the dialog closes; calling ShowDialog through a Window reference
        /// bypasses this loading.
        /// </summary>
        public new void ShowDialog(string formulaDocument,Brush formulaColor)
        {
            EditorContainer.Data.FormulaText = formulaDocument;
            EditorContainer.FormulaView.Context.Foreground = formulaColor;            
            base.ShowDialog();
        }

        #region 事件及方法

        #region 手写识别

        void SetInkRecognize()
        {
            MainInk.EditingMode = InkCanvasEditingMode.Ink;
            // Detaching before attaching keeps exactly one subscription, even when hand mode is
            // entered repeatedly.
            MainInk.StrokeCollected -= MainInk_StrokeCollected;
            MainInk.PreviewMouseDown -= MainInk_PreviewMouseDown;
            MainInk.StrokeCollected += MainInk_StrokeCollected;
            MainInk.PreviewMouseDown += MainInk_PreviewMouseDown;
        }

        private void MainInk_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button press while the canvas collects ink cancels the timers, so
            // presses made in select mode leave a pending insertion alone.
            if (MainInk.EditingMode == InkCanvasEditingMode.Ink && e.LeftButton == MouseButtonState.Pressed)
            {
                if (Guid.Empty != _taskAnalyzeGuid)
                {
                    ClearTimeout(_taskAnalyzeGuid);
                    _taskAnalyzeGuid = Guid.Empty;
                }
                if (Guid.Empty != _taskInputGuid)
                {
                    ClearTimeout(_taskInputGuid);
                    _taskInputGuid = Guid.Empty;
                }
            }

        }

        /// <summary>
        /// 自动分析
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainInk_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            // Analyze runs on the timer thread after BUFF_TIME milliseconds, so it must marshal to
            // the dispatcher itself.
            _taskAnalyzeGuid = SetTimeout(Analyze, BUFF_TIME);
        }

        void SetInkSelect()
        {
            MainInk.EditingMode = InkCanvasEditingMode.Select;
        }

        private void Analyze()
        {
            // Marshals to the UI thread because the timeout was started without a dispatcher, and
            // the strokes and list box belong to the UI thread.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                //根据默认语言，获取识别结果
                //这个地方不能用异步，因为推出笔迹集会影响识别
                var result = RecognizeService.GetRecognizationResult(this.MainInk.Strokes, "en");
                UpdateRecognizeResult(result.ToArray());
            }));

        }

        

        private void UpdateRecognizeResult(string[] v)
        {
            string showValue = string.Empty;
            this.lbRecognizeResult.Items.Clear();
            for (int i = 0; i < v.Length; i++)
            {
                showValue += "  " + v[i];
                this.lbRecognizeResult.Items.Add(v[i]);
            }
            // Clearing the strokes after recognition starts the next batch from an empty canvas.
            MainInk.Strokes.Clear();

            // Inserts the top candidate after 500 ms; a pen-down before then cancels the
            // insertion.
            _taskInputGuid = SetTimeout(AutoInputFirstResult, 500);
        }

        private void AutoInputFirstResult()
        {
            //自动选择第一个结果输入
            // The list is read and the insertion made on the dispatcher thread.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (lbRecognizeResult.Items.Count > 0)
                {
                    var value = lbRecognizeResult.Items[0];
                    EditorContainer.InputSymbol(value.ToString());
                }
            }));
        }

        /// <summary>
        /// Without a dispatcher, cb runs on the timer thread itself.
        /// </summary>
        public static Guid SetTimeout(Action cb, int delay)
        {
            return SetTimeout(cb, delay, null);
        }

        /// <summary>
        /// Each call starts a dedicated thread that sleeps for delay milliseconds, drops its own
        /// entry and then runs cb, synchronously through dispatcher.Invoke when a dispatcher is
        /// given. The entry is added under the lock before Start, so the thread's removal always
        /// finds it.
        /// </summary>
        public static Guid SetTimeout(Action cb, int delay, Dispatcher dispatcher)
        {
            Guid guid = Guid.NewGuid();
            var thread = new Thread(() =>
            {
                Thread.Sleep(delay);
                // The entry is removed before cb runs, so a ClearTimeout during or after the
                // callback finds nothing and returns.
                lock (_setTimeoutHandles)
                    _setTimeoutHandles.Remove(guid);
                if (dispatcher != null)
                    dispatcher.Invoke(cb);
                else
                    cb();
            });
            lock (_setTimeoutHandles)
                _setTimeoutHandles.Add(guid, thread);
            thread.Start();
            return guid;
        }

        /// <summary>
        /// Ids that are unknown, already fired or Guid.Empty are ignored. Otherwise the sleeping
        /// thread is aborted before it reaches the callback.
        /// </summary>
        public static void ClearTimeout(Guid g)
        {
            lock (_setTimeoutHandles)
            {
                if (!_setTimeoutHandles.ContainsKey(g))
                    return;
                _setTimeoutHandles[g].Abort();
                _setTimeoutHandles.Remove(g);
            }
        }
        #endregion
        /// <summary>
        /// 窗口拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is held, and this check makes sure of
            // that.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // The view's state is read before the record is saved, so the event carries what was
            // shown when OK was pressed.
            var formulaColor = EditorContainer.FormulaView.Context.Foreground;
            string document = EditorContainer.Data.FormulaText;
            double width = EditorContainer.FormulaView.ActualWidth;
            double height = EditorContainer.FormulaView.ActualHeight;
            //把当前公式加入公式记录
            (DataContext as ChemistryEditorWindowBizlogic)?.SaveRecordCommand.Execute();
            // The size is doubled: for example, a 150 x 40 view is reported as 300 x 80.
            ImportFormulaToApp?.Invoke(this, document, formulaColor, width*2, height*2);
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Canceled != null)
            {
                Canceled(this, null);
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// 修改颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnChangeColor_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's own Foreground becomes the formula color, so the palette comes
            // from the buttons' brushes. Only RadioButton1 gets the alternate background.
            var formulaColor = (sender as RadioButton).Foreground;
            EditorContainer.FormulaView.Context.Foreground = formulaColor;            
            if (object.Equals(sender, this.RadioButton1))
            {                
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#8e9ea0");
            }
            else
            {                
                editorGrid.Background = ColorHelper.ConvertToSolidColorBrush("#f7f8fa");
            }
        }

        /// <summary>
        /// 供学生备课环境使用
        /// </summary>
        public void PrepareMode()
        {
            // Switches to keyboard mode and then hides the hand button, leaving no way into hand
            // mode; TeachingMode keeps that button visible.
            SetKeyboardMode();
            this.btnHand.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 供教师授课环境使用
        /// </summary>
        public void TeachingMode()
        {
            SetKeyboardMode();
            this.btnHand.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Used for prepare mode: the keyboard panel stays visible and both mode buttons are
        /// hidden.
        /// </summary>
        private void HideModeControl()
        {
            this.btnKeyboard.Visibility = Visibility.Collapsed;
            this.btnHand.Visibility = Visibility.Collapsed;
            this.plKeyboard.Visibility = Visibility.Visible;
            this.plHand.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Each mode hides its own button and shows the other's, and hand mode turns on ink
        /// collection and stroke handling.
        /// </summary>
        private void SetHandMode()
        {
            this.btnHand.Visibility = Visibility.Collapsed;
            this.btnKeyboard.Visibility = Visibility.Visible;
            this.plHand.Visibility = Visibility.Visible;
            this.plKeyboard.Visibility = Visibility.Collapsed;
            SetInkRecognize();
        }

        private void SetKeyboardMode()
        {
            this.btnKeyboard.Visibility = Visibility.Collapsed;
            this.btnHand.Visibility = Visibility.Visible;
            this.plKeyboard.Visibility = Visibility.Visible;
            this.plHand.Visibility = Visibility.Collapsed;
            // Select mode stops strokes from being collected; the ink handlers stay attached, but
            // PreviewMouseDown then ignores presses.
            SetInkSelect();
        }

        private void BtnHand_Click(object sender, RoutedEventArgs e)
        {
            SetHandMode();
        }

        private void BtnKeyboard_Click(object sender, RoutedEventArgs e)
        {
            SetKeyboardMode();
        }

        private void MainViewBox_Loaded(object sender, RoutedEventArgs e)
        {
            var viewBox = sender as Viewbox;
            var actualWidth = viewBox.ActualWidth;
            var actualHeight = viewBox.ActualHeight;
            System.Console.WriteLine("设置{0} x {1},实际{2} x {3}", viewBox.Width, viewBox.Height, viewBox.ActualWidth, viewBox.ActualHeight);
            // For example, an actual size of 240 x 20 sets Width to 6240 / 20 = 312.
            if (viewBox.ActualWidth == 240 && viewBox.ActualHeight < 26)
            {
                viewBox.Width = 6240.0 / actualHeight;
            }
            // The box height is capped at 35.
            if (actualHeight > 35)
            {
                viewBox.Height = 35;
            }

        }

        /// <summary>
        /// 匹配记录的公式预览(只读)
        /// </summary>
        private void MatchRecordView_Loaded(object sender, RoutedEventArgs e)
        {
            // Record previews are read-only and show the bound FormulaElement's Content. Any other
            // data context gives null text.
            var view = sender as EditorView;
            view.Context.IsEditable = false;
            view.Data.FormulaText = (view.DataContext as Model.FormulaElement)?.Content;
        }

        /// <summary>
        /// 考虑到不同电子白板的分辨率不同，内嵌的FormulaScrollViewer的Height特意采用SystemParameters.PrimaryScreenHeight*ScreenScaleRatio（ScreenScaleRatio为系统缩放比例）
        /// 动态获取屏幕主分辨率：System.Windows.SystemParameters.PrimaryScreenHeight，也就实现了自适应需求。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 获取系统缩放比例
            var width = System.Windows.SystemParameters.PrimaryScreenWidth * TalmeRen.Utilities.ScreenHelper.ScreenScaleRatio;
            var height = System.Windows.SystemParameters.PrimaryScreenHeight * TalmeRen.Utilities.ScreenHelper.ScreenScaleRatio;
            // width is the screen width scaled by the system ratio. At ratio 1.5 and 1920 it takes
            // the first branch: 620 / 1.5 ≈ 413 by 1020 / 1.5 = 680. At 3840 with ratio 2, the
            // divisor is 1.3, giving about 477 by 785. Other wide screens use the 0.1 factor:
            // ratio 1.25 gives divisor 1.025, about 605 by 995.
            if(width <= 1920)
            {
                sampleViewBox.Height = 620 / TalmeRen.Utilities.ScreenHelper.ScreenScaleRatio;
                sampleViewBox.Width = 1020 / TalmeRen.Utilities.ScreenHelper.ScreenScaleRatio;
            }
            // 系统UHD时，对话框尺寸过大
            else if (width == 3840 && width > 1920)
            {
                sampleViewBox.Height = 620 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.3 + 1);
                sampleViewBox.Width = 1020 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.3 + 1);
            }
            else
            {
                sampleViewBox.Height = 620 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.1 + 1);
                sampleViewBox.Width = 1020 / ((ScreenHelper.ScreenScaleRatio - 1) * 0.1 + 1);
            }
        }


        #endregion

    }
}
