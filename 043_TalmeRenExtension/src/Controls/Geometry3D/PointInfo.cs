/*
 * Plain data holders that pair a 3D point with its projected 2D screen point and a visibility
 * flag: LinePoint holds both ends of a segment, PointInfo a single point plus its index.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class LinePoint
    {
        public Point3D point3DStart;
        public Point point2DStart;
        public Point3D point3DEnd;
        public Point point2DEnd;
        public bool visible;
    }
    public class PointInfo
    {
        public PointInfo(Point p2d,Point3D p3d,bool bVisible,int idx)
        {
            point3DStart = p3d;
            point2DStart = p2d;
            visible = bVisible;
            pointIdx = idx;
        }
        public Point3D point3DStart;
        public Point point2DStart;
        public bool visible;
        public int pointIdx;
    }
}
