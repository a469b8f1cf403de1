/*
 * Dynamic renderer that draws a stroke while the stylus moves and reports its lifecycle through
 * the IWritingEvent events. Its stylus handlers, gated by the static CanDraw, keep points for the
 * device in DeviceID and key each contact by a new DownID. They post StylusHandleEventArgs through
 * NotifyWhenProcessed, and the Processed callbacks read them later on the UI thread. The shared
 * DictConfirm keeps each DownID confirmed unless its down is rejected, and DictActivedRenderer
 * maps device numbers to renderers. Release ends a contact by clearing DeviceID and the points.
 */
using TalmeRen.ExMessageBox;
using TalmeRen.Interface.Paint;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Bezier;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;

namespace TalmeRen.Ink
{
    /// <summary>
    /// 基础手笔解释器
    /// </summary>
    public class PenRendererBase : DynamicRenderer, IWritingEvent
    {
        /// <summary>
        /// 当前手笔对象是气泡然处在升起的状态
        /// </summary>
        public static bool CanDraw = false;

        /// <summary>
        /// Shared by all renderers and used from both the input and UI threads. An entry is added
        /// as true on each accepted down, set to false when that down is rejected, and removed when
        /// the contact ends. WritingEnd is raised only for entries still true.
        /// </summary>
        public static Dictionary<Guid, bool> DictConfirm = new Dictionary<Guid, bool>();

        /// <summary>
        /// Maps a device number to a renderer. Adding for a device replaces the old entry, and
        /// removal goes by the renderer's own DeviceID.
        /// </summary>
        public static Dictionary<int, PenRendererBase> DictActivedRenderer = new Dictionary<int, PenRendererBase>();

        /// <summary>
        /// Compared in the Processed callbacks to tell whether a callback still refers to the
        /// contact this renderer is on.
        /// </summary>
        public Guid DownID;//一次Down、Move、Up的标识

        /// <summary>
        /// Timestamp of the last stored packet. Moves at or before it are skipped, and it is reset
        /// to 0 when a contact ends.
        /// </summary>
        internal int lastDrawTimestamps;
        /// <summary>
        /// Created anew on each down. Its FilterPoints result decides whether a move packet is
        /// kept.
        /// </summary>
        internal BezierFilter bezierFilter;

        /// <summary>
        /// 绘画点的集合
        /// </summary>
        public StylusPointCollection LstStylusPoint { get; set; }

        /// <summary>
        /// 测试手笔是否在绘图，并保存设备ID
        /// 没有点都就没有真正的输入准备，不会做任何事情
        /// </summary>
        public int? DeviceID { get; set; }

        public bool HasPoints { get; internal set; }

        #region IWritingEvent Mebmbers

        public event EventHandler<StylusHandleEventArgs> WritingStarted;
        public event EventHandler<StylusHandleEventArgs> WritingVerified;
        public event EventHandler<StylusHandleEventArgs> WritingEnd;
        public event EventHandler<StylusHandleEventArgs> Writing;
        public event EventHandler<StylusHandleEventArgs> RollBackDraw;

        /// <summary>
        /// Each On* method raises its event if it has subscribers and passes sender and arguments
        /// through unchanged. Some callers pass null arguments.
        /// </summary>
        public void OnWritingStarted(object sender, StylusHandleEventArgs e)
        {
            WritingStarted?.Invoke(sender, e);
        }

        public void OnWritingVerified(object sender, StylusHandleEventArgs e)
        {
            WritingVerified?.Invoke(sender, e);
        }

        public void OnWriting(object sender, StylusHandleEventArgs e)
        {
            Writing?.Invoke(sender, e);
        }

        public void OnWritingEnd(object sender, StylusHandleEventArgs e)
        {
            WritingEnd?.Invoke(sender, e);
        }

        public void OnRollBackDraw(object sender, StylusHandleEventArgs e)
        {
            RollBackDraw?.Invoke(sender, e);
        }
        #endregion

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Release()
        {
            // Each handler compares DeviceID with the packet's device, so after this the renderer
            // ignores input until DeviceID is set again.
            DeviceID = null;
            HasPoints = false;
            // Clearing empties this same collection for anyone still holding it, which is why the
            // handlers hand out clones.
            LstStylusPoint?.Clear();
            LstStylusPoint = null;
        }

        public virtual void SetSizeAndColor(Size size, Color color)
        {
            SetPenSize(size);
            SetPenColor(color);
        }

        /// <summary>
        /// 设置画笔大小
        /// </summary>
        /// <param name="size">画笔大小</param>
        public virtual void SetPenSize(Size size)
        {
            DrawingAttributes.Width = size.Width;
            DrawingAttributes.Height = size.Height;
        }

        /// <summary>
        /// 设置画笔颜色
        /// </summary>
        /// <param name="color">画笔颜色</param>
        public virtual void SetPenColor(Color color)
        {
            DrawingAttributes.Color = color;
        }

        /// <summary>
        /// 添加活动中的画笔
        /// </summary>
        /// <param name="intDeviceID"></param>
        /// <param name="renderer"></param>
        public static void AddActivedRenderer(int intDeviceID, PenRendererBase renderer)
        {
            // Remove comes before Add because Dictionary.Add throws on a duplicate key. The newest
            // renderer for a device number wins.
            if (DictActivedRenderer.ContainsKey(intDeviceID))
            {
                DictActivedRenderer.Remove(intDeviceID);
            }
            DictActivedRenderer.Add(intDeviceID, renderer);
        }

        /// <summary>
        /// 移除活动中的画笔
        /// </summary>
        /// <param name="renderer"></param>
        public static void RemoveActivedRenderer(PenRendererBase renderer)
        {
            // Every call in these files holds the DictConfirm lock, which also guards this
            // dictionary. Release runs even when no entry is found.
            if (DictActivedRenderer.ContainsKey(renderer.DeviceID.ToInt32()))
            {
                DictActivedRenderer.Remove(renderer.DeviceID.ToInt32());
            }
            renderer.Release();
        }

        #region 直接继承自DynamicRender的方法
        /// <summary>
        /// 手笔在感应面板上向下按
        /// </summary>
        /// <param name="rawStylusInput">手笔采集数据</param>
        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            // Nothing is drawn or recorded while CanDraw is false. The check sits outside both the
            // try and the lock.
            if (!CanDraw) return;
            try
            {
                //手笔开始写
                if (!DeviceID.HasValue)
                {
                    // WritingStarted is raised while no device is bound. The check below reads
                    // DeviceID again, so the stroke starts only if it matches once the handlers
                    // return.
                    OnWritingStarted(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));
                }

                lock (PenRendererBase.DictConfirm)
                if (this.DeviceID != null && rawStylusInput.StylusDeviceId == this.DeviceID)
                {
                    // A new Guid per contact, so Add cannot hit an existing key.
                    this.DownID = Guid.NewGuid();
                    PenRendererBase.DictConfirm.Add(this.DownID, true);
                    PenRendererBase.AddActivedRenderer(
                        this.DeviceID.ToInt32(), this);
                    StylusPointCollection stylusPoints = rawStylusInput.GetStylusPoints();
                    // Uses the packet's description so later packets can be appended to the list.
                    LstStylusPoint = new StylusPointCollection(stylusPoints.Description);
                    bezierFilter = new BezierFilter();
                    // The filter's result on the first packet is ignored, so the down packet is
                    // always stored.
                    bezierFilter.FilterPoints(rawStylusInput, this.DrawingAttributes);
                    LstStylusPoint.Add(rawStylusInput.GetStylusPoints());
                    // Later moves must be newer than this timestamp to be handled.
                    lastDrawTimestamps = rawStylusInput.Timestamp;
                    base.OnStylusDown(rawStylusInput);
                    // Only DownID is carried. OnStylusDownProcessed compares it with this.DownID.
                    rawStylusInput.NotifyWhenProcessed(new StylusHandleEventArgs(DownID));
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
            // Runs on the UI thread. A rejected down marks its entry false and, if this renderer
            // is still on that contact, raises RollBackDraw and releases it. An accepted down
            // raises WritingVerified.
            base.OnStylusDownProcessed(callbackData, targetVerified);
            if (!targetVerified)
            {
                StylusHandleEventArgs e = callbackData as StylusHandleEventArgs;
                if (e != null)
                {
                    lock (PenRendererBase.DictConfirm)
                    {
                        if (PenRendererBase.DictConfirm.ContainsKey(e.DownID))
                        {
                            PenRendererBase.DictConfirm[e.DownID] = false;
                        }
                        // For example, if down A is rejected after this renderer began contact B,
                        // e.DownID is A and DownID is B, so only A's entry is marked false.
                        if (e.DownID == this.DownID)
                        {
                            OnRollBackDraw(this, null);
                            RemoveActivedRenderer(this);
                        }
                    }
                }
            }
            else
            {
                OnWritingVerified(this, null);
            }
        }

        /// <summary>
        /// 手笔在感应面板上移动
        /// </summary>
        /// <param name="rawStylusInput">手笔采集数据</param>
        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            if (!CanDraw) return;
            try
            {
                lock (PenRendererBase.DictConfirm)
                if (this.DeviceID != null && rawStylusInput.StylusDeviceId == this.DeviceID
                    && this.LstStylusPoint != null && rawStylusInput.Timestamp > lastDrawTimestamps)
                {
                    // Writing is raised for every move that passes the checks, even one the filter
                    // then drops.
                    OnWriting(this, new StylusHandleEventArgs(rawStylusInput.StylusDeviceId));
                    //遇到不能有效拉伸的点直接返回丢弃该点
                    bool isInValidControlPoint = bezierFilter.FilterPoints(rawStylusInput, this.DrawingAttributes);
                    if (isInValidControlPoint) return;

                    // The packet is stored and the timestamp advanced only when the filter keeps
                    // it. Only kept packets reach DynamicRenderer.
                    LstStylusPoint.Add(rawStylusInput.GetStylusPoints());
                    lastDrawTimestamps = rawStylusInput.Timestamp;

                    base.OnStylusMove(rawStylusInput);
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
            if (!CanDraw) return;
            try
            {
                lock (PenRendererBase.DictConfirm)
                if (this.DeviceID != null && rawStylusInput.StylusDeviceId == this.DeviceID
                    && this.LstStylusPoint != null)
                {
                    StylusPointCollection stylus = rawStylusInput.GetStylusPoints();
                    // The lift packet is appended before the list is cloned into the arguments.
                    LstStylusPoint.Add(stylus);
                    lastDrawTimestamps = 0;
                    base.OnStylusUp(rawStylusInput);
                    // Clones are sent because RemoveActivedRenderer, right after, clears and nulls
                    // LstStylusPoint, possibly before OnStylusUpProcessed runs.
                    rawStylusInput.NotifyWhenProcessed(
                        new StylusHandleEventArgs(DownID, LstStylusPoint.Clone(), this.DrawingAttributes.Clone())
                    );
                    RemoveActivedRenderer(this);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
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
            base.OnStylusUpProcessed(callbackData, targetVerified);
            StylusHandleEventArgs e = callbackData as StylusHandleEventArgs;
            if (e != null)
            {
                bool confirmed;
                // WritingEnd is raised outside the lock, so its UI-thread handlers never hold it.
                lock (PenRendererBase.DictConfirm)
                {
                    // A missing entry yields false, so a contact already ended by OnStylusLeave
                    // raises nothing here.
                    PenRendererBase.DictConfirm.TryGetValue(e.DownID, out confirmed);
                    PenRendererBase.DictConfirm.Remove(e.DownID);
                }
                if (confirmed)
                {
                    OnWritingEnd(this, e);
                }
            }
        }

        protected override void OnStylusLeave(RawStylusInput rawStylusInput, bool confirmed)
        {
            // The platform's leave handling runs even when CanDraw is false; the rest of the
            // method does not.
            base.OnStylusLeave(rawStylusInput, confirmed);
            if (!CanDraw) return;
            try
            {
                lock (PenRendererBase.DictConfirm)
                if (this.DeviceID != null && rawStylusInput.StylusDeviceId == this.DeviceID
                    && this.LstStylusPoint != null)
                {
                    // The leave packet is treated as a lift. Its points are stored, and
                    // DynamicRenderer's up handling finishes the stroke.
                    StylusPointCollection stylus = rawStylusInput.GetStylusPoints();
                    LstStylusPoint.Add(stylus);
                    lastDrawTimestamps = 0;
                    base.OnStylusUp(rawStylusInput);

                    if (PenRendererBase.DictConfirm.ContainsKey(this.DownID))
                    {
                        // Unlike OnStylusUp, WritingEnd is raised here directly, inside the lock,
                        // and only if the contact is still confirmed. The entry is then removed so
                        // OnStylusUpProcessed cannot raise it again.
                        if (PenRendererBase.DictConfirm[this.DownID])
                        {
                            OnWritingEnd(this, new StylusHandleEventArgs(DownID, LstStylusPoint.Clone(), this.DrawingAttributes.Clone()));
                        }
                        PenRendererBase.DictConfirm.Remove(this.DownID);
                    }
                    RemoveActivedRenderer(this);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }

        }
        #endregion

        #region 供PenAndEraserRenderer直接继承自DynamicRender的方法调用
        /// <summary>
        /// These call DynamicRenderer's handlers directly. PenAndEraserRenderer reaches the
        /// platform behaviour through them without running this class's overrides and their CanDraw
        /// gate.
        /// </summary>
        protected void OnBaseStylusDown(RawStylusInput rawStylusInput)
        {
            base.OnStylusDown(rawStylusInput);
        }
        protected void OnBaseStylusDownProcessed(object callbackData, bool targetVerified)
        {
            base.OnStylusDownProcessed(callbackData, targetVerified);
        }
        protected void OnBaseStylusMove(RawStylusInput rawStylusInput)
        {
            base.OnStylusMove(rawStylusInput);
        }
        protected void OnBaseStylusMoveProcessed(object callbackData, bool targetVerified)
        {
            base.OnStylusMoveProcessed(callbackData, targetVerified);
        }
        protected void OnBaseStylusUp(RawStylusInput rawStylusInput)
        {
            base.OnStylusUp(rawStylusInput);
        }
        protected void OnBaseStylusLeave(RawStylusInput rawStylusInput, bool confirmed)
        {
            base.OnStylusLeave(rawStylusInput, confirmed);
        }
        protected void OnBaseStylusUpProcessed(object callbackData, bool targetVerified)
        {
            base.OnStylusUpProcessed(callbackData, targetVerified);
        }
        #endregion
    }
}
