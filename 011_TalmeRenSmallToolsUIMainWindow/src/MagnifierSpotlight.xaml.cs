/*
 * Runs a full-window overlay that shows a draggable, resizable lens over an owner window, either
 * magnifying the area under it or leaving it clear while the rest of the canvas is darkened as a
 * spotlight. A VisualBrush taken from the lens template paints VisualContent, and SetViewBox picks
 * the part of that content the brush shows after every move, resize, shape change or zoom change.
 * Each user change is sent to an agent type in another assembly through reflection by
 * InvokeToolbarVMEvent. The public On…Raised methods apply the same changes coming from another
 * instance, so several overlays can stay in step. SetVisualBrush must run, as it does in Loaded,
 * before SetViewBox has a brush to update.
 */
using TalmeRen.SmallTools.Controls.MagnifierSpotlight;
using TalmeRen.Utilities;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace TalmeRen.SmallTools.UI.MainWindow
{
	/// <summary>
	/// MagnifierSpotlight.xaml 的交互逻辑
	/// </summary>
	public partial class MagnifierSpotlight : Window
	{
		public static DependencyProperty IsMagnifierProperty = DependencyProperty.Register("IsMagnifier", typeof(bool), typeof(MagnifierSpotlight), new PropertyMetadata(false));
		public static DependencyProperty IsSpotlightProperty = DependencyProperty.Register("IsSpotlight", typeof(bool), typeof(MagnifierSpotlight), new PropertyMetadata(false));
		public static DependencyProperty SelectEllipseProperty = DependencyProperty.Register("SelectEllipse", typeof(bool), typeof(MagnifierSpotlight), new PropertyMetadata(false));
		public static DependencyProperty SelectRectangleProperty = DependencyProperty.Register("SelectRectangle", typeof(bool), typeof(MagnifierSpotlight), new PropertyMetadata(false));
		/// <summary>
		/// The default shape string goes with SelectRectangle and the rectangle brush, and the
		/// other string goes with SelectEllipse and the ellipse brush; every method that switches
		/// shape keeps this pairing.
		/// </summary>
		public static DependencyProperty SelectShapeProperty = DependencyProperty.Register("SelectShape", typeof(string), typeof(MagnifierSpotlight), new PropertyMetadata("圆形"));
		public static DependencyProperty SelectShapeIconProperty = DependencyProperty.Register("SelectShapeIcon", typeof(Visual), typeof(MagnifierSpotlight), new PropertyMetadata());
		/// <summary>
		/// Zoom factor: SetViewBox divides the lens size by it, so 2.0 shows a source area half as
		/// wide and half as high as the lens.
		/// </summary>
		public static DependencyProperty MagnifierProportionProperty = DependencyProperty.Register("MagnifierProportion", typeof(double), typeof(MagnifierSpotlight), new PropertyMetadata(2.0d));

		/// <summary>
		/// Background thread started on mouse down over a plus or minus button and aborted on mouse
		/// up; it repeats the step in PlusReduceSetting.
		/// </summary>
		private Thread thread;

		private VisualBrush _visualBrush;
		private VisualBrush visualBrush
		{
			get
			{
				return _visualBrush;
			}
			set
			{
				if (_visualBrush != value)
				{
					_visualBrush = value;
				}
			}
		}

		private double visualBrushStrokeThickness;
		private double VisualBrushStrokeThickness
		{
			get
			{
				return visualBrushStrokeThickness;
			}
			set
			{
				if (visualBrushStrokeThickness != value)
				{
					visualBrushStrokeThickness = value;
				}
			}
		}

		public Visual VisualContent { get; set; }
		public bool IsMagnifier
		{
			get { return (bool)GetValue(IsMagnifierProperty); }
			set { SetValue(IsMagnifierProperty, value); }
		}
		public bool IsSpotlight
		{
			get { return (bool)GetValue(IsSpotlightProperty); }
			set { SetValue(IsSpotlightProperty, value); }
		}
		public bool SelectEllipse
		{
			get { return (bool)GetValue(SelectEllipseProperty); }
			set { SetValue(SelectEllipseProperty, value); }
		}
		public bool SelectRectangle
		{
			get { return (bool)GetValue(SelectRectangleProperty); }
			set { SetValue(SelectRectangleProperty, value); }
		}
		public string SelectShape
		{
			get { return (string)GetValue(SelectShapeProperty); }
			set { SetValue(SelectShapeProperty, value); }
		}
		public Visual SelectShapeIcon
		{
			get { return (Visual)GetValue(SelectShapeIconProperty); }
			set { SetValue(SelectShapeIconProperty, value); }
		}
		public double MagnifierProportion
		{
			get { return (double)GetValue(MagnifierProportionProperty); }
			set { SetValue(MagnifierProportionProperty, value); }
		}
		/// <summary>
		/// Null until Loaded sets it to false, and true once the window has closed.
		/// </summary>
		public bool? IsClosed { get => (bool?)GetValue(IsClosedProperty); set => SetValue(IsClosedProperty, value); }
		public static readonly DependencyProperty IsClosedProperty = DependencyProperty.Register("IsClosed", typeof(bool?), typeof(MagnifierSpotlight), new PropertyMetadata(null));

		/// <summary>
		/// These read-only wrappers marshal through Dispatcher.Invoke, so other threads can read
		/// control state without touching the controls directly.
		/// </summary>
		public bool IsLightOff => Dispatcher.Invoke(() => btnOffLight.IsChecked.GetValueOrDefault());

		public double TheTransparency => Dispatcher.Invoke(() => sdrTransparency.Value);

		public double GrdContainerAWidth => Dispatcher.Invoke(() => grdContainer.Width);

		public double GrdContainerAHeight => Dispatcher.Invoke(() => grdContainer.Height);

		/// <summary>
		/// Smallest width and height, in device-independent units, that ResizeThumb_DragDelta
		/// allows for the lens.
		/// </summary>
		private int _sizeMinValue = 180;
		private Rect ToolbarStartScreen = Rect.Empty;

		public MagnifierSpotlight(Rect toolbarStartScreen, Window owner, Point? _offset = null, bool? isLightOff = null, double? proportion = null, double? transparency = null, double? width = null, double? height = null)
		{
			InitializeComponent();

			DataContext = this;

			Loaded += MagnifierSpotlight_Loaded;
			Closed += MagnifierSpotlight_Closed;

			ToolbarStartScreen = toolbarStartScreen;

			Owner = owner;

			// The lens is centred in toolbarStartScreen, then moved by the optional offset.
			// Example: Left 100, Width 400 and a 200-wide lens give 100 + (400 − 200) / 2 = 200.
			// This uses grdContainer's size at this point, before the width and height arguments
			// below replace it.
			if (_offset != null)
			{
				Canvas.SetLeft(grdContainer, ToolbarStartScreen.Left + (ToolbarStartScreen.Width - grdContainer.Width) / 2 + _offset.Value.X);
				Canvas.SetTop(grdContainer, ToolbarStartScreen.Top + (ToolbarStartScreen.Height - grdContainer.Height) / 2 + _offset.Value.Y);
			}
			else
			{
				Canvas.SetLeft(grdContainer, ToolbarStartScreen.Left + (ToolbarStartScreen.Width - grdContainer.Width) / 2);
				Canvas.SetTop(grdContainer, ToolbarStartScreen.Top + (ToolbarStartScreen.Height - grdContainer.Height) / 2);
			}

			// Restores the saved light state and broadcasts it through SetBackgroundLight; a null
			// argument leaves the defaults as they are.
			if (isLightOff != null)
			{
				btnOffLight.IsChecked = isLightOff;
				SetBackgroundLight(isLightOff.Value);
			}

			if (proportion != null)
			{
				MagnifierProportion = proportion.Value;
			}

			if (transparency != null)
			{
				sdrTransparency.Value = transparency.Value;
			}

			// Size is applied only when both width and height are given.
			if (width != null && height != null)
			{
				grdContainer.Width = width.Value;
				grdContainer.Height = height.Value;
			}
		}

		private void MagnifierSpotlight_Loaded(object sender, RoutedEventArgs e)
		{
			// Shows the icon that goes with the default shape string.
			SelectShapeIcon = (Canvas)Owner.TryFindResource("icon_yuanxing");

			// Converts the owner's position using the DPI ratio from ScreenHelper and clamps
			// negative results to 0. Example: Top −20 becomes 0.
			double top = Owner.Top / ScreenHelper.GetDpiRatio(Owner);
			double left = Owner.Left / ScreenHelper.GetDpiRatio(Owner);
			top = top < 0 ? 0 : top;
			left = left < 0 ? 0 : left;
			this.Top = top;
			this.Left = left;

			this.Width = Owner.Width;
			this.Height = Owner.Height;
			rg.Rect = new Rect(0, 0, canContainer.ActualWidth, canContainer.ActualHeight);

			// Spotlight mode starts with a black background so only the lens area stands out.
			if (IsSpotlight)
			{
				CanvasBg.Fill = new SolidColorBrush(Colors.Black);
			}
			// Loads the brush and stroke thickness for the current shape before SetViewBox needs
			// them.
			SetVisualBrush(SelectShape);
			SetViewBox();

			IsClosed = false;
		}

		private void MagnifierSpotlight_Closed(object sender, EventArgs e)
		{
			IsClosed = true;
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			// The close is sent before Close so other instances can close too.
			InvokeToolbarVMEvent("MagnifierCloseEvent", null);
			Close();
		}
		private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// Moves the lens by the drag delta in canvas coordinates, then sends the new top-left
			// to other instances.
			double left = Canvas.GetLeft(grdContainer) + e.HorizontalChange;
			double top = Canvas.GetTop(grdContainer) + e.VerticalChange;

			Canvas.SetLeft(grdContainer, left);
			Canvas.SetTop(grdContainer, top);

			SetViewBox();

			InvokeToolbarVMEvent("MagnifierMoveThumbEvent", new Point(left, top));
		}

		/// <summary>
		/// Loads the named assembly, reads the static Instance property of the agent type, then
		/// reads the private instance field named eventName, which holds that event's delegate, and
		/// invokes it with this window and obj. It returns early with no owner, type or field, and
		/// any exception thrown during lookup or invocation is caught and ignored, so a broadcast
		/// can fail without any sign.
		/// </summary>
		private void InvokeToolbarVMEvent(string eventName, object obj)
		{
			try
			{
				if (Owner == null) return;

				Type agentType;
				var coreAssembly = Assembly.LoadFrom("BribeRex.dll");
				if (coreAssembly == null) return;

				agentType = coreAssembly.GetType("BribeRex.ViewModels.Core.SmallToolsAgent");
				if (agentType == null) return;

				var instance = agentType.GetProperty("Instance")?.GetValue(null);
				var eventInfo = agentType.GetField(eventName, BindingFlags.NonPublic | BindingFlags.Instance);
				if (instance == null || eventInfo == null) return;
				var handler = eventInfo.GetValue(instance) as EventHandler<object>;
				handler?.Invoke(this, obj);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// 修改大小
		/// </summary>
		private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			var horizontalChange = e.HorizontalChange;
			var verticalChange = e.VerticalChange;
			// Each side is clamped to _sizeMinValue. Example: width 170 with a −20 change would
			// give 150, so it becomes 180; width 250 with −20 becomes 230.
			if (grdContainer.Width + e.HorizontalChange < _sizeMinValue)
			{
				grdContainer.Width = _sizeMinValue;
			}
			else
			{
				grdContainer.Width += horizontalChange;
			}

			if (grdContainer.Height + e.VerticalChange < _sizeMinValue)
			{
				grdContainer.Height = _sizeMinValue;
			}
			else
			{
				grdContainer.Height += verticalChange;
			}

			// Moves the resize handle to match the new height before the view box is recalculated.
			EllipseResize();

			SetViewBox();

			InvokeToolbarVMEvent("MagnifierResizeThumbEvent", new System.Windows.Size(grdContainer.Width, grdContainer.Height));
		}

		private void sdrProportion_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			SetViewBox();

			InvokeToolbarVMEvent("MagnifierProportionValueChangedEvent", MagnifierProportion);
		}

		/// <summary>
		/// Reads the toggle's new state after the click and applies it.
		/// </summary>
		private void tbOffLight_Click(object sender, RoutedEventArgs e)
		{
			SetBackgroundLight(btnOffLight.IsChecked.GetValueOrDefault());
		}

		private void SetBackgroundLight(bool isLightOff)
		{
			// Lights off fills the background black and lights on makes it transparent; the chosen
			// colour is broadcast so OnToggleLightRaised can mirror it.
			if (isLightOff)
			{
				CanvasBg.Fill = new SolidColorBrush(Colors.Black);
				InvokeToolbarVMEvent("MagnifierToggleLightEvent", Colors.Black);
			}
			else
			{
				CanvasBg.Fill = new SolidColorBrush(Colors.Transparent);
				InvokeToolbarVMEvent("MagnifierToggleLightEvent", Colors.Transparent);
			}
		}

		private void sdrTransparency_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// The slider value is used directly as the background opacity.
			CanvasBg.Opacity = sdrTransparency.Value;

			InvokeToolbarVMEvent("MagnifierTransparencyValueChangedEvent", sdrTransparency.Value);
		}

		private void btnShape_Click(object sender, RoutedEventArgs e)
		{
			// Toggles between the two shape strings and sets the matching flags, icon and brush.
			// SetVisualBrush is called with no argument here, so it picks the brush from the flags
			// set just above.
			if (SelectShape == "圆形")
			{
				SelectRectangle = false;
				SelectEllipse = true;

				EllipseResize();

				SelectShape = "矩形";
				SelectShapeIcon = (Canvas)Owner.TryFindResource("icon_juxing");
			}
			else
			{
				SelectRectangle = true;
				SelectEllipse = false;

				SelectShape = "圆形";
				SelectShapeIcon = (Canvas)Owner.TryFindResource("icon_yuanxing");
			}

			SetVisualBrush();
			SetViewBox();

			InvokeToolbarVMEvent("MagnifierShapeChangedEvent", new string[] { "SelectShape", SelectShape });
		}

		private void ResizeThumb_Loaded(object sender, RoutedEventArgs e)
		{
			// Subscribes to the custom thumb's callback so resizes made by that control also
			// update the view box and are broadcast.
			var resizeThumb = (TalmeRen.SmallTools.Controls.MagnifierSpotlight.ResizeThumb)sender;
			if (resizeThumb != null)
			{
				resizeThumb.ThumbResizeDataGet += Thumb_ThumbResizeDataGet;
			}
		}

		private void btnPlusReduce_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var btn = (Button)sender;
			if (btn != null)
			{
				// The button's Name is passed to the thread, and PlusReduceSetting uses it to
				// choose which slider to step.
				thread = new Thread(new ParameterizedThreadStart(PlusReduceSetting));
				thread.IsBackground = true;
				thread.Start(btn.Name);
			}
		}

		private void btnPlusReduce_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (thread != null)
			{
				thread.Abort();
			}
		}

		/// <summary>
		/// Opens the popup on the side of the lens with room for it. Example: canvas width 1920,
		/// lens X 1700 and lens width 200 leave 20; a 150-wide child with offset 10 needs 170, so
		/// it opens to the left with offset −10.
		/// </summary>
		private void Popup_Opened(object sender, EventArgs e)
		{
			var popup = (Popup)sender;
			if (popup != null)
			{
				var child = (Border)popup.Child;
				if (child != null)
				{
					var lensPosition = grdContainer.TransformToAncestor(canContainer).Transform(new Point(0, 0));
					var horizontalOffset = Math.Abs(popup.HorizontalOffset);
					if (canContainer.ActualWidth - lensPosition.X - grdContainer.ActualWidth <= child.Width + horizontalOffset * 2)
					{
						popup.Placement = PlacementMode.Left;
						popup.HorizontalOffset = -horizontalOffset;
					}
					else
					{
						popup.Placement = PlacementMode.Right;
						popup.HorizontalOffset = horizontalOffset;
					}
				}
			}
		}

		/// <summary>
		/// Called by the resize thumb: refreshes the view box and sends both position and size,
		/// since a resize can move the lens as well.
		/// </summary>
		private void Thumb_ThumbResizeDataGet()
		{
			SetViewBox();

			InvokeToolbarVMEvent("MagnifierMoveThumbEvent", new Point(Canvas.GetLeft(grdContainer), Canvas.GetTop(grdContainer)));
			InvokeToolbarVMEvent("MagnifierResizeThumbEvent", new System.Windows.Size(grdContainer.Width, grdContainer.Height));
		}

		private void SetViewBox()
		{
			if (visualBrush == null) return;
			// Spotlight source size is the lens minus the grid column width and the stroke on both
			// sides.
			var visualBrushWidth = grdContainer.Width - grdColumnDefinition.Width.Value - VisualBrushStrokeThickness * 2;

			var visualBrushHeight = grdContainer.Height - VisualBrushStrokeThickness * 2;

			double pWidth = 0, pHeight = 0, objLeft = 0, objTop = 0;
			// Magnifier: the source is the lens size divided by the zoom, centred on the lens
			// centre. Example: a 200×200 thumb at zoom 2 gives a 100×100 source whose left is
			// canvas left + 100 − 50. Spotlight: the source is the same area as the lens, so
			// content shows unscaled. With neither flag set the view box becomes an empty 0×0
			// rectangle.
			if (IsMagnifier)
			{
				var sourceWidth = MoveThumb.ActualWidth / MagnifierProportion;
				var sourceHeight = MoveThumb.ActualHeight / MagnifierProportion;
				pWidth = sourceWidth;
				pHeight = sourceHeight;
				objLeft = Canvas.GetLeft(grdContainer) + MoveThumb.ActualWidth / 2 - sourceWidth / 2;
				objTop = Canvas.GetTop(grdContainer) + MoveThumb.ActualHeight / 2 - sourceHeight / 2;
			}
			else if (IsSpotlight)
			{
				pWidth = visualBrushWidth;
				pHeight = visualBrushHeight;
				objLeft = Canvas.GetLeft(grdContainer);
				objTop = Canvas.GetTop(grdContainer);
			}

			visualBrush.Viewbox = new Rect(objLeft, objTop, pWidth, pHeight);
		}

		/// <summary>
		/// 视觉配置
		/// </summary>
		private void SetVisualBrush()
		{
			// Chooses the brush and stroke thickness from the shape flags. The rectangle brush
			// sits inside the ResizeContent control's template, so it takes two FindName lookups;
			// the ellipse brush sits directly in MoveThumb's template.
			if (SelectRectangle)
			{
				var border = (ContentControl)MoveThumb.Template.FindName("ResizeContent", MoveThumb);
				VisualBrushStrokeThickness = ((System.Windows.Shapes.Rectangle)border.Template.FindName("MoveRectangle", border)).StrokeThickness;
				visualBrush = (VisualBrush)border.Template.FindName("rectangleVisualBrush", border);
			}
			else if (SelectEllipse)
			{
				VisualBrushStrokeThickness = ((System.Windows.Shapes.Ellipse)MoveThumb.Template.FindName("MoveEllipse", MoveThumb)).StrokeThickness;
				visualBrush = (VisualBrush)MoveThumb.Template.FindName("ellipseVisualBrush", MoveThumb);
			}

			// Assumes one of the branches above has set the brush; otherwise the brush from an
			// earlier call is reused, or it is still null.
			visualBrush.Visual = VisualContent;
		}

		/// <summary>
		/// 视觉配置
		/// </summary>
		private void SetVisualBrush(string selectedShape)
		{
			// Same as the other overload but driven by the shape string, following the pairing
			// noted on SelectShapeProperty.
			if (selectedShape == "圆形")
			{
				var border = (ContentControl)MoveThumb.Template.FindName("ResizeContent", MoveThumb);
				VisualBrushStrokeThickness = ((System.Windows.Shapes.Rectangle)border.Template.FindName("MoveRectangle", border)).StrokeThickness;
				visualBrush = (VisualBrush)border.Template.FindName("rectangleVisualBrush", border);
			}
			else if (selectedShape == "矩形")
			{
				VisualBrushStrokeThickness = ((System.Windows.Shapes.Ellipse)MoveThumb.Template.FindName("MoveEllipse", MoveThumb)).StrokeThickness;
				visualBrush = (VisualBrush)MoveThumb.Template.FindName("ellipseVisualBrush", MoveThumb);
			}

			visualBrush.Visual = VisualContent;
		}

		private void EllipseResize()
		{
			// Keeps the left margin and sets the top margin to minus half the lens height.
			// Example: height 180 gives −90.
			ResizeThumb.Margin = new Thickness(ResizeThumb.Margin.Left, -grdContainer.Height / 2d, 0, 0);
		}

		private void PlusReduceSetting(object obj)
		{
			// Queues one step on the UI thread every 200 ms until the thread is aborted on mouse
			// up. Zoom steps by 1 and transparency by 0.1, and a step that would pass the slider's
			// minimum or maximum is skipped. Example: zoom 2 with minimum 1 steps down to 1, then
			// stays there.
			while (true)
			{
				Dispatcher.BeginInvoke((Action)(() =>
				{
					switch (obj.ToString())
					{
						case "btnMagnifierReduce":
							if (sdrProportion.Value - 1 >= sdrProportion.Minimum)
							{
								sdrProportion.Value -= 1;
							}
							break;
						case "btnMagnifierPlus":
							if (sdrProportion.Value + 1 <= sdrProportion.Maximum)
							{
								sdrProportion.Value += 1;
							}
							break;
						case "btnSpotlightReduce":
							if (sdrTransparency.Value - 0.1 >= sdrTransparency.Minimum)
							{
								sdrTransparency.Value -= 0.1;
							}
							break;
						case "btnSpotlightPlus":
							if (sdrTransparency.Value + 0.1 <= sdrTransparency.Maximum)
							{
								sdrTransparency.Value += 0.1;
							}
							break;
						default:
							break;
					}
				}));
				Thread.Sleep(200);
			}
		}

		/// <summary>
		/// 设置外层大矩形所在位置
		/// </summary>
		public void SetGrdContainerPosition(MagnifierSpotlight win)
		{
			// Puts this lens at the same screen position as win's lens by adding the offset
			// between the two windows. Example: win at Left 1920 with lens at 100, and this window
			// at Left 0, gives 2020.
			var thisRect = GetRect();
			var rect = win.GetRect();
			var x = (rect.X - thisRect.X);
			var y = (rect.Y - thisRect.Y);
			Canvas.SetLeft(grdContainer, Canvas.GetLeft(win.grdContainer) + x);
			Canvas.SetTop(grdContainer, Canvas.GetTop(win.grdContainer) + y);
		}

		public Rect GetRect()
		{
			Rect rect = new Rect
			{
				X = this.Left,
				Y = this.Top,
				Width = this.ActualWidth,
				Height = this.ActualHeight
			};
			return rect;
		}

		public void OnMagnifierMoveThumbRaised(object winOriginalSource, object e)
		{
			// The point is the sender's lens position on its own canvas; subtracting this window's
			// offset from the sender maps it onto this canvas. Example: sender Left 0, this Left
			// 1920, point X 2000 gives 80.
			var point = (Point)e;

			var rect = ((MagnifierSpotlight)winOriginalSource).GetRect();
			var x = Left - rect.X;
			var y = Top - rect.Y;

			Canvas.SetLeft(grdContainer, point.X - x);
			Canvas.SetTop(grdContainer, point.Y - y);

			SetViewBox();
		}

		public void OnToggleLightRaised(object sender, object e)
		{
			var color = (Color)e;

			// Setting IsChecked in code does not raise Click, so the incoming colour is not
			// broadcast again.
			if (color == Colors.Black)
			{
				btnOffLight.IsChecked = true;
			}
			else
			{
				btnOffLight.IsChecked = false;
			}
			CanvasBg.Fill = new SolidColorBrush(color);
		}

		public void OnMagnifierProportionValueChanged(object sender, object e)
		{
			MagnifierProportion = (double)e;

			SetViewBox();
		}

		public void OnMagnifierTransparencyValueChanged(object sender, object e)
		{
			// Setting Value raises sdrTransparency_ValueChanged when the value differs, which
			// applies the opacity and broadcasts it again.
			sdrTransparency.Value = (double)e;
		}

		public void OnMagnifierCloseRaised(object sender, object e)
		{
			Close();
		}

		public void OnMagnifierResizeThumbRaised(object sender, object e)
		{
			var size = (System.Windows.Size)e;

			grdContainer.Width = size.Width;
			grdContainer.Height = size.Height;

			EllipseResize();

			SetViewBox();
		}

		public void OnMagnifierShapeChanged(object sender, object e)
		{
			// Expects a two-item array whose first item is the "SelectShape" key, as
			// btnShape_Click sends, and applies the shape in the second item with the same flag,
			// icon and brush pairing.
			var strs = (string[])e;
			if (strs[0] == "SelectShape")
			{
				SelectShape = strs[1];
				if (SelectShape == "圆形")
				{
					SelectRectangle = true;
					SelectEllipse = false;

					SelectShapeIcon = (Canvas)Owner.TryFindResource("icon_yuanxing");
				}
				else
				{
					SelectRectangle = false;
					SelectEllipse = true;

					EllipseResize();

					SelectShapeIcon = (Canvas)Owner.TryFindResource("icon_juxing");
				}

				SetVisualBrush(SelectShape);
				SetViewBox();
			}
		}

		/// <summary>
		/// Reacts only when the sender is this window's owner, and then stretches the overlay over
		/// the bounds of the screen that ScreenHelper finds for that owner.
		/// </summary>
		public void FollowsOwner(object sender, object e)
		{
			var window = (Window)sender;
			if (window != null)
			{
				if (Owner == window)
				{
					var screen = ScreenHelper.Instance.GetScreen(window);
					this.Left = screen.Bounds.Left;
					this.Top = screen.Bounds.Top;
					this.Width = screen.Bounds.Width;
					this.Height = screen.Bounds.Height;
				}
			}
		}

		private void grdContainer_Loaded(object sender, RoutedEventArgs e)
		{

		}

		/// <summary>
		/// After a drag in half-desktop layout, the lens is kept from going more than half its
		/// width past one edge. Example: width 200 at left −150 is pulled back to −100 when the
		/// right-border flag is set. Any change is sent as both a move and a resize, and any
		/// exception is caught and ignored.
		/// </summary>
		private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			try
			{
				int status = ScreenHelper.Instance.GetWindowsStatus();
				const int IsNoDesktop = (int)ScreenHelper.WindowsStatus.IsNoDesktop;
				const int IsHalfDesktop = (int)ScreenHelper.WindowsStatus.IsHalfDesktop;
				const int BoardRightWhenHalfDesktop = (int)ScreenHelper.WindowsStatus.BoardRightWhenHalfDesktop;
				const int BoardLeftWhenHalfDesktop = (int)ScreenHelper.WindowsStatus.BoardLeftWhenHalfDesktop;
				// Bit flags from ScreenHelper: clamping happens only when the no-desktop bit is
				// clear and the half-desktop bit is set.
				if ((status & IsNoDesktop) <= 0 && (status & IsHalfDesktop) > 0)
				{
					if ((status & BoardRightWhenHalfDesktop) > 0 && Canvas.GetLeft(grdContainer) <= -0.5 * grdContainer.Width)
					{
						Canvas.SetLeft(grdContainer, -0.5 * grdContainer.Width);
						SetViewBox();
						InvokeToolbarVMEvent("MagnifierMoveThumbEvent", new Point(Canvas.GetLeft(grdContainer), Canvas.GetTop(grdContainer)));
						InvokeToolbarVMEvent("MagnifierResizeThumbEvent", new System.Windows.Size(grdContainer.Width, grdContainer.Height));
					}
					else if ((status & BoardLeftWhenHalfDesktop) > 0 && Canvas.GetLeft(grdContainer) >= canContainer.ActualWidth - 0.5 * grdContainer.Width)
					{
						Canvas.SetLeft(grdContainer, canContainer.ActualWidth - 0.5 * grdContainer.Width);
						SetViewBox();
						InvokeToolbarVMEvent("MagnifierMoveThumbEvent", new Point(Canvas.GetLeft(grdContainer), Canvas.GetTop(grdContainer)));
						InvokeToolbarVMEvent("MagnifierResizeThumbEvent", new System.Windows.Size(grdContainer.Width, grdContainer.Height));
					}
				}
			}
			catch
			{
			}
		}
	}
}
