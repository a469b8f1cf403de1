/*
 * Computes cylindrical texture coordinates for a mesh, one point per position and in the same
 * order, so the result lines up with Positions.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public static class MeshUtils
    {
        /// <summary>
        /// 柱面纹理坐标：u 是绕 dir 轴（过网格包围盒中心）的角度，0 到 1；v 是沿 dir 的高度，
        /// 网格最高处为 0，最低处为 1。
        /// </summary>
        public static PointCollection GenerateCylindricalTextureCoordinates(MeshGeometry3D mesh, Vector3D dir)
        {
            var result = new PointCollection();
            // A null or empty mesh gives an empty collection.
            if (mesh == null || mesh.Positions.Count == 0)
            {
                return result;
            }

            dir.Normalize();
            Rect3D bounds = mesh.Bounds;
            Point3D center = new Point3D(bounds.X + bounds.SizeX / 2, bounds.Y + bounds.SizeY / 2, bounds.Z + bounds.SizeZ / 2);

            // Two directions across the axis give the angle around it.
            Vector3D across = Vector3D.CrossProduct(dir, Math.Abs(dir.X) < 0.9 ? new Vector3D(1, 0, 0) : new Vector3D(0, 1, 0));
            // Crossing with the x axis, or with the y axis when dir lies close to x, avoids a
            // near-zero cross product. Because across is perpendicular to dir, across2 is also a
            // unit vector.
            across.Normalize();
            Vector3D across2 = Vector3D.CrossProduct(dir, across);

            double minH = double.MaxValue, maxH = double.MinValue;
            foreach (Point3D p in mesh.Positions)
            {
                double h = Vector3D.DotProduct(p - center, dir);
                minH = Math.Min(minH, h);
                maxH = Math.Max(maxH, h);
            }
            // A mesh that is flat across the axis has a range of 0, and then every v is 0.
            double range = maxH - minH;

            foreach (Point3D p in mesh.Positions)
            {
                Vector3D v = p - center;
                double h = Vector3D.DotProduct(v, dir);
                double angle = Math.Atan2(Vector3D.DotProduct(v, across2), Vector3D.DotProduct(v, across));
                // Atan2 returns values from -π to π, so u runs from 0 to 1 with the seam opposite
                // across. Example: a point in the across2 direction has angle π/2 and gets u 0.75.
                double u = (angle + Math.PI) / (2 * Math.PI);
                // Example: heights from -1 to 3 give a range of 4, so a point at height 1 gets v =
                // (3 - 1) / 4 = 0.5.
                double t = range > 0 ? (maxH - h) / range : 0;
                result.Add(new Point(u, t));
            }
            return result;
        }
    }
}
