/*
 * Holds one circle or arc: a centre point, an end point, a radius, an arc angle and a flag, each
 * raising a change notification when set. SWGeometryCircle groups these objects and can let
 * several of them share one point object. Clone builds new points from coordinates,
 * CreateNewSwCircle keeps the ID and copies the points, and UpdateData writes into the existing
 * point objects.
 */
using TalmeRen.Entity.Elements.Point;

namespace TalmeRen.Entity.Elements.Geometry
{
    /// <summary>
    /// 圆形（单个圆）
    /// </summary>
    public class SWCircle : SWElement
    {
        /// <summary>
        /// 结束点
        /// </summary>
        private SWPoint _endPoint;

        /// <summary>
        /// 圆心
        /// </summary>
        private SWPoint _centerPoint;

        /// <summary>
        /// 半径
        /// </summary>
        private double _radius;

        /// <summary>
        /// 圆弧角度
        /// </summary>
        private double _angle = 361d;

        /// <summary>
        /// 构造方法
        /// </summary>
        public SWCircle()
        {
            SetANewID();
        }

        /// <summary>
        /// 结束点
        /// </summary>
        public SWPoint EndPoint
        {
            get => _endPoint;
            set
            {
                _endPoint = value;
                RaisePropertyChanged(() => EndPoint);
            }
        }

        /// <summary>
        /// 圆心
        /// </summary>
        public SWPoint CenterPoint
        {
            get => _centerPoint;
            set
            {
                _centerPoint = value;
                RaisePropertyChanged(() => CenterPoint);
            }
        }

        /// <summary>
        /// 半径
        /// </summary>
        public double Radius
        {
            get => _radius;
            set
            {
                _radius = value;
                RaisePropertyChanged(() => Radius);
            }
        }


        /// <summary>
        /// Defaults to 361. SWGeometryCircle.GetBounds treats a value within 0.01 of 361 as a whole
        /// circle, and any other value as a sector of that many degrees.
        /// </summary>
        public double Angle
        {
            get => _angle;
            set
            {
                _angle = value;
                RaisePropertyChanged(() => Angle);
            }
        }

        /// <summary>
        /// 是否有圆规画圆属性
        /// </summary>
        private bool blSetCompassesCircleRadius;

        /// <summary>
        /// 是否拥有圆规画圆属性
        /// </summary>
        public bool BlSetCompassesCircleRadius
        {
            get => blSetCompassesCircleRadius;
            set
            {
                blSetCompassesCircleRadius = value;
                RaisePropertyChanged(() => BlSetCompassesCircleRadius);
            }
        }


        public override SWElement Clone(bool newID = true)
        {
            var clone = MemberwiseClone() as SWCircle;
            // Both points must be non-null here, since each copy is built from ToPoint().
            // CreateNewSwCircle, by contrast, allows a null EndPoint.
            clone.CenterPoint = new SWPoint(CenterPoint.ToPoint());
            clone.EndPoint = new SWPoint(EndPoint.ToPoint());
            clone.SetANewID(newID);
            return clone;
        }

        public SWCircle CreateNewSwCircle()
        {
            // The constructor's SetANewID runs before the initializer, and the initializer then
            // sets ID back to this circle's ID, so the result carries the same ID.
            // SWGeometryCircle.Clone calls this for each of its circles.
            return new SWCircle()
            {
                ID = ID,
                CenterPoint = CenterPoint.CreateNewSwPoint(),
                Angle = Angle,
                EndPoint = EndPoint?.CreateNewSwPoint(),
                Radius = Radius,
                BlSetCompassesCircleRadius = BlSetCompassesCircleRadius
            };
        }

        public void UpdateData(SWCircle item)
        {
            ID = item.ID;
            // ResetValue is called on the existing point objects rather than assigning item's, so
            // this circle does not take over item's point references. Both circles' EndPoint
            // values must be non-null.
            CenterPoint.ResetValue(item.CenterPoint);
            EndPoint.ResetValue(item.EndPoint);
            Angle = item.Angle;
            Radius = item.Radius;
            BlSetCompassesCircleRadius = item.BlSetCompassesCircleRadius;
        }
    }
}
