/*
 * Links one face of a WPF 3D model to a transparent 2D Path on a Canvas, so that mouse actions on
 * the flat overlay recolour the 3D geometry. The constructor reads the face's current brush from
 * the model's DiffuseMaterial. For visible faces it also builds a closed outline from the
 * projected points and keeps the model in the Path's DataContext. EnableFill puts the Path on the
 * Canvas and wires hover and click handlers, which ask a caller-supplied callback for a brush;
 * FillSurface then writes that brush as the model's material. surfaceBrush holds the chosen brush:
 * RefreshSurface reapplies it, and together with surfaceName it is what Clone copies and Json.NET
 * serializes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using Newtonsoft.Json;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class SurfaceInfo
    {
        /// <summary>
        /// Projected 2D outline of the face, kept exactly as passed to the constructor; excluded
        /// from JSON like the other runtime-only members.
        /// </summary>
        [JsonIgnore]
        public PointCollection surfacePoints;
        [JsonIgnore]
        public Point3DCollection surface3DOrgPoints;
        public string surfaceName { get; set; }
        /// <summary>
        /// Saved face colour; null means the face has no material, and Transparent is only the
        /// value before a model has been read.
        /// </summary>
        public Brush surfaceBrush { get; set; } = Brushes.Transparent;
        /// <summary>
        /// Supplies the brush to paint with; the handlers pass null as sender when only previewing
        /// on hover and pass this instance when the user clicks.
        /// </summary>
        public delegate Brush GetSettedBrush(object sender);
        [JsonIgnore]
        public GetSettedBrush OnGetSettedBrush;
        private Path surfacePath;
        /// <summary>
        /// Set only by the constructor; FillSurface does nothing while it is false.
        /// </summary>
        private bool bSurfaceVisible;
        /// <summary>
        /// Assigned only for visible faces, which are also the only ones with a Path, so EnableFill
        /// can use it once the Path check has passed.
        /// </summary>
        private Canvas thisPathCanvas;

        public SurfaceInfo()
        {
        }
        /// <summary>
        /// Reads the initial brush from model3D: for a non-empty Model3DGroup only the first child
        /// is inspected, otherwise model3D itself is treated as a GeometryModel3D.
        /// </summary>
        public SurfaceInfo(string szName, PointCollection points, Canvas canvas, bool bVisible, Model3D model3D)
        {
            surfaceName = szName;
            bSurfaceVisible = bVisible;

            Model3DGroup model3dGroup = model3D as Model3DGroup;
            if (model3dGroup != null && model3dGroup.Children.Count > 0)
            {
                GeometryModel3D geometryModel3D = model3dGroup.Children[0] as GeometryModel3D;
                // A geometry without any material leaves surfaceBrush null, while a non-diffuse
                // material or one without a brush keeps the Transparent default.
                if (geometryModel3D != null && geometryModel3D.Material != null)
                {
                    DiffuseMaterial linkedMaterial = geometryModel3D.Material as DiffuseMaterial;
                    if (linkedMaterial != null && linkedMaterial.Brush != null)
                    {
                        // Cloned so that later changes to the stored brush do not reach the
                        // model's own material brush.
                        surfaceBrush = linkedMaterial.Brush.Clone();
                    }
                }
                else if (geometryModel3D != null)
                    surfaceBrush = null;
            }
            else
            {
                GeometryModel3D geometryModel3D = model3D as GeometryModel3D;
                if (geometryModel3D.Material != null)
                {
                    DiffuseMaterial linkedMaterial = geometryModel3D.Material as DiffuseMaterial;
                    if (linkedMaterial != null && linkedMaterial.Brush != null)
                    {
                        surfaceBrush = linkedMaterial.Brush.Clone();
                    }
                }
                else
                    surfaceBrush = null;
            }
            // Invisible faces get no Path, which turns FillSurface, EnableFill and RemoveSurface
            // into no-ops for them.
            if (bVisible)
            {
                surfacePath = new Path();

                PathGeometry pathGeometry = new PathGeometry();
                PathFigure pathFigure = new PathFigure();
                // The first point starts the figure and each later point adds one segment;
                // IsClosed joins the last point back to the first, so a triangle needs only its
                // three corners.
                pathFigure.StartPoint = points[0];
                pathFigure.IsClosed = true;
                for (int i = 1; i < points.Count; i++)
                {
                    // Segments are not stroked, because the Path serves only as a hit area over
                    // the face.
                    LineSegment pathSegment = new LineSegment(points[i], false);
                    pathFigure.Segments.Add(pathSegment);
                }
                pathGeometry.Figures.Add(pathFigure);
                surfacePath.Data = pathGeometry;
                surfacePath.Tag = surfaceName;

                // FillSurface finds the model to recolour through this DataContext.
                surfacePath.DataContext = model3D;
                surfacePath.IsEnabled = true;
                // A Transparent fill, unlike a null one, keeps the interior hit-testable, so mouse
                // events fire anywhere inside the outline while nothing visible is drawn.
                surfacePath.Fill = Brushes.Transparent;
                Panel.SetZIndex(surfacePath, -1);
                thisPathCanvas = canvas;
            }
            else
            {
                surfacePath = null;
            }
            surfacePoints = points;
        }
        // 更新表面图形
        public void FillSurface(Brush brush, bool bSave = true)
        {
            if (surfacePath != null && bSurfaceVisible)
            {
                DiffuseMaterial material = new DiffuseMaterial();
                if (brush == null)
                {
                    material = null;
                }
                else
                {
                    material.Brush = brush;
                }
                if (bSave)
                {
                    if (brush != null)
                        surfaceBrush = brush.Clone();
                    else
                        surfaceBrush = null;
                }
                GeometryModel3D geometryMode = surfacePath.DataContext as GeometryModel3D;
                if (geometryMode != null)
                {
                    // Front and back material both get the brush so the face looks the same from
                    // either side.
                    geometryMode.Material = material;
                    geometryMode.BackMaterial = material;
                }
                else
                {
                    Model3DGroup model3dGroupNew = surfacePath.DataContext as Model3DGroup;
                    if (model3dGroupNew != null && model3dGroupNew.Children != null && model3dGroupNew.Children.Count > 0)
                    {
                        // For a group every GeometryModel3D child is painted, even though the
                        // constructor read the brush from the first child alone; other child types
                        // are skipped.
                        foreach (Model3D model in model3dGroupNew.Children)
                        {
                            GeometryModel3D geometryModel = model as GeometryModel3D;
                            if (geometryModel == null)
                                continue;
                            geometryModel.Material = material;
                            geometryModel.BackMaterial = material;
                        }
                    }
                }
                surfacePath.Fill = Brushes.Transparent;
            }
        }
        /// <summary>
        /// Reapplies the saved brush; because bSave defaults to true, this also replaces
        /// surfaceBrush with a fresh clone of itself.
        /// </summary>
        public void RefreshSurface()
        {
            FillSurface(surfaceBrush);
        }
        // 鼠标事件响应
        public void EnableFill(bool bEnable, GetSettedBrush getSettedBrush)
        {
            if (surfacePath == null)
                return;

            if (bEnable)
            {
                thisPathCanvas.Children.Add(surfacePath);
                surfacePath.MouseEnter += SurfacePath_MouseEnter;
                surfacePath.MouseLeave += SurfacePath_MouseLeave;
                surfacePath.MouseLeftButtonDown += SurfacePath_MouseLeftButtonDown;
                OnGetSettedBrush = getSettedBrush;
            }
            else
            {
                thisPathCanvas.Children.Remove(surfacePath);
                surfacePath.MouseEnter -= SurfacePath_MouseEnter;
                surfacePath.MouseLeave -= SurfacePath_MouseLeave;
                surfacePath.MouseLeftButtonDown -= SurfacePath_MouseLeftButtonDown;
                OnGetSettedBrush = null;
            }
        }
        /// <summary>
        /// Takes the Path off the canvas without detaching handlers or clearing the callback; the
        /// Contains check makes repeated calls harmless.
        /// </summary>
        public void RemoveSurface()
        {
            if (thisPathCanvas != null && surfacePath != null && thisPathCanvas.Children.Contains(surfacePath))
            {
                thisPathCanvas.Children.Remove(surfacePath);
            }
        }
        /// <summary>
        /// Copies only the name and a separate copy of the brush, the same members that are
        /// serialized; the copy has no Path or canvas, so its FillSurface does nothing.
        /// </summary>
        public SurfaceInfo Clone()
        {
            SurfaceInfo surfaceInfo = new SurfaceInfo();
            if (this.surfaceBrush != null)
            {
                surfaceInfo.surfaceBrush = this.surfaceBrush.Clone();
            }
            else
            {
                surfaceInfo.surfaceBrush = null;
            }

            surfaceInfo.surfaceName = this.surfaceName;
            return surfaceInfo;
        }

        // ---------------- private event handler ----------------
        private void SurfacePath_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click commits the colour: the callback receives this face, its result is cloned
            // into surfaceBrush and applied, and a null result removes the material.
            if (OnGetSettedBrush != null)
            {
                Brush brush = OnGetSettedBrush(this);
                if (brush == null)
                    surfaceBrush = null;
                else
                    surfaceBrush = brush.Clone();
                FillSurface(surfaceBrush);
            }
        }
        private void SurfacePath_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the face restores the saved brush, undoing the hover preview.
            if (OnGetSettedBrush != null)
            {
                RefreshSurface();
            }
        }
        private void SurfacePath_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (OnGetSettedBrush != null)
            {
                // Hover previews the callback's brush on a clone set to
                // DefaultBrushOpacityOnMouseOn, so the callback's own brush keeps its opacity;
                // bSave false leaves surfaceBrush untouched.
                Brush brush = OnGetSettedBrush(null);
                Brush brushNew = brush?.Clone();
                if (brushNew != null)
                    brushNew.Opacity = BaseGeometry3DSetting.DefaultBrushOpacityOnMouseOn;
                FillSurface(brushNew, false);
            }
        }

    }
}
