/*
 * Turns a transparent overlay canvas into a multi-stylus eraser that shows one marker under the
 * active stylus. HookStylus routes the host panel's stylus events to the down, move and up
 * handlers. Down records the stylus as an EraserDevice, and the first one becomes active. Move
 * updates positions and, for the active device only, moves the marker and raises Eraseing. Up
 * removes the device and either hands the active role to the nearest remaining one or, when none
 * remain, hides the marker and raises EraseEnd after 300 ms; the device list is guarded by
 * objLock, and each event is raised on the UI thread.
 */
using TalmeRen.Utilities.ExEventArgs;
using TalmeRen.Entity.Device;
using TalmeRen.ExMessageBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Interface.Paint;

namespace TalmeRen.Ink
{
	/// <summary>
	/// 橡皮擦
	/// </summary>
	public class EraserCanvas : Canvas, IEraserEvent
	{
		/// <summary>
		/// 橡皮擦信息
		/// </summary>
		internal EraserInfo eraserInfo;

		private bool isErasing;

		/// <summary>
		/// 控制适配器的线程
		/// </summary>
		internal System.Windows.Forms.Timer delayDisponseAdorner;

		#region 事件

		/// <summary>
		/// 开始
		/// </summary>
		public event EventHandler<EraserHandleEventArgs> EraseStarted;

		/// <summary>
		/// 进行中
		/// </summary>
		public event EventHandler<EraserHandleEventArgs> Eraseing;

		/// <summary>
		/// 结束
		/// </summary>
		public event EventHandler<EraserHandleEventArgs> EraseEnd;

		/// <summary>
		/// 橡皮擦切换
		/// </summary>
		public event EventHandler<EraserHandleEventArgs> EraserChanged;

		/// <summary>
		/// Capturing mouse and stylus keeps later input routed to this canvas even off its bounds.
		/// Capture needs the UI thread, so off-thread calls are queued with InvokeAsync at Send
		/// priority and return before the handlers run.
		/// </summary>
		public void OnEraseStarted(object sender, EraserHandleEventArgs e)
		{
			//判断是不是UI线程的调用
			if (Dispatcher.CheckAccess())
			{
				this.Capture();

				EraseStarted?.Invoke(sender, e);
			}
			else
				Dispatcher.InvokeAsync(() =>
				{
					this.Capture();
					EraseStarted?.Invoke(sender, e);
				}, System.Windows.Threading.DispatcherPriority.Send);
		}

		public void OnEraseing(object sender, EraserHandleEventArgs e)
		{
			//判断是不是UI线程的调用
			if (Dispatcher.CheckAccess())
				Eraseing?.Invoke(sender, e);
			else
				Dispatcher.InvokeAsync(() =>
				{
					Eraseing?.Invoke(sender, e);
				}, System.Windows.Threading.DispatcherPriority.Send);
		}

		/// <summary>
		/// Releases the capture taken in OnEraseStarted before raising EraseEnd, with the same
		/// thread marshaling.
		/// </summary>
		public void OnEraseEnd(object sender, EraserHandleEventArgs e)
		{
			//判断是不是UI线程的调用
			if (Dispatcher.CheckAccess())
			{
				this.ReleaseCapture();
				EraseEnd?.Invoke(sender, e);
			}
			else
				Dispatcher.InvokeAsync(() =>
				{
					this.ReleaseCapture();
					EraseEnd?.Invoke(sender, e);
				}, System.Windows.Threading.DispatcherPriority.Send);
		}

		public void OnEraserChanged(object sender, EraserHandleEventArgs e)
		{
			//判断是不是UI线程的调用
			if (Dispatcher.CheckAccess())
				EraserChanged?.Invoke(sender, e);
			else
				Dispatcher.InvokeAsync(() =>
				{
					EraserChanged?.Invoke(sender, e);
				}, System.Windows.Threading.DispatcherPriority.Send);
		}

		#endregion

		/// <summary>
		/// 所有的橡皮擦设备
		/// </summary>
		internal List<EraserDevice> lstAllEraser = new List<EraserDevice>();
		/// <summary>
		/// 对象锁
		/// </summary>
		private object objLock = new object();

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="eraserInfo">橡皮擦属性信息</param>
		public EraserCanvas(EraserInfo eraserInfo)
		{
			// The Transparent background, unlike a null one, makes the whole canvas hit-testable,
			// so input arrives over its empty areas too.
			this.IsManipulationEnabled = true;
			this.Background = Brushes.Transparent;
			this.eraserInfo = eraserInfo;
		}

		/// <summary>
		/// 捕获设备
		/// </summary>
		public void Capture()
		{
			//如果一直执着Capture会导致擦除会落下,松手的时候才ReleaseMouseCapture
			this.CaptureMouse();
			this.CaptureStylus();
		}

		/// <summary>
		/// 释放设备
		/// </summary>
		public void ReleaseCapture()
		{
			this.ReleaseMouseCapture();
			this.ReleaseStylusCapture();
		}

		/// <summary>
		/// 获取笔设备
		/// </summary>
		/// <param name="deviceID"></param>
		/// <returns></returns>
		public void SetEraserDevice(Point point, int deviceID)
		{
			// The size is copied from eraserInfo at this point, so later changes to eraserInfo
			// only affect devices added afterward.
			EraserDevice EraserDevice = new EraserDevice
			{
				ID = deviceID,
				X = point.X,
				Y = point.Y,
				EraseSize = new Size(this.eraserInfo.Width, this.eraserInfo.Height)
			};
			AddDevice(EraserDevice);
		}

		/// <summary>
		/// 添加设备
		/// </summary>
		/// <param name="eraserDevice"></param>
		/// <returns></returns>
		internal void AddDevice(EraserDevice eraserDevice)
		{
			lock (objLock)
			{
				// The first device added to an empty list becomes active; later ones stay inactive
				// until OnStylusUp promotes one. Contains keeps the same instance from being added
				// twice.
				if (lstAllEraser.Count == 0)
				{
					eraserDevice.IsActive = true;
				}

				if (!lstAllEraser.Contains(eraserDevice))
				{
					lstAllEraser.Add(eraserDevice);
				}
			}
		}

		/// <summary>
		/// 删除设备
		/// </summary>
		/// <param name="eraserDevice"></param>
		/// <returns></returns>
		internal void RemoveDevice(EraserDevice eraserDevice)
		{
			lock (objLock)
			{
				if (lstAllEraser.Contains(eraserDevice))
				{
					lstAllEraser.Remove(eraserDevice);
				}
			}
		}

		/// <summary>
		/// 通过id 获取设备
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		internal EraserDevice GetDeviceByID(int id)
		{
			lock (objLock)
			{
				// Returns the first device with a matching ID, or null for a stylus not tracked
				// here; callers then ignore the event.
				EraserDevice pd = null;
				foreach (EraserDevice item in lstAllEraser)
				{
					if (item.ID == id)
					{
						pd = item;
						break;
					}
				}
				return pd;
			}
		}


		/// <summary>
		/// 隐藏适配器
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DelayDisponseAdorner_Tick(object sender, EventArgs e)
		{
			try
			{
				if (delayDisponseAdorner != null)
				{
					delayDisponseAdorner.Stop();
					delayDisponseAdorner = null;
				}
				// A stylus that went down during the 300 ms delay makes the list non-empty, so
				// EraseEnd is skipped and the session continues.
				if (lstAllEraser.Count == 0)
					this.OnEraseEnd(this, new EraserHandleEventArgs(new Point(), new Size(eraserInfo.Width, eraserInfo.Height)));
			}
			catch (Exception ex)
			{
				ShowMessageBox.ShowError(ex.ToString(), ex);
			}
		}

		/// <summary>
		/// 获取最近的设备
		/// </summary>
		/// <param name="exDevice"></param>
		/// <returns></returns>
		internal EraserDevice GetNearEraserDevice(EraserDevice exDevice)
		{
			lock (objLock)
			{
				EraserDevice ed = null;
				// area holds the smallest straight-line distance found so far: from (0,0), devices
				// at (3,4) and (6,8) give 5 and 10, so (3,4) wins. Ties keep the earlier device,
				// and an empty list gives null.
				double area = double.MaxValue;
				foreach (EraserDevice item in lstAllEraser)
				{
					double dis = Math.Sqrt(Math.Pow(exDevice.X - item.X, 2) + Math.Pow(exDevice.Y - item.Y, 2));
					if (dis < area)
					{
						area = dis;
						ed = item;
					}
				}
				return ed;
			}
		}

		#region 鼠标和笔

		/// <summary>
		/// 接上笔输入：笔事件取自承载本画布的面板
		/// </summary>
		/// <param name="host">放置本画布的面板</param>
		public void HookStylus(UIElement host)
		{
			// Preview events tunnel from the root, so the host sees them before its children can
			// mark them handled.
			host.PreviewStylusDown += OnStylusDown;
			host.PreviewStylusMove += OnStylusMove;
			host.PreviewStylusUp += OnStylusUp;
			host.StylusLeave += OnStylusLeave;
		}

		/// <summary>
		/// 解除 HookStylus 接在面板上的笔事件
		/// </summary>
		/// <param name="host">放置本画布的面板</param>
		public void UnhookStylus(UIElement host)
		{
			host.PreviewStylusDown -= OnStylusDown;
			host.PreviewStylusMove -= OnStylusMove;
			host.PreviewStylusUp -= OnStylusUp;
			host.StylusLeave -= OnStylusLeave;
		}

		/// <summary>
		/// 笔刷下事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public virtual void OnStylusDown(object sender, StylusEventArgs e)
		{
			try
			{
				Point currentPoint = e.GetPosition(this);
				int deviceID = e.StylusDevice.Id;
				this.SetEraserDevice(currentPoint, deviceID);
				this.SetMouseAdorner(currentPoint);
			}
			catch (Exception ex)
			{
				ShowMessageBox.ShowError(ex.ToString(), ex);
			}
		}

		/// <summary>
		/// 笔刷移动事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnStylusMove(object sender, StylusEventArgs e)
		{
			try
			{
				Point currentPoint = e.GetPosition(this);
				int deviceID = e.StylusDevice.Id;
				EraserDevice ed = this.GetDeviceByID(deviceID);
				if (ed == null)
					return;
				// Only the active device moves the marker and raises Eraseing. Every device
				// records its position so that a later hand-over can find the nearest one.
				if (ed.IsActive)
				{
					this.SetMouseAdorner(currentPoint);
					this.OnEraseing(this, new EraserHandleEventArgs(currentPoint, new Size(eraserInfo.Width, eraserInfo.Height)));
				}
				ed.X = currentPoint.X;
				ed.Y = currentPoint.Y;
			}
			catch (Exception ex)
			{
				ShowMessageBox.ShowError(ex.ToString(), ex);
			}
		}

		/// <summary>
		/// 笔刷离开(退回)(离开虚拟触摸区)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnStylusLeave(object sender, StylusEventArgs e)
		{
			// Leaving the host counts as a lift, so a stylus that exits does not stay in the
			// device list.
			this.OnStylusUp(sender, e);
		}

		/// <summary>
		/// 笔刷起来事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public virtual void OnStylusUp(object sender, StylusEventArgs e)
		{
			try
			{
				Point currentPoint = e.GetPosition(this);
				int deviceID = e.StylusDevice.Id;
				EraserDevice ed = this.GetDeviceByID(deviceID);
				if (ed == null)
					return;
				// Removing the device first keeps it from being chosen as its own successor. If it
				// was active and others remain, the nearest one takes over and EraserChanged
				// reports that device's position.
				this.RemoveDevice(ed);
				if (lstAllEraser.Count > 0 && ed.IsActive)
				{
					EraserDevice activeEd = this.GetNearEraserDevice(ed);
					if (activeEd != null)
					{
						activeEd.IsActive = true;
						this.OnEraserChanged(this, new EraserHandleEventArgs(new Point(activeEd.X, activeEd.Y), new Size(eraserInfo.Width, eraserInfo.Height)));
						return;
					}
				}

				// When the last stylus is up, the marker hides at once and any pending timer is
				// replaced by a fresh 300 ms one whose tick raises EraseEnd. Lifting an inactive
				// device while others remain changes nothing.
				if (lstAllEraser.Count == 0)
				{
					EraserVisual.Opacity = 0;
					if (delayDisponseAdorner != null)
					{
						delayDisponseAdorner.Stop();
						delayDisponseAdorner = null;
					}
					delayDisponseAdorner = new System.Windows.Forms.Timer();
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

		/// <summary>
		/// 橡皮擦适配器
		/// </summary>
		internal FrameworkElement EraserVisual { get; set; }

		/// <summary>
		/// Creates the marker once from eraserInfo's size and then reuses it. Each call shows the
		/// marker and centers it on point: 50 by 85 at (100, 200) gives an offset of (75, 157.5).
		/// </summary>
		public void SetMouseAdorner(Point point)
		{
			if (this.EraserVisual == null)
			{
				this.EraserVisual = new EraserVisual
				{
					Width = eraserInfo.Width,
					Height = eraserInfo.Height,
					RenderTransform = new TranslateTransform()
				};
				this.Children.Add(EraserVisual);
			}
			this.EraserVisual.Opacity = 1;
			TranslateTransform translateTransform = (TranslateTransform)EraserVisual.RenderTransform;
			translateTransform.X = point.X - EraserVisual.Width / 2;
			translateTransform.Y = point.Y - EraserVisual.Height / 2;
		}


		#endregion
	}
}
