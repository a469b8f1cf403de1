using Newtonsoft.Json;
using TalmeRen.Entity;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;


namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// Derives from ModelVisual3D, so an instance sits inside a Viewport3D, and every matrix query
    /// here walks from it up to the 2D ancestor that hosts the viewport.
    /// </summary>
    public class BaseModel3D : ModelVisual3D
    {
        /// <summary>
        /// baseData and both edge canvases start null; until both canvases are assigned, the
        /// per-frame BuildEdges call returns at once without touching baseData.
        /// </summary>
        public BaseModel3D()
        {
            // This subscribes for every frame, so the instance keeps being called on each render
            // until BaseModel3DDestory unsubscribes it.
            CompositionTarget.Rendering += OnRender;
        }

        #region Override function
        #region geometry3D interface
        /// <summary>
        /// Named model parts looked up by GetModel3DByName, which needs this dictionary to be
        /// assigned before it is called; excluded from JSON like most members here.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, GeometryModel3D> AllModel3D;

        /// <summary>
        /// Overridable source of the wireframe: each key names one line and its collection holds
        /// that line's 3D points in drawing order. BuildEdges and GetModel3DSizeBasedon2DPoints
        /// consume the result, and each key becomes the name of one WireframeLine.
        /// </summary>
        public virtual Dictionary<string, Point3DCollection> GetModel3DWireframesPoints()
        {
            return null;
        }
        /// <summary>
        /// Gathers every normal stored for a given position across all meshes, pairing Positions[i]
        /// with Normals[i]. It reads MeshGeometryList, which is null unless _meshGeometry holds at
        /// least one mesh, so meshes have to be loaded before this is called. A point found in no
        /// mesh yields an empty list, which SortPointInfosByVisibleInvisible then treats as hidden.
        /// </summary>
        public virtual List<Vector3D> GetModel3DWireframesNormals(Point3D point3D)
        {
            List<Vector3D> vectors = new List<Vector3D>();
            foreach (var item in MeshGeometryList)
            {
                for (int idx = 0; idx < item.Positions.Count; idx++)
                {
                    var pos = item.Positions[idx];
                    // Exact coordinate equality with no tolerance: a wireframe point matches only
                    // if it carries the very same X, Y and Z as a mesh position, so wireframe and
                    // mesh points have to come from the same numbers.
                    if (pos.Equals(point3D))
                    {
                        // Each matching position contributes its own normal, so duplicate
                        // positions inside one mesh keep their separate face normals.
                        if (item.Normals != null && item.Normals.Count > idx)
                        {
                            vectors.Add(item.Normals[idx]);
                        }
                    }
                }
            }
            return vectors;
        }

        /// <summary>
        /// Named mesh geometries; the only source behind MeshGeometryList and therefore behind the
        /// normal lookup used for visibility.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, MeshGeometry3D> _meshGeometry;
        [JsonIgnore]
        public List<MeshGeometry3D> MeshGeometryList
        {
            // Builds a new list from the dictionary values on every read; returns null, never an
            // empty list, when the dictionary is null or empty.
            get
            {
                if (_meshGeometry != null && _meshGeometry.Count > 0)
                {
                    return _meshGeometry.Values.ToList();
                }
                else return null;
            }
        }

        /// <summary>
        /// Overridable surface parser; BuildEdges calls it right after rebuilding the wireframe
        /// lines and discards the returned list.
        /// </summary>
        public virtual List<SurfaceInfo> ParseModel3DSurfacesInfoList()
        {
            return null;
        }

        /// <summary>
        /// Base version finds nothing and returns null.
        /// </summary>
        public virtual GeometryModel3D GetGeometryMode3DByName(string szName)
        {
            return null;
        }

        /// <summary>
        /// The base version ignores its arguments; it only invalidates the cached matrix so the
        /// next render frame rebuilds the 2D edges, and it always reports success.
        /// </summary>
        public virtual bool Adjust3DObject(string szName, double dDelta, int xDiv, int yDiv)
        {
            _visualToScreen = MathUtils.ZeroMatrix;
            return true;
        }

        /// <summary>
        /// A zero matrix has no inverse, while UpdateTransform accepts only invertible matrices, so
        /// the next valid matrix can never equal this value and the next render frame always
        /// rebuilds the edges.
        /// </summary>
        public void ForceRedraw()
        {
            _visualToScreen = MathUtils.ZeroMatrix;
        }

        /// <summary>
        /// An exact key returns that part; otherwise every part whose key starts with szName is
        /// gathered into a new Model3DGroup. For example, with keys "side_1" and "side_2", asking
        /// for "side" returns a group of two; a name with no match returns an empty group, never
        /// null.
        /// </summary>
        public Model3D GetModel3DByName(string szName)
        {
            Model3D model3D = null;
            if (!AllModel3D.ContainsKey(szName))
            {
                Model3DGroup model3DGroup = new Model3DGroup();
                foreach (var item in AllModel3D)
                {
                    if (item.Key.StartsWith(szName))
                    {
                        model3DGroup.Children.Add(item.Value);
                    }
                }
                model3D = model3DGroup;
            }
            else
            {
                model3D = AllModel3D[szName];
            }
            return model3D;
        }

        /// <summary>
        /// dRatio is not used in the base version; the call only forces the 2D edges to rebuild on
        /// the next frame.
        /// </summary>
        public void ScaleObject(double dRatio)
        {
            _visualToScreen = MathUtils.ZeroMatrix;
        }
        /// <summary>
        /// A model group slot kept out of serialization; nothing in this class writes to it.
        /// </summary>
        [JsonIgnore]
        public Model3DGroup _content;
        #endregion

        #region color
        // wire frames line color
        public void SetWireframesBrush(Brush brush, bool bSave = true)
        {
            // Stores a clone as the control-wide brush, then recolors each wireframe line. The
            // expanded-mode polyline recoloring sits inside the loop over WireframeLines, so it
            // runs once per line and not at all when WireframeLines is empty.
            baseData.CtrlWireframeBrush = brush.Clone();
            foreach (var item in baseData.WireframeLines)
            {
                item.SetWireframeColor(brush, bSave);
                if (baseData.ExpandType != 0 && ModelWireframes != null && ModelWireframes.Count > 0)
                {
                    foreach (var line in ModelWireframes)
                    {
                        foreach (var p in line.Value)
                        {
                            p.Polyline3DSetLineBrush(brush);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recolors only the first wireframe line with that name, but every expanded-mode polyline
        /// whose LineName matches. CtrlWireframeBrush is left unchanged, unlike SetWireframesBrush.
        /// </summary>
        public void SetWireframesBrushByName(Brush brush, string szName, bool bSave = true)
        {
            foreach (var item in baseData.WireframeLines)
            {
                if (item.WireframeName == szName)
                {
                    item.SetWireframeColor(brush, bSave);
                    break;
                }
            }
            if (baseData.ExpandType != 0 && ModelWireframes != null && ModelWireframes.Count > 0)
            {
                foreach (var line in ModelWireframes)
                {
                    foreach (var p in line.Value)
                    {
                        if (szName == p.LineName)
                        {
                            p.Polyline3DSetLineBrush(brush);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Transparent by default; kept out of serialization.
        /// </summary>
        [JsonIgnore]
        public Brush DefaultSurfaceMaterial = Brushes.Transparent;

        /// <summary>
        /// Refreshes only the first line whose name matches; a missing name does nothing.
        /// </summary>
        public void RefreshWireframeBrushByName(string szName)
        {
            foreach (var item in baseData.WireframeLines)
            {
                if (item.WireframeName == szName)
                {
                    item.RefreshWireframeColor();
                    break;
                }
            }
        }

        /// <summary>
        /// Stores the thickness as the control default and applies it to every 2D wireframe line;
        /// the expanded-mode Polyline3D objects are not touched here, unlike with the brush.
        /// </summary>
        public void SetWireframesThickness(double thickness)
        {
            baseData.CtrlWireframeThickness = thickness;
            foreach (var item in baseData.WireframeLines)
            {
                item.SetWireframeThickness(thickness);
            }
        }

        // surface color
        public void SetSurfaceColorByName(Brush brush, string szName, bool bSave = true)
        {
            // Only the first surface whose name matches is filled; bSave is handed through to
            // SurfaceInfo.FillSurface unchanged.
            foreach (var item in baseData.SurfaceInfos)
            {
                if (item.surfaceName == szName)
                {
                    item.FillSurface(brush, bSave);
                    break;
                }
            }
        }

        /// <summary>
        /// Refreshes only the first matching surface; an unknown name does nothing.
        /// </summary>
        public void RefreshSurfaceColorByName(string szName)
        {
            foreach (var item in baseData.SurfaceInfos)
            {
                if (item.surfaceName == szName)
                {
                    item.RefreshSurface();
                    break;
                }
            }
        }

        #endregion

        #region ExpandModel
        /// <summary>
        /// Base version produces no meshes.
        /// </summary>
        public virtual Dictionary<string, MeshGeometry3D> Tessellate(int iExpandType = 0)
        {
            return null;
        }

        /// <summary>
        /// Base version reports all three maxima as zero.
        /// </summary>
        public virtual void GetXYZAxisCurMaxValueIn3DSpace(out double x, out double y, out double z)
        {
            x = 0;
            y = 0;
            z = 0;
        }

        /// <summary>
        /// Hook that builds the model parts; CreateMode3DAnimation passes the requested expand
        /// type, and CleanupAnimationAfterPacked calls it with the default 0 to restore the packed
        /// model.
        /// </summary>
        public virtual void CreateModel(int iExpandType = 0)
        {
        }

        /// <summary>
        /// Base version returns a zero-size box at the origin.
        /// </summary>
        public virtual System.Windows.Media.Media3D.Rect3D GetExpanded3DSize()
        {
            return new Rect3D();
        }

        public virtual System.Windows.Media.Media3D.Point3D GetExpanded3DCenter()
        {
            return new System.Windows.Media.Media3D.Point3D();
        }

        /// <summary>
        /// Base version returns a 0 by 0 size.
        /// </summary>
        public virtual Size GetExpanded2DSize()
        {
            return new Size();
        }

        /// <summary>
        /// Base version returns the origin.
        /// </summary>
        public virtual Point GetExpanded2DCenterOffset()
        {
            return new Point();
        }

        /// <summary>
        /// Base version returns a zero offset.
        /// </summary>
        public virtual Point Get3DProejctXYOffset()
        {
            return new Point(0, 0);
        }

        /// <summary>
        /// Base version returns a zero rectangle.
        /// </summary>
        public virtual System.Windows.Rect TestGetEllipseRect()
        {
            return new System.Windows.Rect();
        }

        public virtual Point TestGetTop()
        {
            return new Point();
        }

        /// <summary>
        /// Base version has no bottom points and returns null.
        /// </summary>
        public virtual PointCollection TestGetBottomPoints()
        {
            return null;
        }

        /// <summary>
        /// Base version reports every angle as 0 and passes the three setting axes through
        /// unchanged; axisProjectNegZ receives BaseGeometry3DSetting.zAxis as it stands.
        /// </summary>
        public virtual void GetCurrentModelAngle(out double dAngleX, out double dAngleY, out double dAngleZ, out double dAngleXY, out double dAngleXZ, out double dAngleYZ, out Vector3D axisProjectY, out Vector3D axisProjectX, out Vector3D axisProjectNegZ)
        {
            dAngleX = 0;
            dAngleY = 0;
            dAngleZ = 0;
            dAngleXY = 0;
            dAngleXZ = 0;
            dAngleYZ = 0;
            axisProjectY = BaseGeometry3DSetting.yAxis;
            axisProjectX = BaseGeometry3DSetting.xAxis;
            axisProjectNegZ = BaseGeometry3DSetting.zAxis;
        }
        #endregion

        // for animation
        #region expand model
        public virtual Storyboard CreateMode3DAnimation(int iExpandType, BaseGeometry3D geometry3D)
        {
            // Order matters: the parent is stored first because UnregisterOldAnimations looks
            // names up on it, and the old animations are taken out of the previous storyboard
            // before that storyboard is replaced. Clearing the canvases for a nonzero type
            // requires both edge canvases to be set.
            model3DParent = geometry3D;
            if (iExpandType != 0)
            {
                Clean2DCanvas();
            }
            baseData.ExpandType = iExpandType;
            // Runs before CreateModel and before the storyboard is replaced, so timelines still
            // held by the old storyboard can be found and removed.
            UnregisterOldAnimations();
            CreateModel(iExpandType);
            // The old storyboard is detached from the parent so its Completed handler no longer
            // fires once the new one exists.
            if (Mode3DStoryboard != null)
            {
                Mode3DStoryboard.Completed -= Mode3DStoryboard_Completed;
                Mode3DStoryboard.Remove(model3DParent);
            }
            Mode3DStoryboard = new Storyboard();
            // The returned storyboard has no Completed handler yet; ExpandingMode3D and
            // PackingMode3D attach it just before Begin.
            Mode3DStoryboard.CurrentTimeInvalidated += Mode3DStoryboard_CurrentTimeInvalidated;
            if (iExpandType != 0)
            {
                CreateCameraAnimation();
            }
            return Mode3DStoryboard;
        }

        /// <summary>
        /// Two-step camera rotation. The first step tilts the camera about the axis perpendicular
        /// to both its reversed look direction and Y so that direction lines up with Y. The second
        /// spins the camera about Y until its side vector lines up with X. Both rotations are
        /// appended to the camera's Transform3DGroup, which the camera must already use.
        /// </summary>
        private void doyrotate()
        {
            ProjectionCamera projectionCamera = model3DParent.Camera as ProjectionCamera;

            var curCameraMatrix = GetCurCameraTransformMatrix();
            Vector3D lookdir = -BaseGeometry3DSetting.DefaultLookDir * curCameraMatrix;
            var ydot = Vector3D.AngleBetween(lookdir, BaseGeometry3DSetting.yAxis);

            // Vector3D.AngleBetween returns degrees in 0..180; an angle above 90 is folded and the
            // direction flipped, so the tilt never exceeds 90 degrees. For example, 120 becomes a
            // 60 degree tilt toward the reversed direction.
            if (ydot > 90)
            {
                ydot = 180 - ydot;
                lookdir = -lookdir;
                Console.WriteLine("angle max than 90: {0}", ydot.ToString());
            }

            // The rotation axis is perpendicular to both the look direction and Y, so turning
            // about it by ydot brings one onto the other.
            var rotationAxis = Vector3D.CrossProduct(lookdir, BaseGeometry3DSetting.yAxis);
            rotationAxis.Normalize();

            RotateTransform3D rotateTransform3D = new RotateTransform3D();
            AxisAngleRotation3D axisAnge = new AxisAngleRotation3D(rotationAxis, ydot);
            rotateTransform3D.Rotation = axisAnge;
            rotateTransform3D.CenterX = 0;
            rotateTransform3D.CenterY = 0;
            rotateTransform3D.CenterZ = 0;

            // The camera's transform is cast to a group without a check; the added rotations land
            // after whatever transforms the group already holds.
            Transform3DGroup group = projectionCamera.Transform as Transform3DGroup;
            group.Children.Add(rotateTransform3D);

            // Reads the camera matrix again so the second step sees the tilt just added.
            curCameraMatrix = projectionCamera.Transform.Value;
            Vector3D lookdir1 = (BaseGeometry3DSetting.DefaultLookDir) * curCameraMatrix;
            Vector3D upDir = (BaseGeometry3DSetting.DefaultUpDir) * curCameraMatrix;
            var cross = Vector3D.CrossProduct(upDir, lookdir1);
            var crossDotX = Vector3D.DotProduct(cross, BaseGeometry3DSetting.xAxis);
            if (crossDotX < 0)
            {
                Console.WriteLine("dDot mins 0");
                cross = -cross;
            }

            // crossDotX still holds the dot product taken before any flip. Tracing: an unflipped
            // side vector 30 degrees from X gives 30 - 180 = -150; one that was 150 degrees from X
            // is flipped to 30 and gives -30.
            var dAngleXDotDir = Vector3D.AngleBetween(cross, BaseGeometry3DSetting.xAxis);
            if (dAngleXDotDir > 90)
            {
                dAngleXDotDir = 180 - dAngleXDotDir;
            }
            else
            {
                if (crossDotX > 0)
                {
                    dAngleXDotDir = dAngleXDotDir - 180;
                }
                else
                {
                    dAngleXDotDir = -dAngleXDotDir;
                }
            }


            // The second rotation turns about the world Y axis by the signed angle just worked
            // out, centered on the origin like the first.
            RotateTransform3D rotateTransform3D2 = new RotateTransform3D();
            AxisAngleRotation3D axisAnge2 = new AxisAngleRotation3D(BaseGeometry3DSetting.yAxis, dAngleXDotDir);
            rotateTransform3D2.Rotation = axisAnge2;
            rotateTransform3D2.CenterX = 0;
            rotateTransform3D2.CenterY = 0;
            rotateTransform3D2.CenterZ = 0;
            group.Children.Add(rotateTransform3D2);
        }
        #region camera
        /// <summary>
        /// Base version adds no camera animation.
        /// </summary>
        public virtual void CreateCameraAnimation()
        {
            return;
        }
        #endregion
        /// <summary>
        /// Advances the state machine: EXPANDING becomes EXPANDED; PACKING becomes PACKED, after
        /// which animations are torn down, ExpandType returns to 0 and the 2D wireframe is redrawn
        /// at once. Any other state is left as it is, but listeners are still notified.
        /// </summary>
        private void Mode3DStoryboard_Completed(object sender, EventArgs e)
        {
            if (mode3DAnimationState == AnimationState.STATE_EXPANDING)
            {
                mode3DAnimationState = AnimationState.STATE_EXPANDED;
                var curTime = Mode3DStoryboard.GetCurrentProgress(model3DParent);

            }
            else if (mode3DAnimationState == AnimationState.STATE_PACKING)
            {
                mode3DAnimationState = AnimationState.STATE_PACKED;
                CleanupAnimationAfterPacked();
                baseData.ExpandType = 0;
                bExpandInvert = false;
                Force2DCanvasRedraw();
            }

            // The listener call is queued on the Dispatcher, so it runs after this handler returns
            // and reads mode3DAnimationState at that time, not when it was queued.
            if (OnModel3DAnimationStateChange != null)
            {
                Action act = () => { OnModel3DAnimationStateChange(mode3DAnimationState); };
                this.Dispatcher.InvokeAsync(act, System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Projects 3D points to 2D by dropping Z after the transform. By default it uses the
        /// matrix cached by the last render that saw a change; with bCurMatrix it queries the
        /// current matrix and keeps the cached one if that query fails.
        /// </summary>
        public PointCollection ConvertPoint3DListToPointCollection(List<Point3D> p3ds, bool bCurMatrix = false)
        {
            Matrix3D transFormMatrix = _visualToScreen;
            if (bCurMatrix)
            {
                bool success = false;
                Viewport3DVisual viewport;
                Matrix3D tmpMatrix = MathUtils.TryTransformTo2DAncestor(this, out viewport, out success);
                if (success)
                {
                    transFormMatrix = tmpMatrix;
                }
            }

            PointCollection pc = new PointCollection();
            foreach (var item in p3ds)
            {
                var p3d = item * transFormMatrix;
                Point p = new Point(p3d.X, p3d.Y);

                pc.Add(p);
            }

            return pc;
        }

        [JsonIgnore]
        public string defaultRoatePath = "Transform.Rotation.Angle";
        /// <summary>
        /// Per-part animations; RegisterAllModel3DAnimation registers each name on model3DParent,
        /// and the list is emptied only after packing completes.
        /// </summary>
        [JsonIgnore]
        public List<AnimationInfo> animationInfos = new List<AnimationInfo>();
        /// <summary>
        /// Camera animations, handled alongside the part animations but with their timing halves
        /// swapped.
        /// </summary>
        [JsonIgnore]
        public List<AnimationInfo> cameraAnimationList = new List<AnimationInfo>();
        [JsonIgnore]
        public string CameraXName = "camera_x";
        [JsonIgnore]
        public string CameraYName = "camera_z";
        /// <summary>
        /// Reset to false when a packing animation completes.
        /// </summary>
        [JsonIgnore]
        public bool bExpandInvert = false;
        private void Mode3DStoryboard_CurrentTimeInvalidated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Removes registered names and timelines so RegisterAllModel3DAnimation can register the
        /// same names again. The FindName check matters because unregistering a name that is not
        /// registered throws. Part animations are also told to remove themselves; camera animations
        /// only lose their name and timelines, and both lists keep their entries.
        /// </summary>
        public virtual void UnregisterOldAnimations()
        {
            foreach (var item in animationInfos)
            {
                // model3DParent has to be set here, which CreateMode3DAnimation does before
                // calling this.
                if (model3DParent.FindName(item.name) != null)
                    model3DParent.UnregisterName(item.name);

                if (Mode3DStoryboard != null)
                {
                    foreach (var timeline in item.timeline)
                    {
                        if (Mode3DStoryboard.Children.Contains(timeline))
                        {
                            Mode3DStoryboard.Children.Remove(timeline);
                        }
                    }
                }
                item.RemoveAnimation();
            }

            // Camera entries get the same name and timeline removal but no RemoveAnimation call.
            foreach (var item in cameraAnimationList)
            {
                if (model3DParent.FindName(item.name) != null)
                    model3DParent.UnregisterName(item.name);

                if (Mode3DStoryboard != null)
                {
                    foreach (var timeline in item.timeline)
                    {
                        if (Mode3DStoryboard.Children.Contains(timeline))
                        {
                            Mode3DStoryboard.Children.Remove(timeline);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when there are no part animations or no storyboard, even if camera
        /// animations exist. Each item builds its timelines, is registered under its name so those
        /// timelines can target it, and adds them to the storyboard.
        /// </summary>
        public virtual void RegisterAllModel3DAnimation(double dDuration, bool bReverse)
        {
            if (animationInfos.Count > 0 && Mode3DStoryboard != null)
            {
                // The duration is split in two halves, and the second argument picks which half
                // each group uses. With dDuration 2, dHalf is 1: forward gives parts (1, 0) and
                // camera (1, 1); reverse gives parts (1, 1) and camera (1, 0).
                double dHalf = dDuration / 2;
                foreach (var item in animationInfos)
                {
                    if (bReverse)
                    {
                        item.CreateReversAnimation(dHalf, dHalf);
                    }
                    else
                    {
                        item.CreateAnimation(dHalf, 0);
                    }

                    // RegisterName fails if the name is already registered, so this relies on the
                    // preceding unregister step in CreateMode3DAnimation or PackingMode3D.
                    model3DParent.RegisterName(item.name, item.model);
                    foreach (var timeline in item.timeline)
                    {
                        Mode3DStoryboard.Children.Add(timeline);
                    }
                }

                foreach (var item in cameraAnimationList)
                {
                    if (bReverse)
                    {
                        item.CreateReversAnimation(dHalf, 0);
                    }
                    else
                    {
                        item.CreateAnimation(dHalf, dHalf);
                    }

                    model3DParent.RegisterName(item.name, item.model);
                    foreach (var timeline in item.timeline)
                    {
                        Mode3DStoryboard.Children.Add(timeline);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once packing completes. The camera must be a ProjectionCamera; its transform group
        /// is cut back to a copy of its first child, discarding rotations added after it. Names are
        /// unregistered, part transforms are cleaned up, both lists emptied, the storyboard
        /// detached and cleared, and the packed model rebuilt.
        /// </summary>
        private void CleanupAnimationAfterPacked()
        {
            ProjectionCamera projectionCamera = model3DParent.Camera as ProjectionCamera;
            Transform3DGroup group = projectionCamera.Transform as Transform3DGroup;
            if (group != null)
            {
                // Only trims when more than the first transform is present; the clone is taken
                // before Clear so the first transform survives the reset.
                if (group.Children.Count > 1)
                {
                    var iCnt = group.Children.Count;
                    var tmp = group.Children[0].Clone();
                    group.Children.Clear();
                    group.Children.Add(tmp);
                }
            }
            // Part animations have their transforms cleaned up as well; camera entries only lose
            // their names.
            foreach (var item in animationInfos)
            {
                if (model3DParent.FindName(item.name) != null)
                    model3DParent.UnregisterName(item.name);
                item.CleanUpAnimationTransform();
            }
            foreach (var item in cameraAnimationList)
            {
                if (model3DParent.FindName(item.name) != null)
                    model3DParent.UnregisterName(item.name);
            }
            animationInfos.Clear();
            cameraAnimationList.Clear();
            // The storyboard object is kept but emptied and detached, so a later expand without
            // CreateMode3DAnimation finds no part animations to register.
            if (Mode3DStoryboard != null)
            {
                Mode3DStoryboard.Completed -= Mode3DStoryboard_Completed;
                Mode3DStoryboard.Remove(model3DParent);
                Mode3DStoryboard.Children.Clear();
            }
            // Rebuilds the model with expand type 0, the packed form.
            CreateModel();
        }

        /// <summary>
        /// Set when StopAnimation jumps an active animation to its end.
        /// </summary>
        bool bForceAnmiationStop = false;
        /// <summary>
        /// Requires CreateMode3DAnimation to have run, since it supplies the storyboard and parent;
        /// otherwise nothing happens. Unlike PackingMode3D, this does not check ExpandType and does
        /// not unregister old names first.
        /// </summary>
        public void ExpandingMode3D(double dDuration)
        {
            if (Mode3DStoryboard != null && model3DParent != null)
            {
                RegisterAllModel3DAnimation(dDuration, false);
                Mode3DStoryboard.Duration = new Duration(TimeSpan.FromSeconds(dDuration));
                // Removing before adding keeps exactly one Completed subscription however often
                // this runs.
                Mode3DStoryboard.Completed -= Mode3DStoryboard_Completed;
                Mode3DStoryboard.Completed += Mode3DStoryboard_Completed;
                // Begun as controllable against the parent, which later lets StopAnimation's
                // SkipToFill and the Remove calls act on it; the state is set after Begin.
                Mode3DStoryboard.Begin(model3DParent, HandoffBehavior.Compose, true);
                mode3DAnimationState = AnimationState.STATE_EXPANDING;
            }
        }

        /// <summary>
        /// Runs only while expanded (nonzero ExpandType) and after CreateMode3DAnimation. Names
        /// from the expand are unregistered first so the reverse animations can register the same
        /// names.
        /// </summary>
        public void PackingMode3D(double dDuration)
        {
            if (Mode3DStoryboard != null && model3DParent != null && baseData.ExpandType != 0)
            {
                // Unregistering also removes the forward timelines from the storyboard, so only
                // the reverse ones play.
                UnregisterOldAnimations();
                RegisterAllModel3DAnimation(dDuration, true);
                Mode3DStoryboard.Duration = new Duration(TimeSpan.FromSeconds(dDuration));

                Mode3DStoryboard.Completed -= Mode3DStoryboard_Completed;
                Mode3DStoryboard.Completed += Mode3DStoryboard_Completed;
                Mode3DStoryboard.Begin(model3DParent, HandoffBehavior.Compose, true);
                mode3DAnimationState = AnimationState.STATE_PACKING;
            }
        }

        /// <summary>
        /// Acts only while expanding or packing; SkipToFill moves the storyboard to the end of its
        /// active period, which is allowed because it was begun as controllable.
        /// </summary>
        public void StopAnimation()
        {
            if (Mode3DStoryboard != null && model3DParent != null
                && (mode3DAnimationState == AnimationState.STATE_EXPANDING || mode3DAnimationState == AnimationState.STATE_PACKING))
            {
                // Skipping to fill lets the animated values settle in their final positions
                // instead of stopping halfway.
                Mode3DStoryboard.SkipToFill(model3DParent);

                bForceAnmiationStop = true;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Signature of the callback that OnGetSettedBrushProcess raises with the current
        /// fillBrush.
        /// </summary>
        public delegate void FilledSurfaceOrWireframe(object sender, Brush newBrush);
        [JsonIgnore]
        public FilledSurfaceOrWireframe OnFilledSurfaceOrWireframe;
        /// <summary>
        /// Signature for state-change listeners; the state is delivered through the Dispatcher from
        /// the Completed handler.
        /// </summary>
        public delegate void Model3DAnimationStateChange(AnimationState state);
        /// <summary>
        /// 当处于动画的状态更改的时候
        /// </summary>
        [JsonIgnore]
        public Model3DAnimationStateChange OnModel3DAnimationStateChange;
        #endregion

        #endregion

        // for export png
        [JsonIgnore]
        public double BaseRatio = 1.0;

        #region Parent and data
        /// <summary>
        /// Set by CreateMode3DAnimation; serves as the name scope and storyboard target and
        /// provides the camera for the camera rotations and the post-pack reset.
        /// </summary>
        [JsonIgnore]
        public BaseGeometry3D model3DParent = null;
        /// <summary>
        /// Carries no JsonIgnore, unlike most members here, so Json.NET serializes it; it holds the
        /// wireframe lines, surfaces, expand type, brushes and thickness that most methods read,
        /// and nearly all of them require it to be non-null.
        /// </summary>
        public BaseModelData baseData { get; set; } = null;
        #endregion

        /// <summary>
        /// Returns false when the model is not under a 2D ancestor or the matrix cannot be
        /// inverted; on success it returns the inverse of the model-to-screen matrix.
        /// </summary>
        public bool GetModelScreenToVisualMatrix(out Matrix3D matrix3D)
        {
            bool success = false;
            Viewport3DVisual viewport;
            Matrix3D tmpMatrix = MathUtils.TryTransformTo2DAncestor(this, out viewport, out success);

            matrix3D = default(Matrix3D);
            if (!success || !tmpMatrix.HasInverse)
                return false;

            matrix3D = tmpMatrix;
            matrix3D.Invert();

            return true;
        }

        /// <summary>
        /// Hands back whatever matrix the query produced even when it failed, so the returned bool
        /// has to be checked before the matrix is used.
        /// </summary>
        public bool GetModelVisualToScreenMatrix(out Matrix3D matrix3D)
        {
            bool success = false;
            Viewport3DVisual viewport;
            Matrix3D tmpMatrix = MathUtils.TryTransformTo2DAncestor(this, out viewport, out success);

            matrix3D = tmpMatrix;

            return success;
        }

        [JsonIgnore]
        public Brush backBrush { get; } = Brushes.Transparent;

        /// <summary>
        /// The brush handed out through OnGetSettedBrushProcess to lines and surfaces that ask for
        /// a fill.
        /// </summary>
        [JsonIgnore]
        public Brush fillBrush { get; set; }
        /// <summary>
        /// Every projected 2D point from the latest wireframe rebuild, all lines together; cleared
        /// at the start of each rebuild.
        /// </summary>
        [JsonIgnore]
        public List<Point> edgesPoints = new List<Point>();

        /// <summary>
        /// Both canvases must be set for BuildEdges to draw; Clean2DCanvas empties both before an
        /// expand.
        /// </summary>
        [JsonIgnore]
        public Canvas EdgeVisibleCanvas { get; set; } = null;

        [JsonIgnore]
        public Canvas EdgeInvisibleCanvas { get; set; } = null;

        /// <summary>
        /// Model-to-screen matrix cached by UpdateTransform; setting it to MathUtils.ZeroMatrix
        /// forces the next render to rebuild the edges.
        /// </summary>
        [JsonIgnore]
        public Matrix3D _visualToScreen;
        /// <summary>
        /// Inverse of _visualToScreen, written together with it in UpdateTransform.
        /// </summary>
        [JsonIgnore]
        public Matrix3D _screenToVisual;

        #region Animation
        /// <summary>
        /// animation storyboard module cycle
        /// </summary>
        [JsonIgnore]
        public AnimationState mode3DAnimationState = AnimationState.STATE_PACKED;
        /// <summary>
        /// Replaced by CreateMode3DAnimation; only this class and subclasses can set it.
        /// </summary>
        [JsonIgnore]
        public Storyboard Mode3DStoryboard { get; protected set; } = null;
        #endregion

        #region Expandless mode wireframe and surfaces 
        /// <summary>
        /// Expanded-mode 3D polylines grouped by name; the brush setters recolor them when
        /// ExpandType is nonzero.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, List<Polyline3D>> ModelWireframes = new Dictionary<string, List<Polyline3D>>();
        /// <summary>
        /// Expanded-mode surfaces keyed by name.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, SurfaceInfo> ModelExpandedSurfaces = new Dictionary<string, SurfaceInfo>();

        /// <summary>
        /// Base version returns an empty rectangle.
        /// </summary>
        public virtual Rect GetModel3DPacked2DSize()
        {
            return new Rect();
        }
        #region TempMethods
        /// <summary>
        /// temporary use
        /// </summary>
        /// <returns></returns>
        public Rect GetModel3DSizeBasedon2DPoints()
        {
            // Projects every wireframe point with a freshly queried matrix, bounds them, then pads
            // by half the line thickness on each side. For example, points spanning x 10..50 with
            // thickness 2 give X 9 and width 42, so the rectangle covers the drawn stroke.
            Matrix3D matrix3D;
            bool success = GetModelVisualToScreenMatrix(out matrix3D);

            Dictionary<string, Point3DCollection> p3ds = GetModel3DWireframesPoints();

            List<Point> allPoints = new List<Point>();
            foreach (var item in p3ds)
            {
                foreach (var p3d in item.Value)
                {
                    var p3d2 = p3d * matrix3D;
                    Point p = new Point(p3d2.X, p3d2.Y);
                    allPoints.Add(p);
                }
            }

            Rect rect = MathUtils.GetRectFromPoints(allPoints);
            // Half the thickness on each side, so width and height grow by the full thickness.
            rect.X -= baseData.CtrlWireframeThickness / 2;
            rect.Y -= baseData.CtrlWireframeThickness / 2;
            rect.Width += baseData.CtrlWireframeThickness;
            rect.Height += baseData.CtrlWireframeThickness;

            return rect;
        }

        #endregion
        #endregion

        #region expanded mode wireframe points=>2D points => polylines
        /// <summary>
        /// Base version returns the sorted points unchanged; ParseWireframeBaseonPoint calls it
        /// before building the lines.
        /// </summary>
        public virtual Dictionary<string, List<PointInfo>> RebuildLineModeParseSortedPointInfos(Dictionary<string, List<PointInfo>> pointInfos
            , Matrix3D matrixTransform, Matrix3D normalTransform)
        {
            return pointInfos;
        }

        /// <summary>
        /// Base version returns the points unchanged.
        /// </summary>
        public virtual Dictionary<string, List<LinePoint>> ModelPostProcessPoints(Dictionary<string, List<LinePoint>> linePoints)
        {
            return linePoints;
        }

        public Tuple<Point, Point> ProcessCircle2DPoints(List<LinePoint> linePoints)
        {
            // The list must be non-empty; the first segment's visible flag is the reference value.
            // Segments whose flag differs go into the first pair of lists, the rest into the
            // second.
            var dict = linePoints[0].visible;

            List<LinePoint> visiblePts = new List<LinePoint>();
            List<LinePoint> hiddenPts = new List<LinePoint>();

            List<Point> visiblePts2 = new List<Point>();
            List<Point> hiddenPts2 = new List<Point>();
            foreach (var p3d in linePoints)
            {
                if (p3d.visible != dict)
                {
                    visiblePts.Add(p3d);

                    visiblePts2.Add(p3d.point2DStart);
                    visiblePts2.Add(p3d.point2DEnd);
                }
                else
                {
                    hiddenPts.Add(p3d);
                    hiddenPts2.Add(p3d.point2DStart);
                    hiddenPts2.Add(p3d.point2DEnd);
                }
            }
            var dirty = visiblePts;
            var good = hiddenPts;

            var dirty2 = visiblePts2;

            // Swapping these labels does not affect the result, which is built from the two 2D
            // point lists below.
            if (dict)
            {
                dirty = hiddenPts;
                good = visiblePts;

                dirty2 = hiddenPts2;
            }

            // Every start and end point of all segments is used, the group whose flag differs from
            // the first listed first, so the returned pair depends on all endpoints.
            List<Point> totals = new List<Point>();
            totals.AddRange(visiblePts2);
            totals.AddRange(hiddenPts2);

            return MathUtils.GetEllipseLongRadiusPointsFromPoints(totals);
        }

        /// <summary>
        /// Not the best method, but it does the work
        /// </summary>
        /// <param name="linePoints"></param>
        public List<LinePoint> ResortLinePointsByStartAndEndPoint(List<LinePoint> linePoints, Point pointStart, Point pointEnd)
        {
            // Treats the list as a ring. It finds the first segment with either end exactly at
            // pointStart, then walks forward, wrapping, to a segment touching pointEnd, and emits
            // the ring from the start segment up to the end segment and then on around back. The
            // net effect is the whole ring rotated to begin at the start segment: for A, B, C, D
            // with pointStart on B and pointEnd on D, the output is B, C, D, A.
            List<LinePoint> newPoints = new List<LinePoint>();

            var llp = new LinkedList<LinePoint>(linePoints);
            var first2 = llp.First;
            var last2 = llp.Last;

            var llpNode = first2;

            LinkedListNode<LinePoint> firstNode = null;
            LinkedListNode<LinePoint> lastNode = null;
            // Exact Point equality, no tolerance. If no segment touches pointStart, firstNode
            // stays null and both emitting loops add nothing.
            while (llpNode != null)
            {
                if (llpNode.Value.point2DStart.Equals(pointStart)
                    || llpNode.Value.point2DEnd.Equals(pointStart))
                {
                    firstNode = llpNode;
                    break;
                }
                llpNode = llpNode.Next;
            }

            llpNode = firstNode;

            // Walks forward, wrapping around, to the segment touching pointEnd. When no segment
            // matches, the walk stops after one full turn.
            while (llpNode != null)
            {
                if (llpNode.Value.point2DEnd.Equals(pointEnd)
                    || llpNode.Value.point2DStart.Equals(pointEnd))
                {
                    lastNode = llpNode;
                    break;
                }
                llpNode = llpNode.Next;
                if (llpNode == null)
                {
                    llpNode = first2;
                }
                if (llpNode == firstNode)
                {
                    lastNode = firstNode;
                    break;
                }
            }

            // If lastNode equals firstNode, which happens when pointEnd touches the start segment
            // or nothing matched, neither loop runs and the result is empty.
            llpNode = firstNode;
            while (llpNode != lastNode)
            {
                newPoints.Add(llpNode.Value);

                llpNode = llpNode.Next;
                if (llpNode == null)
                {
                    llpNode = first2;
                }
            }
            llpNode = lastNode;
            while (llpNode != firstNode)
            {
                newPoints.Add(llpNode.Value);

                llpNode = llpNode.Next;
                if (llpNode == null)
                {
                    llpNode = first2;
                }
            }
            // The count check is where the empty cases described above are reported on the
            // console.
            if (newPoints.Count != linePoints.Count)
                System.Console.WriteLine("sth wrong, very bad");

            return newPoints;
        }
        /// <summary>
        /// For 3d debug purpose, enable or disable surface fill
        /// </summary>
        /// <param name="bEnable"></param>
        public void EnableFill(bool bEnable)
        {
            // In packed mode the wireframe lines are switched too; surfaces are switched in every
            // mode. OnGetSettedBrushProcess is passed as the source of the fill brush.
            if (baseData.ExpandType == 0)
            {
                foreach (var wl in baseData.WireframeLines)
                {
                    wl.EnableFill(bEnable, OnGetSettedBrushProcess);
                }
            }
            foreach (var sf in baseData.SurfaceInfos)
            {
                sf.EnableFill(bEnable, OnGetSettedBrushProcess);
            }
        }
        /// <summary>
        /// Returns the list positions of the first entries whose pointIdx equals iLeft and iRight,
        /// -1 for any not found, and stops once both are found. For example, pointIdx values 3, 5,
        /// 7 with iLeft 7 and iRight 3 give (2, 0); equal arguments give the same index twice.
        /// </summary>
        public Tuple<int, int> SearchSameIndexPionts(int iLeft, int iRight, List<PointInfo> points)
        {

            int left = -1;
            int right = -1;
            foreach (var p in points)
            {
                if (p.pointIdx == iLeft && left == -1)
                {
                    left = points.IndexOf(p);
                    if (right != -1)
                        break;
                }
                if (p.pointIdx == iRight && right == -1)
                {
                    right = points.IndexOf(p);
                    if (left != -1)
                        break;
                }
            }

            return new Tuple<int, int>(left, right);
        }

        /// <summary>
        /// Matches on the start point's X and Z through MathUtils.DoubleCompare with 1E-3; Y is
        /// never compared, so points differing only in height match. Like SearchSameIndexPionts, it
        /// returns the first position for each and -1 when absent.
        /// </summary>
        public Tuple<int, int> SearchSame3DPoints(Point3D left3D, Point3D right3D, List<PointInfo> points)
        {

            int left = -1;
            int right = -1;
            foreach (var p in points)
            {
                var p3d = p.point3DStart;
                // Both checks run for every point, so a single entry can supply both indices when
                // left3D and right3D share X and Z.
                if (MathUtils.DoubleCompare(left3D.X, p3d.X, 1E-3)
                    && MathUtils.DoubleCompare(left3D.Z, p3d.Z, 1E-3)
                    )
                {
                    if (left == -1)
                    {
                        left = points.IndexOf(p);
                        if (right != -1)
                            break;
                    }
                }
                if (MathUtils.DoubleCompare(right3D.X, p3d.X, 1E-3)
                    && MathUtils.DoubleCompare(right3D.Z, p3d.Z, 1E-3)
                    )
                {
                    if (right == -1)
                    {
                        right = points.IndexOf(p);
                        if (left != -1)
                            break;
                    }
                }
            }

            return new Tuple<int, int>(left, right);
        }

        /// <summary>
        /// Returns (0, last index of the leading visible run) only when the list starts visible and
        /// later changes. For example, flags T, T, F, T give (0, 1). A list that starts hidden or
        /// never changes gives (-1, -1); an empty list throws at First().
        /// </summary>
        public Tuple<int, int> SearchVisiblePointsInPoints(List<PointInfo> linePoints)
        {
            int cvstartIdx = -1;
            var first = linePoints.First().visible;
            if (first == false)
                return new Tuple<int, int>(-1, -1);

            foreach (var p in linePoints)
            {
                if (p.visible != first)
                {
                    cvstartIdx = linePoints.IndexOf(p);
                    break;
                }
            }

            // cvstartIdx points at the first entry that differs, so stepping back one gives the
            // last entry of the leading visible run.
            if (first && cvstartIdx != -1)
            {
                cvstartIdx--;
                return new Tuple<int, int>(0, cvstartIdx);
            }

            return new Tuple<int, int>(-1, -1);
        }

        /// <summary>
        /// Finds 2D end points of the leading visible run. All hidden gives a NaN pair; all visible
        /// is treated as a closed curve and passed to the ellipse helper. Otherwise, for flags T,
        /// T, F the result is (linePoints[1].point2DStart, linePoints[0].point2DStart).
        /// </summary>
        public Tuple<Point, Point> SearchVisiblePointsLeftRight(List<PointInfo> linePoints)
        {
            int csvIdx = -1;
            var first = linePoints.First().visible;
            foreach (var p in linePoints)
            {
                if (p.visible != first)
                {
                    csvIdx = linePoints.IndexOf(p);
                    break;
                }
            }

            // No change of flag found: the whole list shares one visibility value.
            if (csvIdx == -1)
            {
                if (first == false)
                {
                    return new Tuple<Point, Point>(new Point(double.NaN, double.NaN), new Point(double.NaN, double.NaN));
                }
                else
                {
                    //all visible, special circle, lines.count< 2
                    List<Point> allPoints = new List<Point>();
                    foreach (var item in linePoints)
                    {
                        allPoints.Add(item.point2DStart);
                    }

                    return MathUtils.GetEllipseLongRadiusPointsFromPoints(allPoints);
                }
            }

            // A list starting hidden that later turns visible gets the NaN pair plus a console
            // message.
            if (first == true)
            {
                if (csvIdx < 1)
                {
                    return new Tuple<Point, Point>(new Point(double.NaN, double.NaN), new Point(double.NaN, double.NaN));
                }
                return new Tuple<Point, Point>(linePoints[csvIdx - 1].point2DStart, linePoints.First().point2DStart);
            }
            else
            {
                //impossible
                System.Console.WriteLine("Sth wrong, should not be here");
                return new Tuple<Point, Point>(new Point(double.NaN, double.NaN), new Point(double.NaN, double.NaN));
            }

        }

        /// <summary>
        /// A list with one visibility value throughout goes to the ellipse helper with every start
        /// and end point. Otherwise back is the first segment's start and front the end of the last
        /// segment in the leading visible run; the pair is ordered by X.
        /// </summary>
        public Tuple<Point, Point> SearchVisibleStartEnd(List<LinePoint> linePoints)
        {
            int cvstartIdx = -1;

            var first = linePoints.First().visible;
            foreach (var p in linePoints)
            {
                if (p.visible != first)
                {
                    cvstartIdx = linePoints.IndexOf(p);
                    break;
                }
            }

            #region figure out whether the points are all visible
            // Reached when no segment's flag differs from the first, whether all are visible or
            // all are hidden.
            if (cvstartIdx == -1)
            {
                List<Point> allPoints = new List<Point>();
                foreach (var item in linePoints)
                {
                    allPoints.Add(item.point2DStart);
                    allPoints.Add(item.point2DEnd);
                }

                return MathUtils.GetEllipseLongRadiusPointsFromPoints(allPoints);
            }
            #endregion
            var newPoints = linePoints;

            var back = newPoints.First().point2DStart;
            var front = newPoints.First().point2DEnd;

            // If the list starts hidden the loop breaks at once, and front keeps the first
            // segment's end point.
            foreach (var p in newPoints)
            {
                if (p.visible == true)
                {
                    front = p.point2DEnd;
                }
                else
                    break;
            }
            //back front
            if (front.X > back.X)
            {
                // After the swap front.X is never greater than back.X. For example, back (10, 0)
                // and front (4, 2) need no swap and return ((4, 2), (10, 0)).
                var tmp = front;
                front = back;
                back = tmp;
            }
            //front back
            return new Tuple<Point, Point>(front, back);
        }

        /// <summary>
        /// Base version ignores the points and returns two origin points.
        /// </summary>
        public Tuple<Point3D, Point3D> GetConeBodyVisibleEdges(Point3DCollection pointsBody)
        {
            return new Tuple<Point3D, Point3D>(new Point3D(0, 0, 0), new Point3D(0, 0, 0));
        }
        /// <summary>
        /// Not wish to calculate visualToscreen matrix each time, so parameter controled
        /// </summary>
        /// <param name="p"></param>
        /// <param name="bCurMatrix"></param>
        /// <returns></returns>
        public Point Convert3DPointTo2DPoint(Point3D p, bool bCurMatrix = false)
        {
            // Uses the cached matrix unless bCurMatrix asks for a fresh query; a failed query
            // keeps the cached matrix, and Z is dropped after the transform.
            Matrix3D visualToscreenMatrix = _visualToScreen;
            if (bCurMatrix)
            {
                bool success = false;
                Viewport3DVisual viewport;
                Matrix3D tmpMatrix = MathUtils.TryTransformTo2DAncestor(this, out viewport, out success);

                if (success)
                {
                    visualToscreenMatrix = tmpMatrix;
                }
            }

            var p2d = p * visualToscreenMatrix;
            return new Point(p2d.X, p2d.Y);
        }
        #endregion
        /// <summary>
        /// Expects the direct visual parent to be a Viewport3DVisual with a camera; the cast result
        /// is used without a check.
        /// </summary>
        public Matrix3D GetCurCameraTransformMatrix()
        {
            DependencyObject tmp = this;
            var parent = VisualTreeHelper.GetParent(tmp);

            Viewport3DVisual viewport3DVisual = parent as Viewport3DVisual;

            var cameraMatrix = viewport3DVisual.Camera.Transform.Value;

            return cameraMatrix;
        }

        /// <summary>
        /// The model's own transform, not including ancestors; BuildEdges uses it for both points
        /// and normals.
        /// </summary>
        public Matrix3D GetCurrentTransformMatrix()
        {

            return Transform.Value;
        }

        /// <summary>
        /// The rendering event is static, so until this runs the instance stays reachable and keeps
        /// rebuilding every frame; overrides need to call the base version.
        /// </summary>
        public virtual void BaseModel3DDestory()
        {
            CompositionTarget.Rendering -= OnRender;
        }

        #region 2D points parse
        /// <summary>
        /// Collects the 2D outline points: in packed mode from each line's visible and hidden
        /// polylines, in expanded mode from the surface points after RebuildExpandedSurfaceInfo has
        /// run.
        /// </summary>
        public virtual List<Point> GetModel2DPoints()
        {
            List<Point> retPoints = new List<Point>();

            // Lines whose polylines are null add no points.
            if (baseData.ExpandType == 0)
            {
                foreach (var item in baseData.WireframeLines)
                {
                    if (item.visiblePolyline != null)
                    {
                        retPoints.AddRange(item.visiblePolyline.Points);
                    }
                    if (item.invisiblePolyline != null)
                    {
                        retPoints.AddRange(item.invisiblePolyline.Points);
                    }
                }
            }
            else
            {
                // Surfaces are rebuilt first so their surfacePoints match the current expanded
                // state.
                RebuildExpandedSurfaceInfo();
                foreach (var item in baseData.SurfaceInfos)
                {
                    if (item.surfacePoints != null && item.surfacePoints.Count > 0)
                    {
                        retPoints.AddRange(item.surfacePoints);
                    }
                }
            }
            return retPoints;
        }
        #endregion

        #region surface
        /// <summary>
        /// Base version does nothing.
        /// </summary>
        public virtual void RebuildExpandedSurfaceInfo()
        {
        }
        #endregion

        #region canvas

        /// <summary>
        /// Runs once per rendered frame and also directly from Force2DCanvasRedraw with null
        /// arguments. The edges are rebuilt only when the transform changed and the model is packed
        /// or has no data yet.
        /// </summary>
        private void OnRender(object sender, EventArgs e)
        {
            Viewport3DVisual viewport;

            if (UpdateTransform(out viewport))
            {
                // Expanded models skip the 2D rebuild; their drawing comes from the animated 3D
                // parts.
                if (baseData == null || (baseData != null && baseData.ExpandType == 0))
                    BuildEdges();
            }
        }


        /// <summary>
        /// Returns false when the model is not attached to a 2D ancestor, the matrix cannot be
        /// inverted, or it equals the cached one; otherwise it caches the matrix and its inverse
        /// and returns true.
        /// </summary>
        private bool UpdateTransform(out Viewport3DVisual viewport)
        {
            bool success = false;
            Matrix3D m = MathUtils.TryTransformTo2DAncestor(this, out viewport, out success);

            if (!success || !m.HasInverse)
                return false;

            // Skipping unchanged matrices keeps every frame from rebuilding the wireframe when
            // nothing moved.
            if (m == _visualToScreen)
                return false;

            // Matrix3D is a struct, so inverting _screenToVisual leaves _visualToScreen as the
            // forward matrix.
            _visualToScreen = _screenToVisual = m;
            _screenToVisual.Invert();

            return true;
        }

        #region Tool methods
        /// <summary>
        /// Keeps only each entry's 2D start point, in list order.
        /// </summary>
        public List<Point> ParseAll2DPointsFromPointInfoList(List<PointInfo> piList)
        {
            List<Point> retPoints = new List<Point>();
            foreach (var item in piList)
            {
                retPoints.Add(item.point2DStart);
            }
            return retPoints;
        }

        public List<Point3D> ParseAll3DPoitnsFromPointInfoList(List<PointInfo> piList)
        {
            List<Point3D> retPoints = new List<Point3D>();
            foreach (var item in piList)
            {
                retPoints.Add(item.point3DStart);
            }
            return retPoints;
        }

        /// <summary>
        /// Returns true for an empty list.
        /// </summary>
        public bool CheckPointInfoListAreAllVisible(List<PointInfo> piList)
        {
            bool ret = true;
            foreach (var item in piList)
            {
                if (!item.visible)
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Also returns true for an empty list, so an empty list counts as both all visible and all
        /// hidden.
        /// </summary>
        public bool CheckPointInfoListAreAllInVisible(List<PointInfo> piList)
        {
            bool ret = true;
            foreach (var item in piList)
            {
                if (item.visible == true)
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Projects each point with the cached _visualToScreen and marks it visible if any of its
        /// mesh normals, transformed by normalTransform, points against DefaultLookDir (negative
        /// dot product). Points with no normals are hidden. Each entry keeps its original index,
        /// and mixed lists are then rotated so they begin with a visible run.
        /// </summary>
        public List<PointInfo> SortPointInfosByVisibleInvisible(List<Point3D> points, Matrix3D matrixTransform, Matrix3D normalTransform)
        {
            List<PointInfo> sortPoints = new List<PointInfo>();
            for (int i = 0; i < points.Count; i++)
            {
                // The cached matrix is used, so the result matches the last frame where
                // UpdateTransform saw a change.
                var tmpPoint = points[i] * _visualToScreen;
                var vecNormals = GetModel3DWireframesNormals(points[i]);
                bool bvisible = false;
                // Multiplying a Vector3D by a Matrix3D ignores translation, so only the rotation
                // and scale of the transform affect the normals.
                foreach (var item in vecNormals)
                {
                    var normal = item * normalTransform;
                    var dDot = Vector3D.DotProduct(normal, BaseGeometry3DSetting.DefaultLookDir);
                    bvisible = dDot < 0;
                    if (bvisible)
                    {
                        break;
                    }
                }

                var p2d = new Point(tmpPoint.X, tmpPoint.Y);
                PointInfo pi = new PointInfo(p2d, points[i], bvisible, i);
                sortPoints.Add(pi);
            }

            List<PointInfo> sortedPointInfos = new List<PointInfo>();
            sortedPointInfos.AddRange(sortPoints);
            // The list must be non-empty. If every flag matches the first, the original list comes
            // back unrotated.
            bool dict = sortedPointInfos.First().visible;

            int idx = -1;
            foreach (var item in sortedPointInfos)
            {
                if (item.visible != dict)
                {
                    idx = sortedPointInfos.IndexOf(item);
                    break;
                }
            }

            if (idx == -1)
            {
                return sortPoints;
            }
            // Moves the leading run to the end. Flags T, T, F, F, T change at index 2 and become
            // F, F, T, T, T.
            var redundant = sortedPointInfos.TakeWhile((n, index) => index < idx).ToList();
            sortedPointInfos.RemoveRange(0, idx);
            sortedPointInfos.AddRange(redundant);
            dict = sortedPointInfos.First().visible;
            // If the rotated list now starts hidden, it is rotated again past the hidden run: F,
            // F, T, T, T becomes T, T, T, F, F. A mixed list is sure to contain a change, so idx
            // is always found here.
            if (dict == false)
            {
                foreach (var item in sortedPointInfos)
                {
                    if (item.visible != dict)
                    {
                        idx = sortedPointInfos.IndexOf(item);
                        break;
                    }
                }
                redundant = sortedPointInfos.TakeWhile((n, index) => index < idx).ToList();
                sortedPointInfos.RemoveRange(0, idx);
                sortedPointInfos.AddRange(redundant);
            }

            return sortedPointInfos;
        }

        /// <summary>
        /// Because of processes' sequence move the calculation to Geometries itself
        /// rather in this.Camera.SourcceChanged
        /// </summary>
        /// <param name="llp"></param>
        /// <returns></returns>
        private List<LinePoint> SortLinePointsByVisibleInvisilbe(List<LinePoint> llp)
        {
            // Same two-step rotation as SortPointInfosByVisibleInvisible, applied to segments: a
            // uniform list is returned as the same instance, otherwise a rotated copy starting on
            // a visible run.
            List<LinePoint> sortedPointInfos = new List<LinePoint>();
            sortedPointInfos.AddRange(llp);
            bool dict = sortedPointInfos.First().visible;

            int idx = -1;
            foreach (var item in sortedPointInfos)
            {
                if (item.visible != dict)
                {
                    idx = sortedPointInfos.IndexOf(item);
                    break;
                }
            }

            if (idx == -1)
            {
                return llp;
            }
            var redundant = sortedPointInfos.TakeWhile((n, index) => index < idx).ToList();
            sortedPointInfos.RemoveRange(0, idx);
            sortedPointInfos.AddRange(redundant);
            dict = sortedPointInfos.First().visible;
            if (dict == false)
            {
                foreach (var item in sortedPointInfos)
                {
                    if (item.visible != dict)
                    {
                        idx = sortedPointInfos.IndexOf(item);
                        break;
                    }
                }
                redundant = sortedPointInfos.TakeWhile((n, index) => index < idx).ToList();
                sortedPointInfos.RemoveRange(0, idx);
                sortedPointInfos.AddRange(redundant);
            }

            return sortedPointInfos;
        }

        /// <summary>
        /// For the 2D view, find the wireframe points, sort them by visibility
        /// and rebuild the visible and hidden lines for drawing.
        /// </summary>
        public virtual void BuildEdges()
        {

            // Both canvases are required; without them the rebuild is skipped entirely.
            if (EdgeVisibleCanvas == null || EdgeInvisibleCanvas == null)
                return;
            if (EdgeVisibleCanvas != null)
            {
                // Old lines and surfaces are taken off the canvases before the new ones are built,
                // so stale drawings do not pile up.
                foreach (var item in baseData.WireframeLines)
                {
                    item.RemoveLine();
                }
                foreach (var item in baseData.SurfaceInfos)
                {
                    item.RemoveSurface();
                }
            }

            #region tessellate
            // An empty dictionary ends the rebuild after the old drawings were removed, leaving
            // the canvases without this model's lines.
            var edgeMeshGeometryPoints = GetModel3DWireframesPoints();
            if (edgeMeshGeometryPoints.Count <= 0)
            {
                return;
            }
            #endregion
            #region sort 3d points
            // The model's own transform serves both for points and for normals.
            var tsMatrix = GetCurrentTransformMatrix();

            var normalTransform = tsMatrix;

            // BuildWireframeLists returns baseData.WireframeLines itself, so this assignment keeps
            // the same list instance.
            baseData.WireframeLines = ParseWireframeBaseonPoint(edgeMeshGeometryPoints, tsMatrix, normalTransform);
            // Surfaces are parsed after the lines so they see the freshly rebuilt wireframe.
            ParseModel3DSurfacesInfoList();
            return;
            #endregion

        }

        /// <summary>
        /// A line matches if it holds the same collection object, or has the same count and every
        /// point matches in order through MathUtils.ComparePoint3D; the same points in reverse
        /// order do not match. Returns null if no line matches.
        /// </summary>
        public WireframeLine GetWireframeLineByPoints(Point3DCollection points)
        {
            foreach (var item in baseData.WireframeLines)
            {
                if (item.LinePoints == points)
                {
                    return item;
                }
                else
                {
                    if (item.LinePoints.Count == points.Count)
                    {
                        int iCnt = 0;
                        for (int i = 0; i < item.LinePoints.Count; i++)
                        {
                            if (MathUtils.ComparePoint3D(item.LinePoints[i], points[i]))
                                iCnt++;
                        }
                        if (iCnt == item.LinePoints.Count)
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only two-point lines are considered, and each stored point may equal either argument, so
        /// the order of p0 and p1 does not matter; a line whose two points both equal p0 also
        /// matches.
        /// </summary>
        public WireframeLine GetWireframeLineByPoints(Point3D p0, Point3D p1)
        {
            foreach (var item in baseData.WireframeLines)
            {
                if (item.LinePoints != null && item.LinePoints.Count == 2)
                {
                    if ((MathUtils.ComparePoint3D(item.LinePoints[0], p0) || MathUtils.ComparePoint3D(item.LinePoints[0], p1))
                        &&
                        (MathUtils.ComparePoint3D(item.LinePoints[1], p0) || MathUtils.ComparePoint3D(item.LinePoints[1], p1))
                    )
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Point on a circle in the plane X = pCenter.X, with dt in radians: dt 0 gives (cx, cy, cz
        /// + r) and dt π/2 gives (cx, cy + r, cz).
        /// </summary>
        private Point3D GetExpandedCirclePoints(double dt, double dRadius, Point3D pCenter)
        {
            double z = dRadius * Math.Cos(dt);
            double y = dRadius * Math.Sin(dt);
            return new Point3D(pCenter.X, pCenter.Y + y, pCenter.Z + z);
        }
        /// <summary>
        /// for create expanded mode circle , maybe cone
        /// </summary>
        /// <param name="pCenter"></param>
        /// <param name="dRadius"></param>
        /// <param name="iDivx"></param>
        /// <returns></returns>
        public Point3DCollection CreateExpandedCircle(Point3D pCenter, double dRadius, int iDivx, double dStartArc = 0, double dEndArc = 0)
        {
            // A full circle gives iDivx rim points from angle 0 in steps of 2π/iDivx, without
            // repeating the first. For example, iDivx 4 gives angles 0, π/2, π, 3π/2. A nonzero
            // start or end arc makes a sector: the center is prepended when the start is nonzero
            // and appended when the end is nonzero.
            Point3DCollection ret = new Point3DCollection();

            double dt = 0;
            double dEnd = Math.PI * 2;
            if (dStartArc != 0)
            {
                dt = dStartArc;
                ret.Add(pCenter);
            }
            if (dEndArc != 0)
            {
                dEnd = dEndArc;
            }
            // The end angle itself is never emitted. With start 0, end π and iDivx 2, dAngle is
            // π/2 and the rim points sit at 0 and π/2, followed by the center; iDivx 0 yields no
            // rim points.
            var dAngle = (dEnd - dt) / iDivx;
            for (int idx = 0; idx < iDivx; idx++)
            {
                double tmp = idx * dAngle + dStartArc;
                Point3D p = GetExpandedCirclePoints(tmp, dRadius, pCenter);
                ret.Add(p);
            }

            // Closing a sector back at the center lets the point list be drawn as a filled wedge.
            if (dEndArc != 0)
            {
                ret.Add(pCenter);
            }

            return ret;
        }

        /// <summary>
        /// Returns the first line with that name, or null.
        /// </summary>
        public WireframeLine GetWireframeLineByName(string szName)
        {
            foreach (var item in baseData.WireframeLines)
            {
                if (item.WireframeName == szName)
                {
                    return item;
                }
            }
            return null;
        }
        #endregion
        #region Expand mode processes
        /// <summary>
        /// Raises OnFilledSurfaceOrWireframe when a sender is given, then returns fillBrush, which
        /// is read after the callback, so a handler that assigns fillBrush changes the brush
        /// returned.
        /// </summary>
        private Brush OnGetSettedBrushProcess(object sender)
        {
            if (OnFilledSurfaceOrWireframe != null && sender != null)
            {
                OnFilledSurfaceOrWireframe(sender, fillBrush);
            }
            return fillBrush;
        }
        /// <summary>
        /// Sorts each named point set by visibility, collects all projected points into
        /// edgesPoints, lets the overridable hook reshape the sorted sets, then builds the lines.
        /// Keys come from the input dictionary, so the Add below cannot collide.
        /// </summary>
        private List<WireframeLine> ParseWireframeBaseonPoint(Dictionary<string, Point3DCollection> _wireframeLinePoints
            , Matrix3D matrixTransform, Matrix3D normalTransform)
        {
            //1. for 2d visual, just one wireframe, but for 3d model view , have multiple wireframes
            //2. because each wireframe will caculate in a deferent way, so in my opinion, it's should be convenient to deal the lines one by one
            Dictionary<string, List<PointInfo>> sortedPoints = new Dictionary<string, List<PointInfo>>();

            // Cleared once per rebuild, then refilled from every line in turn.
            edgesPoints.Clear();
            foreach (var points in _wireframeLinePoints)
            {
                List<PointInfo> sortedPointInfos = SortPointInfosByVisibleInvisible(points.Value.ToList(), matrixTransform, normalTransform);
                List<Point> allPoints = ParseAll2DPointsFromPointInfoList(sortedPointInfos);
                edgesPoints.AddRange(allPoints);

                sortedPoints.Add(points.Key, sortedPointInfos);
            }

            // Overrides can merge, split or reorder the sorted sets here before lines are built.
            sortedPoints = RebuildLineModeParseSortedPointInfos(sortedPoints, matrixTransform, normalTransform);

            return BuildWireframeLists(sortedPoints, _wireframeLinePoints);
        }

        /// <summary>
        /// Builds one WireframeLine per non-empty named list, carries over the previous line's
        /// brush, thickness and callback by name, then swaps the new lines into
        /// baseData.WireframeLines in place.
        /// </summary>
        private List<WireframeLine> BuildWireframeLists(Dictionary<string, List<PointInfo>> points, Dictionary<string, Point3DCollection> point3ds)
        {
            List<WireframeLine> lines = new List<WireframeLine>();
            foreach (var item in points)
            {
                PointCollection invisiblePoints = new PointCollection();
                PointCollection visiblePoints = new PointCollection();

                if (item.Value.Count == 0)
                    continue;

                // The first entry's flag is the reference; each point is grouped by whether it
                // matches.
                var dict = item.Value[0].visible;
                foreach (var pt2d in item.Value)
                {
                    if (pt2d.visible != dict)
                    {
                        invisiblePoints.Add(pt2d.point2DStart);
                    }
                    else
                    {
                        visiblePoints.Add(pt2d.point2DStart);
                    }
                }
                var invp = invisiblePoints;
                var vip = visiblePoints;


                // Whatever the first flag, after this swap invp holds the points whose visible
                // flag is true and vip those whose flag is false; invp is passed before vip to
                // WireframeLine.
                if (dict == true)
                {
                    vip = invisiblePoints;
                    invp = visiblePoints;
                }

                // When each group has one point, the lone invp point moves into vip, so a
                // two-point segment with one end of each kind is drawn as a single two-point line
                // from vip.
                if (vip.Count == 1 && invp.Count == 1)
                {
                    vip.Add(invp[0]);
                    invp.Clear();
                }

                WireframeLine wl = new WireframeLine(item.Key, invp, vip, EdgeVisibleCanvas, EdgeInvisibleCanvas
                    , baseData.CtrlWireframeThickness, baseData.WireframeLineBrush, point3ds[item.Key]);

                // New lines with no predecessor of the same name keep the default brush and
                // thickness and get no OnGetSettedBrush callback.
                foreach (var oldWl in baseData.WireframeLines)
                {
                    if (oldWl.WireframeName == item.Key)
                    {
                        wl.SetWireframeColor(oldWl.WireframeBrush, true);
                        wl.SetWireframeThickness(oldWl.WireframeThickness);
                        wl.OnGetSettedBrush = OnGetSettedBrushProcess;
                        break;
                    }
                }
                lines.Add(wl);
            }
            int iCnt = 0;
            // Each existing line is replaced in place by the new line of the same name, after its
            // old drawing is removed. When the list already has entries, a new line whose name has
            // no slot is not added; only the console message reports it.
            for (int i = 0; i < baseData.WireframeLines.Count; i++)
            {
                foreach (var item in lines)
                {
                    if (baseData.WireframeLines[i].WireframeName == item.WireframeName)
                    {
                        baseData.WireframeLines[i].RemoveLine();

                        baseData.WireframeLines[i] = item;
                        iCnt++;
                        break;
                    }
                }
            }
            if (iCnt != lines.Count)
            {
                Console.WriteLine("Some line lost, should not happen");
            }

            // Only an empty list is filled wholesale, which is how the first build populates it.
            if (baseData.WireframeLines.Count <= 0)
            {
                baseData.WireframeLines.AddRange(lines);
            }
            // The returned list is baseData's own instance, not a copy.
            return baseData.WireframeLines;
        }

        private void Clean2DCanvas()
        {
            // Removes every child of both canvases, not only this model's lines; requires both
            // canvases to be set.
            EdgeInvisibleCanvas.Children.Clear();
            EdgeVisibleCanvas.Children.Clear();
        }

        public void Force2DCanvasRedraw()
        {
            // Unlike ForceRedraw, the rebuild happens at once: the zero matrix makes
            // UpdateTransform see a change, and OnRender is called synchronously.
            _visualToScreen = MathUtils.ZeroMatrix;

            OnRender(null, null);
        }


        #endregion
        #endregion

    }
}
