/*
 * Draws a decorative frame around an image area of ImageWidth × ImageHeight, in a style chosen by
 * FrameStyle. Changes to FrameStyle, ImageWidth or ImageHeight run PropertyChangedCallback, which
 * rebuilds Frame as the style's shape clipped to the image rectangle. FrameStyle changes also add
 * or remove a drop shadow, and StrokeThickness changes rebuild Frame for the rounded style only.
 * OnRender draws the border outside the image rectangle at ten times StrokeThickness, and each
 * style's method writes that width back to BorderThickness.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;

namespace BribeRex.Controls.ExShapes
{
  /// <summary>
  /// 图片框容器
  /// </summary>
  public class ImageFrame : CustomRenderGeometry
  {
    #region 额外属性
    /// <summary>
    /// 矩形圆角及椭圆尺寸
    /// </summary>
    public static readonly DependencyProperty BorderThicknessProperty =
        DependencyProperty.Register("BorderThickness", typeof(double), typeof(ImageFrame), new PropertyMetadata(0.0));

    /// <summary>
    /// Set to 10 × StrokeThickness by the render methods and by StrokeThicknessChanged, and reset
    /// to 0 when the style becomes None.
    /// </summary>
    public double BorderThickness
    {
      get => (double)GetValue(BorderThicknessProperty);
      set => SetValue(BorderThicknessProperty, value);
    }

    /// <summary>
    /// 图片边框
    /// </summary>
    public static readonly DependencyProperty FrameProperty =
        DependencyProperty.Register("Frame", typeof(Geometry), typeof(ImageFrame), new PropertyMetadata(null));

    /// <summary>
    /// Image area shaped by the current style and clipped to the image rectangle. It is rebuilt by
    /// PropertyChangedCallback and, for rounded rectangles, by StrokeThicknessChanged; this class
    /// does not draw it itself.
    /// </summary>
    public Geometry Frame
    {
      get => (Geometry)GetValue(FrameProperty);
      set => SetValue(FrameProperty, value);
    }

    /// <summary>
    /// 图片框样式
    /// </summary>
    public static readonly DependencyProperty FrameStyleProperty =
        DependencyProperty.Register("FrameStyle", typeof(SWImageFrameStyle), typeof(ImageFrame),
          new FrameworkPropertyMetadata(SWImageFrameStyle.None,
            FrameworkPropertyMetadataOptions.AffectsMeasure
          | FrameworkPropertyMetadataOptions.AffectsRender,
          new PropertyChangedCallback((d, e) =>
          {
            // Frame is rebuilt first, then FrameStyleChanged updates the shadow; both run on every
            // style change.
            PropertyChangedCallback(d, e);
            (d as ImageFrame)?.FrameStyleChanged(d, EventArgs.Empty);
          })));

    /// <summary>
    /// 图片框样式
    /// </summary>
    public SWImageFrameStyle FrameStyle
    {
      get => (SWImageFrameStyle)GetValue(FrameStyleProperty);
      set => SetValue(FrameStyleProperty, value);
    }

    /// <summary>
    /// Shared by FrameStyle, ImageWidth and ImageHeight, so a change to any of them rebuilds Frame
    /// from the current size and style.
    /// </summary>
    private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      try
      {
        var image = dependencyObject as ImageFrame;
        Geometry frame = null;
        // The corner radius and the ellipse margin both come from 10 × StrokeThickness; with
        // StrokeThickness 1.5 that is 15.
        var borderThickness = image.StrokeThickness * 10;
        switch (image.FrameStyle)
        {
          case SWImageFrameStyle.None:
          case SWImageFrameStyle.Rectangle:
          case SWImageFrameStyle.MultiRectangle:
          case SWImageFrameStyle.DottedRectangle:
            // Styles drawn as plain rectangles share one rectangular Frame and reset any margin
            // left over from the ellipse style.
            image.Margin = new Thickness(0);
            frame = new RectangleGeometry()
            {
              Rect = new Rect()
              {
                X = 0,
                Y = 0,
                Width = image.ImageWidth,
                Height = image.ImageHeight
              }
            };
            break;

          case SWImageFrameStyle.RoundedRectangle:
            image.Margin = new Thickness(0);
            frame = new RectangleGeometry()
            {
              Rect = new Rect()
              {
                X = 0,
                Y = 0,
                Width = image.ImageWidth,
                Height = image.ImageHeight
              },
              RadiusX = borderThickness,
              RadiusY = borderThickness
            };
            break;
          case SWImageFrameStyle.Ellipse:
            // The negative margin of half the border moves the ellipse's enlarged drawing box back
            // so it is centred on the image. EllipseFrame sets the same margin.
            image.Margin = new Thickness(-borderThickness / 2.0);
            frame = new EllipseGeometry(new Rect()
            {
              X = 0,
              Y = 0,
              Width = image.ImageWidth,
              Height = image.ImageHeight
            });
            break;
        }
        // Intersecting with the image rectangle keeps Frame within 0..ImageWidth and
        // 0..ImageHeight.
        image.Frame = Geometry.Combine(new RectangleGeometry(new Rect(0, 0, image.ImageWidth, image.ImageHeight)),
           frame, GeometryCombineMode.Intersect, null);
      }
      catch (Exception ex)
      {
        // Frame is assigned only on the last step, so when an exception is shown here Frame keeps
        // its previous value.
        ShowMessageBox.ShowError(ex.Message, ex);
      }
    }

    #endregion

    /// <summary>
    /// 图片宽度
    /// </summary>
    public double ImageWidth
    {
      get => (double)GetValue(ImageWidthProperty);
      set => SetValue(ImageWidthProperty, value);
    }

    /// <summary>
    /// 图片宽度
    /// </summary>
    public static readonly DependencyProperty ImageWidthProperty =
        DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageFrame), new FrameworkPropertyMetadata((double)0,
          FrameworkPropertyMetadataOptions.AffectsMeasure
      | FrameworkPropertyMetadataOptions.AffectsRender,
      new PropertyChangedCallback(PropertyChangedCallback)));

    /// <summary>
    /// 图片高度
    /// </summary>
    public double ImageHeight
    {
      get => (double)GetValue(ImageHeightProperty);
      set => SetValue(ImageHeightProperty, value);
    }

    /// <summary>
    /// 图片高度
    /// </summary>
    public static readonly DependencyProperty ImageHeightProperty =
        DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageFrame), new FrameworkPropertyMetadata((double)0,
          FrameworkPropertyMetadataOptions.AffectsMeasure
      | FrameworkPropertyMetadataOptions.AffectsRender,
      new PropertyChangedCallback(PropertyChangedCallback)));

    static ImageFrame()
    {
      // StrokeThickness gets a change callback for this type through overridden metadata.
      StrokeThicknessProperty.OverrideMetadata(typeof(ImageFrame),
        new FrameworkPropertyMetadata(new PropertyChangedCallback((d, e) => (d as ImageFrame)?.StrokeThicknessChanged(d, EventArgs.Empty))));
    }

    public ImageFrame()
    {
    }

    /// <summary>
    /// The None style removes the shadow and zeroes BorderThickness. Any other style adds a default
    /// soft drop shadow only when no Effect is set, so an Effect assigned elsewhere is kept.
    /// </summary>
    private void FrameStyleChanged(object sender, EventArgs e)
    {
      if (FrameStyle == SWImageFrameStyle.None)
      {
        Effect = null;
        BorderThickness = 0;
        return;
      }
      if (Effect == null)
      {
        DropShadowEffect defaultDropShadowEffect = new DropShadowEffect() { ShadowDepth = 1, BlurRadius = 10, Direction = 315, Opacity = 0.2, Color = Colors.Black };
        Effect = defaultDropShadowEffect;
      }
    }

    private void StrokeThicknessChanged(object sender, EventArgs e)
    {
      // Only the rounded style's Frame depends on StrokeThickness, through its 10 ×
      // StrokeThickness corner radius; the other styles' Frame shapes use only the image size.
      if (FrameStyle == SWImageFrameStyle.RoundedRectangle)
      {
        BorderThickness = StrokeThickness * 10;
        Frame = Geometry.Combine(new RectangleGeometry(new Rect(0, 0, ImageWidth, ImageHeight)),
            new RectangleGeometry()
            {
              Rect = new Rect()
              {
                X = 0,
                Y = 0,
                Width = ImageWidth,
                Height = ImageHeight
              },
              RadiusX = BorderThickness,
              RadiusY = BorderThickness
            }, GeometryCombineMode.Intersect, null);
      }
    }

    /// <summary>
    /// 绘制图像框
    /// </summary>
    /// <param name="drawingContext"></param>
    protected override void OnRender(DrawingContext drawingContext)
    {
      switch (FrameStyle)
      {
        // Style values not listed here draw nothing.
        default:
          return;
        case SWImageFrameStyle.None:
          NoneFrame(drawingContext);
          break;
        case SWImageFrameStyle.Rectangle:
          RectangleFrame(drawingContext);
          break;
        case SWImageFrameStyle.RoundedRectangle:
          RoundedRectangleFrame(drawingContext);
          break;
        case SWImageFrameStyle.Ellipse:
          EllipseFrame(drawingContext);
          break;
        case SWImageFrameStyle.MultiRectangle:
          MultiRectangleFrame(drawingContext);
          break;
        case SWImageFrameStyle.DottedRectangle:
          DottedRectangleFrame(drawingContext);
          break;
      }
    }

    private void NoneFrame(DrawingContext drawingContext)
    {
      // Uses a null brush and a zero-thickness pen with no brush, so nothing visible is painted.
      drawingContext.DrawRectangle(null, new Pen(null, 0), new Rect(0, 0, ImageWidth, ImageHeight));
    }

    private void RectangleFrame(DrawingContext drawingContext)
    {
      // Each border pen is centred on a rectangle pushed out by half its thickness, so the stroke
      // lies entirely outside the image. With ImageWidth 200 and BorderThickness 10, the rectangle
      // spans −5 to 205 and the stroke covers −10..0 and 200..210.
      BorderThickness = StrokeThickness * 10;
      double left = -BorderThickness / 2;
      double top = -BorderThickness / 2;
      double width = ImageWidth + BorderThickness;
      double height = ImageHeight + BorderThickness;
      drawingContext.DrawRectangle(null, new Pen(Stroke, BorderThickness), new Rect(left, top, width, height));
    }
    private void RoundedRectangleFrame(DrawingContext drawingContext)
    {
      BorderThickness = StrokeThickness * 10;
      double left = -BorderThickness / 2;
      double top = -BorderThickness / 2;
      double width = ImageWidth + BorderThickness;
      double height = ImageHeight + BorderThickness;
      // The outer corner radius is BorderThickness plus 5 × StrokeThickness; for StrokeThickness 1
      // that is 10 + 5 = 15.
      drawingContext.DrawRoundedRectangle(null, new Pen(Stroke, BorderThickness), new Rect(left, top, width, height), BorderThickness + StrokeThickness * 5, BorderThickness + StrokeThickness * 5);
    }

    private void EllipseFrame(DrawingContext drawingContext)
    {
      BorderThickness = StrokeThickness * 10;
      double width = ImageWidth + BorderThickness;
      double height = ImageHeight + BorderThickness;
      // The ellipse is drawn in a box the size of the image plus the border, starting at 0. The
      // negative margin shifts it back by half the border so it surrounds the image evenly.
      Margin = new Thickness(-BorderThickness / 2);
      drawingContext.DrawEllipse(null, new Pen(Stroke, BorderThickness), new Point(width / 2, height / 2), width / 2, height / 2);
    }

    /// <summary>
    /// 重叠矩形框
    /// </summary>
    /// <param name="drawingContext"></param>
    private void MultiRectangleFrame(DrawingContext drawingContext)
    {
      // Three rectangles share the same inner edge on the image bounds, and each is drawn over the
      // one before. For StrokeThickness 1 this leaves a Stroke band from 0 to 2 units out, white
      // from 2 to 7, and Stroke again from 7 to 10.
      BorderThickness = StrokeThickness * 10;
      double left = -BorderThickness / 2;
      double top = -BorderThickness / 2;
      double width = ImageWidth + BorderThickness;
      double height = ImageHeight + BorderThickness;
      drawingContext.DrawRectangle(null, new Pen(Stroke, BorderThickness), new Rect(left, top, width, height));
      var strokeThickness = StrokeThickness * 7;
      left = -strokeThickness / 2;
      top = -strokeThickness / 2;
      width = ImageWidth + strokeThickness;
      height = ImageHeight + strokeThickness;
      drawingContext.DrawRectangle(null, new Pen(Brushes.White, strokeThickness), new Rect(left, top, width, height));
      strokeThickness = StrokeThickness * 2;
      left = -strokeThickness / 2;
      top = -strokeThickness / 2;
      width = ImageWidth + strokeThickness;
      height = ImageHeight + strokeThickness;
      drawingContext.DrawRectangle(null, new Pen(Stroke, strokeThickness), new Rect(left, top, width, height));
    }

    private void DottedRectangleFrame(DrawingContext drawingContext)
    {
      BorderThickness = StrokeThickness * 10;
      double left = -BorderThickness / 2;
      double top = -BorderThickness / 2;
      double width = ImageWidth + BorderThickness;
      double height = ImageHeight + BorderThickness;
      // WPF measures dash lengths in multiples of the pen thickness, so with BorderThickness 10
      // this gives 20-unit dashes and 30-unit gaps.
      var dash1 = 2D;
      var dash2 = 3D;
      drawingContext.DrawRectangle(null, new Pen(Stroke, BorderThickness)
      {
        DashStyle = new System.Windows.Media.DashStyle()
        {
          Dashes = new DoubleCollection() { dash1, dash2 } //虚线控制
        }
      }, new Rect(left, top, width, height));
    }
  }
}
