/*
 * Scratch paper control with pages, input overlays and a sliding board. pageContainer shows the
 * PaperCanvas that PageControlVM selects. extendContainer holds at most one input overlay at a
 * time: a PenCanvas, a PointEraserCanvas or a CircleEraseCanvas. Each mode switch first calls
 * Release, which removes the overlay and detaches the pen or point-eraser handlers. Collected
 * strokes are added to the current page. Point erasing runs through a shared PointEraseCore, and
 * circle erasing removes strokes by ID. ShowPaper and HidePaper slide mainBoard in and out by
 * animating its Margin, with flags that ignore calls made while an animation runs.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using TalmeRen.Enumerates;
using TalmeRen.Ink;
using TalmeRen.Ink.Helper;
using TalmeRen.WritingPaper.ViewModel;
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.WritingPaper.EraseCore;
using TalmeRen.WritingPaper.Model;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace TalmeRen.WritingPaper.UserControls
{
    /// <summary>
    ///     交互逻辑
    /// </summary>
    public partial class UcScratchPaper : UserControl
    {
        #region -- UseToolBar  --
        /// <summary>
        /// In this class it is read only by the Loaded handler, which shows the bottom toolbar when
        /// it is true and never hides it.
        /// </summary>
        public static readonly DependencyProperty UseToolBarProperty = DependencyProperty.Register("UseToolBar",typeof(bool),typeof(UcScratchPaper), new PropertyMetadata(false));

        
        public bool UseToolBar
        {
            get { return (bool)GetValue(UseToolBarProperty); }
            set { SetValue(UseToolBarProperty, value); }
        }
        #endregion

        #region --DefaultValues --
        /// <summary>
        /// Public fields read by the Loaded handler and the pen button, so they must be set before
        /// the control loads to pick the starting mode and pen.
        /// </summary>
        public double defaultPenSize = 3;
        public Color defaultPenColor = Colors.Red;

        public SWOperationType defaultPaperMode = SWOperationType.PencilMode;
        #endregion

        /// <summary>
        /// Raised with a null sender and null args each time the pen canvas reports that writing
        /// started.
        /// </summary>
        public event EventHandler<object> WritingStarted;

    public UcScratchPaper()
        {
            InitializeComponent();
            WritingPaperVM writingPaperVM = new WritingPaperVM();

            this.DataContext = writingPaperVM;
            // The handler is attached before InitData, so any selection InitData raises already
            // fills pageContainer and sets ucCurrentPaper.
            writingPaperVM.PageControlVM.SelectionChanged += PageControlVM_SelectionChanged;
            writingPaperVM.PageControlVM.InitData();
            this.Loaded += ScratchPaperUserControl_Loaded;
        }


        private void ScratchPaperUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (UseToolBar)
            {
                bottomToolBar.Visibility = Visibility.Visible;
            }
            var oldMargin = mainBoard.Margin;
            // Moves mainBoard up by its own ActualHeight and grows the bottom margin by that
            // height plus 70, so the board starts out of place until ShowPaper animates it to top
            // 0.
            mainBoard.Margin = new Thickness(oldMargin.Left, -mainBoard.ActualHeight, oldMargin.Right, mainBoard.ActualHeight + oldMargin.Bottom+ 70);

            // Select, cross and comment modes all just release the overlays; BPen and fountain
            // modes set up nothing, so no input overlay is added.
            switch (defaultPaperMode)
            {
                case SWOperationType.SelectMode:
                case SWOperationType.CrossMode:
                case SWOperationType.CommentMode:
                   
                   SelectMode();
                    break;
                case SWOperationType.CircleEraserMode:
                    
                    CircleEraseMode();
                    break;
                case SWOperationType.EraserMode:
                    EraseMode();
                    break;
                case SWOperationType.PencilMode:
                    PencilMode(defaultPenSize, defaultPenColor);
                    break;
                case SWOperationType.SoftPenMode:
                     SoftPenMode(defaultPenSize, defaultPenColor);
                    break;
                case SWOperationType.BPen:
                case SWOperationType.FountainMode:
                    break;
            }
        }

        
        /// <summary>
        ///     切换页数，修改当前活动状态页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageControlVM_SelectionChanged(object sender, object e)
        {
            // Only one page is shown at a time, and ucCurrentPaper follows it, so new strokes,
            // erasing and Clean act on the newly selected page.
            pageContainer.Children.Clear();
            PaperCanvas currPaper = e as PaperCanvas;
            pageContainer.Children.Add(currPaper);

            ucCurrentPaper = currPaper;
            // The circle eraser keeps the page it was built with, so it is rebuilt for the new
            // page; the pen and point eraser read ucCurrentPaper at use time and need no rebuild.
            if (extendContainer.Children.OfType<CircleEraseCanvas>().Any())
            {
                InitCircleEraser();
            }
            
            PageControlVM pageControlVM = sender as PageControlVM;
            // On the last page, e.g. page 3 of 3, the add-page button replaces the next button;
            // otherwise the next button shows.
            if (pageControlVM.LstPageVM.Count == pageControlVM.PageNumber)
            {
                btnAddPage.Visibility = Visibility.Visible;
                btnNext.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnAddPage.Visibility = Visibility.Collapsed;
                btnNext.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Target of stroke collection, erasing and Clean; null until the first selection change.
        /// </summary>
        private PaperCanvas ucCurrentPaper;

        #region -- Writing mode  --

        /// <summary>
        /// These references remain after Release clears the container, so Release can detach their
        /// handlers on the next switch.
        /// </summary>
        PenCanvas penCanvas;
        PointEraserCanvas pointEraserCanvas;

        private void InitWritingCanvas(double penSize, Color penColor, SWOperationType type)
        {
            // Releasing first means at most one overlay and no duplicate subscriptions when the
            // same mode is chosen twice.
            Release(true, true);

            extendContainer.Children.Add(penCanvas = new PenCanvas(penSize, penColor, type));
            penCanvas.ChangeToEraser += PenCanvas_ChangeToEraser;
            penCanvas.WritingStarted += PenCanvas_WritingStarted;
            penCanvas.WritingVerified += PenCanvas_WritingVerified;
            penCanvas.Writing += PenCanvas_Writing;
            penCanvas.ColletedStroke += PenCanvas_ColletedStroke;
            penCanvas.WritingEnd += PenCanvas_WritingEnd;
            
            penCanvas.EraseStarted += PenCanvas_EraseStarted;
            penCanvas.Eraseing += PenCanvas_Eraseing;
            penCanvas.EraseEnd += PenCanvas_EraseEnd;
            penCanvas.EraserChanged += PenCanvas_EraserChanged;
        }

        private void PenCanvas_EraserChanged(object sender, EraserHandleEventArgs e)
        {
            // Before any erase has started eraserCore is null, and the change is ignored.
            eraserCore?.OnEraseChanged(e);
        }

        private void PenCanvas_EraseEnd(object sender, EraserHandleEventArgs e)
        {
            // The pen canvas's own end comes from the palm eraser ring that ChangeToEraser hooked.
            (sender as EraserCanvas).UnhookStylus(extendContainer);
            eraserCore?.OnEraseEnd(e);
        }

        private void PenCanvas_Eraseing(object sender, EraserHandleEventArgs e)
        {
            eraserCore?.OnEraseing(e);
        }
        
        /// <summary>
        /// 橡皮核心
        /// </summary>
        private PointEraseCore eraserCore;

        private void PenCanvas_EraseStarted(object sender, EraserHandleEventArgs e)
        {
            // Created lazily on the first erase and reused afterwards; the page is set at every
            // start, so erasing follows page switches.
            if (eraserCore == null)
            {
                eraserCore = new PointEraseCore();
            }

            eraserCore.SetErasePage(ucCurrentPaper);
            eraserCore.OnEraseStarted(e);
            
        }

        private void PenCanvas_WritingEnd(object sender, StylusHandleEventArgs e)
        {
            // Re-enables the page controls that were disabled once writing was verified.
            PageControlTools.IsHitTestVisible = true;
        }

        private void PenCanvas_ColletedStroke(object sender, StylusHandleEventArgs e)
        {
            // Each finished stroke goes to the page current at that moment.
            ucCurrentPaper.AddStrokeElement(e.PenStroke);
        }

        private void PenCanvas_Writing(object sender, StylusHandleEventArgs e)
        {
            
        }

        private void PenCanvas_WritingVerified(object sender, StylusHandleEventArgs e)
        {
            // Page controls stop taking hits while a verified stroke is in progress, so they
            // cannot react mid-stroke.
            PageControlTools.IsHitTestVisible = false;
        }

        private void PenCanvas_WritingStarted(object sender, StylusHandleEventArgs e)
        {
            WritingStarted?.Invoke(null, null);
        }

        private void PenCanvas_ChangeToEraser(object sender, StylusHandleEventArgs e)
        {
            (e.Obj as EraserCanvas).HookStylus(extendContainer);
        }

        private void pointEraserCanvas_EraseEnd(object sender, EraserHandleEventArgs e)
        {
            EraserCanvas eraser = sender as EraserCanvas;
            // The stylus handlers are removed one by one here rather than through UnhookStylus.
            extendContainer.PreviewStylusDown -= eraser.OnStylusDown;
            extendContainer.PreviewStylusMove -= eraser.OnStylusMove;
            extendContainer.PreviewStylusUp -= eraser.OnStylusUp;
            extendContainer.StylusLeave -= eraser.OnStylusLeave;
            // Passes the end to the core only after the stylus handlers are detached.
            eraserCore?.OnEraseEnd(e);
        }

        /// <summary>
        /// 清理插件面板，并解除书写画布和点橡皮的事件
        /// </summary>
        private void Release(bool isHitTest = true, bool isClearSelection = true)
        {
            // Removing the children also drops any circle eraser, whose EraseEnd handler is not
            // detached here.
            extendContainer.Children.Clear();
            // Callers in this class always pass true, so extendContainer stays hit-testable in
            // every mode.
            extendContainer.IsHitTestVisible = isHitTest;

            if (penCanvas != null)
            {
                penCanvas.ChangeToEraser -= PenCanvas_ChangeToEraser;
                penCanvas.WritingStarted -= PenCanvas_WritingStarted;
                penCanvas.WritingVerified -= PenCanvas_WritingVerified;
                penCanvas.Writing -= PenCanvas_Writing;
                penCanvas.ColletedStroke -= PenCanvas_ColletedStroke;
                penCanvas.WritingEnd -= PenCanvas_WritingEnd;
                penCanvas.EraseStarted -= PenCanvas_EraseStarted;
                penCanvas.Eraseing -= PenCanvas_Eraseing;
                penCanvas.EraseEnd -= PenCanvas_EraseEnd;
                penCanvas.EraserChanged -= PenCanvas_EraserChanged;
            }

            if (pointEraserCanvas != null)
            {
                pointEraserCanvas.EraseStarted -= PenCanvas_EraseStarted;
                pointEraserCanvas.Eraseing -= PenCanvas_Eraseing;
                pointEraserCanvas.EraseEnd -= pointEraserCanvas_EraseEnd;
                pointEraserCanvas.EraserChanged -= PenCanvas_EraserChanged;
                pointEraserCanvas.UnhookStylus(extendContainer);
            }
        }

        #endregion

        #region -- EraseMode --

        /// <summary>
        /// 点橡皮：擦除经 eraserCore 作用于当前页，笔的四个事件在一次擦除结束时解除
        /// </summary>
        private void InitPointEraser()
        {
            Release(true, true);
            // Shares the start, progress and change handlers with the pen canvas, but uses its own
            // EraseEnd handler, which unhooks the stylus.
            extendContainer.Children.Add(pointEraserCanvas = new PointEraserCanvas(new EraserInfo { Width = 50, Height = 85 }));
            pointEraserCanvas.EraseStarted += PenCanvas_EraseStarted;
            pointEraserCanvas.Eraseing += PenCanvas_Eraseing;
            pointEraserCanvas.EraseEnd += pointEraserCanvas_EraseEnd;
            pointEraserCanvas.EraserChanged += PenCanvas_EraserChanged;
            // Input is hooked on extendContainer, not on the eraser canvas itself.
            pointEraserCanvas.HookInput(extendContainer);
        }

        private void InitCircleEraser()
        {
            Release(true, true);
            // Bound to the page current at this moment; PageControlVM_SelectionChanged rebuilds it
            // when the page changes.
            CircleEraseCanvas eraseCanvas = new CircleEraseCanvas(ucCurrentPaper);
            eraseCanvas.EraseEnd += CircleErase_EraseEnd;
            extendContainer.Children.Add(eraseCanvas);
        }

        private void CircleErase_EraseEnd(object sender, object e)
        {
            // The list holds each hit ID once and may be empty.
            List<Guid> guidList = e as List<Guid>;

            ucCurrentPaper.RemoveStrokeElementByID(guidList);
        }

        #endregion

        #region --Methods --

        public void SelectMode()
        {
            // Leaves no overlay in extendContainer.
            Release(true, true);
            
        }

        /// <summary>
        /// 画笔模式
        /// </summary>
        public void PencilMode(double penSize, Color penColor)
        {
            InitWritingCanvas(penSize, penColor, SWOperationType.PencilMode);
            
        }

        public void SoftPenMode(double penSize, Color penColor)
        {
            InitWritingCanvas(penSize, penColor, SWOperationType.SoftPenMode);
         
        }

        /// <summary>
        /// 更新画笔颜色,画笔大小
        /// </summary>
        /// <param name="penSize"></param>
        /// <param name="penColor"></param>
        public void UpdatePen(double penSize, Color penColor)
        {
            // Applies only to the last pen canvas created, and does nothing if none exists yet.
            penCanvas?.UpdateRenderAttributes(penSize, penColor);
        }

        public void EraseMode()
        {
            InitPointEraser();
        }

        /// <summary>
        /// 圆弧擦除模式
        /// </summary>
        public void CircleEraseMode()
        {
            InitCircleEraser();
        }

        #endregion

        #region -- PublicMethods  --

        /// <summary>
        /// 清空全部擦除
        /// </summary>
        public void Clean()
        {
            // Acts only on the current page, which must have been selected first.
            ucCurrentPaper.ClearAll();
        }

        /// <summary>
        /// 是否已经打开
        /// </summary>
        public bool Opened { get; private set; }

        /// <summary>
        /// Each flag blocks repeat calls of its own method until that animation completes.
        /// </summary>
        bool opening = false;
        bool closing = false;

        /// <summary>
        /// 打开
        /// </summary>
        public void ShowPaper()
        {
            if (opening) return;
            opening = true;
            
            ThicknessAnimation animation = new ThicknessAnimation();
            Thickness oldThickness = mainBoard.Margin;
            // Open position: top 0 with a bottom margin of 124.
            Thickness newThickness = new Thickness(oldThickness.Left, 0, oldThickness.Right, 124);
            // The start is built from the board's height rather than the current margin, so
            // opening always begins from the hidden position.
            animation.From = new Thickness(oldThickness.Left, -mainBoard.ActualHeight, oldThickness.Right, mainBoard.ActualHeight + 124);
            animation.To = newThickness;
            animation.Duration = new TimeSpan(0, 0, 0, 0, 500);
            Storyboard.SetTarget(animation, mainBoard);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Margin"));
            Storyboard story = new Storyboard();
            story.Children.Add(animation);
            story.Completed += (obj, args) =>
            {
                opening = false;
                Opened = true;
                // end the storyboard
                story.Stop();
                // clean the storyboard
                story.Children.Clear();
                story = null;

                // Stopping the storyboard removes the animated value, so the final margin is set
                // as a local value or the board would jump back.
                mainBoard.Margin = newThickness;

            };
            story.Begin();
        }
        
        /// <summary>
        /// 关闭自己
        /// </summary>
        public void HidePaper()
        {
            if (closing) return;
            closing = true;
            ThicknessAnimation animation = new ThicknessAnimation();
            Thickness oldThickness = mainBoard.Margin;
            // The animation starts from the current margin, so closing also works after the board
            // has been dragged.
            Thickness newThickness = new Thickness(oldThickness.Left, -mainBoard.ActualHeight, oldThickness.Right, mainBoard.ActualHeight +124+70);
            animation.From = oldThickness;
            animation.To = newThickness;
            animation.Duration = new TimeSpan(0, 0, 0, 0, 500);
            Storyboard.SetTarget(animation, mainBoard);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Margin"));
            Storyboard story = new Storyboard();
            story.Children.Add(animation);
            story.Completed += (obj, args) =>
            {
                Opened = false;
                closing = false;
                // end the storyboard
                story.Stop();
                // clean the storyboard
                story.Children.Clear();
                story = null;

                // Same reason as in ShowPaper: once the storyboard stops, the closed margin must
                // remain as a local value.
                mainBoard.Margin = newThickness;

            };
            story.Begin();
        }
        #endregion
        #region --button event  --

        private void Pen_Click(object sender, RoutedEventArgs e)
        {
            // Always uses the default pen values, not values given earlier to UpdatePen.
            PencilMode(defaultPenSize, defaultPenColor);
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            SelectMode();
        }

        private void Erase_Click(object sender, RoutedEventArgs e)
        {
            EraseMode();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            HidePaper();
        }

        #endregion

        private void PaperThumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            
        }

        private void PaperThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            double y = e.VerticalChange;
            Thickness margin = mainBoard.Margin;
            // Top and bottom shift by the same amount in opposite directions, so the board's
            // height stays the same.
            Thickness newMargin = new Thickness(margin.Left, margin.Top + y, margin.Right, margin.Bottom - y);
            // The board cannot be dragged below its open position: with top at -10, a drag of +15
            // gives 5 and is ignored.
            if (newMargin.Top <= 0)
            {
                mainBoard.Margin = newMargin;
                mainBoard.InvalidateMeasure();
            }
            // Marking the event handled keeps it from bubbling to other handlers.
            e.Handled = true;
        }

        private void PaperThumb_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            
        }
    }
}
