/*
 * Drags a clone of the current selection across the designer canvas with mouse or touch. DragStart
 * has the designer clone the selection into the clipboard's clone list, attaches preview move and
 * up handlers to the capturing element, and captures mouse and stylus. Each move shifts every
 * cloned item by the offset since the previous event. On release the handlers detach themselves,
 * and in Preview startup mode the clones are either kept with one batched history entry, if the
 * pointer travelled more than 5 units on an axis, or removed from the canvas. _isDown and _pStart
 * are shared by both input paths.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.UI.MainWindows;
using TalmeRen.Utilities.ExEventArgs;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity;
using TalmeRen.Enumerates;
using Newtonsoft.Json;

namespace BribeRex.Common.Helpers
{
    /// <summary>
    /// 正在移动拷贝选中的元素的帮助方法
    /// </summary>
    public class MoveCloneHelper
    {
        /// <summary>
        /// 移动方式（触摸或鼠标）
        /// </summary>
        public TouchType MoveType;

        /// <summary>
        /// 当前捕获输入的元素
        /// </summary>
        private FrameworkElement currentCapture;

        /// <summary>
        /// 上一次移动的位置
        /// </summary>
        private Point _pStart;

        /// <summary>
        /// 是否处于按下状态
        /// </summary>
        private bool _isDown;

        /// <summary>
        /// 拖动开始的位置
        /// </summary>
        private Point _firstPoint;

        /// <summary>
        /// 是否处于拷贝中
        /// </summary>
        public bool OnClone { get; set; } = false;

        /// <summary>
        /// 记录拷贝出来的元素的历史记录
        /// </summary>
        List<OperaterParamBase> historyParams = new List<OperaterParamBase>();

        /// <summary>
        /// One shared instance, created on first access to Instance; the private constructor leaves
        /// Instance as the only way to obtain it.
        /// </summary>
        private static MoveCloneHelper _instance;

        private MoveCloneHelper()
        {
               
        }
        public static MoveCloneHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MoveCloneHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 拖动开始时调用
        /// </summary>
        /// <param name="ele"></param>
        public void DragStart(FrameworkElement ele = null)
        {
            // OnClone stays true for the whole drag and is reset only at the end of
            // DragCompeleted.
            OnClone = true;
            // _pStart and _firstPoint start equal: _pStart follows each event for incremental
            // offsets, while _firstPoint stays put for the total-distance check on release.
            _pStart = Mouse.GetPosition(ServiceRegistry.DesignerCanvas);
            _firstPoint = _pStart;
            if (ele == null)
            {
                currentCapture = ServiceRegistry.DesignerCanvas;
            }
            else
            {
                currentCapture = ele;
            }
            // MoveType must be set before calling; handlers are attached only for the chosen input
            // kind, and the matching up handler removes them again.
            if (MoveType == TouchType.Touch)
            {
                currentCapture.PreviewTouchMove += DesignerCanvas_PreviewTouchMove;
                currentCapture.PreviewTouchUp += DesignerCanvas_PreviewTouchUp;
            }
            else
            {
                currentCapture.PreviewMouseMove += Canvas_PreviewMouseMove;
                currentCapture.PreviewMouseUp += Canvas_PreviewMouseUp;
            }

            // Move and up handlers ignore events until this is true; the up handlers clear it, so
            // a repeated release does nothing.
            _isDown = true;
            //拷贝选中的元素列表到运行环境中
            ServiceRegistry.DesignerVM.CloneOnMoveCommand.Execute();
            //捕获鼠标
            Mouse.Capture(currentCapture);
            //捕获触摸
            Stylus.Capture(currentCapture);
        }

        /// <summary>
        /// 触摸结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DesignerCanvas_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            // Unhooks the touch handlers before completing, so later touches on the element no
            // longer move the clones.
            if (!_isDown)
                return;
            _isDown = false;
            currentCapture.PreviewTouchMove -= DesignerCanvas_PreviewTouchMove;
            currentCapture.PreviewTouchUp -= DesignerCanvas_PreviewTouchUp;
            // The touch position is taken relative to the designer canvas, the same frame as
            // _pStart and _firstPoint.
            var point = e.GetTouchPoint(ServiceRegistry.DesignerCanvas);
            Point lastPoint = new Point() { X = point.Position.X, Y = point.Position.Y };
            DragCompeleted(lastPoint);
        }

        /// <summary>
        /// 触摸移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DesignerCanvas_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            if (!_isDown)
                return;
            var point = e.GetTouchPoint(ServiceRegistry.DesignerCanvas);
            Point lastPoint = new Point() { X = point.Position.X, Y = point.Position.Y };
            // Example: _pStart (10,10) and a touch at (14,7) move each clone by +4 and -3; _pStart
            // then becomes (14,7), so the next offset is measured from there.
            double offsetX = lastPoint.X - _pStart.X;
            double offsetY = lastPoint.Y - _pStart.Y;
            // A null clone list means nothing was cloned; the position is still tracked.
            if (ServiceRegistry.Clipboard.LstCloneData != null)
            {
                foreach (DesignerItem item in ServiceRegistry.Clipboard.LstCloneData)
                {
                    item.SwElement.DblX += offsetX;
                    item.SwElement.DblY += offsetY;

                    //拖动完成
                    item.OnMoveEnd();
                }
            }
            _pStart = lastPoint;
        }

        private void Canvas_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!_isDown)
                return;
            _isDown = false;
            currentCapture.PreviewMouseMove -= Canvas_PreviewMouseMove;
            currentCapture.PreviewMouseUp -= Canvas_PreviewMouseUp;
            // The mouse path reads the position from Mouse relative to the designer canvas,
            // matching the frame used by the touch path.
            Point lastPoint = Mouse.GetPosition(ServiceRegistry.DesignerCanvas);
            DragCompeleted(lastPoint);
        }

        private void Canvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isDown)
                return;
            Point lastPoint = Mouse.GetPosition(ServiceRegistry.DesignerCanvas);
            // Same incremental offset as the touch path: the difference from the previous event,
            // not from the drag start.
            double offsetX = lastPoint.X - _pStart.X;
            double offsetY = lastPoint.Y - _pStart.Y;
            if (ServiceRegistry.Clipboard.LstCloneData != null)
            {
                foreach (DesignerItem item in ServiceRegistry.Clipboard.LstCloneData)
                {
                    item.SwElement.DblX += offsetX;
                    item.SwElement.DblY += offsetY;

                    //拖动完成
                    item.OnMoveEnd();
                }
            }
            _pStart = lastPoint;
        }

        /// <summary>
        /// 拖动完成
        /// </summary>
        private void DragCompeleted(Point lastPoint)
        {
            // Outside Preview mode, or with no clones, the clone list is left as it is and only
            // capture and OnClone are reset.
            if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.Preview &&
                ServiceRegistry.Clipboard.LstCloneData != null &&
                ServiceRegistry.Clipboard.LstCloneData.Count > 0)
            {
                //如果有拖动，则为复制出来的元素添加历史记录，否则从画布上移除
                double offsetX = Math.Abs(lastPoint.X - _firstPoint.X);
                double offsetY = Math.Abs(lastPoint.Y - _firstPoint.Y);
                bool isMove = false;
                // The threshold applies per axis: start (100,100) and release (103,107) give
                // offsetY 7, so the clones are kept; a release at (103,104) would remove them.
                if (offsetX > 5 || offsetY > 5)
                {
                    //鼠标移动
                    isMove = true;
                }
                foreach (DesignerItem item in ServiceRegistry.Clipboard.LstCloneData)
                {
                    if (!isMove)
                    {
                        ServiceRegistry.DesignerCanvas.RemoveItem(item);
                    }
                    else
                    {
                        // Each kept clone is recorded as an Add on the current designer page, with
                        // no old element and Clone(true) of its element as the new state.
                        historyParams.Add(new CreateDeleteItemOperaterParam()
                        {
                            ID = item.ID,
                            PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                            Type = item.SwElement.SwElementType,
                            Action = SWOperationAction.Add,
                            SWElementOld = null,
                            SWElementNew = item.SwElement.Clone(true)
                        });
                    }
                }
                // All kept clones go into one AddHistory call, and the list is cleared so the next
                // drag starts with no entries.
                if (historyParams.Count > 0)
                {
                    //元素创建完毕之后添加历史记录
                    ServiceRegistry.HistoryHelper.AddHistory(historyParams);
                    historyParams.Clear();
                }
                // Clearing the clone list means later drags and moves no longer shift these items.
                ServiceRegistry.Clipboard.LstCloneData.Clear();
            }
            // Capture is released for both stylus and mouse whatever the input type or mode.
            Stylus.Capture(null);
            Mouse.Capture(null);
            OnClone = false;
        }
    }
}
