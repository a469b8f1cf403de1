/*
 * Erases with a mouse or stylus on an EraserCanvas layer. The first contact raises EraseStarted,
 * and a moving active contact updates the adorner and raises Eraseing. Lifting a contact either
 * moves activity to a nearby remaining contact with EraserChanged or ends the erase. The mouse
 * uses the fixed device id 0 and ends at once, while the stylus end is delayed 300 ms by a timer.
 * A new contact during that delay raises the pending end before its own start. The inherited
 * lstAllEraser, eraserInfo and EraserVisual and the delayDisponseAdorner timer are the state all
 * these paths share.
 */
using TalmeRen.Entity.Device;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Windows;
using System.Windows.Forms;

namespace TalmeRen.Ink
{
    public class   PointEraserCanvas : EraserCanvas
    {
        public PointEraserCanvas(EraserInfo eraserInfo) : base(eraserInfo) { }

        /// <summary>
        /// 接上输入：鼠标取自本画布，笔取自承载它的面板
        /// </summary>
        /// <param name="host">放置本画布的面板</param>
        public void HookInput(UIElement host)
        {
            // The mouse handlers are attached to this canvas itself. Each call adds another
            // subscription, so repeated calls would raise every handler more than once.
            PreviewMouseDown += OnPreviewMouseDown;
            PreviewMouseMove += OnPreviewMouseMove;
            PreviewMouseUp += OnPreviewMouseUp;
            HookStylus(host);
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Console.WriteLine("PointEraserCanvas鼠标按下");
            // Only the left button counts, and only when this canvas itself, not a child, is the
            // original source. StartErase runs before the contact is registered through
            // SetEraserDevice.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && Equals(e.OriginalSource, this))
            {
                StartErase(e.GetPosition(this));
                var position = e.GetPosition(this);
                this.SetEraserDevice(position, 0);
                this.SetMouseAdorner(position);
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && Equals(e.OriginalSource, this))
            {
                try
                {
                    Point pt = e.GetPosition(this);
                    int id = 0;
                    // The mouse always uses device id 0. With no such device registered, the move
                    // is ignored.
                    EraserDevice edInfo = GetDeviceByID(id);
                    if (edInfo == null) return;
                    // Only the active device moves the adorner and raises Eraseing. Position is
                    // stored for any registered device, so a later hand-over can start from where
                    // that device last was.
                    if (edInfo.IsActive)
                    {
                        SetMouseAdorner(pt);
                        OnEraseing(this, new EraserHandleEventArgs(pt, new Size(eraserInfo.Width, eraserInfo.Height)));
                    }
                    edInfo.X = pt.X;
                    edInfo.Y = pt.Y;
                }
                catch (Exception ex)
                {
                    ShowMessageBox.ShowError(ex.ToString(), ex);
                }
            }
        }

        /// <summary>
        /// 鼠标抬起
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">参数</param>
        public void OnPreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Mouse-up is not filtered by button or source. After the device is removed, an
                // active device with others remaining hands over to the nearby one.
                Point pt = e.GetPosition(this);
                int id = 0;
                EraserDevice edInfo = GetDeviceByID(id);
                if (edInfo == null) return;
                RemoveDevice(edInfo);
                if (lstAllEraser.Count > 0 && edInfo.IsActive)
                {
                    EraserDevice nearDevice = GetNearEraserDevice(edInfo);
                    if (nearDevice != null)
                    {
                        nearDevice.IsActive = true;
                        OnEraserChanged(this, new EraserHandleEventArgs(new Point(nearDevice.X, nearDevice.Y), new Size(eraserInfo.Width, eraserInfo.Height)));
                        return;
                    }
                }
                // With no device left, the visual is hidden and EraseEnd is raised at once, unlike
                // the delayed stylus path. For example, with two contacts down, lifting the active
                // one raises EraserChanged and no end.
                if (lstAllEraser.Count == 0)
                {
                    if (EraserVisual != null) EraserVisual.Opacity = 0;
                    OnEraseEnd(this, new EraserHandleEventArgs(new Point(), new Size(eraserInfo.Width, eraserInfo.Height)));
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        #region TOUCH EVENT

        public override void OnStylusDown(object sender, System.Windows.Input.StylusEventArgs e)
        {
            // Only stylus-downs that originate on this canvas start erasing here.
            if (e.OriginalSource == this)
            {
                StartErase(e.GetPosition(this));
                base.OnStylusDown(sender, e);
            }
        }

        /// <summary>
        /// The first contact, by mouse or stylus, starts a new erase. If a delayed end is still
        /// pending, that end is raised first, so every EraseStarted is matched by one EraseEnd.
        /// </summary>
        private void StartErase(Point position)
        {
            if(lstAllEraser.Count==0)
            {
                // A pending timer is stopped and cleared before EraseEnd, so its tick cannot raise
                // a second end for the same erase.
                if(delayDisponseAdorner != null)
                {
                    delayDisponseAdorner.Stop();
                    delayDisponseAdorner = null;
                    if(EraserVisual != null) EraserVisual.Opacity = 0;
                    OnEraseEnd(this, new EraserHandleEventArgs(new Point(), new Size(eraserInfo.Width, eraserInfo.Height)));
                }
                OnEraseStarted(this, new EraserHandleEventArgs(position, new Size(eraserInfo.Width, eraserInfo.Height)));
            }
        }

        public override void OnStylusUp(object sender, System.Windows.Input.StylusEventArgs e)
        {
            try
            {
                Point pt = e.GetPosition(this);
                int id = e.StylusDevice.Id;
                EraserDevice edInfo = GetDeviceByID(id);
                if (edInfo == null) return;
                RemoveDevice(edInfo);
                if (lstAllEraser.Count > 0 && edInfo.IsActive)
                {
                    EraserDevice nearDevice = GetNearEraserDevice(edInfo);
                    if (nearDevice != null)
                    {
                        nearDevice.IsActive = true;
                        OnEraserChanged(this, new EraserHandleEventArgs(new Point(nearDevice.X, nearDevice.Y), new Size(eraserInfo.Width, eraserInfo.Height)));
                        return;
                    }
                }
                if (lstAllEraser.Count == 0)
                {
                    // The visual is hidden at once but the end is deferred 300 ms. Any earlier
                    // timer is stopped and replaced, so at most one end is pending.
                    if (EraserVisual != null) EraserVisual.Opacity = 0;
                    //直接调用end方法导致处理还没完成时会发生运行错误
                    if (delayDisponseAdorner != null)
                    {
                        delayDisponseAdorner.Stop();
                        delayDisponseAdorner = null;
                    }
                    // The timer comes from Windows Forms, so Tick is raised through the creating
                    // thread's message loop.
                    delayDisponseAdorner = new Timer();
                    delayDisponseAdorner.Interval = 300;
                    delayDisponseAdorner.Tick += DelayDisponseAdorner_Tick;
                    delayDisponseAdorner.Start();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void DelayDisponseAdorner_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped and cleared on its first tick, so it fires once. The end is
                // raised only if no device has been registered in the meantime.
                if(delayDisponseAdorner != null)
                {
                    delayDisponseAdorner.Stop();
                    delayDisponseAdorner = null;
                }
                if (lstAllEraser.Count == 0)
                {
                    OnEraseEnd(this, new EraserHandleEventArgs(new Point(), new Size(eraserInfo.Width, eraserInfo.Height)));
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        #endregion 
    }
}
