using System.Windows;
using System.Windows.Media;
using TalmeRen.Utilities;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 橡皮擦除一个元件的裁剪区域：每两个相邻的擦除点之间的橡皮区域从裁剪区域中减去
    /// </summary>
    internal class ClipEraser
    {
        private Point? _lastErasePoint;

        /// <summary>
        /// 本次擦除是否擦掉了内容
        /// </summary>
        public bool HasErased { get; private set; }

        public void Start()
        {
            HasErased = false;
            _lastErasePoint = null;
        }

        /// <summary>
        /// 结束一次擦除，返回是否擦掉了内容
        /// </summary>
        public bool Complete()
        {
            bool hasErased = HasErased;
            Start();
            return hasErased;
        }

        /// <summary>
        /// 擦到 erasingPoint（元件坐标）；擦掉了内容时返回新的裁剪区域，否则返回 null
        /// </summary>
        public PathGeometry Erase(PathGeometry clipGeometry, Point erasingPoint, Size eraserSize)
        {
            // A cut needs two points, so the first point of a stroke only records where it began.
            if (_lastErasePoint == null)
            {
                _lastErasePoint = erasingPoint;
                return null;
            }
            var eraserGeometry = GeometryHelper.GetEraserGeometry(_lastErasePoint.Value, erasingPoint, eraserSize);
            // The last point advances on every move, so a segment only spans where the eraser went.
            _lastErasePoint = erasingPoint;
            if (eraserGeometry == null || clipGeometry.FillContainsWithDetail(eraserGeometry) == IntersectionDetail.Empty)
            {
                return null;
            }
            HasErased = true;
            return Geometry.Combine(clipGeometry, eraserGeometry, GeometryCombineMode.Exclude, null, 1, ToleranceType.Absolute);
        }
    }
}
