using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Common.Helpers;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.UI.MainWindows;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.SmallTools.UI.MainWindow;
using TalmeRen.Utilities;
using TalmeRen.WritingPaper.UserControls;

namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// 授课工具栏命令：撤销重做、笔和橡皮、小工具、屏幕模式
    /// </summary>
    public partial class ToolBarVM : NotificationObject
    {
        #region 撤销、重做

        private void UndoExecuted()
        {
            // Like most commands here, open popups are closed before acting.
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.HistoryHelper.Undo();
        }

        private void RedoExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.HistoryHelper.Redo();
        }

        #endregion

        #region 笔、橡皮、全选

        private void PencilExecuted()
        {
            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.Pen);
            IsCheckedPenMode = true;
        }

        private void SoftPenExecuted()
        {
            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.SoftPen);
            IsCheckedPenMode = true;
        }

        /// <summary>
        /// Like SelectorExecuted: the current eraser title picks the eraser ("圈擦" the circle
        /// eraser, any other the point eraser).
        /// </summary>
        private void EraserExecuted()
        {
            ServiceRegistry.DesignerMode.SetOperationType(EraserTitle == "圈擦" ? SWOperationType.CircleEraser : SWOperationType.PointEraser);
            IsCheckedEraser = true;
        }

        private void CircleEraserExecuted()
        {
            // The title is kept so that a later plain Eraser command picks this eraser again.
            EraserTitle = "圈擦";
            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.CircleEraser);
            IsCheckedEraser = true;
        }

        private void PointEraserExecuted()
        {
            EraserTitle = "点擦";
            ServiceRegistry.DesignerMode.SetOperationType(SWOperationType.PointEraser);
            IsCheckedEraser = true;
        }

        private void ShowEraserSettingViewExecuted(object obj)
        {
            // Only a true parameter opens the settings view; any other value leaves it as it is
            // rather than closing it.
            if (obj.ToBool())
            {
                IsShowEraserSettingView = true;
            }
        }

        private void AllSelectionExecuted()
        {
            // Switches to the selector tool before selecting every item.
            DesignerMode.ExecuteSelector();
            ServiceRegistry.SelectionService.SelectAll();
        }

        /// <summary>
        /// The parameter is the colour's text, for example "#FFFF0000".
        /// </summary>
        private void ChangedPenColorExecuted(object color)
        {
            // Null leaves the colour unchanged. Otherwise the new colour is pushed to the renderer
            // with the current pen size.
            if (color == null)
                return;
            PenColor = color.ToString().ConvertToColor();
            ServiceRegistry.DesignerMode.UpdateRenderAttributes(DblPenSize, PenColor);
        }

        private void ChangedPenSizeExecuted()
        {
            NewBrushDblPenSize();
        }

        private void MoreToolsExecuted()
        {
            IsShowMoreView = !IsShowMoreView;
        }

        private void OpenTeachingChildToolBarPanelExecuted(object toolBar)
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            // A parameter that is not a TeachingToolBar reaches the callback as null.
            OpenChildToolBarPanelCallback?.Invoke(toolBar as TeachingToolBar);
        }

        #endregion

        #region 白板、画板、草稿纸

        private void ShowEasyBoardExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.WinBase.ShowEasyBoard();
        }

        /// <summary>
        /// 草稿纸：已打开则收起，否则展开
        /// </summary>
        private void ScratchExecuted()
        {
            // Does nothing when no scratch paper is registered.
            var pad = ServiceRegistry.Get<ElementManager>().Get<UcScratchPaper>();
            if (pad == null)
                return;
            if (pad.Opened)
                pad.HidePaper();
            else
                pad.ShowPaper();
        }

        /// <summary>
        /// 画板：放到第三方扩展层上，关闭时移除
        /// </summary>
        private void ShowPaintBoardExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            var panel = ServiceRegistry.Get<ElementManager>().Get<ThirdpartyExtendPanel>();
            // Only one paint board at a time: a request while one is on the panel does nothing.
            if (panel == null || panel.Children.OfType<UcPaintBoard>().Any())
                return;
            var paintBoard = new UcPaintBoard();
            // The board slides in once it is laid out, since its height is known only then.
            paintBoard.Loaded += (s, e) => paintBoard.ShowPaper();
            // Removing the board on HideControl is what lets a later request open a new one.
            paintBoard.HideControl += (s, e) => panel.Children.Remove(paintBoard);
            panel.Children.Add(paintBoard);
        }

        #endregion

        #region 小工具：放大镜、聚光灯、透视镜、计时器、视频展台、尺规、点评

        private void OpenMagnifierExecuted()
        {
            OpenMagnifierSpotlight(true);
        }

        private void OpenSpotlightExecuted()
        {
            OpenMagnifierSpotlight(false);
        }

        /// <summary>
        /// Opens the lens on every teaching board (or on this window when there is none); the
        /// lenses of two boards mirror each other through SmallToolsAgent.
        /// </summary>
        private void OpenMagnifierSpotlight(bool isMagnifier)
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            CloseMagnifier();
            var teaching = ServiceRegistry.WinBase.GetWinTeaching();
            WindowSenderForMagnifier.SetTarget(teaching);
            Rect screen = GetToolbarScreen(teaching);
            var boards = GetTeachingBoards();
            foreach (var board in boards)
            {
                object oo;
                // A lens already registered for this board is closed and dropped, so the Add below
                // never meets a duplicate key.
                if (SmallToolsAgent.Instance.WinMagnifierSpotlightDic.TryGetValue(board, out oo))
                    (oo as MagnifierSpotlight)?.Close();
                SmallToolsAgent.Instance.WinMagnifierSpotlightDic.Remove(board);
                object grid;
                // A board with no registered grid leaves grid null, and its lens gets no visual
                // content.
                SmallToolsAgent.Instance.GridTeachingModeGridDic.TryGetValue(board, out grid);
                var lens = new MagnifierSpotlight(screen, board) { IsMagnifier = isMagnifier, IsSpotlight = !isMagnifier, VisualContent = grid as Visual };
                SmallToolsAgent.Instance.WinMagnifierSpotlightDic.Add(board, lens);
                SmallToolsAgent.Instance.MagnifierTeachingWindowPositionChangedEvent += lens.FollowsOwner;
                lens.Show();
            }
            // Links every board with every other board in both directions: three boards make six
            // calls, and a single board makes none.
            foreach (var board in boards)
                foreach (var other in boards.Where(o => o != board))
                    SmallToolsAgent.Instance.SetMagnifierSpotlightEvent(board, other);
        }

        /// <summary>
        /// The parameter is true once the host has frozen the slide under the toolbar (its
        /// HiddenControl callback calls back with true); the magnifier then opens over it.
        /// </summary>
        private void OpenPPTHelperMagnifierExecuted(object isFrozen)
        {
            var host = ServiceRegistry.WinBase;
            // Without a HiddenControl callback there is nothing to freeze, so the magnifier opens
            // at once.
            if (!isFrozen.ToBool() && host.HiddenControl != null)
            {
                host.HiddenControl(true);
                return;
            }
            ClosePPTMagnifier();
            var magnifier = new MagnifierSpotlight(GetToolbarScreen(host), host) { IsMagnifier = true, VisualContent = ServiceRegistry.Get<ElementManager>().Get<TeachingModeGrid>() };
            magnifier.Closed += (s, e) =>
            {
                // Clears the field only if it still holds this magnifier, so an old one closing
                // does not drop a newer one.
                if (_pptHelperMagnifier == magnifier)
                    _pptHelperMagnifier = null;
                // Unfreezes the host however the magnifier was closed.
                host.HiddenControl?.Invoke(false);
            };
            _pptHelperMagnifier = magnifier;
            magnifier.Show();
        }

        /// <summary>
        /// 透视镜：每块授课板一个，逐层查看页面上的元素
        /// </summary>
        private void OpenXRayedExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            var boards = GetTeachingBoards();
            // Every old lens is closed before any new one is made; the loop below also relies on
            // the dictionaries being free of these boards.
            foreach (var board in boards)
            {
                object oo;
                if (SmallToolsAgent.Instance.WinXRayedDic.TryGetValue(board, out oo))
                    (oo as XRayed)?.Close();
                SmallToolsAgent.Instance.WinXRayedDic.Remove(board);
            }
            var teaching = ServiceRegistry.WinBase.GetWinTeaching();
            WindowSenderForXRayed.SetTarget(teaching);
            Rect screen = GetToolbarScreen(teaching);
            foreach (var board in boards)
            {
                object content;
                // A board with no page of its own falls back to the main designer page. An entry
                // that is not a DesignerPage gives null, and that board is skipped.
                var page = SmallToolsAgent.Instance.DesignerPageTeachingPageContentDic.TryGetValue(board, out content)
                    ? content as DesignerPage : ServiceRegistry.DesignerPage;
                if (page == null)
                    continue;
                var layers = new Dictionary<int, Visual>();
                var rects = new Dictionary<int, Rect>();
                GetXRayedLayers(page, layers, rects);
                // Height is passed before width here.
                var xRayed = new XRayed(screen, board, null, layers, rects, page.BackgroundBrush, page.SwPage.DblHeight, page.SwPage.DblWidth, AspectRatioHelper.AspectOffset);
                SmallToolsAgent.Instance.WinXRayedDic.Add(board, xRayed);
                SmallToolsAgent.Instance.XRayedTeachingWindowPositionChangedEvent += xRayed.FollowsOwner;
                xRayed.Show();
            }
            foreach (var board in boards)
                foreach (var other in boards.Where(o => o != board))
                    SmallToolsAgent.Instance.SetXRayedEvent(board, other);
        }

        /// <summary>
        /// One layer per top-level item, bottom first (keys from 1): the item drawn where it sits
        /// on a page-sized canvas, with its bounds in page coordinates.
        /// </summary>
        private static void GetXRayedLayers(DesignerPage page, Dictionary<int, Visual> layers, Dictionary<int, Rect> rects)
        {
            var pageSize = new Size(page.SwPage.DblWidth, page.SwPage.DblHeight);
            int zIndex = 0;
            // Only visible items with an empty ParentID get a layer.
            foreach (var item in page.DesignerCanvas.Children.OfType<DesignerItem>().Where(o => o.ParentID == Guid.Empty && o.Visibility == Visibility.Visible))
            {
                var bounds = new Rect(item.SwElement.DblX, item.SwElement.DblY, item.SwElement.DblWidth, item.SwElement.DblHeight);
                var shape = new System.Windows.Shapes.Rectangle { Width = bounds.Width, Height = bounds.Height, Fill = new VisualBrush(item) };
                Canvas.SetLeft(shape, bounds.X);
                Canvas.SetTop(shape, bounds.Y);
                var layer = new Canvas { Width = pageSize.Width, Height = pageSize.Height };
                layer.Children.Add(shape);
                // Lays out the canvas outside any window so it has a size when rendered.
                layer.Measure(pageSize);
                layer.Arrange(new Rect(pageSize));
                // Incremented before use, so keys start at 1 and follow the order of the canvas
                // children.
                zIndex++;
                layers.Add(zIndex, layer);
                rects.Add(zIndex, bounds);
            }
        }

        /// <summary>
        /// The visible teaching boards, or this window alone when no board has registered.
        /// </summary>
        private static List<WinBase> GetTeachingBoards()
        {
            var boards = new List<WinBase>();
            var winBoards = ScreenHelper.Instance.WinBoardsRemoveEmptyElements();
            for (int i = 0; i < winBoards.Count; i++)
            {
                // Entries that are not WinBase, or are not visible, are skipped.
                if (winBoards[i] is WinBase board && board.Visibility == Visibility.Visible)
                    boards.Add(board);
            }
            // The list is never empty: without boards it holds only the main window.
            if (boards.Count == 0)
                boards.Add(ServiceRegistry.WinBase);
            return boards;
        }

        /// <summary>
        /// 秒表计时器：只开一个，随授课窗口移动，授课窗口关闭时一起关闭
        /// </summary>
        private void OpenTimerExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            WinShuttleTimer timer;
            // The timer is held by weak reference; while it is still alive it is brought forward
            // instead of opening a second one.
            if (w_WinShuttleTimer.TryGetTarget(out timer))
            {
                timer.Activate();
                return;
            }
            var owner = ServiceRegistry.WinBase.GetWinTeaching();
            timer = new WinShuttleTimer { Owner = owner };
            timer.Closed += WinShuttleTimer_Closed;
            owner.Closing += WinShuttleTimer_Closing;
            SmallToolsAgent.Instance.WinShuttleTimerTeachingWindowPositionChangedEvent += timer.FollowsOwner;
            w_WinShuttleTimer.SetTarget(timer);
            timer.Show();
        }

        /// <summary>
        /// 视频展台：启动视频展台程序（BrilaTo），参数为唯一标识、本程序路径和授课窗口所在屏
        /// </summary>
        private void OpenCameraExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            var exe = StartupManager.AppConfig.BrilaTo;
            if (string.IsNullOrEmpty(exe))
            {
                ShowMessageBox.Show("未检测到视频展台");
                return;
            }
            StartupManager.AddApps("BrilaTo", "视频展台", exe, false);
            // Arguments are the unique id, then the app path and the teaching window's IsOff in
            // quotes, so a path with spaces stays one argument.
            ProcessHelper.Instance.Start(exe, StartupManager.AppConfig.Unique + " \"" + StartupManager.AppConfig.TalmeRen + "\" \"" + ServiceRegistry.WinBase.GetWinTeaching().IsOff.ToString() + "\"");
        }

        private void OpenRulerExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.DesignerPage.AddRuler();
        }

        private void Open45TriangleRulerExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.DesignerPage.Add45TriangleRuler();
        }

        private void Open30TriangleRulerExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.DesignerPage.Add30TriangleRuler();
        }

        private void OpenProtractorExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.DesignerPage.AddProtractor();
        }

        private void OpenCompassesExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.DesignerPage.AddCompasses();
        }

        private void OpenCommentExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.WinBase.OpenComment();
        }

        private void OpenGroupCommentExecuted()
        {
            ServiceRegistry.WinBase.CloseAllPopup();
            ServiceRegistry.WinBase.OpenGroupComment();
        }

        #endregion

        #region 屏幕：主副屏切换、复制、扩展

        private void MainScrennChangedSecondaryScreen()
        {
            ServiceRegistry.WinBase.GetWinTeaching().ChangeEasyBoard();
        }

        private void MainChangeModeCopy()
        {
            ServiceRegistry.WinBase.GetWinTeaching().ModeCopy();
        }

        private void MainChangeModeExtend()
        {
            ServiceRegistry.WinBase.GetWinTeaching().ModeExtend();
        }

        #endregion
    }
}
