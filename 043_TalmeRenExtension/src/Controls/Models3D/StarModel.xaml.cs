/*
 * Shows one textured planet sphere in a HelixToolkit viewport, with a ring added for Saturn. It
 * also animates the camera, spins it, zooms it and replays camera and zoom history. Init reads the
 * star entity, loads thumbnail images into the view model and builds the viewport. When the
 * control loads, InitialStar animates the camera to a default view without recording history.
 * After that animation completes, a one-shot handler switches to high-detail images and starts the
 * auto spin. Zoom and camera changes raise DataChanged with '&'-separated records, and Undo and
 * Redo parse those same records back through ExecuteHistory.
 */
using HelixToolkit.Wpf;
using TalmeRen.Entity.Extension;
using TalmeRen.Extension.Entity.Models3D;
using TalmeRen.Extension.Enums;
using TalmeRen.Extension.Interface;
using TalmeRen.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;

namespace TalmeRen.Extension.Controls.Models3D
{
    public class StarModel : ContentControl, IExtension
    {
        #region 变量、构造函数

        private HelixViewport3D hv;
        /// <summary>
        /// Set only by Init when the entity is a star. The image calls SetHD, SetThumbnail and
        /// ChangedPositionCallback pass it on.
        /// </summary>
        internal SWStar SwStart { get; set; }
        /// <summary>
        /// The binding source for the sphere and ring materials, so swapping images in it changes
        /// the textures without rebuilding the viewport.
        /// </summary>
        private StarElementViewModel VM;

        public SWExtensionBase Data { get; set; }

        public event Action<string, string> DataChanged;

        public event Action<bool> IsAllowScaleInChanged;

        /// <summary>
        /// Every set raises IsAllowScaleInChanged, even when the value does not change, so
        /// listeners re-read the flag after each zoom, reset or replay.
        /// </summary>
        public bool IsAllowScaleIn
        {
            get
            {
                return _isAllowScaleIn;
            }
            set
            {
                _isAllowScaleIn = value;
                if (IsAllowScaleInChanged != null)
                {
                    IsAllowScaleInChanged(_isAllowScaleIn);
                }
            }
        }
        public event Action<bool> IsAllowScaleOutChanged;
        public bool IsAllowScaleOut
        {
            get
            {
                return _isAllowScaleOut;
            }
            set
            {
                _isAllowScaleOut = value;
                if (IsAllowScaleOutChanged != null)
                {
                    IsAllowScaleOutChanged(_isAllowScaleOut);
                }
            }
        }

        private bool _isAllowScaleIn = true;
        private bool _isAllowScaleOut = true;

        /// <summary>
        /// A single zoom step. ScaleIn adds it, ScaleOut subtracts it, and ExecuteHistory replays
        /// the same step, so undo reverses exactly one step.
        /// </summary>
        private double zoom = 0.2;

        /// <summary>
        /// This viewer's pending handler on the shared AnimationExtensions.ChangedCompleted.
        /// </summary>
        private Action changedCompleted;

        /// <summary>
        /// Only creates the view model. The viewport is built in Init, and the camera reset waits
        /// for Loaded.
        /// </summary>
        public StarModel()
        {
            VM = new StarElementViewModel();

            Loaded += StarModel_Loaded;
        }

        /// <summary>
        /// If Init has not built the viewport by now, the reset does nothing, because
        /// ReSetDefaultCamera returns when hv is null.
        /// </summary>
        private void StarModel_Loaded(object sender, RoutedEventArgs e)
        {
            InitialStar();
        }

        #endregion

        #region CreateHelixViewport3D
        /// <summary>
        /// Init calls this after it sets VM.CurrentType, and the order matters: the Saturn check
        /// below reads that type when the viewport is built.
        /// </summary>
        private void CreateHelixViewport3D()
        {
            hv = new HelixViewport3D();
            hv.Name = "helixView";
            hv.RotationSensitivity = 0.3;
            hv.InfiniteSpin = false;
            hv.ZoomExtentsWhenLoaded = false;
            hv.IsInertiaEnabled = true;
            hv.ShowCoordinateSystem = true;
            hv.CoordinateSystemHorizontalPosition = HorizontalAlignment.Left;
            hv.CoordinateSystemVerticalPosition = VerticalAlignment.Top;
            hv.IsMoveEnabled = false;
            hv.ZoomAroundMouseDownPoint = false;
            hv.RotateAroundMouseDownPoint = false;
            hv.ShowViewCube = false;
            hv.CameraRotationMode = CameraRotationMode.Turntable;
            hv.IsRotationEnabled = true;
            hv.IsZoomEnabled = true;
            hv.CameraChanged += Hv_CameraChanged;
            hv.MouseUp += Hv_MouseUp;
            hv.TouchDown += Hv_TouchDown;
            // Bindings are set with an explicit Source of VM, so they don't depend on this
            // DataContext.
            hv.DataContext = VM;

            Vector3D lookDirection = new Vector3D { X = -209.99, Y = -181.97, Z = -251.25 };
            Vector3D upDirection = new Vector3D { X = -0.49, Y = -0.43, Z = 0.75 };
            Point3D position = new Point3D { X = 209.99, Y = 181.97, Z = 251.25 };
            hv.Camera = new PerspectiveCamera { LookDirection = lookDirection, UpDirection = upDirection, Position = position };

            SunLight skyLight = new SunLight();
            skyLight.Brightness = 0.1;
            skyLight.Ambient = 1;
            skyLight.Altitude = 60;

            // The sphere's material is bound to the view model's image, so SetCurrentImage changes
            // the planet texture in place.
            SphereVisual3D sphere = new SphereVisual3D { Radius = 1, ThetaDiv = 180, PhiDiv = 90 };
            var bindPlanet = new Binding { Source = VM, Path = new PropertyPath(nameof(VM.MaterialImg)) };
            BindingOperations.SetBinding(sphere, MeshElement3D.MaterialProperty, bindPlanet);

            hv.Children.Add(skyLight);
            hv.Children.Add(sphere);

            // Only Saturn gets a ring, with separate front and back materials bound to two view
            // model images.
            if (VM.CurrentType == ExStarType.Saturn)
            {
                RingVisual3D ring = new RingVisual3D();
                var bindRing = new Binding { Source = VM, Path = new PropertyPath(nameof(VM.RingImg)) };
                var bindRingBack = new Binding { Source = VM, Path = new PropertyPath(nameof(VM.RingBackImg)) };
                BindingOperations.SetBinding(ring, MeshElement3D.MaterialProperty, bindRing);
                BindingOperations.SetBinding(ring, MeshElement3D.BackMaterialProperty, bindRingBack);

                hv.Children.Add(ring);
            }

            // Adds the viewport as the logical child of this control.
            this.AddChild(hv);
        }

        /// <summary>
        /// Any touch or mouse release on the viewport ends the auto spin that the reset callback
        /// started.
        /// </summary>
        private void Hv_TouchDown(object sender, TouchEventArgs e)
        {
            StopAutoTurn();
        }

        private void Hv_MouseUp(object sender, MouseButtonEventArgs e)
        {
            StopAutoTurn();
        }

        private void Hv_CameraChanged(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region IExtension 接口实现

        /// <summary>
        /// Returns without building a viewport when the entity is not a star, and later calls that
        /// check hv then do nothing.
        /// </summary>
        public void Init(SWExtensionBase swExtension, EditMode mode = EditMode.Default)
        {
            SWStar swStar = swExtension as SWStar;
            if (swStar == null)
            {
                return;
            }

            SwStart = swStar;

            ExStarType type = swStar.StarType.StringToEnum<ExStarType>();

            this.VM.CurrentType = type;
            // Thumbnail images first; ChangedPositionCallback switches to high-detail images once
            // the first camera animation finishes.
            this.VM.SetCurrentImage(SwStart, false);

            CreateHelixViewport3D();
        }

        /// <summary>
        /// Passes false so the first camera move isn't recorded as an undoable change.
        /// </summary>
        public void InitialStar()
        {
            ReSetDefaultCamera(false, ChangedPositionCallback);
        }

        /// <summary>
        /// Enables the controller's manual infinite spin and starts it. StopAutoTurn turns the flag
        /// back off.
        /// </summary>
        public void SetAutoTurn()
        {
            Vector a = new Vector { X = 200, Y = 0 };
            Point b = new Point { X = 0, Y = 0 };
            Point3D p3D = new Point3D { X = 0, Y = 0, Z = 0 };
            hv.CameraController.ManualInfiniteSpin = true;
            hv.CameraController.ManualSpinSpeed = 0.5;
            hv.CameraController.StartSpin(a, b, p3D);
        }

        /// <summary>
        /// Uses hv directly, so it expects the viewport to exist already.
        /// </summary>
        public void StopAutoTurn()
        {
            hv.CameraController.ManualInfiniteSpin = false;
            hv.CameraController.ManualSpinSpeed = 3;
        }

        /// <summary>
        /// Returns before doing anything if the viewport hasn't been built.
        /// </summary>
        public void ReSetDefaultCamera(bool isRecordHistory = true, Action callback = null)
        {
            if (hv == null)
            {
                return;
            }

            // Records the current camera and both zoom flags before the animation changes them, in
            // the same layout that ExecuteHistory parses: type&look#up#position&scaleOut&scaleIn.
            string oldData = $"ChangedCamera&{Object2Str(hv.Camera.LookDirection, hv.Camera.UpDirection, hv.Camera.Position)}&{IsAllowScaleOut.ToString()}&{IsAllowScaleIn.ToString()}";

            var lookDirection = new Vector3D { X = -1.09, Y = 5.9, Z = -1.1 };

            Vector3D upDirection = new Vector3D { X = 0, Y = 0, Z = 1 };
            Point3D position = new Point3D { X = 1.09, Y = -5.9, Z = 1.1 };

            hv.Camera.ChangedAnimation(position, lookDirection, upDirection, 2000);

            // 重置发起也要调用重置成功的回调；回调挂在共用的完成事件上，只执行一次，
            // 不会被其他视图或不带回调的重置替换掉
            if (callback != null)
            {
                // Removes this viewer's previous pending handler first, so at most one of its
                // handlers is subscribed. The wrapper then unsubscribes itself when it runs.
                AnimationExtensions.ChangedCompleted -= changedCompleted;
                changedCompleted = () => { AnimationExtensions.ChangedCompleted -= changedCompleted; callback(); };
                AnimationExtensions.ChangedCompleted += changedCompleted;
            }

            // 这里要组合一个变更视角的记录
            if (isRecordHistory)
            {
                // The new record reports both flags as True, matching the reset of both flags
                // below.
                string newData = $"ChangedCamera&{Object2Str(lookDirection, upDirection, position)}&True&True";
                OnDataChanged(oldData, newData);
            }

            // Both flags are reset after any history record is raised, so the old record keeps the
            // values from before the reset.
            IsAllowScaleIn = true;
            IsAllowScaleOut = true;
        }

        /// <summary>
        /// Runs once, when the first reset animation completes.
        /// </summary>
        private void ChangedPositionCallback()
        {
            // 调换到指定坐标之后，转变为高清图片
            VM.SetCurrentImage(SwStart, true);
            SetAutoTurn();
        }

        /// <summary>
        /// Zooms by minus one step and then asks the controller whether another step the same way
        /// is allowed.
        /// </summary>
        public void ScaleOut()
        {
            if (hv == null)
            {
                return;
            }

            hv.CameraController.AddZoom(-zoom);
            IsAllowScaleOut = hv.CameraController.IsAllowZoom(-zoom);
            if (!hv.CameraController.IsForbidRotate)
            {
                // The records are passed swapped: the listener's old value is the ScaleIn record
                // and the new value is the ScaleOut record. Undo therefore replays a ScaleIn that
                // cancels this step, and redo replays the ScaleOut. For example,
                // "ScaleOut&&False&True" splits into four parts and sets ScaleOut to False and
                // ScaleIn to True.
                string oldData = $"ScaleOut&&{IsAllowScaleOut.ToString()}&True";
                string newData = $"ScaleIn&&True&{IsAllowScaleIn.ToString()}";
                OnDataChanged(newData, oldData);
                // After zooming out, zooming back in is possible again.
                IsAllowScaleIn = true;
            }
        }

        /// <summary>
        /// Mirrors ScaleOut: the old record is ScaleOut, so undoing a zoom in replays one step out.
        /// </summary>
        public void ScaleIn()
        {
            if (hv == null)
            {
                return;
            }

            hv.CameraController.AddZoom(zoom);
            IsAllowScaleIn = hv.CameraController.IsAllowZoom(zoom);
            if (!hv.CameraController.IsForbidRotate)
            {
                string oldData = $"ScaleOut&&{IsAllowScaleOut.ToString()}&True";
                string newData = $"ScaleIn&&True&{IsAllowScaleIn.ToString()}";
                OnDataChanged(oldData, newData);
                IsAllowScaleOut = true;
            }
        }

        /// <summary>
        /// Both image methods depend on Init having set SwStart.
        /// </summary>
        public void SetHD()
        {
            VM.SetCurrentImage(SwStart, true);
        }

        public void SetThumbnail()
        {
            VM.SetCurrentImage(SwStart, false);
        }

        public void Undo(string strOldData)
        {
            ExecuteHistory(strOldData);
        }

        public void Redo(string strNewData)
        {
            ExecuteHistory(strNewData);
        }

        /// <summary>
        /// Parses the records that ReSetDefaultCamera, ScaleIn and ScaleOut build. Part 0 picks the
        /// action and part 1 holds the camera text. Parts 2 and 3 hold the ScaleOut and ScaleIn
        /// flags.
        /// </summary>
        private void ExecuteHistory(string data)
        {
            string[] opts = data.Split('&');
            switch (opts[0])
            {
                case "ScaleOut":
                    hv.CameraController.AddZoom(-zoom);
                    break;
                case "ScaleIn":
                    hv.CameraController.AddZoom(zoom);
                    break;
                case "ChangedCamera":
                    hv.Camera = Str2Object(opts[1]);
                    break;
            }

            // A record with fewer than four parts changes the view but leaves both flags as they
            // are.
            if (opts.Length < 4)
            {
                return;
            }

            // Any text other than exactly "True" sets the flag to false.
            if (opts[2] == "True")
            {
                IsAllowScaleOut = true;
            }
            else
            {
                IsAllowScaleOut = false;
            }
            if (opts[3] == "True")
            {
                IsAllowScaleIn = true;
            }
            else
            {
                IsAllowScaleIn = false;
            }
        }

        /// <summary>
        /// Writes nine numbers: '|' separates the coordinates and '#' separates look, up and
        /// position. Str2Object reads them back in this order.
        /// </summary>
        private string Object2Str(Vector3D look, Vector3D up, Point3D position)
        {
            var sb = new StringBuilder();

            sb.Append($"{look.X}|{look.Y}|{look.Z}#");
            sb.Append($"{up.X}|{up.Y}|{up.Z}#");
            sb.Append($"{position.X}|{position.Y}|{position.Z}");
            return sb.ToString();
        }

        /// <summary>
        /// Rebuilds a camera from Object2Str's text, in the same look, up and position order.
        /// </summary>
        private PerspectiveCamera Str2Object(string data)
        {
            string[] list = data.Split('#');
            // Text with fewer than three '#' parts returns null, and that null is then assigned to
            // hv.Camera in ExecuteHistory.
            if (list.Length < 3)
            {
                return null;
            }

            // Every component below overwrites these starting values, so a successful parse keeps
            // none of them.
            var lookDirection = new Vector3D { X = -209.99, Y = -181.97, Z = -251.25 };
            Vector3D upDirection = new Vector3D { X = -0.49, Y = -0.43, Z = 0.75 };
            Point3D position = new Point3D { X = 209.99, Y = 181.97, Z = 251.25 };

            string[] lookInfo = list[0].Split('|');
            lookDirection.X = lookInfo[0].ToDouble();
            lookDirection.Y = lookInfo[1].ToDouble();
            lookDirection.Z = lookInfo[2].ToDouble();

            string[] upInfo = list[1].Split('|');
            upDirection.X = upInfo[0].ToDouble();
            upDirection.Y = upInfo[1].ToDouble();
            upDirection.Z = upInfo[2].ToDouble();

            string[] posInfo = list[2].Split('|');
            position.X = posInfo[0].ToDouble();
            position.Y = posInfo[1].ToDouble();
            position.Z = posInfo[2].ToDouble();

            PerspectiveCamera camera = new PerspectiveCamera { LookDirection = lookDirection, UpDirection = upDirection, Position = position };
            return camera;
        }

        private void OnDataChanged(string oldData, string newData)
        {
            if (DataChanged != null)
            {
                DataChanged(oldData, newData);
            }
        }

        /// <summary>
        /// Unsubscribes any pending one-shot handler from the shared static event, so the completed
        /// animation can't call back into this released viewer.
        /// </summary>
        public void Release()
        {
            AnimationExtensions.ChangedCompleted -= changedCompleted;
            VM = null;
        }

        public EditMode Mode { get; set; }

        public event Action<DragStartedEventArgs> DragStarted;

        public event Action<DragDeltaEventArgs> DragDelta;

        public event Action<DragCompletedEventArgs> DragCompleted;

        public event Action<Rect> BoundsChanged;

        public event Action<string> ErrorTipChanged;

        public string CheckCanSave()
        {
            return null;
        }

        /// <summary>
        /// Width and Height are NaN unless they have been set explicitly.
        /// </summary>
        public Size GetDefaultSize()
        {
            return new Size(Width, Height);
        }

        #endregion

    }
}
