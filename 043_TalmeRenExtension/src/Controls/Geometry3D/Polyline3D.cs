/*
 * Turns a list of 3D points into a WPF mesh that draws them as a thick line. Each consecutive pair
 * of points becomes a square-section segment, with four offset corners at each end joined by eight
 * triangles. Assigning Points stores the collection, rewrites the Positions and TriangleIndices of
 * the single MeshGeometry3D behind Model3D, and installs a frozen diffuse-plus-emissive material
 * built from the current brush. Polyline3DSetLineBrush swaps only the material, so whichever of
 * the two runs last decides the material in place.
 */
using TalmeRen.Extension.Controls.Geometry3D;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// Owns one GeometryModel3D and its mesh for its whole life; both fields are readonly, so a
    /// rebuild replaces the mesh's data but never the objects. A scene holding Model3D therefore
    /// sees every rebuild.
    /// </summary>
    public class Polyline3D
    {
        #region Private Data Members
        private Matrix3D _visualToScreen;
        private Matrix3D _screenToVisual;
        private Matrix3D _matrixTransform;
        private Brush _brush;
        private double _thickness;
        /// <summary>
        /// Holds the reference passed to Points, not a copy; changing that collection afterwards
        /// leaves the mesh as it was until Points is assigned again.
        /// </summary>
        private Point3DCollection _points;
        private readonly GeometryModel3D _model;
        private readonly MeshGeometry3D _mesh;
        private string _szLineName;

        #endregion

        #region Constructor
        /// <summary>
        /// This constructor creates _points directly, bypassing the Points setter, so the mesh
        /// stays empty and no material or name is set until Points is assigned.
        /// </summary>
        public Polyline3D(Brush lineBrush, double lineThickness,
                                   Matrix3D lineVisualToScreen,
                                   Matrix3D lineScreenToVisual)
        {
            _mesh = new MeshGeometry3D();
            _model = new GeometryModel3D();
            _model.Geometry = _mesh;

            _brush = lineBrush;
            _thickness = lineThickness;
            _visualToScreen = lineVisualToScreen;
            _screenToVisual = lineScreenToVisual;
            _points = new Point3DCollection();
        }

        public Polyline3D(string szName,Brush lineBrush, double lineThickness,
                           Matrix3D lineVisualToScreen,
                           Matrix3D lineScreenToVisual,
                           Point3DCollection linePoints)
        {

            _mesh = new MeshGeometry3D();
            _model = new GeometryModel3D();
            _model.Geometry = _mesh;

            _brush = lineBrush;
            _thickness = lineThickness;
            _visualToScreen = lineVisualToScreen;
            _screenToVisual = lineScreenToVisual;
            _szLineName = szName;
            // This must come after _brush is assigned, because the Points setter builds the
            // emissive layer from _brush as well as rebuilding the mesh.
            Points = linePoints;
        }

        /// <summary>
        /// 构造单段的线段类
        /// </summary>
        /// <param name="szName">名称</param>
        /// <param name="lineBrush">材质</param>
        /// <param name="lineThickness">粗细</param>
        /// <param name="p0">起点</param>
        /// <param name="p1">终点</param>
        public Polyline3D(string szName, Brush lineBrush, double lineThickness,
                 Matrix3D lineVisualToScreen,
                 Matrix3D lineScreenToVisual,
                 Point3D p0,Point3D p1)
        {
            _mesh = new MeshGeometry3D();
            _model = new GeometryModel3D();
            _model.Geometry = _mesh;
            _brush = lineBrush;
            _thickness = lineThickness;
            _visualToScreen = lineVisualToScreen;
            _screenToVisual = lineScreenToVisual;
            _szLineName = szName;
            // Two points give exactly one segment: 8 positions and 24 triangle indices.
            Points = new Point3DCollection() { p0, p1 };
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 该函数主要设置线段材料
        /// </summary>
        /// <param name="brush"></param>
        public void Polyline3DSetLineBrush(Brush brush)
        {
            // Replaces the whole material on both faces with a single diffuse layer; a later
            // Points assignment overwrites it again with the diffuse-plus-emissive group built
            // from this same brush.
            _brush = brush;
            DiffuseMaterial material = new DiffuseMaterial(_brush);
            _model.Material = material;
            _model.BackMaterial = material;
        }

        public Brush LineBrush
        {
            get
            {
                return _brush;
            }
        }


        public double Thickness
        {
            get
            {
                return _thickness;
            }
        }

        /// <summary>
        /// 线的名称
        /// </summary>
        public string LineName
        {
            get
            {
                return _szLineName;
            }
        }

        public GeometryModel3D Model3D
        {
            get
            {
                return _model;
            }
        }

        public Point3DCollection Points
        {
            get => _points;
            set
            {
                _points = value;
                RebuildGeometry();
                // With DefaultWireframeBrush (black by default) as the diffuse layer, the visible
                // colour comes from the emissive _brush. BackMaterial shares the same frozen
                // group, so both faces look alike.
                MaterialGroup mtlGroup = new MaterialGroup();
                mtlGroup.Children.Add(new DiffuseMaterial(BaseGeometry3DSetting.DefaultWireframeBrush));
                mtlGroup.Children.Add(new EmissiveMaterial(_brush));
                mtlGroup.Freeze();
                _model.Material = mtlGroup;
                _model.BackMaterial = mtlGroup;
            }
        }
        #endregion Public Properties

        #region Private Methods

        private void RebuildGeometry()
        {
            // Each segment of the line is a box with 8 corners.
            // Every segment gets its own separate set of corners and triangles.

            double halfThickness = Thickness / 2;
            // One point gives zero segments and an empty mesh, while an empty collection makes
            // numSegments -1 and the capacity negative. Five points give 4 segments and 32
            // positions.
            int numSegments = Points.Count - 1;
            Point3DCollection positions = new Point3DCollection(numSegments * 8);

            for (int i = 0; i < numSegments; i++)
            {
                int index = i;
                Point3D startPoint = Points[index];
                Point3D endPoint = Points[index + 1];
                Add3DSegment(positions, startPoint, endPoint, halfThickness);
            }

            // Both positions and indices are frozen and replaced as a whole on each rebuild rather
            // than edited in place.
            positions.Freeze();
            _mesh.Positions = positions;

            // Create the triangles

            Int32Collection indices = new Int32Collection();

            // For segment i the corners are i*8+k: k=0..3 are start+a, start-a, start+b, start-b
            // and k=4..7 the same offsets at the end. The eight triangles form the side faces
            // (+a,+b), (+a,-b), (-b,-a) and (+b,-a), and the end caps are left open. Segment 1
            // uses 8 to 15.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                indices.Add(i * 8 + 4);
                indices.Add(i * 8);
                indices.Add(i * 8 + 2);

                indices.Add(i * 8 + 4);
                indices.Add(i * 8 + 2);
                indices.Add(i * 8 + 6);

                indices.Add(i * 8 + 4);
                indices.Add(i * 8 + 3);
                indices.Add(i * 8);

                indices.Add(i * 8 + 4);
                indices.Add(i * 8 + 7);
                indices.Add(i * 8 + 3);

                indices.Add(i * 8 + 7);
                indices.Add(i * 8 + 1);
                indices.Add(i * 8 + 3);

                indices.Add(i * 8 + 7);
                indices.Add(i * 8 + 5);
                indices.Add(i * 8 + 1);

                indices.Add(i * 8 + 6);
                indices.Add(i * 8 + 1);
                indices.Add(i * 8 + 2);

                indices.Add(i * 8 + 6);
                indices.Add(i * 8 + 5);
                indices.Add(i * 8 + 1);
            }

            indices.Freeze();
            _mesh.TriangleIndices = indices;

        }

        private void AddSegment(Point3DCollection positions, Point3D startPoint, Point3D endPoint, double halfThickness)
        {
            // This is a screen-space variant: the direction is taken after mapping both ends
            // through _visualToScreen. The corners it adds follow the same 0 to 7 order as
            // Add3DSegment.
            Vector3D vec = endPoint * _visualToScreen - startPoint * _visualToScreen;
            vec.Z = 0;
            vec.Normalize();

            Vector screenVec = new Vector(-vec.Y, vec.X);
            screenVec *= halfThickness;

            Vector3D lineDir = endPoint * _visualToScreen - startPoint * _visualToScreen;
            lineDir.Normalize();
            Vector3D vecToLine = MathUtils.GetVerticalVector(lineDir);
            Vector3D v2 = Vector3D.CrossProduct(vecToLine, lineDir);
            vecToLine.Normalize();
            v2.Normalize();
            vecToLine *= halfThickness;
            v2 *= halfThickness;

            Point3D lttt, lttb, ltbt, ltbb;
            Widen(startPoint, vecToLine, v2, out lttt, out lttb, out ltbt, out ltbb);
            positions.Add(lttt);
            positions.Add(lttb);
            positions.Add(ltbt);
            positions.Add(ltbb);

            Point3D rttt, rttb, rtbt, rtbb;
            Widen(endPoint, vecToLine, v2, out rttt, out rttb, out rtbt, out rtbb);
            positions.Add(rttt);
            positions.Add(rttb);
            positions.Add(rtbt);
            positions.Add(rtbb);
        }

        private void Add3DSegment(Point3DCollection positions, Point3D startPoint, Point3D endPoint, double halfThickness)
        {

            // The direction is taken after both ends pass through _matrixTransform; normalizing it
            // leaves halfThickness as the only scale on the offsets.
            Vector3D lineDir = endPoint * _matrixTransform - startPoint * _matrixTransform;
            lineDir.Normalize();
            Vector3D vecToLine = MathUtils.GetVerticalVector(lineDir);
            // The cross product is perpendicular to vecToLine, and after normalizing both offsets
            // have length halfThickness. With thickness 2, each corner lies 1 unit from its end
            // point, and the four corners form a square with sides of about 1.41.
            Vector3D v2 = Vector3D.CrossProduct(vecToLine, lineDir);
            vecToLine.Normalize();
            v2.Normalize();
            vecToLine *= halfThickness;
            v2 *= halfThickness;

            Point3D lttt, lttb, ltbt, ltbb;
            Widen(startPoint, vecToLine, v2, out lttt, out lttb, out ltbt, out ltbb);
            positions.Add(lttt);
            positions.Add(lttb);
            positions.Add(ltbt);
            positions.Add(ltbb);

            Point3D rttt, rttb, rtbt, rtbb;
            Widen(endPoint, vecToLine, v2, out rttt, out rttb, out rtbt, out rtbb);
            positions.Add(rttt);
            positions.Add(rttb);
            positions.Add(rtbt);
            positions.Add(rtbb);
        }
        /// <summary>
        /// Returns pIn+delta1, pIn-delta1, pIn+delta2, pIn-delta2 in that order, which the index
        /// table in RebuildGeometry depends on. The Point4D copies have W = 1 and are turned back
        /// into 3D points without any division.
        /// </summary>
        private void Widen(Point3D pIn, Vector3D delta1,Vector3D delta2, out Point3D pOut1, out Point3D pOut2, out Point3D pOut3, out Point3D pOut4)
        {
            Point4D p4_1 = (Point4D)pIn;
            Point4D p4_2 = p4_1;
            p4_2.X += delta1.X; p4_2.Y += delta1.Y;p4_2.Z += delta1.Z;
            p4_1.X -= delta1.X; p4_1.Y -= delta1.Y;p4_1.Z -= delta1.Z;
            Point4D p4_5 = (Point4D)pIn;
            Point4D p4_6 = p4_5;
            p4_6.X += delta2.X; p4_6.Y += delta2.Y; p4_6.Z += delta2.Z;
            p4_5.X -= delta2.X; p4_5.Y -= delta2.Y; p4_5.Z -= delta2.Z;
            pOut1 = new Point3D(p4_2.X, p4_2.Y, p4_2.Z);
            pOut2 = new Point3D(p4_1.X, p4_1.Y, p4_1.Z);
            pOut3 = new Point3D(p4_6.X, p4_6.Y, p4_6.Z);
            pOut4 = new Point3D(p4_5.X, p4_5.Y, p4_5.Z);
        }

        /// <summary>
        /// X and Y are shifted by delta times W in homogeneous screen space, so after the final
        /// divide by W the shift equals delta in screen units at any depth. The shifted points are
        /// then mapped back through _screenToVisual.
        /// </summary>
        private void Widen(Point3D pIn, Vector delta, out Point3D pOut1, out Point3D pOut2)
        {
            Point4D pIn4 = (Point4D)pIn;
            Point4D ptScreen4 = pIn4 * _visualToScreen;
            Point4D ptScreen2 = ptScreen4;
            ptScreen4.X += delta.X * ptScreen4.W;
            ptScreen4.Y += delta.Y * ptScreen4.W;
            ptScreen2.X -= delta.X * ptScreen2.W;
            ptScreen2.Y -= delta.Y * ptScreen2.W;
            ptScreen4 = ptScreen4 * _screenToVisual;
            ptScreen2 = ptScreen2 * _screenToVisual;
            pOut1 = new Point3D(ptScreen4.X / ptScreen4.W, ptScreen4.Y / ptScreen4.W, ptScreen4.Z / ptScreen4.W);
            pOut2 = new Point3D(ptScreen2.X / ptScreen2.W, ptScreen2.Y / ptScreen2.W, ptScreen2.Z / ptScreen2.W);
        }
        #endregion Private Methods

    }
}
