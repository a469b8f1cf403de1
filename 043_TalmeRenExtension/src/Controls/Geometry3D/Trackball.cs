/*
 * Turns left-button drags on attached elements into a rotation quaternion and pushes it to every
 * servant as an axis-angle rotation. Mouse down captures the mouse and records the rotation and
 * the start point. Each move maps the pointer onto the unit hemisphere, composes that step's
 * rotation in front of the current one, and updates the servants. Mouse up releases capture and
 * reports the end only when the rotation changed. Screen-space vectors are converted to world
 * vectors using the first servant's camera, or used as they are when there is no projection
 * camera.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    /// <summary>
    /// 轨迹球：在附着的元素上拖动鼠标来旋转模型。拖动点投到元素上方的半球面上，前后两点决定旋转；
    /// 设了旋转轴（SetRotateAxis）时只绕该轴旋转。旋转结果交给各个 Servant（Update3DTransform）。
    /// </summary>
    public class Trackball
    {
        /// <summary>
        /// The accumulated rotation; each drag step is multiplied onto its left side.
        /// </summary>
        private Quaternion rotation = Quaternion.Identity;
        private Quaternion rotationAtStart;
        /// <summary>
        /// The default zero vector means free rotation; otherwise this is the axis in model
        /// coordinates.
        /// </summary>
        private Vector3D rotateAxis;
        private Vector3D previousPosition3D;
        /// <summary>
        /// Kept so the total angle of the whole drag can be reported, while previousPosition3D
        /// holds the last point used for each step.
        /// </summary>
        private Vector3D startPosition3D;
        private FrameworkElement dragElement;

        public Trackball()
        {
        }

        /// <summary>
        /// The quaternion constructor takes the angle in degrees.
        /// </summary>
        public Trackball(Vector3D axis, double angle)
        {
            rotation = new Quaternion(axis, angle);
        }

        /// <summary>
        /// 跟随旋转的 3D 视图
        /// </summary>
        public List<BaseGeometry3D> Servants { get; } = new List<BaseGeometry3D>();

        public bool IsRotating { get; private set; }

        /// <summary>
        /// 绕轴旋转时的角度显示（本次拖动转过的角度，起点，终点）
        /// </summary>
        public Action<double, Point3D, Point3D> OnRotatingShowAngle;

        /// <summary>
        /// 开始旋转（旋转前的角度和轴）
        /// </summary>
        public Action<double, Vector3D> OnRotateStartEvent;

        /// <summary>
        /// 结束旋转（旋转后的角度和轴）
        /// </summary>
        public Action<double, Vector3D> OnRotateEndEvent;

        /// <summary>
        /// Called after OnRotateEndEvent, and only when a drag changed the rotation.
        /// </summary>
        public Action OnRotateScaleEnd;

        public void Attach(FrameworkElement element)
        {
            // Attach and Detach add and remove the same three handlers, so one trackball can drive
            // several elements; the element that is pressed becomes the drag element.
            element.MouseLeftButtonDown += OnMouseLeftButtonDown;
            element.MouseMove += OnMouseMove;
            element.MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        public void Detach(FrameworkElement element)
        {
            element.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            element.MouseMove -= OnMouseMove;
            element.MouseLeftButtonUp -= OnMouseLeftButtonUp;
        }

        /// <summary>
        /// 零向量表示不限定旋转轴
        /// </summary>
        public void SetRotateAxis(Vector3D axis)
        {
            rotateAxis = axis;
        }

        /// <summary>
        /// 直接设为给定的旋转（撤销、重做）
        /// </summary>
        public void ChangeRotate(double angle, Vector3D axis)
        {
            // Replaces the rotation without raising the start or end events.
            rotation = new Quaternion(axis, angle);
            UpdateServants();
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragElement = sender as FrameworkElement;
            if (dragElement == null)
            {
                return;
            }
            // Capture keeps the moves and the button release coming to this element when the
            // pointer leaves it.
            dragElement.CaptureMouse();
            IsRotating = true;
            rotationAtStart = rotation;
            // The start point and the previous point both begin at the press point.
            startPosition3D = previousPosition3D = ProjectToTrackball(e.GetPosition(dragElement));
            OnRotateStartEvent?.Invoke(rotation.Angle, rotation.Axis);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsRotating || dragElement == null)
            {
                return;
            }

            Vector3D currentPosition3D = ProjectToTrackball(e.GetPosition(dragElement));
            Quaternion delta;
            if (rotateAxis.LengthSquared > 0)
            {
                // The axis rings turn with the model, so the axis is the model's own one.
                Vector3D worldAxis = ModelAxisInWorld();
                // The turn is measured in view space, because the projected points are view
                // vectors, and then applied about the world axis. Example: with the axis pointing
                // at the viewer, a drag from (1,0,0) to (0,1,0) gives +90 degrees.
                double angle = SignedAngle(previousPosition3D, currentPosition3D, ToView(worldAxis));
                delta = new Quaternion(worldAxis, angle);
            }
            else
            {
                // In free rotation the step axis is perpendicular to both points, and the angle
                // between them is in degrees.
                Vector3D axis = Vector3D.CrossProduct(previousPosition3D, currentPosition3D);
                // When the points are parallel the move is skipped and the previous point is kept,
                // so small moves add up until they give an axis.
                if (axis.LengthSquared < 1e-12)
                {
                    return;
                }
                delta = new Quaternion(ToWorld(axis), Vector3D.AngleBetween(previousPosition3D, currentPosition3D));
            }
            previousPosition3D = currentPosition3D;
            rotation = delta * rotation;
            UpdateServants();

            // Shows the total angle since the press, rounded to whole degrees, together with the
            // start and current hemisphere points.
            if (rotateAxis.LengthSquared > 0 && OnRotatingShowAngle != null)
            {
                double total = SignedAngle(startPosition3D, currentPosition3D, ToView(ModelAxisInWorld()));
                OnRotatingShowAngle(Math.Round(total), (Point3D)startPosition3D, (Point3D)currentPosition3D);
            }
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsRotating)
            {
                return;
            }
            IsRotating = false;
            dragElement?.ReleaseMouseCapture();
            dragElement = null;
            // A click without movement leaves the rotation equal to the start value and reports
            // nothing.
            if (rotation != rotationAtStart)
            {
                OnRotateEndEvent?.Invoke(rotation.Angle, rotation.Axis);
                OnRotateScaleEnd?.Invoke();
            }
        }

        private void UpdateServants()
        {
            foreach (var servant in Servants)
            {
                // Each servant gets a new AxisAngleRotation3D built from the quaternion's axis and
                // its angle in degrees.
                servant.Update3DTransform(new AxisAngleRotation3D(rotation.Axis, rotation.Angle));
            }
        }

        private Vector3D ModelAxisInWorld()
        {
            Matrix3D m = Matrix3D.Identity;
            m.Rotate(rotation);
            // rotateAxis is in model coordinates; rotating it by the current rotation gives the
            // direction it points in the world now.
            return m.Transform(rotateAxis);
        }

        /// <summary>
        /// 元素上的点投到单位半球面（x 向右，y 向上，z 朝向观察者）
        /// </summary>
        private Vector3D ProjectToTrackball(Point point)
        {
            // The sizes are floored at 1 so an element that has not yet been laid out does not
            // cause a division by zero.
            double width = Math.Max(dragElement.ActualWidth, 1);
            double height = Math.Max(dragElement.ActualHeight, 1);
            // Example: on an element 200 wide and 100 high, the point (150, 25) maps to x 0.5, y
            // 0.5 and z √0.5 ≈ 0.707. Points outside the unit circle get z 0 and are not
            // normalized.
            double x = point.X / (width / 2) - 1;
            double y = 1 - point.Y / (height / 2);
            double z2 = 1 - x * x - y * y;
            return new Vector3D(x, y, z2 > 0 ? Math.Sqrt(z2) : 0);
        }

        /// <summary>
        /// 从 from 到 to 绕 axis 转过的角度（度），两者先投到与轴垂直的平面上
        /// </summary>
        private static double SignedAngle(Vector3D from, Vector3D to, Vector3D axis)
        {
            axis.Normalize();
            Vector3D a = from - Vector3D.DotProduct(from, axis) * axis;
            Vector3D b = to - Vector3D.DotProduct(to, axis) * axis;
            // A point lying along the axis has no direction around it, so the result is 0.
            if (a.LengthSquared < 1e-12 || b.LengthSquared < 1e-12)
            {
                return 0;
            }
            double angle = Vector3D.AngleBetween(a, b);
            // The sign comes from whether a × b points along the axis, so a counter-clockwise turn
            // seen from the axis tip is positive.
            return Vector3D.DotProduct(Vector3D.CrossProduct(a, b), axis) < 0 ? -angle : angle;
        }

        /// <summary>
        /// 观察坐标（右、上、朝向观察者）到世界坐标，按第一个 Servant 的相机
        /// </summary>
        private Vector3D ToWorld(Vector3D v)
        {
            GetCameraAxes(out Vector3D right, out Vector3D up, out Vector3D back);
            return v.X * right + v.Y * up + v.Z * back;
        }

        private Vector3D ToView(Vector3D v)
        {
            GetCameraAxes(out Vector3D right, out Vector3D up, out Vector3D back);
            return new Vector3D(Vector3D.DotProduct(v, right), Vector3D.DotProduct(v, up), Vector3D.DotProduct(v, back));
        }

        private void GetCameraAxes(out Vector3D right, out Vector3D up, out Vector3D back)
        {
            right = new Vector3D(1, 0, 0);
            up = new Vector3D(0, 1, 0);
            back = new Vector3D(0, 0, 1);
            // Only the first servant's camera is used, and only if it is a ProjectionCamera;
            // otherwise the identity axes above remain.
            var camera = Servants.Count > 0 ? Servants[0].Camera as ProjectionCamera : null;
            if (camera == null)
            {
                return;
            }
            back = -camera.LookDirection;
            // right is up × back, and up is then recomputed as back × right, so the three axes are
            // perpendicular even when UpDirection is not.
            right = Vector3D.CrossProduct(camera.UpDirection, back);
            up = Vector3D.CrossProduct(back, right);
            // The camera's own transform turns its axes; transforming a Vector3D ignores
            // translation.
            if (camera.Transform != null)
            {
                Matrix3D m = camera.Transform.Value;
                back = m.Transform(back);
                right = m.Transform(right);
                up = m.Transform(up);
            }
            // Normalizing after the transform keeps the axes at unit length even when
            // LookDirection is not unit or the transform scales.
            back.Normalize();
            right.Normalize();
            up.Normalize();
        }
    }
}
