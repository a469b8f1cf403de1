/*
 * Groups SWCircle objects into one drawable element. Circles may share centre or end point
 * objects, and two dictionaries index the circles by centre point ID and by end point ID.
 * GetBounds measures either a single sector or the union of whole circles. TransformAllPoints
 * moves each point object once about the centre of those bounds, and Clone rebuilds the list, the
 * point sharing and both dictionaries for the copy. The Angle setter forwards its value to the
 * child only when there is exactly one circle.
 */
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Geometry
{
    using Point = System.Windows.Point;

    /// <summary>
    /// 圆形
    /// </summary>
    public class SWGeometryCircle : SWElement
    {
        /// <summary>
        /// 圆心标记的填充颜色
        /// </summary>
        private string _strPointPathFillColor;


        /// <summary>
        /// 虚线样式属性
        /// </summary>
        private SWDottedStyle swDottedStyle;

        /// <summary>
        /// 圆心标记的半径
        /// </summary>
        private double _pointPathRadius = 10;

        /// <summary>
        /// 角度
        /// </summary>
        private double _angle = 361d;

        /// <summary>
        /// 构造方法
        /// </summary>
        public SWGeometryCircle()
        {
            // Application.Current must be non-null for the resource lookups. The collections are
            // created here because Angle, GetBounds and Clone read CircleList without a null
            // check.
            SwElementType = SWElementType.GeometryCircle;
            StrStrokeColor = ColorHelper.ConvertToStrByBrush((Application.Current.Resources["C2_Brush"] as Brush));
            StrFillColor = "Transparent";
            StrPointPathFillColor = ColorHelper.ConvertToStrByBrush((Application.Current.Resources["C1_Brush"] as Brush));
            IntStrokeThickness = 4;
            CircleList = new List<SWCircle>();
            DicCenterPointIdAndCirclesRelation = new Dictionary<Guid, List<SWCircle>>();
            DicEndPointAndCircleRelation = new Dictionary<Guid, SWCircle>();
            StrTypeName = "几何-圆形";
        }

        /// <summary>
        /// 圆心标记的半径
        /// </summary>
        public double PointPathRadius
        {
            get => _pointPathRadius;
            set
            {
                _pointPathRadius = value;
                RaisePropertyChanged(() => PointPathRadius);
            }
        }

        /// <summary>
        /// 圆心标记的填充颜色
        /// </summary>
        public string StrPointPathFillColor
        {
            get => _strPointPathFillColor;
            set
            {
                _strPointPathFillColor = value;
                RaisePropertyChanged(() => StrPointPathFillColor);
            }
        }

        /// <summary>
        /// 虚线样式属性
        /// </summary>
        public SWDottedStyle SwDottedStyle
        {
            get => swDottedStyle;
            set
            {
                swDottedStyle = value;
                RaisePropertyChanged("SwDottedStyle");
            }
        }

        /// <summary>
        /// 圆类型
        /// </summary>
        private GeometryCircleType geometryCircleType;
        /// <summary>
        /// 圆类型
        /// </summary>
        public GeometryCircleType GeeometryCircleType
        {
            get => geometryCircleType;
            set
            {
                geometryCircleType = value;
                RaisePropertyChanged("GeeometryCircleType");
            }
        }

        /// <summary>
        /// 圆心与圆形的关系
        /// </summary>
        public Dictionary<Guid, List<SWCircle>> DicCenterPointIdAndCirclesRelation { get; set; }


        /// <summary>
        /// 结束点与圆形的关系
        /// </summary>
        public Dictionary<Guid, SWCircle> DicEndPointAndCircleRelation { get; set; }

        /// <summary>
        /// 子元素集合
        /// </summary>
        public List<SWCircle> CircleList { get; set; }

        /// <summary>
        /// 角度
        /// </summary>
        public double Angle
        {
            get => _angle;
            set
            {
                _angle = value;
                RaisePropertyChanged(() => Angle);
                // With zero or several circles, the children keep their own Angle values.
                if (CircleList.Count == 1)
                {
                    CircleList[0].Angle = value;
                }
            }
        }

        /// <summary>
        /// 得到大小
        /// </summary>
        /// <returns></returns>
        public Rect GetBounds()
        {
            // A sector is measured only for exactly one circle whose Angle is more than 0.01 from
            // 361. For example, 361.005 still counts as a whole circle, while 90 takes the sector
            // path. The sector's start is the end point rotated by minus Angle about the centre.
            if (CircleList.Count == 1 && Math.Abs(CircleList[0].Angle - 361) > 0.01)
            {
                var circle = CircleList[0];
                Point newEndPoint = MathHelper.RotatePoint(circle.EndPoint.ToPoint(), circle.CenterPoint.ToPoint(), -circle.Angle);
                return GetFanShapeBounds(newEndPoint, circle.CenterPoint.ToPoint(), circle.EndPoint.ToPoint(), circle.Angle, circle.Radius);
            }
            else
            {
                return GetGeometryCircleBounds();
            }
        }

        /// <summary>
        /// 得到扇形的大小
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="centerPoint"></param>
        /// <param name="enPoint"></param>
        /// <param name="angle"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        private Rect GetFanShapeBounds(Point startPoint, Point centerPoint, Point enPoint, double angle, double radius)
        {
            System.Windows.Media.Geometry shape;
            // At 360 degrees the rotated start equals the end point, and an ArcSegment whose start
            // and end coincide draws nothing, so a full ellipse is used instead.
            if (Math.Abs(angle - 360) < 0.01)
            {
                shape = new GeometryGroup()
                {
                    Children =
                    {
                        new EllipseGeometry(centerPoint,radius,radius)
                    }
                };
            }
            else
            {
                // The figure runs from the centre to the start, arcs clockwise to the end and
                // closes back to the centre. The large-arc flag is set above 180 degrees. The
                // third ArcSegment argument is the ellipse's x-axis rotation, which has no effect
                // when both radii are equal.
                shape = new PathGeometry(new List<PathFigure>()
                {
                    new PathFigure(centerPoint,new List<PathSegment>()
                    {
                        new LineSegment(startPoint,true),
                        new ArcSegment(enPoint,new Size(radius,radius),angle,angle>180,SweepDirection.Clockwise,true)
                    },true)
                });
            }
            // Geometry.Bounds ignores the stroke, so half the thickness is added on each side;
            // with the default thickness of 4, the box grows by 2 on every side.
            Rect bounds = shape.Bounds;
            bounds.X -= IntStrokeThickness / 2;
            bounds.Y -= IntStrokeThickness / 2;
            bounds.Width += IntStrokeThickness;
            bounds.Height += IntStrokeThickness;
            return bounds;
        }

        /// <summary>
        /// 得到圆形的大小
        /// </summary>
        /// <returns></returns>
        private Rect GetGeometryCircleBounds()
        {
            GeometryGroup geometryGroup = new GeometryGroup();
            geometryGroup.FillRule = FillRule.Nonzero;
            // With an empty CircleList, the group bounds are Rect.Empty, which is returned as it
            // is.
            foreach (var circle in CircleList)
            {
                geometryGroup.Children.Add(new EllipseGeometry(circle.CenterPoint.ToPoint(), circle.Radius, circle.Radius));
            }
            // Example: circles centred at (0,0) with radius 10 and at (30,0) with radius 5 give
            // (-10,-10) with size 45x20, and thickness 4 widens this to (-12,-12) with size 49x24.
            Rect bounds = geometryGroup.Bounds;
            if (bounds.IsEmpty)
            {
                return bounds;
            }
            bounds.X -= IntStrokeThickness / 2;
            bounds.Y -= IntStrokeThickness / 2;
            bounds.Width += IntStrokeThickness;
            bounds.Height += IntStrokeThickness;
            return bounds;
        }

        /// <summary>
        /// 转换位置信息
        /// </summary>
        /// <param name="offsetX">水平方向转变值</param>
        /// <param name="offsetY">垂直方向转变值</param>
        /// <param name="rotate">旋转坐标</param>
        public void TransformAllPoints(double offsetX, double offsetY, double rotate)
        {
            List<SWPoint> lstTransformedPoints = new List<SWPoint>();
            // Bounds are taken once, before anything moves, so every point rotates about one
            // centre. lstTransformedPoints stops a point object shared by several circles from
            // being moved more than once.
            Rect rect = GetBounds();
            foreach (var circle in CircleList)
            {
                if (!lstTransformedPoints.Contains(circle.CenterPoint))
                {
                    // A circle without an end point moves nothing itself, not even its centre.
                    // That centre moves only if another circle sharing it has an end point.
                    if (circle.EndPoint == null)
                    {
                        continue;
                    }
                    TransformPoint(rect, circle.CenterPoint, offsetX, offsetY, rotate);
                    lstTransformedPoints.Add(circle.CenterPoint);
                }

                if (!lstTransformedPoints.Contains(circle.EndPoint) && circle.EndPoint != null)
                {
                    TransformPoint(rect, circle.EndPoint, offsetX, offsetY, rotate);
                    lstTransformedPoints.Add(circle.EndPoint);
                }
            }
        }

        /// <summary>
        /// 重置SWPoint上的坐标
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="SWPoint"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        /// <param name="rotate"></param>
        private void TransformPoint(Rect rect, SWPoint SWPoint, double offsetX, double offsetY, double rotate)
        {
            Matrix mtx_Rotate = new Matrix();
            // This is the same matrix as in SWGeometry.TransformPoint: rotate about the box
            // centre, then shift by the offsets.
            mtx_Rotate.RotateAt(rotate, rect.X + rect.Width / 2.0, rect.Y + rect.Height / 2.0);
            mtx_Rotate.Translate(offsetX, offsetY);
            Point NewPoint = mtx_Rotate.Transform(new Point(SWPoint.DblX, SWPoint.DblY));
            SWPoint.DblX = NewPoint.X;
            SWPoint.DblY = NewPoint.Y;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <param name="newID"></param>
        /// <returns></returns>
        public override SWElement Clone(bool newID = true)
        {
            // After MemberwiseClone the list and dictionaries would still be the original's, so
            // new ones are made and rebuilt from CircleList alone.
            var clone = MemberwiseClone() as SWGeometryCircle;
            clone.CircleList = new List<SWCircle>();
            // Maps each original point object to the copy made for the first circle that used it.
            // Points shared in the original, whether as a centre or as an end, therefore stay
            // shared in the clone.
            Dictionary<SWPoint, SWPoint> dicOriginalPointInfo = new Dictionary<SWPoint, SWPoint>();
            clone.DicCenterPointIdAndCirclesRelation = new Dictionary<Guid, List<SWCircle>>();
            clone.DicEndPointAndCircleRelation = new Dictionary<Guid, SWCircle>();
            foreach (var circle in CircleList)
            {
                SWCircle newCircle = circle.CreateNewSwCircle();
                clone.CircleList.Add(newCircle);

                // A later circle whose centre is already mapped drops its fresh copy and takes the
                // mapped one. Circle IDs stay the same because CreateNewSwCircle copies them.
                if (dicOriginalPointInfo.ContainsKey(circle.CenterPoint))
                {
                    newCircle.CenterPoint = dicOriginalPointInfo[circle.CenterPoint];
                }
                else
                {
                    dicOriginalPointInfo[circle.CenterPoint] = newCircle.CenterPoint;
                }

                // Entries are keyed by the ID of the cloned centre point, which is whatever ID
                // CreateNewSwPoint gave the first copy.
                if (clone.DicCenterPointIdAndCirclesRelation.ContainsKey(newCircle.CenterPoint.ID))
                {
                    clone.DicCenterPointIdAndCirclesRelation[newCircle.CenterPoint.ID].Add(newCircle);
                }
                else
                {
                    clone.DicCenterPointIdAndCirclesRelation[newCircle.CenterPoint.ID] = new List<SWCircle>() { newCircle };
                }

                // A circle without an end point is listed and indexed by centre, but gets no entry
                // in DicEndPointAndCircleRelation.
                if (circle.EndPoint == null)
                {
                    continue;
                }
                if (dicOriginalPointInfo.ContainsKey(circle.EndPoint))
                {
                    newCircle.EndPoint = dicOriginalPointInfo[circle.EndPoint];
                }
                else
                {
                    dicOriginalPointInfo[circle.EndPoint] = newCircle.EndPoint;
                }
                // When several circles share one end point, the last of them keeps this entry.
                clone.DicEndPointAndCircleRelation[newCircle.EndPoint.ID] = newCircle;
            }
            clone.SetANewID(newID);
            return clone;
        }
    }
}
