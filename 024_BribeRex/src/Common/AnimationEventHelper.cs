/*
 * Shows one progress animation control at a time inside a Panel and relays progress events to it
 * and to the main window. OnProgressStarted takes the Panel from its sender, clears any earlier
 * animation, builds a new control for the requested AnimationType and starts it with the title.
 * OnProgressing and OnProgressError then pass values to that control, and OnProgressEnd removes
 * it. When the upload-style controls raise cancel or stop, the helper restores the toolbar
 * opacity, raises ProgressCancel or ProgressExit and removes the control. Both shared fields are
 * set by OnProgressStarted, so it must run before the other handlers can do anything.
 */
using GalaSoft.MvvmLight;
using TalmeRen.Enumerates;
using TalmeRen.ExProgressBars.UserControls;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.Common
{
    /// <summary>
    /// 动画事件帮助类：用于通知主界面
    /// 将此对象作为中转站
    /// </summary>
    public class AnimationEventHelper:UIElement
    {
        /// <summary>
        /// Host panel taken from the sender of OnProgressStarted; AddtoWin and RemovefromWin both
        /// add to and remove from whichever panel is stored here at the time.
        /// </summary>
        Panel contentControl;
        /// <summary>
        /// The single animation currently hosted, or null when none; the null check in
        /// OnProgressing and OnProgressError depends on RemovefromWin resetting it.
        /// </summary>
        AnimationBase activeAnimation;
        public event EventHandler ProgressCancel;
        public event EventHandler ProgressExit;
        #region 事件与事件处理函数
        /// <summary>
        /// Runs when the hosted control raises its cancel event. Subscribers are notified before
        /// removal, so during their handlers activeAnimation is still the control that raised the
        /// event.
        /// </summary>
        public void OnProgressCancel()
        {
            ServiceRegistry.DocumentVM.ToolBarVM.ToolBarOpacitySetting(true);
            ProgressCancel?.Invoke(this, null);
            RemovefromWin();
        }
        public void OnProgressExit()
        {
            ServiceRegistry.DocumentVM.ToolBarVM.ToolBarOpacitySetting(true);
            ProgressExit?.Invoke(this, null);
            RemovefromWin();
        }

        /// <summary>
        /// Only the upload types and UploadAndCloseWin wire cancel and stop back to this helper;
        /// the CloseSave and PrepareSave percentage bars have no way to raise ProgressCancel or
        /// ProgressExit.
        /// </summary>
        private void AddtoWin(AnimationType type, System.Drawing.Rectangle? rectangle)
        {
            switch (type)
            {
                case AnimationType.CloseSave:
                    activeAnimation = new UcPercentageBar();
                    break;
                case AnimationType.UploadShare:
                    activeAnimation = new UcUploadShareBar();
                    //用来实现停止上传功能，开启作业 学情分页保存课件完成后
                    activeAnimation.CancelEventHandler += OnProgressCancel;
                    activeAnimation.StopEventHandler += OnProgressExit; 
                    break;
                case AnimationType.UploadQRCode:
                    // Each part of the target rectangle falls back separately, so a null rectangle
                    // gives Rect(0, 0, 1928, 1082); the first Rect argument is always an empty
                    // Rect.
                    activeAnimation = new UcShareQRCode(new Rect(), new Rect(rectangle?.X ?? 0, rectangle?.Y ?? 0, rectangle?.Width ?? 1928, rectangle?.Height ?? 1082));
                    //用来实现停止上传功能，开启作业 学情分页保存课件完成后
                    activeAnimation.CancelEventHandler += OnProgressCancel;
                    activeAnimation.StopEventHandler += OnProgressExit;
                    break;
                case AnimationType.UploadEvaluation:
                    activeAnimation = new UcQRCodeBarForEvaluation(new Rect(), new Rect(rectangle?.X ?? 0, rectangle?.Y ?? 0, rectangle?.Width ?? 1928, rectangle?.Height ?? 1082));
                    //用来实现停止上传功能，开启作业 学情分页保存课件完成后
                    activeAnimation.CancelEventHandler += OnProgressCancel;
                    activeAnimation.StopEventHandler += OnProgressExit;
                    break;

                case AnimationType.PrepareSave:
                    activeAnimation = new UcPercentageBar();
                    break;
                case AnimationType.UploadAndCloseWin:
                    activeAnimation = new UclUploadAndCloseWin();
                    activeAnimation.CancelEventHandler += OnProgressCancel;
                    activeAnimation.StopEventHandler += OnProgressExit;
                    break;
                default:
                    break;
            }
            contentControl.Children.Add(activeAnimation);
            // Z-index 1 places the animation above panel children left at the default index of 0.
            Panel.SetZIndex(activeAnimation, 1);
        }
        private void RemovefromWin()
        {
            if (activeAnimation != null)
            {
                // The control is stopped and then unsubscribed, so a detached control can no
                // longer call back into this helper. Setting the field to null makes repeated
                // calls do nothing.
                activeAnimation.Stop();
                activeAnimation.CancelEventHandler -= OnProgressCancel;
                activeAnimation.StopEventHandler -= OnProgressExit;
                contentControl.Children.Remove(activeAnimation);
                activeAnimation = null;
            }
        }
        #endregion
        /// <summary>
        /// 进度开始
        /// 暂时用于关闭时的保存进度条
        /// </summary>
        public void OnProgressStarted(object sender, ProgressHandleEventArgs e)
        {
            contentControl = sender as Panel;
            // The earlier animation is cleared before the new one is added, which keeps at most
            // one animation in the panel.
            RemovefromWin();
            AddtoWin(e.Type, e.Rectangle);
            activeAnimation.Start(e.Title);
        }
        /// <summary>
        /// Each listed property is passed through with e.obj unchanged. Other values, including
        /// Error, are ignored here, and so is every call made when no animation is active.
        /// </summary>
        public void OnProgressing(object sender, ProgressHandleEventArgs e)
        {
            if (activeAnimation == null) return;
            switch (e.Property)
            {
                case AnimationOperaterType.Percentage:
                    activeAnimation.Set(AnimationOperaterType.Percentage, e.obj);
                    break;
                case AnimationOperaterType.Note:
                    activeAnimation.Set(AnimationOperaterType.Note, e.obj);
                    break;
                case AnimationOperaterType.SubTitle:
                    activeAnimation.Set(AnimationOperaterType.SubTitle, e.obj);
                    break;
                case AnimationOperaterType.TileTile:
                    activeAnimation.Set(AnimationOperaterType.TileTile, e.obj);
                    break;
                case AnimationOperaterType.IsIndeterminant:
                    activeAnimation.Set(AnimationOperaterType.IsIndeterminant, e.obj);
                    break;
                case AnimationOperaterType.PreSave:
                    activeAnimation.Set(AnimationOperaterType.PreSave, e.obj);
                    break;
                case AnimationOperaterType.Play:
                    activeAnimation.Set(AnimationOperaterType.Play, e.obj);
                    break;
                case AnimationOperaterType.Show:
                    activeAnimation.Set(AnimationOperaterType.Show, e.obj);
                    break;
                default:
                    break;
            }

        }
        public void OnProgressEnd(object sender, ProgressHandleEventArgs e)
        {
            RemovefromWin();
        }
        public void OnProgressError(object sender, ProgressHandleEventArgs e)
        {
            // Errors reach the control only while one is active; otherwise they are dropped.
            activeAnimation?.Set(AnimationOperaterType.Error, e.obj);
        }
    }
}
