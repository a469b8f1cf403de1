/*
 * Draws a geometry-circle element as WPF paths in one of two modes, chosen from its
 * SWGeometryCircle data. A lone circle whose Angle is not within 0.01 of 361 is drawn as an arc or
 * fan inside arcGrid. Anything else is drawn as full circles in circlePath, with point dots in
 * dotPath. DrawUI picks the mode; SetDynamicAssignment and ScalePolygonSize call it, and resizing
 * and page-ratio conversion reach ScalePolygonSize through OnSizeChange. Colour, thickness and
 * dash style reach the paths through two-way bindings, and a PropertyChanged handler redraws the
 * arc when Angle changes on a one-circle element. GetBounds measures the rendered geometry of
 * whichever path DrawUI made active, so it reflects the last drawing.
 */
namespace BribeRex.Designer.DesignerItems;

using BribeRex.Converters.ShapeItem;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

public partial class GeometryCircleItem : DesignerItem
    {


    /// <summary>
    /// 饼扇形路径长度（默认为25，保证在虚线框内，和长度适中）
    /// </summary>
    private const double FAN_PATH_LENGTH = 25;


    /// <summary>
    /// 角度文本路径长度
    /// </summary>
    private const double DEGREES_TEXT_PATH_LENGTH = 42;


    #region 成员

    /// <summary>
    /// 主容器
    /// </summary>
    private Grid plMain { get; set; }

    #endregion


    #region 构造函数
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="geometryCircle"></param>
    public GeometryCircleItem(SWGeometryCircle geometryCircle)
        {
            // InitializeComponent must run first so that circlePath, arcPath and fanPath exist
            // before SetBinding attaches bindings to them.
            this.InitializeComponent();

            this.SwElement = geometryCircle;
            this.SetBinding();

            // Removing the handler before adding it keeps this instance's handler attached at most
            // once, so a single Angle change does not cause repeated redraws.
            geometryCircle.PropertyChanged -= GeometryCircle_PropertyChanged;
            geometryCircle.PropertyChanged += GeometryCircle_PropertyChanged;
        }
    #endregion


    #region 重写父类方法


    /// <summary>
    /// 应用模板
    /// </summary>
    public override void OnApplyTemplate()
        {

        base.OnApplyTemplate();

        // Looks the grid up by name in the applied control template. A template without an element
        // named plMain fails here with an exception, instead of leaving plMain null for later use.
        this.plMain = this.Template.FindName("plMain", this) as Grid;
        if (this.plMain is null)
            {
            throw new Exception("plMain template is missing!");
            }
        }

    /// <summary>
    /// 属性改变事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void GeometryCircle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        // Reacts only for a single-circle element and only to a property named Angle. Multi-circle
        // layouts are redrawn through DrawUI instead. The cast assumes SwElement still holds the
        // SWGeometryCircle given to the constructor.
        SWGeometryCircle geometryCircle = this.SwElement as SWGeometryCircle;

        if (geometryCircle.CircleList.Count == 1 && e.PropertyName == nameof(SWCircle.Angle))
            {
            this.SetAngle(geometryCircle);
            }
        }



    /// <summary>
    /// 设置角度
    /// </summary>
    /// <param name="swGeometryCircle"></param>
    private void SetAngle(SWGeometryCircle swGeometryCircle)
        {
        // The angle comes from swGeometryCircle.Angle, while the center, radius and end point come
        // from CircleList[0]. Visibility is left as DrawUI set it.
        SWCircle circle = swGeometryCircle.CircleList[0];
        this.DrawArcByAngle(swGeometryCircle.Angle,
                            circle.CenterPoint.ToPoint(),
                            circle.Radius,
                            circle.EndPoint.ToPoint());
        }

    /// <summary>
    /// 获取默认尺寸
    /// </summary>
    /// <returns></returns>
    public override Size GetDefaultSize()
        {
        // Fixed 200 by 200 starting size, independent of the circle data.
        return new Size(200, 200);
        }

    /// <summary>
    /// 计算矩形边界（旋转后）
    /// </summary>
    /// <param name="offsetX"></param>
    /// <param name="offsetY"></param>
    /// <returns></returns>
    public override Rect GetBounds(double offsetX = 0, double offsetY = 0)
        {
        SWGeometryCircle geometryCircle = this.SwElement as SWGeometryCircle;
        //根据圆数量以绘制路径
        Geometry gmtry;
        // Picks the same path DrawUI made visible: arcPath for a single circle whose Angle is not
        // within 0.01 of 361, and circlePath otherwise. Cloning gives a modifiable copy, so the
        // Transform assigned below leaves the displayed geometry untouched.
        if (geometryCircle.CircleList.Count == 1 && Math.Abs(geometryCircle.CircleList[0].Angle - 361) > 0.01d)
            {
            gmtry = arcPath.RenderedGeometry.Clone();
            }
        else
            {
            gmtry = circlePath.RenderedGeometry.Clone();
            }

        //根据宽高和旋转角度，旋转路径
        TransformGroup tfGroup = new ();
        // Rotation is about the element's own center (half width, half height) and is applied
        // before the translation to DblX, DblY. This puts the rotated shape in page coordinates;
        // reversing the order would rotate around a different point.
        tfGroup.Children.Add(new RotateTransform(this.SwElement.DblRotate,
                                                 this.SwElement.DblWidth / 2,
                                                 this.SwElement.DblHeight / 2));
        tfGroup.Children.Add(new TranslateTransform(this.SwElement.DblX, this.SwElement.DblY));
        gmtry.Transform = tfGroup;



        // Widens the box on each side by half of the stroke beyond one unit. Example:
        // IntStrokeThickness 3 gives an offset of 1, so a 100 by 100 bounds grows to 102 by 102
        // and shifts 1 up and 1 left. A thickness of 1 leaves the box unchanged.
        double thicknessOffset = (geometryCircle.IntStrokeThickness - 1) / 2;
        Rect resBounds = new Rect(gmtry.Bounds.X - thicknessOffset,
                                  gmtry.Bounds.Y - thicknessOffset,
                                  gmtry.Bounds.Width + 2 * thicknessOffset,
                                  gmtry.Bounds.Height + 2 * thicknessOffset);


        return resBounds;
        }

    /// <summary>
    /// 绑定
    /// </summary>
    public override void SetBinding()
        {
        // Each binding sets only a Path and no Source, so it resolves against the inherited
        // DataContext. Fill, stroke colour and thickness go to all three paths: circlePath,
        // arcPath and fanPath. The dash style goes only to circlePath and arcPath, so fanPath gets
        // no dash binding here.
        base.SetBinding();
        Binding fillBinding = new Binding();
        fillBinding.Path = new PropertyPath(nameof(SWGeometryCircle.StrFillColor));
        fillBinding.Mode = BindingMode.TwoWay;
        BindingOperations.SetBinding(circlePath, Path.FillProperty, fillBinding);

        Binding fillArcBinding = new Binding();
        fillArcBinding.Path = new PropertyPath(nameof(SWGeometryCircle.StrFillColor));
        fillArcBinding.Mode = BindingMode.TwoWay;
        BindingOperations.SetBinding(arcPath, Path.FillProperty, fillArcBinding);

        Binding fillFanBinding = new Binding();
        fillFanBinding.Path = new PropertyPath(nameof(SWGeometryCircle.StrFillColor));
        fillFanBinding.Mode = BindingMode.TwoWay;
        BindingOperations.SetBinding(fanPath, Path.FillProperty, fillFanBinding);

        Binding strokeBinding = new Binding() { };
        strokeBinding.Path = new PropertyPath(nameof(SWGeometryCircle.StrStrokeColor));
        strokeBinding.Mode = BindingMode.TwoWay;
        BindingOperations.SetBinding(circlePath, Path.StrokeProperty, strokeBinding);

        Binding strokeFanBinding = new Binding();
        strokeFanBinding.Path = new PropertyPath(nameof(SWGeometryCircle.StrStrokeColor));
        strokeFanBinding.Mode = BindingMode.TwoWay;
        BindingOperations.SetBinding(fanPath, Path.StrokeProperty, strokeFanBinding);

        Binding strokeArcBinding = new Binding();
        strokeArcBinding.Path = new PropertyPath(nameof(SWGeometryCircle.StrStrokeColor));
        strokeArcBinding.Mode = BindingMode.TwoWay;
        BindingOperations.SetBinding(arcPath, Path.StrokeProperty, strokeArcBinding);

        Binding strokeThicknessBinding = new Binding();
        strokeThicknessBinding.Path = new PropertyPath(nameof(SWGeometryCircle.IntStrokeThickness));
        strokeThicknessBinding.Mode = BindingMode.TwoWay;
        BindingOperations.SetBinding(circlePath, Path.StrokeThicknessProperty, strokeThicknessBinding);

        Binding strokeThicknessFanBinding = new Binding();
        strokeThicknessFanBinding.Path = new PropertyPath(nameof(SWGeometryCircle.IntStrokeThickness));
        strokeThicknessFanBinding.Mode = BindingMode.TwoWay;
        BindingOperations.SetBinding(fanPath, Path.StrokeThicknessProperty, strokeThicknessFanBinding);

        Binding strokeThicknessArcBinding = new Binding();
        strokeThicknessArcBinding.Path = new PropertyPath(nameof(SWGeometryCircle.IntStrokeThickness));
        strokeThicknessArcBinding.Mode = BindingMode.TwoWay;
        BindingOperations.SetBinding(arcPath, Path.StrokeThicknessProperty, strokeThicknessArcBinding);

        Binding arcDottedStyleBinding = new Binding();
        arcDottedStyleBinding.Path = new PropertyPath(nameof(SWGeometryCircle.SwDottedStyle));
        arcDottedStyleBinding.Mode = BindingMode.TwoWay;
        arcDottedStyleBinding.Converter = new DottedStyleToDashArrayConverter();
        BindingOperations.SetBinding(circlePath, Path.StrokeDashArrayProperty, arcDottedStyleBinding);

        Binding fanDottedStyleBinding = new Binding();
        fanDottedStyleBinding.Path = new PropertyPath(nameof(SWGeometryCircle.SwDottedStyle));
        fanDottedStyleBinding.Mode = BindingMode.TwoWay;
        fanDottedStyleBinding.Converter = new DottedStyleToDashArrayConverter();
        BindingOperations.SetBinding(arcPath, Path.StrokeDashArrayProperty, fanDottedStyleBinding);
        }

    /// <summary>
    /// 设置动态数据
    /// </summary>
    public override void SetDynamicAssignment()
        {
        // Base work runs first, then the whole shape is redrawn from the model's current circle
        // list.
        base.SetDynamicAssignment();
        this.DrawUI(this.SwElement as SWGeometryCircle);
        }

    /// <summary>
    /// 重写尺寸改变方法
    /// </summary>
    /// <param name="widthScale"></param>
    /// <param name="heightScale"></param>
    public override void OnSizeChange(double widthScale, double heightScale)
        {
        // Only widthScale is passed on, so radii and points are scaled by the horizontal factor
        // alone, even when heightScale differs.
        base.OnSizeChange(widthScale, heightScale);
        this.ScalePolygonSize(widthScale);
        }


    #endregion


    #region PageConvertRatio

    /// <summary>
    /// 窗口转换比例
    /// </summary>
    /// <param name="type"></param>
    public override void ConvertRatio(PageConvertRatioType type)
        {
        // Moves and scales the element when the page format changes. The 860x and 1280x cases only
        // shift X by 240, in opposite directions. The 960x and 960x540 cases scale by 0.75 and by
        // its inverse.
        switch (type)
            {
            case PageConvertRatioType.Origal860x:
                this.SwElement.DblX -= 240;

                this.OnMoveEnd();
                break;
            case PageConvertRatioType.Origal960x:
                // Example for the 0.75 case: DblY 100 becomes (100 + 720 × 0.25) × 0.75 = 210, and
                // DblX 400 becomes 300. The 960x540 case undoes this: (210 − 540 × 0.25) × 4/3 =
                // 100, and 300 × 4/3 = 400.
                this.SwElement.DblY = (this.SwElement.DblY + (720 * (1 - 0.75))) * 0.75;
                this.SwElement.DblX = this.SwElement.DblX * 0.75;

                this.OnMoveEnd();
                // OnMoveEnd follows the position change, and OnSizeChangeStart comes before width
                // and height change. OnSizeChange runs last, so ScalePolygonSize rescales the
                // circles by the same factor as the box.
                this.OnSizeChangeStart();
                this.SwElement.DblWidth = this.SwElement.DblWidth * 0.75;
                this.SwElement.DblHeight = this.SwElement.DblHeight * 0.75;
                this.OnSizeChange(0.75, 0.75);
                break;
            case PageConvertRatioType.Origal1280x:
                this.SwElement.DblX += 240;

                this.OnMoveEnd();
                break;
            case PageConvertRatioType.Origal960x540:
                // ratio is 1/0.75, about 1.333, the inverse of the factor used in the Origal960x
                // case.
                var ratio = 1 / 0.75;
                this.SwElement.DblX = this.SwElement.DblX * ratio;
                this.SwElement.DblY = (this.SwElement.DblY - (540 * (1 - 0.75))) * ratio;

                this.OnMoveEnd();
                this.OnSizeChangeStart();
                this.SwElement.DblWidth = this.SwElement.DblWidth * ratio;
                this.SwElement.DblHeight = this.SwElement.DblHeight * ratio;
                this.OnSizeChange(ratio, ratio);
                break;
            // Any other conversion type leaves the element unchanged.
            default: return;
            }
        }

    #endregion


    #region 业务方法


    /// <summary>
    /// 按比例缩放多边形
    /// </summary>
    /// <param name="dblScale"></param>
    internal void ScalePolygonSize(double dblScale)
        {

        // Scales every radius and every distinct point in place, then redraws. Points already in
        // scaledPoints, as matched by List.Contains, are skipped. This way a point referenced by
        // several circles, such as a shared center, is multiplied once rather than once per
        // referencing circle.
        SWGeometryCircle geometryCircle = this.SwElement as SWGeometryCircle;

        List<SWPoint> scaledPoints = new ();
        foreach (SWCircle circle in geometryCircle.CircleList)
            {
            // Each circle's radius is always scaled. Example with dblScale 0.75: radius 100
            // becomes 75, and a center at (40, 80) becomes (30, 60).
            circle.Radius *= dblScale;
            if (!scaledPoints.Contains(circle.CenterPoint))
                {
                circle.CenterPoint.DblX *= dblScale;
                circle.CenterPoint.DblY *= dblScale;
                scaledPoints.Add(circle.CenterPoint);
                }
            if (!scaledPoints.Contains(circle.EndPoint))
                {
                circle.EndPoint.DblX *= dblScale;
                circle.EndPoint.DblY *= dblScale;
                scaledPoints.Add(circle.EndPoint);
                }
            }

        this.DrawUI(geometryCircle);
        }


    /// <summary>
    /// 绘制
    /// </summary>
    /// <param name="swGeometryCircle"></param>
    public void DrawUI(SWGeometryCircle swGeometryCircle)
        {
        // A null element or an empty circle list leaves the paths as they were.
        if (swGeometryCircle is null || swGeometryCircle.CircleList.Count == 0)
            {
            return;
            }
        var pointPathRadius = swGeometryCircle.PointPathRadius;
        // Arc mode requires exactly one circle whose Angle differs from 361 by more than 0.01. A
        // single circle at 361, or any list of two or more circles, falls to full-circle mode.
        if (swGeometryCircle.CircleList.Count == 1
            && Math.Abs(swGeometryCircle.CircleList[0].Angle - 361) > 0.01d)
            {
            // Only one of arcGrid and the circlePath/dotPath pair is visible at a time, which
            // matches the path GetBounds measures.
            this.circlePath.Visibility = Visibility.Collapsed;
            this.arcGrid.Visibility = Visibility.Visible;
            this.dotPath.Visibility = Visibility.Collapsed;

            SWCircle circle = swGeometryCircle.CircleList[0];
            //绘制扇形
            this.DrawArcByAngle(circle.Angle,
                                circle.CenterPoint.ToPoint(),
                                circle.Radius,
                                circle.EndPoint.ToPoint());
            }
        else
            {
            this.circlePath.Visibility = Visibility.Visible;
            this.dotPath.Visibility = Visibility.Visible;
            this.arcGrid.Visibility = Visibility.Collapsed;

            //绘制圆形
            this.CreateEllipseGeometry(swGeometryCircle,
                                        pointPathRadius,
                                        out GeometryGroup circleGmtryGroup,
                                        out GeometryGroup pointGmtryGroup);

            this.circlePath.Data = circleGmtryGroup;
            this.dotPath.Data = pointGmtryGroup;
            }
        }

    /// <summary>
    /// 创建椭圆路径
    /// </summary>
    /// <param name="swGeometryCircle"></param>
    /// <param name="pointPathRadius"></param>
    /// <param name="circleGmtryGroup"></param>
    /// <param name="pointGmtryGroup"></param>
    private void CreateEllipseGeometry(SWGeometryCircle swGeometryCircle,
                                        double pointPathRadius,
                                        out GeometryGroup circleGmtryGroup,
                                        out GeometryGroup pointGmtryGroup)
        {
        // Nonzero fill makes overlapping circles fill as one union. EvenOdd would instead leave
        // unfilled holes where they overlap.
        circleGmtryGroup = new GeometryGroup();
        circleGmtryGroup.FillRule = FillRule.Nonzero;
        pointGmtryGroup = new GeometryGroup();
        pointGmtryGroup.FillRule = FillRule.Nonzero;
        // existedList is shared by center and end points, so each point gets at most one dot, even
        // when it is one circle's center and another's end.
        List<SWPoint> existedList = new ();
        foreach (SWCircle circle in swGeometryCircle.CircleList)
            {
            if (!existedList.Contains(circle.CenterPoint))
                {
                Point center = circle.CenterPoint.ToPoint();
                EllipseGeometry ellipseGemtry = new (center, pointPathRadius, pointPathRadius);
                pointGmtryGroup.Children.Add(ellipseGemtry);
                existedList.Add(circle.CenterPoint);
                }
            Point point = circle.CenterPoint.ToPoint();
            // Every circle adds its outline, even when it shares a center with an earlier circle;
            // only the dots are de-duplicated.
            EllipseGeometry ellipse = new (point, circle.Radius, circle.Radius);
            circleGmtryGroup.Children.Add(ellipse);
            // An end point gets a dot only when its ID is also a key of
            // DicCenterPointIdAndCirclesRelation; other end points stay without a dot.
            if (swGeometryCircle.DicCenterPointIdAndCirclesRelation.Keys.Contains(circle.EndPoint.ID) && !existedList.Contains(circle.EndPoint))
                {
                Point end = circle.EndPoint.ToPoint();
                EllipseGeometry ellipseGemtry = new (end, pointPathRadius, pointPathRadius);
                pointGmtryGroup.Children.Add(ellipseGemtry);
                existedList.Add(circle.EndPoint);
                }
            }
        }


    /// <summary>
    /// 按照角度绘制扇形
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="centerPoint"></param>
    /// <param name="radius"></param>
    /// <param name="endPoint"></param>
    private void DrawArcByAngle(double angle, Point centerPoint, double radius, Point endPoint)
        {
        // firstPoint is endPoint rotated by -angle about the center. The ArcSegments below sweep
        // clockwise from firstPoint to endPoint.
        var firstPoint = MathHelper.RotatePoint(endPoint, centerPoint, -angle);

        SWGeometryCircle swGeometryCircle = this.SwElement as SWGeometryCircle;
        // Type values other than Single and Multiple leave arcPath and fanPath unchanged. So does
        // Multiple with more than one circle.
        switch (swGeometryCircle.GeeometryCircleType)
            {
            case GeometryCircleType.Single:
                // An angle within 0.01 of 360 is drawn as a whole ellipse, plus a dot of
                // PointPathRadius in fanPath. An ArcSegment whose start and end coincide would
                // render nothing.
                if (Math.Abs(angle - 360.0) < 0.01d)
                    {
                    arcPath.Data = new EllipseGeometry(centerPoint, radius, radius);
                    fanPath.Data = new EllipseGeometry(centerPoint, swGeometryCircle.PointPathRadius, swGeometryCircle.PointPathRadius);
                    }
                else
                    {
                    this.DrawGeometryCircleArcByAngle(angle, centerPoint, radius, endPoint, firstPoint);
                    }
                break;
            case GeometryCircleType.Multiple:
                if (swGeometryCircle.CircleList.Count == 1)
                    {
                    if (Math.Abs(angle - 360.0) < 0.01d)
                        {
                        // With BlSetCompassesCircleRadius set, a radius line from the center to
                        // firstPoint is added to the full circle. Rotating by about 360 puts
                        // firstPoint back at the end point.
                        if (swGeometryCircle.CircleList[0].BlSetCompassesCircleRadius)
                            {
                            var group = new GeometryGroup();
                            group.Children.Add(new EllipseGeometry(centerPoint, radius, radius));
                            group.Children.Add(new LineGeometry(centerPoint, firstPoint));

                            arcPath.Data = group;
                            }
                        else
                            {
                            arcPath.Data = new EllipseGeometry(centerPoint, radius, radius);
                            }
                        fanPath.Data = new EllipseGeometry(centerPoint, swGeometryCircle.PointPathRadius, swGeometryCircle.PointPathRadius);
                        }
                    else
                        {
                        PathFigure pathFigure;
                        // Large-arc is chosen by angle > 180, so 270 takes the long way round and
                        // 90 the short way. With BlSetCompassesCircleRadius, the first line is
                        // stroked and the figure is closed, giving a wedge with both radii.
                        // Otherwise the line is unstroked and only moves the pen to firstPoint,
                        // and the open arc is paired with a center dot.
                        if (swGeometryCircle.CircleList[0].BlSetCompassesCircleRadius)
                            {
                            pathFigure = new PathFigure(centerPoint,
                                                        [new LineSegment(firstPoint, true),
                                                        new ArcSegment(endPoint,
                                                                        new Size(radius, radius),
                                                                        0,
                                                                        angle > 180,
                                                                        SweepDirection.Clockwise,
                                                                        true)],
                                                        true);
                            this.arcPath.Data = new PathGeometry([pathFigure]);
                            }
                        else
                            {
                            pathFigure = new PathFigure(centerPoint,
                                                        [new LineSegment(firstPoint, false),
                                                        new ArcSegment(endPoint,
                                                                        new Size(radius, radius),
                                                                        0,
                                                                        angle > 180,
                                                                        SweepDirection.Clockwise,
                                                                        true)],
                                                        false);
                            PathGeometry pathGeometry = new PathGeometry([pathFigure]);
                            EllipseGeometry pointGeometry = new EllipseGeometry(centerPoint, swGeometryCircle.PointPathRadius, swGeometryCircle.PointPathRadius);
                            GeometryGroup geometryGroup = new GeometryGroup();

                            geometryGroup.Children.Add(pathGeometry);
                            geometryGroup.Children.Add(pointGeometry);
                            this.arcPath.Data = geometryGroup;
                            }

                        }
                    }
                break;
            }
        }


    /// <summary>
    /// 创建扇形
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="centerPoint"></param>
    /// <param name="radius"></param>
    /// <param name="endPoint"></param>
    /// <param name="firstPoint"></param>
    /// <returns></returns>
    private Geometry CreateArc(double angle, Point centerPoint, double radius, Point endPoint, Point firstPoint)
        {
        // Builds an open arc plus two separate radius lines that start 2 units left and right of
        // the center instead of at it. For a center at (100, 100), they start at (98, 100) toward
        // firstPoint and (102, 100) toward endPoint. The arc figure's unstroked LineSegment only
        // moves the pen from the center to firstPoint.
        var geometryGroup = new GeometryGroup
            {
            Children =
                    {
                        new LineGeometry(new Point(centerPoint.X - 2, centerPoint.Y), firstPoint),
                        new LineGeometry(new Point(centerPoint.X + 2, centerPoint.Y), endPoint),
                        new PathGeometry(new PathFigure[]
                        {
                            new PathFigure(centerPoint, new List<PathSegment>
                            {
                                new LineSegment(firstPoint, false),
                                new ArcSegment(endPoint, new Size(radius, radius), 0, angle > 180, SweepDirection.Clockwise, true)
                            }, false)
                        })
                    }
            };

        return geometryGroup;
        }


    /// <summary>
    /// 按照角度绘制几何圆弧
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="centerPoint"></param>
    /// <param name="radius"></param>
    /// <param name="endPoint"></param>
    /// <param name="firstPoint"></param>
    private void DrawGeometryCircleArcByAngle(double angle, Point centerPoint, double radius, Point endPoint, Point firstPoint)
        {
        // The full-size fan goes to arcPath. fanPath gets a small fan of radius FAN_PATH_LENGTH,
        // built from the points GetPointInLine gives for length 25 on each radius. angleTextPath
        // gets the degree label.
        this.arcPath.Data = GeometryHelper.CreateFanShape(firstPoint,
                                         endPoint,
                                         centerPoint,
                                         angle,
                                         radius);

        Point fanPath1Point = MathHelper.GetPointInLine(centerPoint.X, centerPoint.Y, firstPoint.X, firstPoint.Y, GeometryCircleItem.FAN_PATH_LENGTH);
        Point fanPath2Point = MathHelper.GetPointInLine(centerPoint.X, centerPoint.Y, endPoint.X, endPoint.Y, GeometryCircleItem.FAN_PATH_LENGTH);
        fanPath.Data = GeometryHelper.CreateFanShape(fanPath1Point,
                                         fanPath2Point,
                                         centerPoint,
                                         angle,
                                         GeometryCircleItem.FAN_PATH_LENGTH);

        Point angleTextPath1Point = MathHelper.GetPointInLine(centerPoint.X, centerPoint.Y, firstPoint.X, firstPoint.Y, GeometryCircleItem.DEGREES_TEXT_PATH_LENGTH);
        Point angleTextPath2Point = MathHelper.GetPointInLine(centerPoint.X, centerPoint.Y, endPoint.X, endPoint.Y, GeometryCircleItem.DEGREES_TEXT_PATH_LENGTH);
        // The label anchor is the midpoint of the points found with length 42 on each radius,
        // which lies between the two radii. GetTextPath then takes the point at that same length
        // toward this midpoint.
        Point pMiddlePoint = MathHelper.GetMiddlePoint(angleTextPath1Point, angleTextPath2Point);

        // N0 rounds to whole degrees using the current culture, so 47.6 shows as 48°.
        angleTextPath.Data = this.GetTextPath(angle.ToString("N0") + "°",
                                            "MicrosoftYaHei",
                                            14,
                                            centerPoint,
                                            pMiddlePoint);
        }


    /// <summary>
    /// 获取文本路径
    /// </summary>
    /// <param name="word"></param>
    /// <param name="fontFamily"></param>
    /// <param name="fontSize"></param>
    /// <param name="centerPoint"></param>
    /// <param name="middlePoint"></param>
    /// <returns></returns>
    public Geometry GetTextPath(string word, string fontFamily, int fontSize, Point centerPoint, Point middlePoint)
        {
        // Builds a Typeface from the family name alone, with default style, weight and stretch,
        // then defers to the Typeface overload.
        Typeface emTypeface = new (fontFamily);
        return this.GetTextPath(word, emTypeface, fontSize, centerPoint, middlePoint);
        }


    /// <summary>
    /// 获取文本路径
    /// </summary>
    /// <param name="word"></param>
    /// <param name="typeface"></param>
    /// <param name="fontSize"></param>
    /// <param name="centerPoint"></param>
    /// <param name="middlePoint"></param>
    /// <returns></returns>
    public Geometry GetTextPath(string word, Typeface typeface, int fontSize, Point centerPoint, Point middlePoint)
        {
        // Text is measured with the current thread culture and left-to-right flow. The black brush
        // does not affect the outline that BuildGeometry returns.
        FormattedText formattedText = new FormattedText(word,
                                                        System.Threading.Thread.CurrentThread.CurrentCulture,
                                                        FlowDirection.LeftToRight,
                                                        typeface,
                                                        fontSize,
                                                        Brushes.Black);

        Point textPathPoint = MathHelper.GetPointInLine(centerPoint.X, centerPoint.Y, middlePoint.X, middlePoint.Y, GeometryCircleItem.DEGREES_TEXT_PATH_LENGTH);
        // BuildGeometry puts the text's top-left corner at the given origin, so half the measured
        // width and height are subtracted to center the label on the computed point. For text 30
        // wide and 20 high, the origin moves 15 left and 10 up.
        textPathPoint.X -= formattedText.Width / 2;
        textPathPoint.Y -= formattedText.Height / 2;

        return formattedText.BuildGeometry(textPathPoint);
        }

    #endregion

    }
