/*
 * Serves as one shared hub through which teaching windows and the magnifier/spotlight and X-ray
 * tool windows exchange events. Four ConditionalWeakTable maps are keyed by Window, so an entry
 * lives only as long as its window object. SetMagnifierSpotlightEvent and SetXRayedEvent look up a
 * pair of windows in their table and attach the tool object's handlers to the matching events. The
 * Raise methods forward teaching-window position and status changes to whatever is subscribed. The
 * Clear methods drop subscribers per tool or all at once, and IsContainsSmallTools checks whether
 * a window owns a tool window.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Windows;

using TalmeRen.SmallTools.UI.MainWindow;
using BribeRex.UI.MainWindows;

namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// 附属工具列表代理类，和附属工具之间来往通信
    /// </summary>
    public class SmallToolsAgent
    {
        /// <summary>
        /// Built on the first read of Instance and returned unchanged by every later read.
        /// </summary>
        private static SmallToolsAgent instance;
        public static SmallToolsAgent Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SmallToolsAgent();
                }
                return instance;
            }
        }

        /// <summary>
        /// 放大镜窗口对应表
        /// </summary>
        private ConditionalWeakTable<Window, object> winMagnifierSpotlightDic = new ConditionalWeakTable<Window, object>();

        /// <summary>
        /// 聚光灯窗口对应表
        /// </summary>
        private ConditionalWeakTable<Window, object> winXRayedDic = new ConditionalWeakTable<Window, object>();

        /// <summary>
        /// 存储网格授课模式网格对应表
        /// </summary>
        private ConditionalWeakTable<Window, object> gridTeachingModeGridDic = new ConditionalWeakTable<Window, object>();

        /// <summary>
        /// 存储授课模式窗体下页面集合对应表
        /// </summary>
        private ConditionalWeakTable<Window, object> designerPageTeachingPageContentDic = new ConditionalWeakTable<Window, object>();

        /// <summary>
        /// Private, so Instance is the only way to obtain an object of this class.
        /// </summary>
        private SmallToolsAgent()
        {

        }

        /// <summary>
        /// On finalization, every subscriber list is dropped through ClearAllEvent.
        /// </summary>
        ~SmallToolsAgent()
        {
            ClearAllEvent();
        }

        #region 事件的定义和触发

        #region 触发放大镜窗体事件
        /// <summary>
        /// 移动视图事件
        /// </summary>
        public event EventHandler<object> MagnifierMoveThumbEvent;
        /// <summary>
        /// Returns the table itself, so callers add and remove entries directly; keys match by
        /// window reference, and an entry goes away once its window key is collected.
        /// </summary>
        public ConditionalWeakTable<Window, object> GridTeachingModeGridDic
        {
            get { return gridTeachingModeGridDic; }
        }
        public ConditionalWeakTable<Window, object> DesignerPageTeachingPageContentDic
        {
            get { return designerPageTeachingPageContentDic; }
        }
        /// <summary>
        /// SetMagnifierSpotlightEvent reads this table and casts the value stored for the second
        /// window to MagnifierSpotlight, so values put here for that use must be of that type.
        /// </summary>
        public ConditionalWeakTable<Window, object> WinMagnifierSpotlightDic
        {
            get { return winMagnifierSpotlightDic; }
        }
        /// <summary>
        /// SetXRayedEvent reads this table and casts the stored value to XRayed.
        /// </summary>
        public ConditionalWeakTable<Window, object> WinXRayedDic
        {
            get { return winXRayedDic; }
        }
        /// <summary>
        /// 编辑视图大小
        /// </summary>
        public event EventHandler<object> MagnifierResizeThumbEvent;
        /// <summary>
        /// 照亮屏幕
        /// </summary>
        public event EventHandler<object> MagnifierToggleLightEvent;
        /// <summary>
        /// 修改查看内容大小事件
        /// </summary>
        public event EventHandler<object> MagnifierProportionValueChangedEvent;
        /// <summary>
        /// 修改背景不透明度事件
        /// </summary>
        public event EventHandler<object> MagnifierTransparencyValueChangedEvent;
        /// <summary>
        /// 修改关闭事件
        /// </summary>
        public event EventHandler<object> MagnifierCloseEvent;
        /// <summary>
        /// 修改视图方向
        /// </summary>
        public event EventHandler<object> MagnifierShapeChangedEvent;
        /// <summary>
        /// 联动授课窗口的位置
        /// </summary>
        public event EventHandler<object> MagnifierTeachingWindowPositionChangedEvent;
        /// <summary>
        /// 授课窗口的状态改变
        /// </summary>
        public event EventHandler<object> MagnifierTeachingWindowStatusChangedEvent;
        #endregion

        #region 触发聚光灯窗体事件
        /// <summary>
        /// 移动点击位置 事件
        /// </summary>
        public event EventHandler<object> XRayedMoveThumbEvent;
        /// <summary>
        /// 修改聚光灯圆形半径大小 事件
        /// </summary>
        public event EventHandler<object> XRayedResizeThumbEvent;
        /// <summary>
        /// 上划层级 事件
        /// </summary>
        public event EventHandler<object> XRayedUpLayerEvent;
        /// <summary>
        /// 下划层级 事件
        /// </summary>
        public event EventHandler<object> XRayedDownLayerEvent;
        /// <summary>
        /// 关闭窗体 事件
        /// </summary>
        public event EventHandler<object> XRayedCloseEvent;
        /// <summary>
        /// 联动授课窗口的位置
        /// </summary>
        public event EventHandler<object> XRayedTeachingWindowPositionChangedEvent;
        /// <summary>
        /// 授课窗口的状态改变
        /// </summary>
        public event EventHandler<object> XRayedTeachingWindowStatusChangedEvent;
        #endregion

        #region WinShuttleTimer
        /// <summary>
        /// 联动授课窗口的位置
        /// </summary>
        public event EventHandler<object> WinShuttleTimerTeachingWindowPositionChangedEvent;
        #endregion

        #region 解除小工具的事件
        /// <summary>
        /// 解除所有的事件
        /// </summary>
        public void ClearAllEvent()
        {
            // Covers the magnifier, X-ray and shuttle-timer groups in turn, so afterwards no event
            // of this class has a subscriber.
            ClearMagnifierEvents();
            ClearXRayedEvents();
            ClearWinShuttleTimerEvents();
        }

        /// <summary>
        /// Assigning null removes every handler at once, including the teaching-window position and
        /// status subscribers that SetMagnifierSpotlightEvent does not attach.
        /// </summary>
        public void ClearMagnifierEvents()
        {
            MagnifierMoveThumbEvent = null;
            MagnifierResizeThumbEvent = null;
            MagnifierToggleLightEvent = null;
            MagnifierProportionValueChangedEvent = null;
            MagnifierTransparencyValueChangedEvent = null;
            MagnifierCloseEvent = null;
            MagnifierShapeChangedEvent = null;
            MagnifierTeachingWindowPositionChangedEvent = null;
            MagnifierTeachingWindowStatusChangedEvent = null;
        }

        public void ClearXRayedEvents()
        {
            XRayedMoveThumbEvent = null;
            XRayedResizeThumbEvent = null;
            XRayedUpLayerEvent = null;
            XRayedDownLayerEvent = null;
            XRayedCloseEvent = null;
            XRayedTeachingWindowPositionChangedEvent = null;
            XRayedTeachingWindowStatusChangedEvent = null;
        }

        /// <summary>
        /// Only one event exists in this group, so this clears the shuttle timer's position
        /// forwarding alone.
        /// </summary>
        public void ClearWinShuttleTimerEvents()
        {
            WinShuttleTimerTeachingWindowPositionChangedEvent = null;
        }
        #endregion
        #endregion

        #region 设置小工具的事件
        /// <summary>
        /// Handlers are attached only when both wbm and wbs are keys in the table; otherwise the
        /// call does nothing. Only the value for wbs is used. A value that is not a
        /// MagnifierSpotlight makes the cast throw InvalidCastException. Since += does not check
        /// for duplicates, calling this twice for the same pair makes each handler run twice per
        /// event.
        /// </summary>
        public void SetMagnifierSpotlightEvent(WinBase wbm, WinBase wbs)
        {
            object value1, value2;
            if (winMagnifierSpotlightDic.TryGetValue(wbm, out value1) && winMagnifierSpotlightDic.TryGetValue(wbs, out value2))
            {
                MagnifierMoveThumbEvent += ((MagnifierSpotlight)value2).OnMagnifierMoveThumbRaised;
                MagnifierResizeThumbEvent += ((MagnifierSpotlight)value2).OnMagnifierResizeThumbRaised;
                MagnifierToggleLightEvent += ((MagnifierSpotlight)value2).OnToggleLightRaised;
                MagnifierProportionValueChangedEvent += ((MagnifierSpotlight)value2).OnMagnifierProportionValueChanged;
                MagnifierTransparencyValueChangedEvent += ((MagnifierSpotlight)value2).OnMagnifierTransparencyValueChanged;
                MagnifierCloseEvent += ((MagnifierSpotlight)value2).OnMagnifierCloseRaised;
                MagnifierShapeChangedEvent += ((MagnifierSpotlight)value2).OnMagnifierShapeChanged;
            }
        }
        /// <summary>
        /// Same lookup rule as the magnifier version; here five X-ray events get the XRayed
        /// object's handlers, and the two teaching-window events are left untouched.
        /// </summary>
        public void SetXRayedEvent(WinBase wbm, WinBase wbs)
        {
            object value1, value2;
            if (winXRayedDic.TryGetValue(wbm, out value1) && winXRayedDic.TryGetValue(wbs, out value2))
            {
                XRayedMoveThumbEvent += ((XRayed)value2).OnXRayedMoveThumbRaised;
                XRayedResizeThumbEvent += ((XRayed)value2).OnXRayedResizeThumbRaised;
                XRayedUpLayerEvent += ((XRayed)value2).OnXRayedUpLayerRaised;
                XRayedDownLayerEvent += ((XRayed)value2).OnXRayedDownLayerRaised;
                XRayedCloseEvent += ((XRayed)value2).OnXRayedCloseRaised;
            }
        }
        #endregion

        #region 绑定小工具窗口的事件
        /// <summary>
        /// One change is forwarded to the magnifier, X-ray and shuttle-timer subscribers, in that
        /// order. A null event has no subscribers and is skipped, so the call is harmless when
        /// nothing is attached.
        /// </summary>
        public void RaiseTeachingWindowPositionChangedEvent(object sender, EventArgs e)
        {
            if (MagnifierTeachingWindowPositionChangedEvent != null)
            {
                MagnifierTeachingWindowPositionChangedEvent(sender, e);
            }
            if (XRayedTeachingWindowPositionChangedEvent != null)
            {
                XRayedTeachingWindowPositionChangedEvent(sender, e);
            }
            if (WinShuttleTimerTeachingWindowPositionChangedEvent != null)
            {
                WinShuttleTimerTeachingWindowPositionChangedEvent(sender, e);
            }
        }
        /// <summary>
        /// A status change reaches only the magnifier and X-ray subscribers; the shuttle-timer
        /// group has no status event.
        /// </summary>
        public void RaiseTeachingWindowStatusChangedEvent(object sender, EventArgs e)
        {
            if (MagnifierTeachingWindowStatusChangedEvent != null)
            {
                MagnifierTeachingWindowStatusChangedEvent(sender, e);
            }
            if (XRayedTeachingWindowStatusChangedEvent != null)
            {
                XRayedTeachingWindowStatusChangedEvent(sender, e);
            }

        }
        #endregion

        #region 

        /// <summary>
        /// Scans every open window of the application and stops at the first match, returning false
        /// when none is found or the list is empty.
        /// </summary>
        public bool IsContainsSmallTools(Window currentWindow)
        {
            var isContains = false;
            foreach (Window item in Application.Current.Windows)
            {
                if (item.Owner == currentWindow)
                {
                    // Passes when the owned window's runtime type is MagnifierSpotlight or XRayed,
                    // or a type either of them derives from; owned windows of any other type are
                    // ignored.
                    if (item.GetType().IsAssignableFrom(typeof(MagnifierSpotlight)) || item.GetType().IsAssignableFrom(typeof(XRayed)))
                    {
                        isContains = true;
                        break;
                    }
                }
            }
            return isContains;
        }
        #endregion
    }
}
