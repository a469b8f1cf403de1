/*
 * Hosts a paged drawing board. A page view model supplies PaperCanvas pages, which are placed in
 * pageContainer, and a circular toolbar chooses the tool, color, size, undo and color picker. Each
 * tool choice builds a new PenCanvas in extendContainer; its finished strokes are added to the
 * current page and recorded in that page's history. Its erase events go to a shared PointEraseCore
 * bound to the page shown. The panel slides in and out from above by animating plContainer's
 * margin, and the page can be saved as a JPG.
 */
using TalmeRen.Ink;
using TalmeRen.WritingPaper.Model;
using TalmeRen.WritingPaper.EraseCore;
using TalmeRen.WritingPaper.ViewModel;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TalmeRen.Entity;
using TalmeRen.Enumerates;
using TalmeRen.ColorPicker;
using TalmeRen.Utilities;
using TalmeRen.History.Model;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities.ExEventArgs;

namespace TalmeRen.WritingPaper.UserControls
{
    /// <summary>
    /// UcPaintBoard.xaml 的交互逻辑
    /// </summary>
    public partial class UcPaintBoard : UserControl
    {
        /// <summary>
        /// Writing canvas for the current tool. It is replaced on every tool or size change and is
        /// null until the first tool is chosen, which is why the color and size handlers check it.
        /// </summary>
        PenCanvas penCanvas;
        /// <summary>
        /// Page currently shown in pageContainer; it receives new strokes, undo requests and
        /// erasing.
        /// </summary>
        PaperCanvas ucCurrentPaper;
        /// <summary>
        /// The view model becomes the DataContext. SelectionChanged is subscribed before InitData
        /// so that any selection raised during initialisation reaches the handler.
        /// </summary>
        public UcPaintBoard()
        {
            InitializeComponent();

            WritingPaperVM VM = new WritingPaperVM();
            this.DataContext = VM;

            //页面切换事件监听
            VM.PageControlVM.SelectionChanged += PageControlVM_SelectionChanged;
            VM.PageControlVM.InitData();

            this.Loaded += PaintBoardUserControl_Loaded;
        }

        /// <summary>
        /// Guards that make ShowPaper and HidePaper ignore calls while their own slide animation is
        /// still running.
        /// </summary>
        bool opening = false, closing = false;

        /// <summary>
        /// 工具界面是否开启或关闭
        /// </summary>
        public bool Opened
        {
            get;
            private set;
        }

        /// <summary>
        /// 点击关闭按钮触发
        /// </summary>
        public event EventHandler HideControl;

        /// <summary>
        /// Current ink color and nib size, used whenever a PenCanvas is built; the eraser ignores
        /// the color and draws white.
        /// </summary>
        private Color currentPaintColor { get; set; }
        private double currentPaintSize { get; set; }

        /// <summary>
        /// The panel is hidden and the toolbar wired only after loading, because ActualHeight is
        /// zero before layout has run.
        /// </summary>
        void PaintBoardUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Raising the top by the panel's height and adding the same amount to the bottom keeps
            // the panel's size but places it just above view; e.g. height 600 gives top -600 and
            // bottom +600.
            var thickness = plContainer.Margin;
            //把plContainer容器移位至最顶端
            plContainer.Margin = new Thickness(thickness.Left, -plContainer.ActualHeight, thickness.Right, plContainer.ActualHeight + thickness.Bottom);

            #region 调色板菜单事件监听
            circleToolBar.SliderChanged += CircleToolBar_SliderChanged;
            circleToolBar.ColorChanged += CircleToolBar_ColorChanged;
            circleToolBar.SelectPencil += CircleToolBar_SelectPencil;
            circleToolBar.SelectBrush += CircleToolBar_SelectBrush;
            circleToolBar.SelectInkBrush += CircleToolBar_SelectInkBrush;
            circleToolBar.SelectEraser += CircleToolBar_SelectEraser;
            circleToolBar.UndoOperation += CircleToolBar_UndoOperation;
            circleToolBar.PickerOperation += CircleToolBar_PickerOperation;
            circleToolBar.DragDelta += CircleToolBar_DragDelta;
            #endregion
            //init
            currentPaintSize = 5;
            // Default settings: size 5 selects the _5 pen images, and the color starts black.
            currentPaintColor = Colors.Black;
        }

        /// <summary>
        /// Moves the palette by the drag offset without resizing it: left and top grow by the
        /// change while right and bottom shrink by it. Dragging 10 right and 4 down adds 10 to Left
        /// and 4 to Top and takes them from Right and Bottom.
        /// </summary>
        private void CircleToolBar_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var horizontalChange = e.HorizontalChange;
            var verticalChange = e.VerticalChange;
            //更改plPalette的边距
            var thickness = plPaletteContainer.Margin;
            thickness.Left += horizontalChange;
            thickness.Right -= horizontalChange;
            thickness.Top += verticalChange;
            thickness.Bottom -= verticalChange;
            plPaletteContainer.Margin = thickness;
        }

        #region 工具栏事件
        /// <summary>
        /// Each tool button rebuilds the writing canvas through SetPaint with its own operation
        /// type.
        /// </summary>
        private void CircleToolBar_SelectPencil(object sender, EventArgs e)
        {
            SetPaint(SWOperationType.WritingPaintPen);
        }

        private void CircleToolBar_SelectBrush(object sender, EventArgs e)
        {
            SetPaint(SWOperationType.HighLight);
        }

        private void CircleToolBar_SelectInkBrush(object sender, EventArgs e)
        {
            SetPaint(SWOperationType.BrushPen);
        }

        private void CircleToolBar_SelectEraser(object sender, EventArgs e)
        {
            SetPaint(SWOperationType.Eraser);
        }

        /// <summary>
        /// Builds the pen image URI from a per-tool prefix and the current size, e.g. BrushPen at
        /// size 8 gives maobi_8.png, then recreates the writing canvas. The eraser always gets
        /// white instead of the current color.
        /// </summary>
        private void SetPaint(SWOperationType type)
        {
            string penfile = string.Empty;

            switch (type)
            {
                case SWOperationType.WritingPaintPen:
                    penfile = $"pack://application:,,,/TalmeRen.WritingPaper;component/Images/pencil_{currentPaintSize}.png";
                    break;
                case SWOperationType.BrushPen:
                    penfile = $"pack://application:,,,/TalmeRen.WritingPaper;component/Images/maobi_{currentPaintSize}.png";
                    break;
                case SWOperationType.HighLight:
                    penfile = $"pack://application:,,,/TalmeRen.WritingPaper;component/Images/youhuabi_{currentPaintSize}.png";
                    break;
                case SWOperationType.Eraser:
                    penfile = $"pack://application:,,,/TalmeRen.WritingPaper;component/Images/eraser_{currentPaintSize}.png";
                    break;
            }

            if (type == SWOperationType.Eraser)
                InitWritingCanvas(currentPaintSize, Colors.White, type, penfile);
            else
                InitWritingCanvas(currentPaintSize, currentPaintColor, type, penfile);
        }

        /// <summary>
        /// Undo acts on the history of the page currently shown, so a page must already have been
        /// selected.
        /// </summary>
        private void CircleToolBar_UndoOperation(object sender, EventArgs e)
        {
            ucCurrentPaper.HistoryManager.Undo();
        }

        /// <summary>
        /// Opens the touch color picker seeded with the current color. Only on OK is the color
        /// stored and pushed to a live non-eraser canvas, without rebuilding that canvas.
        /// </summary>
        private void CircleToolBar_PickerOperation(object sender, EventArgs e)
        {
            WinTouchColorPicker wcPicker = new WinTouchColorPicker(currentPaintColor);
            if (wcPicker.ShowDialog() == true)
            {
                currentPaintColor = wcPicker.pickingColor;

                if (penCanvas != null && penCanvas.PenType != SWOperationType.Eraser)
                {
                    penCanvas.UpdateRenderAttributes(currentPaintSize, currentPaintColor);
                }
            }
        }
        /// <summary>
        /// 调色板颜色发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CircleToolBar_ColorChanged(object sender, object e)
        {
            // The argument is read as an #AARRGGBB string, two hex digits per byte once the '#' is
            // stripped; e.g. #FF102030 gives alpha 255, red 16, green 32, blue 48. Fewer than
            // eight digits make Substring throw. Nothing is stored while no canvas exists.
            if (penCanvas != null)
            {
                string colorLevel = e.ToString().Replace("#", string.Empty);
                byte a = (byte)Convert.ToUInt32(colorLevel.Substring(0, 2), 16);
                byte r = (byte)Convert.ToUInt32(colorLevel.Substring(2, 2), 16);
                byte g = (byte)Convert.ToUInt32(colorLevel.Substring(4, 2), 16);
                byte b = (byte)Convert.ToUInt32(colorLevel.Substring(6, 2), 16);

                Color ink = Color.FromArgb(a, r, g, b);
                currentPaintColor = ink;

                // An eraser keeps drawing white, so only pen tools receive the new color.
                if (penCanvas.PenType != SWOperationType.Eraser)
                {
                    penCanvas.UpdateRenderAttributes(currentPaintSize, currentPaintColor);
                }
            }
        }
        /// <summary>
        /// 调色板笔尖发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CircleToolBar_SliderChanged(object sender, object e)
        {
            // The argument is parsed as an integer. An unchanged size does nothing; otherwise the
            // current tool's canvas is rebuilt so that it loads the image file for the new size.
            var size = int.Parse(e.ToString());
            if (currentPaintSize != size)
            {
                currentPaintSize = size;
                if (penCanvas != null)
                    SetPaint(penCanvas.PenType);
            }
        }
        #endregion

        /// <summary>
        /// Passes the page's undo availability on to the toolbar's undo button.
        /// </summary>
        private void UcCurrentPaper_UndoEventEnable(bool enable)
        {
            circleToolBar.UndoEventEnable(enable);
        }

        /// <summary>
        /// 页面改变事件触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageControlVM_SelectionChanged(object sender, object e)
        {
            // Only one page is shown at a time: the container is emptied before the new
            // PaperCanvas is added.
            pageContainer.Children.Clear();
            var scanvas = e as PaperCanvas;
            pageContainer.Children.Add(scanvas);

            //释放上一页面的事件
            if (ucCurrentPaper != null)
            {
                ucCurrentPaper.UndoEventEnable -= UcCurrentPaper_UndoEventEnable;
            }
            //监听新页面的事件
            ucCurrentPaper = scanvas;
            // Removing before adding leaves exactly one subscription even if the page was already
            // subscribed. RefreshUndoEnable then brings the toolbar in line with the new page's
            // history.
            ucCurrentPaper.UndoEventEnable -= UcCurrentPaper_UndoEventEnable;
            ucCurrentPaper.UndoEventEnable += UcCurrentPaper_UndoEventEnable;
            ucCurrentPaper.RefreshUndoEnable();

            //注：sender为pageControlVM
            var pageControlVM = sender as PageControlVM;
            //加载了最后一页，显示增加
            if (pageControlVM.LstPageVM.Count == pageControlVM.PageNumber)
            {
                // PageNumber equal to the page count means the last page is shown: with 3 pages,
                // page 3 shows the add-page button and page 2 shows next. The two buttons are
                // never visible together.
                btnAddPage.Visibility = Visibility.Visible;
                btnNext.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnAddPage.Visibility = Visibility.Collapsed;
                btnNext.Visibility = Visibility.Visible;
            }
        }

        #region 笔迹画布
        /// <summary>
        /// 初始化书写画布
        /// </summary>
        /// <param name="penSize"></param>
        /// <param name="penColor"></param>
        /// <param name="type"></param>
        /// <param name="penfile"></param>
        private void InitWritingCanvas(double penSize, Color penColor, SWOperationType type, string penfile)
        {
            // Release clears extendContainer and detaches the previous canvas's handlers, so only
            // one PenCanvas is present and listened to.
            Release();

            var imageSource = new BitmapImage(new Uri(penfile));
            extendContainer.Children.Add(penCanvas = new PenCanvas(penSize, penColor, type, penfile, imageSource));

            // For the eraser, the pen image also becomes the cursor, with its hotspot at the image
            // centre; e.g. a 40 by 40 image gives hotspot 20,20.
            if (type == SWOperationType.Eraser)
            {
                //橡皮鼠标经笔画画布描出，若是，则切换成橡皮光标状态
                var penCursor = Utility.CursorHelper.CreateCursor(new BitmapImage(new Uri(penfile)), (int)imageSource.Width / 2, (int)imageSource.Height / 2);
                this.penCanvas.CustomCursor = penCursor;
            }

            // Release detaches exactly this set of handlers, so any handler added here must also
            // be removed there.
            penCanvas.ChangeToEraser += PenCanvas_ChangeToEraser;
            penCanvas.EraseEnd += PenCanvas_EraseEnd;
            penCanvas.EraseStarted += PenCanvas_EraseStarted;
            penCanvas.Eraseing += PenCanvas_Eraseing;
            penCanvas.EraserChanged += PenCanvas_EraserChanged;
            penCanvas.WritingStarted += PenCanvas_WritingStarted;
            penCanvas.WritingVerified += PenCanvas_WritingVerified;
            penCanvas.Writing += PenCanvas_Writing;
            penCanvas.ColletedStroke += PenCanvas_ColletedStroke;
            penCanvas.WritingEnd += PenCanvas_WritingEnd;
        }

        /// <summary>
        /// Turns hit testing on the page controls back on once a stroke ends, reversing the block
        /// set when writing was verified.
        /// </summary>
        private void PenCanvas_WritingEnd(object sender, StylusHandleEventArgs e)
        {
            this.PageControlTools.IsHitTestVisible = true;
        }

        /// <summary>
        /// A finished stroke becomes a page element and is recorded in that page's history under
        /// the new element's ID, the same history the toolbar's undo acts on.
        /// </summary>
        private void PenCanvas_ColletedStroke(object sender, StylusHandleEventArgs e)
        {
            PaintPenStroke ppenStroke = e.PenStroke as PaintPenStroke;
            var item = ucCurrentPaper.AddPaintPenElement(ppenStroke);
            //添加历史记录
            var objrecord = new ObjRecord();
            objrecord.NewObj = item.ID;
            ucCurrentPaper.HistoryManager.Add(objrecord);
        }

        private void PenCanvas_Writing(object sender, StylusHandleEventArgs e)
        {
        }

        /// <summary>
        /// While a stroke is in progress the page controls ignore hit testing, so a stroke passing
        /// over them does not trigger them.
        /// </summary>
        private void PenCanvas_WritingVerified(object sender, StylusHandleEventArgs e)
        {
            this.PageControlTools.IsHitTestVisible = false;
        }

        private void PenCanvas_WritingStarted(object sender, StylusHandleEventArgs e)
        {
        }

        /// <summary>
        /// Switching to erasing hooks the EraserCanvas carried in the event args to
        /// extendContainer; PenCanvas_EraseEnd unhooks it again.
        /// </summary>
        private void PenCanvas_ChangeToEraser(object sender, StylusHandleEventArgs e)
        {
            (e.Obj as EraserCanvas).HookStylus(extendContainer);
        }

        /// <summary>
        /// Here the sender itself is the EraserCanvas; it is unhooked before the erase core
        /// finishes the pass.
        /// </summary>
        private void PenCanvas_EraseEnd(object sender, EraserHandleEventArgs e)
        {
            (sender as EraserCanvas).UnhookStylus(extendContainer);
            eraserCore?.OnEraseEnd(e);
        }

        /// <summary>
        /// 橡皮核心
        /// </summary>
        private PointEraseCore eraserCore;

        /// <summary>
        /// The core is created on the first erase and reused afterwards. The page is reassigned on
        /// every start, so a page switch between erases is followed.
        /// </summary>
        private void PenCanvas_EraseStarted(object sender, EraserHandleEventArgs e)
        {
            // The palm erases the strokes of the page shown at erase start.
            if (eraserCore == null)
                eraserCore = new PointEraseCore();
            eraserCore.SetErasePage(ucCurrentPaper);
            eraserCore.OnEraseStarted(e);
        }

        /// <summary>
        /// Progress and change events that arrive before any erase start has created the core are
        /// dropped by the null check.
        /// </summary>
        private void PenCanvas_Eraseing(object sender, EraserHandleEventArgs e)
        {
            eraserCore?.OnEraseing(e);
        }

        private void PenCanvas_EraserChanged(object sender, EraserHandleEventArgs e)
        {
            eraserCore?.OnEraseChanged(e);
        }

        /// <summary>
        /// Empties the extension panel, sets its hit testing and detaches from the current canvas
        /// every handler that InitWritingCanvas attached. penCanvas still refers to the old canvas
        /// until a new one is assigned.
        /// </summary>
        private void Release(bool isHitTest = true, bool isClearSelection = true)
        {
            //清理插件面板
            this.extendContainer.Children.Clear();
            this.extendContainer.IsHitTestVisible = isHitTest;

            if (penCanvas != null)
            {
                penCanvas.ChangeToEraser -= PenCanvas_ChangeToEraser;
                penCanvas.EraseEnd -= PenCanvas_EraseEnd;
                penCanvas.EraseStarted -= PenCanvas_EraseStarted;
                penCanvas.Eraseing -= PenCanvas_Eraseing;
                penCanvas.EraserChanged -= PenCanvas_EraserChanged;
                penCanvas.WritingStarted -= PenCanvas_WritingStarted;
                penCanvas.WritingVerified -= PenCanvas_WritingVerified;
                penCanvas.Writing -= PenCanvas_Writing;
                penCanvas.ColletedStroke -= PenCanvas_ColletedStroke;
                penCanvas.WritingEnd -= PenCanvas_WritingEnd;
            }
        }
        #endregion

        /// <summary>
        /// Slides the panel down from just above view to top and bottom margins of zero over 500
        /// ms. The start is recomputed from ActualHeight rather than the current margin; e.g.
        /// height 600 animates top from -600 to 0.
        /// </summary>
        public void ShowPaper()
        {
            if (opening)
                return;

            opening = true;

            ThicknessAnimation animation = new ThicknessAnimation();

            var currentThickness = plContainer.Margin;

            var newMargin = new Thickness(currentThickness.Left, 0, currentThickness.Right, 0);

            animation.From = new Thickness(currentThickness.Left, -plContainer.ActualHeight, currentThickness.Right, plContainer.ActualHeight);

            animation.To = newMargin;
            animation.Duration = new TimeSpan(0, 0, 0, 0, 500);

            Storyboard.SetTarget(animation, plContainer);

            Storyboard.SetTargetProperty(animation, new PropertyPath("Margin"));

            var story = new Storyboard();
            story.Children.Add(animation);
            // Stopping the storyboard drops the animated value, so the final margin is assigned
            // explicitly afterwards to keep the panel in place.
            story.Completed += (obj, args) =>
            {
                this.opening = false;
                Opened = true;
                story.Stop();
                story.Children.Clear();
                story = null;
                plContainer.Margin = newMargin;
            };

            story.Begin();
        }

        /// <summary>
        /// Slides the panel from its current margin back above view. HideControl is raised at once,
        /// before the 500 ms animation ends, and Opened turns false only on completion.
        /// </summary>
        public void HidePaper()
        {
            if (closing)
                return;
            closing = true;

            ThicknessAnimation animation = new ThicknessAnimation();

            var currentThickness = plContainer.Margin;

            var newMargin = new Thickness(currentThickness.Left, -plContainer.ActualHeight, currentThickness.Right, plContainer.ActualHeight);

            animation.From = currentThickness;
            animation.To = newMargin;
            animation.Duration = new TimeSpan(0, 0, 0, 0, 500);

            Storyboard.SetTarget(animation, plContainer);

            Storyboard.SetTargetProperty(animation, new PropertyPath("Margin"));

            var story = new Storyboard();
            story.Children.Add(animation);
            story.Completed += (obj, args) =>
            {
                Opened = false;
                closing = false;
                story.Stop();
                story.Children.Clear();
                story = null;
                plContainer.Margin = newMargin;
            };

            story.Begin();

            HideControl?.Invoke(this, null);
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            HidePaper();
        }
        /// <summary>
        /// Saves pageContainer as a JPG named by the current local time in a folder the user picks;
        /// a cancelled or empty choice saves nothing.
        /// </summary>
        private void SaveImage_Click(object sender, RoutedEventArgs e)
        {
            #region jpg
            string strFolder = IOHelper.Instance.FolderBrowserDialog("请选择保存位置");

            if (!string.IsNullOrEmpty(strFolder))
            {
                IOHelper.Instance.CreateDir(strFolder);

                // The work is queued on a task but marshalled back to the UI thread, since
                // rendering the visual and showing message boxes need the dispatcher.
                Task.Factory.StartNew(() =>
                  {
                      try
                      {
                          Application.Current.Dispatcher.Invoke(() =>
                      {
                          string filePath = IOHelper.Instance.CombinePath(strFolder, DateTime.Now.ToString("yyyy_MM_dd hh_mm_ss") + ".jpg");

                          // The image uses the size pageContainer is laid out at, so it captures
                          // only the page currently shown.
                          ImageHelper.Instance.SaveVisualToImage(pageContainer, pageContainer.ActualWidth.ToInt32(), pageContainer.ActualHeight.ToInt32(), filePath, ImageHelper.ImageFormat.Jpg);
                          ShowMessageBox.Show("保存成功！");
                      });
                      }
                      catch (Exception ex)
                      {
                          // Any exception from saving is reported to the user on the UI thread.
                          Application.Current.Dispatcher.Invoke(() => ShowMessageBox.Show("保存失败！" + ex.Message));
                      }
                  });

            }
            #endregion
        }
    }
}
