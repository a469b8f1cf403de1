/*
 * Shows a lens window laid over its owner: a draggable, resizable lens whose template VisualBrush
 * paints one of several layer visuals, cropped by a viewbox that follows the lens rectangle held
 * in XRayedViewModel. The constructor sizes the window to the owner and centres a 400 by 400 lens.
 * The Loaded handler then fetches the template brushes, and only after that can SetViewBox and
 * SetLayer paint anything. Every drag or resize updates the model, recomputes the viewbox and
 * raises a named event through InvokeToolbarVMEvent. The public On...Raised handlers apply such
 * changes arriving from other XRayed windows, translated by the difference between window origins.
 */
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalmeRen.SmallTools.UI.MainWindow
{
    /// <summary>
    /// XRayed.xaml 的交互逻辑
    /// </summary>
    public partial class XRayed : Window
    {
        /// <summary>
        /// Brush from the MoveThumb template that shows the selected layer. It stays null until
        /// SetVisualBrush runs from the Loaded handler, and SetViewBox does nothing while it is
        /// null.
        /// </summary>
        VisualBrush _visualBrush;

        VisualBrush visualBrush
        {
            get { return _visualBrush; }
            set
            {
                if (_visualBrush != value)
                {
                    _visualBrush = value;
                }
            }
        }

        /// <summary>
        /// Second template brush, for the background; its viewbox is kept equal to the main brush's
        /// so both crop the same area.
        /// </summary>
        VisualBrush _visualBrushBackground;

        VisualBrush VisualBrushBackground
        {
            get { return _visualBrushBackground; }
            set
            {
                if (_visualBrushBackground != value)
                {
                    _visualBrushBackground = value;
                }
            }
        }

        /// <summary>
        /// Stroke width of the template's MoveEllipse; SetViewBox subtracts it twice from the lens
        /// size, so the viewbox covers only the inside of the ring.
        /// </summary>
        double visualBrushStrokeThickness;

        private double VisualBrushStrokeThickness {
            get
            {
                return visualBrushStrokeThickness;
            }
            set
            {
                if(visualBrushStrokeThickness!=value)
                {
                    visualBrushStrokeThickness = value;
                }
            }
        }

        /// <summary>
        /// Shift applied to every viewbox: SetViewBox subtracts X and adds Y. It is also handed to
        /// the model, whose GetRect subtracts both.
        /// </summary>
        public Point OffsetVector { get; set; }

        /// <summary>
        /// Layer visuals keyed by layer number; SetLayer chooses among them by XRayedModel.ZIndex.
        /// </summary>
        public Dictionary<int, Visual> XRayedContent { get; set; }
        /// <summary>
        /// Layer rectangles under the same keys, passed to the model, which tests them against the
        /// lens to decide which layers can be stepped through.
        /// </summary>
        public Dictionary<int, Rect> RectList { get; set; }

        public double BackgroundWidth { get; set; }

        public double BackgroundHeight { get; set; }

        public Brush BackgroundFill { get; set; }

        /// <summary>
        /// Smallest width and height either resize handler lets the lens reach.
        /// </summary>
        private int _sizeMinValue = 180;

        public XRayedViewModel XRayedModel { get; set; }


        /// <summary>
        /// Reference rectangle the constructor centres the lens on; its Left and Top are added in
        /// both branches.
        /// </summary>
        Rect ToolbarStartScreen = Rect.Empty;

        /// <summary>
        /// Positions the window as the Loaded handler does, stores the inputs, and creates the
        /// model with a 400 by 400 lens whose SetLayer callback is this window's SetLayer.
        /// </summary>
        public XRayed(Rect toolbarStartScreen,Window owner, Point? _offset
            ,Dictionary<int,Visual> xRayedContent,Dictionary<int,Rect> rectList,Brush backgroundFill,double backgroundHeight,double backgroundWidth,Point offsetVector)
        {
            InitializeComponent();
            Owner = owner;
            // Owner position divided by the value ScreenHelper.GetDpiRatio returns, then clamped
            // below at zero; for example, Owner.Top 200 with a ratio of 2 gives 100, and a
            // negative result becomes 0.
            double top = Owner.Top / ScreenHelper.GetDpiRatio(Owner);
            double left = Owner.Left / ScreenHelper.GetDpiRatio(Owner);

            if (top < 0)
            {
                top = 0;
            }

            if (left < 0)
            {
                left = 0;
            }

            Top = top;
            Left = left;
            Width = Owner.Width;
            Height = Owner.Height;

            XRayedContent = xRayedContent;
            RectList = rectList;
            BackgroundFill = backgroundFill;
            BackgroundHeight = backgroundHeight;
            BackgroundWidth = backgroundWidth;
            OffsetVector = offsetVector;
            ToolbarStartScreen = toolbarStartScreen;

            var ratio = ScreenHelper.GetDpiRatio(owner);
            // Scale that makes owner.Width * owner_ratio equal 1920; an owner 960 wide gives 2.
            var owner_ratio =(1920) / owner.Width;
            // Arguments run top, left, width, height, so the lens starts 400 by 400 at the origin
            // before the code below moves it. Setting DataContext here lets the XAML bind to the
            // model.
            this.DataContext = XRayedModel = new XRayedViewModel(this, RectList, 0, 0, 400, 400, new Action(SetLayer),OffsetVector);

            if (_offset != null)
            {
                // Centres the lens on the scaled toolbar rectangle and shifts it by the offset.
                // Example: owner width 960 (ratio 2), rectangle Left 0 and Width 600, offset X 10
                // give 0 + (1200 - 400) / 2 + 10 = 410.
                XRayedModel.Left = this.ToolbarStartScreen.Left +( this.ToolbarStartScreen.Width * owner_ratio- XRayedModel.Width) / 2 + _offset.Value.X;
                XRayedModel.Top = this.ToolbarStartScreen.Top + (this.ToolbarStartScreen.Height * owner_ratio - XRayedModel.Height) / 2 + _offset.Value.Y;
            }
            else
            {
                // Without an offset the owner width scales to exactly 1920, so Left is
                // ToolbarStartScreen.Left + 760. Top uses owner.Height scaled by the same
                // width-based ratio.
                XRayedModel.Left = this.ToolbarStartScreen.Left + (owner.Width * owner_ratio - XRayedModel.Width) / 2;
                XRayedModel.Top = this.ToolbarStartScreen.Top + (owner.Height * owner_ratio - XRayedModel.Height) / 2;
            }


        }


        /// <summary>
        /// Recomputes the layer list for the current lens, then points both brushes' viewboxes at
        /// the lens area inside the stroke, shifted by OffsetVector.
        /// </summary>
        void SetViewBox()
        {
            if (visualBrush == null)
            {
                return;
            }
            // Must run before the viewbox is set: it rebuilds ZIndexDic from the new lens
            // rectangle and may switch ZIndex, which swaps the visual through SetLayer.
            XRayedModel.NewBrushZIndex();
            double innerWidth = ((XRayedModel.Width) - VisualBrushStrokeThickness * 2);
            double innerHeight = ((XRayedModel.Height) - VisualBrushStrokeThickness * 2);
            double width = 0;
            double height = 0;
            double x = 0;
            double y = 0;

            width = innerWidth;
            height = innerHeight;
            // Since width equals innerWidth, x works out to Left. Example: Left 100, Width 400 and
            // stroke 4 give a viewbox at 100 - OffsetVector.X, 392 wide.
            x = XRayedModel.Left + (innerWidth) / 2 - width / 2;
            y = XRayedModel.Top + (innerHeight) / 2 - height / 2;
            visualBrush.Viewbox = new Rect(x - OffsetVector.X, y + OffsetVector.Y, width, height);
            if (VisualBrushBackground != null)
            {
                VisualBrushBackground.Viewbox = new Rect(x - OffsetVector.X, y + OffsetVector.Y, width, height);
            }

        }

        /// <summary>
        /// Reads the stroke width and the main brush from the MoveThumb template, then assigns a
        /// visual. The names must match the template, or the stroke read throws on a null result.
        /// </summary>
        void SetVisualBrush()
        {
            VisualBrushStrokeThickness = ((Ellipse)this.MoveThumb.Template.FindName("MoveEllipse", MoveThumb)).StrokeThickness;

            visualBrush = (VisualBrush)this.MoveThumb.Template.FindName("ellipseVisualBrush", this.MoveThumb);
            SetLayer();
        }

        /// <summary>
        /// Shows the visual for the current ZIndex. If that key is missing, it falls back to the
        /// first entry the dictionary enumerates, and it clears the brush when the dictionary is
        /// empty.
        /// </summary>
        private void SetLayer()
        {
            if (XRayedContent.ContainsKey(XRayedModel.ZIndex))
            {
                visualBrush.Visual = XRayedContent[XRayedModel.ZIndex];   
            }
            else
            {
                if(XRayedContent.Any())
                {
                    visualBrush.Visual = XRayedContent.First().Value;
                }
                else
                {
                    visualBrush.Visual = null;
                }
            }
        }



        /// <summary>
        /// Moves the lens by the drag delta, refreshes the viewbox and reports the new rectangle as
        /// XRayedMoveThumbEvent.
        /// </summary>
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            XRayedModel.Left += e.HorizontalChange;
            XRayedModel.Top += e.VerticalChange;
            SetViewBox();
            InvokeToolbarVMEvent("XRayedMoveThumbEvent", new Rect(XRayedModel.Left, XRayedModel.Top, XRayedModel.Width, XRayedModel.Height));
        }

        /// <summary>
        /// Bottom-right resize: each size grows by the delta but is clamped at _sizeMinValue, so
        /// width 200 dragged by -50 becomes 180, not 150. Left and Top stay put.
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dragDeltaHorizontal = e.HorizontalChange;
            double dragDeltaVertical = e.VerticalChange;
            if (XRayedModel.Width + e.HorizontalChange < this._sizeMinValue)
            {
                XRayedModel.Width = this._sizeMinValue;
            }
            else
            {
                XRayedModel.Width += dragDeltaHorizontal;
            }

            if (XRayedModel.Height + e.VerticalChange < this._sizeMinValue)
            {
                XRayedModel.Height = this._sizeMinValue;
            }
            else
            {
                XRayedModel.Height += dragDeltaVertical;
            }

            SetViewBox();

            InvokeToolbarVMEvent("XRayedResizeThumbEvent", new Rect(XRayedModel.Left, XRayedModel.Top, XRayedModel.Width, XRayedModel.Height));
        }

        /// <summary>
        /// Top-left resize: a positive delta shrinks the size and moves the corner by the same
        /// amount. For example, width 300 dragged by +50 becomes 250 with Left 50 larger, leaving
        /// the right edge in place.
        /// </summary>
        private void ResizeThumbLeft_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double dragDeltaHorizontal = e.HorizontalChange;
            double dragDeltaVertical = e.VerticalChange;

            if (XRayedModel.Width - e.HorizontalChange < this._sizeMinValue)
            {
                dragDeltaHorizontal = this._sizeMinValue - XRayedModel.Width;
                XRayedModel.Width = this._sizeMinValue;
            }
            else
            {
                XRayedModel.Width -= dragDeltaHorizontal;
            }

            if (XRayedModel.Height - e.VerticalChange < this._sizeMinValue)
            {
                dragDeltaVertical = this._sizeMinValue - XRayedModel.Height;
                XRayedModel.Height = this._sizeMinValue;
            }
            else
            {
                XRayedModel.Height -= dragDeltaVertical;
            }

            // Applied after both sizes, so the corner moves by the delta that was kept for each
            // axis.
            XRayedModel.Left += dragDeltaHorizontal;
            XRayedModel.Top += dragDeltaVertical;
            SetViewBox();

            InvokeToolbarVMEvent("XRayedResizeThumbEvent", new Rect(XRayedModel.Left, XRayedModel.Top, XRayedModel.Width, XRayedModel.Height));
        }



        /// <summary>
        /// Reports the close to the registered handler before the window closes.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            InvokeToolbarVMEvent("XRayedCloseEvent", null);
            
            Close();
        }


        /// <summary>
        /// Template parts can be found only once the MoveThumb template is applied, so brush lookup
        /// waits until Loaded. The window is re-fitted to the owner first, then the background
        /// rectangle takes the sizes and fill given to the constructor.
        /// </summary>
        private void WinMagnifierSpotlight_Loaded(object sender, RoutedEventArgs e)
        {
            double top = Owner.Top / ScreenHelper.GetDpiRatio(Owner);
            double left = Owner.Left / ScreenHelper.GetDpiRatio(Owner);

            if (top < 0)
            {
                top = 0;
            }

            if (left < 0)
            {
                left = 0;
            }

            Top = top;
            Left = left;
            Width = Owner.Width;
            Height = Owner.Height;
            VisualBrushBackground = (VisualBrush)this.MoveThumb.Template.FindName("ellipseVisualBrushBackground", this.MoveThumb);
            var ellipse = this.MoveThumb.Template.FindName("ellipseBrushBackground", this.MoveThumb) as Rectangle;
            ellipse.Width = BackgroundWidth;
            ellipse.Height = BackgroundHeight;
            ellipse.Fill = BackgroundFill;

            // SetVisualBrush must come first, because SetViewBox returns without effect while
            // visualBrush is null.
            SetVisualBrush();
            SetViewBox();

        }

        /// <summary>
        /// Raises a named event on a singleton found by reflection. It loads an assembly file by
        /// name, takes a type by full name and reads that type's static Instance property. It then
        /// reads the non-public instance field named eventName as an EventHandler&lt;object&gt; and
        /// calls it with this window as sender. A missing Owner, type, instance or field, or any
        /// exception, ends the call silently.
        /// </summary>
        internal void InvokeToolbarVMEvent(string eventName, object obj)
        {
            if(Owner==null)
            {
                return;
            }
            try
            {
                // LoadFrom throws rather than returning null when the file is missing; the catch
                // below absorbs that.
                var assembly = System.Reflection.Assembly.LoadFrom("BribeRex.dll");
                if (assembly == null)
                {
                    return;
                }

                Type type = assembly.GetType("BribeRex.ViewModels.Core.SmallToolsAgent");
                if (type == null)
                {
                    return;
                }

                object instance = type.GetProperty("Instance")?.GetValue(null);
                FieldInfo field = type.GetField(eventName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                if (instance == null || field == null)
                {
                    return;
                }

                // The cast throws if the field holds another delegate type. A null field value
                // means no subscribers, so nothing is called.
                EventHandler<object> handler = (EventHandler<object>)field.GetValue(instance);

                handler?.Invoke(this, obj);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Copies a lens rectangle reported by another XRayed window into this model, translating
        /// it by the gap between window origins. Example: this window at Left 100, source at 0 and
        /// lens X 300 give offsetX 100 and a local Left of 200.
        /// </summary>
        public void OnXRayedMoveThumbRaised(object winOriginalSource, object e)
        {
            
            var lensRect = (Rect)e;
            XRayedModel.Left = lensRect.X;
            XRayedModel.Top = lensRect.Y;
            XRayedModel.Width = lensRect.Width;
            XRayedModel.Height = lensRect.Height;
            // winOriginalSource must be an XRayed; any other sender makes this cast throw.
            var rect = ((XRayed)winOriginalSource).GetRect();
            double offsetX = Left - rect.X;
            double offsetY = Top - rect.Y;
            XRayedModel.Left = lensRect.X - offsetX;
            XRayedModel.Top = lensRect.Y - offsetY;
            SetViewBox();
        }

        /// <summary>
        /// Like the move handler, it converts through Left and Top without dividing by the DPI
        /// ratio.
        /// </summary>
        public void OnXRayedResizeThumbRaised(object sender, object e)
        {
            // The sending window has already applied its own resize.
            if (this == sender)
            {
                return;
            }
            var lensRect = (Rect)e;
            var rect = ((XRayed)sender).GetRect();
            double offsetX = Left- rect.X;
            double offsetY = Top - rect.Y;
            XRayedModel.Width = lensRect.Width;
            XRayedModel.Height = lensRect.Height;
            XRayedModel.Left = lensRect.X - offsetX;
            XRayedModel.Top = lensRect.Top - offsetY;
            SetViewBox();

        }

        /// <summary>
        /// Window position with its rendered size; peers subtract its X and Y from their own Left
        /// and Top to translate lens coordinates.
        /// </summary>
        public Rect GetRect()
        {
            return new Rect
            {
                X = this.Left,
                Y = this.Top,
                Width = ActualWidth,
                Height = ActualHeight,
            };
        }

        /// <summary>
        /// Repeats on this model the step UpLaylerExecuted takes, without raising the event again,
        /// so other windows follow a layer change made in one. Keys are stepped in their
        /// enumeration order, which NewBrushZIndex fills ascending. An unknown ZIndex jumps to the
        /// highest key.
        /// </summary>
        public void OnXRayedUpLayerRaised(object sender,object e)
        {
           if(this!=sender)
            {
                if (XRayedModel.UpLayerCommand.CanExecute(null))
                {
                    if (XRayedModel.ZIndexDic != null && XRayedModel.ZIndexDic.Any())
                    {
                        if (XRayedModel.ZIndexDic.ContainsKey(XRayedModel.ZIndex))
                        {
                            List<int> zIndexList = new List<int>(XRayedModel.ZIndexDic.Keys);
                            int index = zIndexList.IndexOf(XRayedModel.ZIndex);
                            if (index + 1 < zIndexList.Count)
                            {
                                XRayedModel.ZIndex = zIndexList[index + 1];
                            }
                        }
                        else
                        {
                            XRayedModel.ZIndex = XRayedModel.ZIndexDic.Keys.Max();
                        }
                        
                    }
                }
            } 
        }

        /// <summary>
        /// Mirror of the up handler: it steps to the previous key, or to the lowest key when ZIndex
        /// is not in the dictionary.
        /// </summary>
        public void OnXRayedDownLayerRaised(object sender, object e)
        {
            if (this != sender)
            {
                if (XRayedModel.DownLayerCommand.CanExecute(null))
                {
                    if (XRayedModel.ZIndexDic != null && XRayedModel.ZIndexDic.Any())
                    {
                        if(XRayedModel.ZIndexDic.ContainsKey(XRayedModel.ZIndex))
                        {
                            List<int> zIndexList = new List<int>(XRayedModel.ZIndexDic.Keys);
                            int index = zIndexList.IndexOf(XRayedModel.ZIndex);
                          
                                if (index - 1 >= 0)
                                {
                                    XRayedModel.ZIndex = zIndexList[index - 1];
                                }
                            
                        }
                        else
                        {
                            XRayedModel.ZIndex = XRayedModel.ZIndexDic.Keys.Min();
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Closes this window whatever the sender, including the window that raised the close.
        /// </summary>
        public void OnXRayedCloseRaised(object sender, object e)
        {
            Close();
        }


        /// <summary>
        /// 自动吸附到边缘
        /// 1、进入窗口排斥状态时 2、释放时
        /// 判断左侧：半径小于左边距0.5倍（说明窗口至少有半径长度左侧边已超出左侧窗口）
        /// 不断挪动。判断右侧：左侧边距>窗口宽度-0.5半径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                int status = ScreenHelper.Instance.GetWindowsStatus();
                // Snapping runs only when the status has the Full bit and not the Mini bit; the
                // OnLeft and OnRight bits then choose the side checked.
                if ((status & (int)ScreenHelper.WindowState.Mini) <= 0 && (status & (int)ScreenHelper.WindowState.Full) > 0)
                {
                    //左侧小于0.5个 
                    if ((status & (int)ScreenHelper.ExclusionType.OnLeft) > 0 && XRayedModel.Left <= -0.5 * XRayedModel.Width)
                    {
                        // Keeps half of the lens on screen: width 400 and Left -300 snap to -200.
                        // The right case works the same way against canContainer.ActualWidth, so a
                        // 1920-wide container snaps Left 1800 to 1720.
                        XRayedModel.Left = -0.5 * XRayedModel.Width;
                        SetViewBox();

                        InvokeToolbarVMEvent("XRayedMoveThumbEvent", new Rect(XRayedModel.Left, XRayedModel.Top, XRayedModel.Width, XRayedModel.Height));
                    }
                    else if ((status & (int)ScreenHelper.ExclusionType.OnRight) > 0 && XRayedModel.Left >= canContainer.ActualWidth - 0.5 * XRayedModel.Width)
                    {
                        XRayedModel.Left = canContainer.ActualWidth - 0.5 * XRayedModel.Width;
                        SetViewBox();
                        InvokeToolbarVMEvent("XRayedMoveThumbEvent", new Rect(XRayedModel.Left, XRayedModel.Top, XRayedModel.Width, XRayedModel.Height));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 跟随环境窗口
        /// </summary>
        /// <param name="sender">环境窗口</param>
        public void FollowsOwner(object sender, object e)
        {
            // Acts only when the sender is this window's Owner; the window then takes the bounds
            // of the screen that ScreenHelper reports for it.
            Window _trackTargetWindow = (Window)sender;
            if (_trackTargetWindow != null && Owner == _trackTargetWindow)
            {
                var _screen = ScreenHelper.Instance.GetScreen(_trackTargetWindow);
                this.Left = _screen.Bounds.Left;
                this.Top = _screen.Bounds.Top;
                this.Width = _screen.Bounds.Width;
                this.Height = _screen.Bounds.Height;
            }

        }

    }
}
