/*
 * Extends the pen renderer so that a contact can erase instead of draw. On stylus down,
 * CheckEraser tests the first point, and the renderer stays in the Erasing or Writing state for
 * that contact. Down, move, up and leave record points and post event-argument objects through
 * NotifyWhenProcessed. The matching Processed callbacks get those objects back on the UI thread
 * and raise writing events or call EraserHelper. Each contact gets a fresh DownID whose entry in
 * the shared DictConfirm says whether its input is still confirmed. DynamicRenderer's handlers are
 * reached through the OnBase* wrappers, which skip the base class's own overrides and its CanDraw
 * gate.
 */
using TalmeRen.ExMessageBox;
using TalmeRen.Interface.Paint;
using TalmeRen.Ink.Helper;
using TalmeRen.Ink.Stylus;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Bezier;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 画笔处理基类2.0基础上实现设备原生橡皮的处理
    /// </summary>
    public partial class PenAndEraserRenderer : PenRendererBase, IEraserEvent
    {
        /// <summary>
        /// Receives the erase start, move and end notifications from the callbacks below and runs
        /// the legacy eraser test. It must be set, through SetHelper or this property, before a
        /// stylus down, because CheckEraser calls it on the first point.
        /// </summary>
        public EraserHelper EraserHelper { get; set; }

        /// <summary>
        /// 渲染器当前状态
        /// </summary>
        internal RendererState State { get; set; }

        /// <summary>
        /// These IEraserEvent events are raised only through the On* methods below. The stylus
        /// callbacks in this file report erasing through EraserHelper rather than through these
        /// events.
        /// </summary>
        public event EventHandler<EraserHandleEventArgs> EraseStarted;
        public event EventHandler<EraserHandleEventArgs> Eraseing;
        public event EventHandler<EraserHandleEventArgs> EraseEnd;
        public event EventHandler<EraserHandleEventArgs> EraserChanged;

        /// <summary>
        /// Raises EraseStarted if it has subscribers. The three methods after it follow the same
        /// pattern for their own events.
        /// </summary>
        public void OnEraseStarted(object sender, EraserHandleEventArgs e)
        {
            EraseStarted?.Invoke(sender, e);
        }

        public void OnEraseing(object sender, EraserHandleEventArgs e)
        {
            Eraseing?.Invoke(sender, e);
        }

        public void OnEraseEnd(object sender, EraserHandleEventArgs e)
        {
            EraseEnd?.Invoke(sender, e);
        }

        public void OnEraserChanged(object sender, EraserHandleEventArgs e)
        {
            EraserChanged?.Invoke(sender, e);
        }

        public void SetHelper(EraserHelper helper)
        {
            EraserHelper = helper;
        }

        /// <summary>
        /// 手笔离开感应面板
        /// </summary>
        /// <param name="rawStylusInput">手笔采集数据</param>
        /// <param name="confirmed"></param>
        protected override void OnStylusLeave(RawStylusInput rawStylusInput, bool confirmed)
        {
            //注意需要使用基方法
            OnBaseStylusLeave(rawStylusInput, confirmed);
            // Leaving the panel ends the contact. An erase is closed through EraserHelper, and a
            // stroke is finished with WritingEnd raised if its DownID is still confirmed. The
            // renderer is then released.
            try
            {
                // Only the device that owns this renderer and a contact with a live point list get
                // through. After Release, DeviceID and LstStylusPoint are null, so a leave after
                // an up or a rejected down does nothing.
                lock (PenRendererBase.DictConfirm)
                if (this.DeviceID != null && rawStylusInput.StylusDeviceId == this.DeviceID
                    && this.LstStylusPoint != null)
                {
                    //正在使用橡皮
                    if (this.State == RendererState.Erasing)
                    {
                        EraserHandleEventArgs args = new EraserHandleEventArgs()
                        {
                            Renderer = this,
                            DownID = this.DownID
                        };
                        // Erase end is raised directly from the leave handler, not through a
                        // Processed callback, and this renderer is set on the arguments.
                        this.EraserHelper.OnEraseEnd(this, args);

                        // The entry is removed without reading its value, because an erase never
                        // raises WritingEnd.
                        if (DictConfirm.ContainsKey(this.DownID))
                        {
                            DictConfirm.Remove(this.DownID);
                        }
                    }
                    else
                    {
                        StylusPointCollection stylus = rawStylusInput.GetStylusPoints();
                        // Resetting the timestamp lets the first move of the next contact pass the
                        // Timestamp > lastDrawTimestamps check in OnStylusMove.
                        lastDrawTimestamps = 0;
                        // DynamicRenderer finishes the drawn stroke the same way it would on a
                        // lift.
                        OnBaseStylusUp(rawStylusInput);
                        if (DictConfirm.ContainsKey(this.DownID))
                        {
                            // WritingEnd is raised only if OnStylusDownProcessed has not marked
                            // this contact false. The points are cloned because
                            // RemoveActivedRenderer below clears and nulls LstStylusPoint.
                            if (DictConfirm[this.DownID])
                            {
                                OnWritingEnd(this, new StylusHandleEventArgs(this.DownID, LstStylusPoint.Clone(), this.DrawingAttributes.Clone()));
                            }
                            DictConfirm.Remove(this.DownID);
                        }
                    }

                    // Invalid matches neither branch of OnStylusMove, so no move is handled for
                    // this renderer until the next down sets a new state.
                    State = RendererState.Invalid;
                    // Drops the device entry from DictActivedRenderer and calls Release, which
                    // clears DeviceID, HasPoints and the point list.
                    PenRendererBase.RemoveActivedRenderer(this);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }

        /// <summary>
        /// 手笔在感应面板上向下按
        /// </summary>
        /// <param name="rawStylusInput">手笔采集数据</param>
        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            try
            {
                //手笔开始写
                if (!DeviceID.HasValue)
                {
                    // WritingStarted is raised while no device is bound. The check below reads
                    // DeviceID again, so the contact is processed only if DeviceID equals this
                    // stylus's device once those handlers return.
                    OnWritingStarted(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));
                }
             
                lock (PenRendererBase.DictConfirm)
                if (this.DeviceID != null && rawStylusInput.StylusDeviceId == this.DeviceID)
                {
                    // A new Guid per contact lets the later Processed callbacks tell whether they
                    // still refer to this renderer's current contact. Its DictConfirm entry starts
                    // as confirmed.
                    this.DownID = Guid.NewGuid();
                    PenRendererBase.DictConfirm.Add(this.DownID, true);
                    // Any renderer already registered for the same device number is replaced.
                    PenRendererBase.AddActivedRenderer(this.DeviceID.ToInt32(), this);
                    StylusPointCollection stylusPoints = rawStylusInput.GetStylusPoints();
                    // The list starts empty with the packet's point description, so later packets
                    // of the same contact can be appended to it.
                    LstStylusPoint = new StylusPointCollection(stylusPoints.Description);
                    // The eraser test needs at least one point, so a packet with none takes the
                    // writing path. On an eraser, CheckEraser has already set Erasing and posted
                    // the start notification, and the down is not passed to DynamicRenderer.
                    if (stylusPoints.Count > 0 && CheckEraser(rawStylusInput, stylusPoints))
                    {
                        return;
                    }
                    else
                    {
                        State = RendererState.Writing;
                        // A fresh filter is made for each stroke. Its result on the down packet is
                        // not checked, so the first packet is always stored.
                        bezierFilter = new BezierFilter();
                        bezierFilter.FilterPoints(rawStylusInput, this.DrawingAttributes);
                        LstStylusPoint.Add(rawStylusInput.GetStylusPoints());
                        // Recorded so that OnStylusMove skips packets that are not newer than this
                        // one.
                        lastDrawTimestamps = rawStylusInput.Timestamp;
                        OnBaseStylusDown(rawStylusInput);
                        StylusHandleEventArgs arg = new StylusHandleEventArgs()
                        {
                            Renderer = this,
                            DownID = this.DownID
                        };
                        // The arguments return to OnStylusDownProcessed on the UI thread, where
                        // Renderer and DownID decide between WritingVerified and a rollback.
                        rawStylusInput.NotifyWhenProcessed(arg);
                    }

                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }

        }

        /// <summary>
        /// 检测原生橡皮
        /// </summary>
        /// <param name="rawStylusInput"></param>
        /// <param name="stylusPoints"></param>
        /// <returns></returns>
        protected bool CheckEraser(RawStylusInput rawStylusInput, StylusPointCollection stylusPoints)
        {
            string strEraser = string.Empty;
            bool isEraser = false;
            // The first point of the down packet is the location both eraser checks use.
            Point eraseringPoint = new Point(stylusPoints[0].X, stylusPoints[0].Y);
            Size eraserSize = new Size();

            #region 老橡皮检查
            // The legacy check gives EraserHelper the location alone. On a match the size-based
            // check is skipped and the reported size stays 0 by 0.
            if (this.EraserHelper.CheckEraseDevice(eraseringPoint))
            {
                isEraser = true;
                strEraser = "Near";
            }
            #endregion

            #region 新橡皮检查
            else
            {
                // Otherwise the first point's contact size and X coordinate go to EraserInfo,
                // which returns null for a non-eraser. A match supplies the reported eraser width
                // and height.
                Size rect = StylusHelper.GetTouchSize(stylusPoints[0]);
                var eraserInfo = EraserInfo.CheckEraseDevice(rect, eraseringPoint.X);
                if (eraserInfo != null)
                {
                    eraserSize = new Size(eraserInfo.Width, eraserInfo.Height);
                    isEraser = true;
                    strEraser = "NewEraser";
                }
            }
            #endregion
            if (isEraser)
            {
                // Setting Erasing here is what sends OnStylusMove, OnStylusUp and OnStylusLeave
                // into their eraser branches.
                State = RendererState.Erasing;
                EraserHandleEventArgs arg = new EraserHandleEventArgs()
                {
                    Renderer = this,
                    DownID = this.DownID,
                    EraseingPoint = eraseringPoint,
                    EraseingSize = eraserSize
                };
                // OnStylusDownProcessed receives these arguments. It starts erasing through
                // EraserHelper when the target is verified and ends it when not.
                rawStylusInput.NotifyWhenProcessed(arg);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 手笔在感应面板上移动
        /// </summary>
        /// <param name="rawStylusInput">手笔采集数据</param>
        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            try
            {
                // Besides the ownership checks, a packet whose timestamp is not later than
                // lastDrawTimestamps is skipped. Only the writing branch advances that value.
                lock (PenRendererBase.DictConfirm)
                if (this.DeviceID != null && rawStylusInput.StylusDeviceId == this.DeviceID
                    && this.LstStylusPoint != null && rawStylusInput.Timestamp > lastDrawTimestamps)
                {
                    //正在使用橡皮
                    if (this.State == RendererState.Erasing)
                    {
                        StylusPointCollection stylusPoints = rawStylusInput.GetStylusPoints();
                        Point eraseringPoint = new Point();
                        int count = stylusPoints.Count;
                        if (count > 0)
                        {
                            // The eraser position is the packet's last point, or (0,0) when the
                            // packet is empty. The whole packet is cloned into the arguments.
                            eraseringPoint = new Point(stylusPoints[count - 1].X, stylusPoints[count - 1].Y);
                        }
                        EraserHandleEventArgs args = new EraserHandleEventArgs()
                        {
                            Renderer = this,
                            DownID = this.DownID,
                            EraseingPoint = eraseringPoint,
                            EraseingPoints = stylusPoints.Clone()
                        };
                        // OnStylusMoveProcessed passes these arguments to EraserHelper.OnEraseing
                        // when the target is verified.
                        rawStylusInput.NotifyWhenProcessed(args);
                    }
                    //正常划线模式
                    else if (this.State == RendererState.Writing)
                    {
                        //若触摸点小于1，分析就不用了
                        OnWriting(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));
                        // StrokeHelper chooses which points of this packet to keep, measured
                        // against the last point already recorded. Last() needs at least one
                        // recorded point, which the down packet supplies.
                        StylusPointCollection points = StrokeHelper.Instance.GetValidPointWithDistance(rawStylusInput, LstStylusPoint.Last());
                        // When nothing is kept, the packet is neither stored nor drawn, and the
                        // timestamp stays unchanged.
                        if (points.Count > 0)
                        {
                            // After the packet's points are replaced, the Bezier filter, the
                            // stored list and DynamicRenderer all see only the kept points.
                            rawStylusInput.SetStylusPoints(points);
                            bool isInValidControlPoint = bezierFilter.FilterPoints(rawStylusInput, this.DrawingAttributes);
                            //遇到不能有效拉伸的点直接返回丢弃该点
                            if (isInValidControlPoint) return;

                            LstStylusPoint.Add(rawStylusInput.GetStylusPoints());
                            lastDrawTimestamps = rawStylusInput.Timestamp;
                            OnBaseStylusMove(rawStylusInput);
                            StylusHandleEventArgs arg = new StylusHandleEventArgs()
                            {
                                Renderer = this,
                                DownID = this.DownID
                            };
                            // OnStylusMoveProcessed acts only on eraser arguments, so these
                            // writing arguments cause no further work there.
                            rawStylusInput.NotifyWhenProcessed(arg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }

        /// <summary>
        /// 手笔在感应面板提起
        /// </summary>
        /// <param name="rawStylusInput">手笔采集数据</param>
        protected override void OnStylusUp(RawStylusInput rawStylusInput)
        {
            try
            {
                lock (PenRendererBase.DictConfirm)
                if (this.DeviceID != null && rawStylusInput.StylusDeviceId == this.DeviceID
                    && this.LstStylusPoint != null)
                {
                    //正在使用橡皮
                    if (this.State == RendererState.Erasing)
                    {
                        // Only DownID is set, so OnStylusUpProcessed calls EraserHelper.OnEraseEnd
                        // with a null Renderer.
                        EraserHandleEventArgs args = new EraserHandleEventArgs()
                        {
                            DownID = this.DownID
                        };
                        rawStylusInput.NotifyWhenProcessed(args);
                        // State stays Erasing here. Every down that gets past the ownership check
                        // sets a new state before it fills LstStylusPoint, which moves require.
                        PenRendererBase.RemoveActivedRenderer(this);

                    }
                    else
                    {
                        StylusPointCollection stylus = rawStylusInput.GetStylusPoints();
                        // The lift packet's points complete the stroke before it is copied into
                        // the arguments.
                        LstStylusPoint.Add(stylus);
                        // Reset so the next contact's first move passes the timestamp check.
                        lastDrawTimestamps = 0;
                        OnBaseStylusUp(rawStylusInput);
                        // Copies of the points and drawing attributes are sent because
                        // RemoveActivedRenderer, just after, clears and nulls LstStylusPoint,
                        // possibly before OnStylusUpProcessed reads them.
                        StylusHandleEventArgs arg = new StylusHandleEventArgs()
                        {
                            DownID = this.DownID,
                            LstStylusPoint = LstStylusPoint.Clone(),
                            DrawingAttributes = this.DrawingAttributes.Clone(),
                        };
                        rawStylusInput.NotifyWhenProcessed(arg);
                        PenRendererBase.RemoveActivedRenderer(this);
                    }

                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }

        /// <summary>
        /// 触发OnStylusDown事件的原生回调方法，
        /// 这里已经知道上一个手笔点是被谁处理的了(callbackData)，
        /// 若这个点被处理的是不是自己想要的(targetVerified)，可以提前清理上一个绘制事件
        /// </summary>
        /// <param name="callbackData">context对象</param>
        /// <param name="targetVerified">验证信息</param>
        protected override void OnStylusDownProcessed(object callbackData, bool targetVerified)
        {
            try
            {
                // Runs on the UI thread with the object posted in OnStylusDown or CheckEraser. A
                // false targetVerified means the input was not confirmed for this element, so the
                // contact is withdrawn.
                OnBaseStylusDownProcessed(callbackData, targetVerified);
                if (!targetVerified)
                {
                    PenAndEraserRenderer renderer = null;
                    Guid downID = Guid.Empty;
                    /* 为StylusHandleEventArgs调用NotifyWhenProcessed产生的 */
                    StylusHandleEventArgs hanleArgs = callbackData as StylusHandleEventArgs;
                    // Writing and eraser arguments both carry the renderer and contact. A rejected
                    // erase is also ended through EraserHelper.
                    if (hanleArgs != null)
                    {
                        renderer = hanleArgs.Renderer as PenAndEraserRenderer;
                        downID = hanleArgs.DownID;
                    }
                    /* 为EraserHandleEventArgs调用NotifyWhenProcessed产生的 */
                    else
                    {
                        EraserHandleEventArgs e = callbackData as EraserHandleEventArgs;

                        if (e != null)
                        {
                            renderer = e.Renderer as PenAndEraserRenderer;
                            downID = e.DownID;
                            EraserHelper.OnEraseEnd(renderer, e);
                        }
                    }

                    /* 都不是，临时退出 */
                    if (renderer == null) return;

                    // Marking the entry false stops OnStylusUpProcessed and OnStylusLeave from
                    // raising WritingEnd for this contact, even though its up still arrives.
                    lock (PenRendererBase.DictConfirm)
                    {
                        if (PenRendererBase.DictConfirm.ContainsKey(downID))
                        {
                            PenRendererBase.DictConfirm[downID] = false;
                        }
                        // Only a renderer still on the rejected contact is reset and released.
                        if (renderer.DownID == downID)
                        {
                            // For example, if down A is rejected after the same renderer has
                            // started contact B, renderer.DownID is B. Only A's entry is marked
                            // false, and B keeps going.
                            renderer.State = RendererState.Invalid;
                            // RollBackDraw is raised with null arguments. The renderer is then
                            // released, so later packets of the contact fail the DeviceID and
                            // point-list checks.
                            OnRollBackDraw(renderer, null);
                            RemoveActivedRenderer(renderer);
                        }
                    }
                }
                else
                {
                    //书写得到确认
                    if (callbackData is StylusHandleEventArgs)
                    {
                        // A verified writing contact raises WritingVerified with the renderer from
                        // the arguments as sender.
                        OnWritingVerified(((StylusHandleEventArgs)callbackData).Renderer, null);
                    }
                    //检测到原生橡皮，开始笔擦工作
                    else if (callbackData is EraserHandleEventArgs)
                    {
                        EraserHandleEventArgs e = callbackData as EraserHandleEventArgs;
                        // A verified eraser contact starts erasing through EraserHelper. Other
                        // callback types cause nothing here.
                        EraserHelper.OnEraseStarted(e.Renderer, e);
                    }

                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// 触发OnStylusMove事件的原生回调方法，
        /// 这里已经知道上一个手笔点是被谁处理的了(callbackData)，
        /// 若这个点被处理的是不是自己想要的(targetVerified)，可以提前清理上一个绘制事件
        /// </summary>
        /// <param name="callbackData">context对象</param>
        /// <param name="targetVerified">验证信息</param>
        protected override void OnStylusMoveProcessed(object callbackData, bool targetVerified)
        {
            try
            {
                OnBaseStylusMoveProcessed(callbackData, targetVerified);

                // Only verified eraser moves are forwarded. Writing arguments and unverified
                // packets are ignored.
                if (targetVerified)
                {
                    EraserHandleEventArgs e = callbackData as EraserHandleEventArgs;

                    if (e != null)
                    {
                        EraserHelper.OnEraseing(e.Renderer, e);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        /// <summary>
        /// 触发OnStylusUp事件的原生回调方法，
        /// 这里已经知道上一个手笔点是被谁处理的了(callbackData)，
        /// 若这个点被处理的是不是自己想要的(targetVerified)，可以提前清理上一个绘制事件
        /// </summary>
        /// <param name="callbackData">context对象</param>
        /// <param name="targetVerified">验证信息</param>
        protected override void OnStylusUpProcessed(object callbackData, bool targetVerified)
        {
            try
            {
                OnBaseStylusUpProcessed(callbackData, targetVerified);

                // Both argument types come from OnStylusUp: writing arguments from its stroke
                // branch and eraser arguments from its erasing branch.
                StylusHandleEventArgs e1 = callbackData as StylusHandleEventArgs;
                if (e1 != null)
                {
                    bool confirmed;
                    lock (PenRendererBase.DictConfirm)
                    {
                        // TryGetValue leaves confirmed false when the entry is gone, so a contact
                        // already finished by OnStylusLeave does not raise WritingEnd again.
                        PenRendererBase.DictConfirm.TryGetValue(e1.DownID, out confirmed);
                        PenRendererBase.DictConfirm.Remove(e1.DownID);
                    }
                    if (confirmed)
                    {
                        // Raised outside the lock with a null sender.
                        OnWritingEnd(null, e1);
                    }
                }
                else
                {
                    EraserHandleEventArgs e2 = callbackData as EraserHandleEventArgs;
                    if (e2 != null)
                    {
                        // Ends the erase with a null sender. The DictConfirm entry is then removed
                        // regardless of its value.
                        EraserHelper.OnEraseEnd(null, e2);

                        lock (PenRendererBase.DictConfirm)
                        if (PenRendererBase.DictConfirm.ContainsKey(e2.DownID))
                        {
                            PenRendererBase.DictConfirm.Remove(e2.DownID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

    }
}
