/*
 * Builds WPF rotation animations for either a 3D model or a camera. Each constructor gives the
 * target a RotateTransform3D at angle 0 about the given axis and center. For a model it replaces
 * the transform; for a camera it appends the rotation to a Transform3DGroup. AddTransform can
 * later wrap a Model3D's transform in a group and set bGroup. CreateAnimation and
 * CreateReversAnimation then build DoubleAnimations between fromangle and toangle, targeted by the
 * stored name, and append them to one shared list. CleanUpAnimationTransform and RemoveAnimation
 * empty that list, and the name must resolve in the name scope the Storyboard uses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Extension.Controls.Geometry3D
{
    public class AnimationInfo
    {
        /// <summary>
        /// Rotation parameters shared by every animation this instance builds; fromangle and
        /// toangle are the endpoints, in degrees, of AxisAngleRotation3D.Angle.
        /// </summary>
        public Vector3D axis;
        public Point3D center;
        public double toangle;
        public double fromangle = 0;
        /// <summary>
        /// Holds a Model3D or a Camera depending on the constructor used; AddTransform and
        /// CleanUpAnimationTransform act only when it is a Model3D.
        /// </summary>
        public object model;

        /// <summary>
        /// Property path used when bGroup is false; it is resolved relative to the element
        /// registered under name.
        /// </summary>
        public string propertypath;
        public double duration
        {
            get;
            protected set;
        }
        public string name
        {
            get;
            protected set;
        }
        /// <summary>
        /// Returns the live list rather than a copy, so it reflects later appends and clears.
        /// </summary>
        public List<DoubleAnimation> timeline
        {
            get
            {
                return _animation;
            }
        }

        private List<DoubleAnimation> _animation = new List<DoubleAnimation>();

        /// <summary>
        /// Set by a successful AddTransform and cleared by CleanUpAnimationTransform; while set,
        /// the create methods animate every child of the model's Transform3DGroup instead of using
        /// propertypath.
        /// </summary>
        private bool bGroup = false;
        /// <summary>
        /// Replaces the model's current Transform outright with a single rotation at angle 0, so
        /// any transform the model had before is lost; only the animation moves the angle away from
        /// 0.
        /// </summary>
        public AnimationInfo(Vector3D rotateAxis, Point3D rotateCenter, double rotateAngle, Model3D rotateModel, string rotateName, string rotatePath, double rotateFrom = 0)
        {
            axis = rotateAxis;
            center = rotateCenter;
            toangle = rotateAngle;
            fromangle = rotateFrom;
            model = rotateModel;
            propertypath = rotatePath;
            name = rotateName;
            RotateTransform3D rotateTransform3D = new RotateTransform3D();
            AxisAngleRotation3D rotate = new AxisAngleRotation3D(axis, 0);
            rotateTransform3D.Rotation = rotate;
            rotateTransform3D.CenterX = center.X;
            rotateTransform3D.CenterY = center.Y;
            rotateTransform3D.CenterZ = center.Z;
            rotateModel.Transform = rotateTransform3D;
        }

        /// <summary>
        /// Keeps the camera's existing transform: a non-group transform is cloned into a new
        /// Transform3DGroup as child 0 and the new rotation is appended after it. bGroup stays
        /// false, so animations for a camera use propertypath.
        /// </summary>
        public AnimationInfo(Vector3D rotateAxis, Point3D rotateCenter, double rotateAngle, Camera rotateModel, string rotateName, string rotatePath, double rotateFrom = 0)
        {
            axis = rotateAxis;
            center = rotateCenter;
            toangle = rotateAngle;
            fromangle = rotateFrom;
            RotateTransform3D rotateTransform3D = new RotateTransform3D();
            AxisAngleRotation3D rotate = new AxisAngleRotation3D(axis, 0);
            rotateTransform3D.Rotation = rotate;
            rotateTransform3D.CenterX = center.X;
            rotateTransform3D.CenterY = center.Y;
            rotateTransform3D.CenterZ = center.Z;
            model = rotateModel;
            propertypath = rotatePath;
            name = rotateName;
            if (!(rotateModel.Transform is Transform3DGroup))
            {
                Transform3D originalTransform = rotateModel.Transform.Clone();
                Transform3DGroup group = new Transform3DGroup();
                rotateModel.Transform = group;
                group.Children.Add(originalTransform);
            }

            Transform3DGroup g = rotateModel.Transform as Transform3DGroup;
            g.Children.Add(rotateTransform3D);

        }


        /// <summary>
        /// Returns false and changes nothing when model is a camera. After the first constructor
        /// the lone RotateTransform3D is cloned into a group, giving children [old rotation, new
        /// rotation]; a later call only appends. The new rotation has its own axis and center but
        /// shares fromangle and toangle when animated.
        /// </summary>
        public bool AddTransform(Vector3D rotateAxis, Point3D rotateCenter, double rotateAngle)
        {
            RotateTransform3D rotateTransform3D = new RotateTransform3D();
            AxisAngleRotation3D rotate = new AxisAngleRotation3D(rotateAxis, 0);
            rotateTransform3D.Rotation = rotate;
            rotateTransform3D.CenterX = rotateCenter.X;
            rotateTransform3D.CenterY = rotateCenter.Y;
            rotateTransform3D.CenterZ = rotateCenter.Z;

            Model3D rModel = model as Model3D;
            if(rModel != null)
            {
                if (!(rModel.Transform is Transform3DGroup))
                {
                    Transform3D originalTransform = rModel.Transform.Clone();
                    Transform3DGroup group = new Transform3DGroup();
                    rModel.Transform = group;
                    group.Children.Add(originalTransform);
                }
                Transform3DGroup g = rModel.Transform as Transform3DGroup;

                g.Children.Add(rotateTransform3D);
                bGroup = true;
                return true;
            }            
            return false;
        }

        /// <summary>
        /// Appends to the shared list, so two calls without RemoveAnimation return both sets. In
        /// group mode there is one animation per child, with a path built from the child's index:
        /// two children give Transform.Children[0].Rotation.Angle and
        /// Transform.Children[1].Rotation.Angle. dStartTime delays BeginTime by that many seconds,
        /// and HoldEnd keeps the end angle after the run.
        /// </summary>
        public List<DoubleAnimation> CreateAnimation(double dDuration, double dStartTime = 0d)
        {
            if (bGroup)
            {
                Model3D rModel = model as Model3D;
                Transform3DGroup g = rModel.Transform as Transform3DGroup;
                foreach (RotateTransform3D r in g.Children)
                {
                    DoubleAnimation animation = new DoubleAnimation(fromangle, toangle, new Duration(TimeSpan.FromSeconds(dDuration)), FillBehavior.HoldEnd);
                    animation.BeginTime = TimeSpan.FromSeconds(dStartTime);
                    int index = g.Children.IndexOf(r);
                    string szPath = "Transform.Children[" + index.ToString() + "].Rotation.Angle";
                    Storyboard.SetTargetName(animation, this.name);
                    Storyboard.SetTargetProperty(animation, new PropertyPath(szPath));

                    _animation.Add(animation);
                }
            }
            else
            {
                DoubleAnimation animation = new DoubleAnimation(fromangle, toangle, new Duration(TimeSpan.FromSeconds(dDuration)), FillBehavior.HoldEnd);
                animation.BeginTime = TimeSpan.FromSeconds(dStartTime);
                Storyboard.SetTargetName(animation, this.name);
                Storyboard.SetTargetProperty(animation, new PropertyPath(propertypath));

                _animation.Add(animation);
            }
            
            return _animation;
        }

        /// <summary>
        /// Mirrors CreateAnimation with the endpoints swapped, running from toangle back to
        /// fromangle over the same targets.
        /// </summary>
        public List<DoubleAnimation> CreateReversAnimation(double dDuration, double dStartTime = 0d)
        {
            if (bGroup)
            {
                Model3D rModel = model as Model3D;
                Transform3DGroup g = rModel.Transform as Transform3DGroup;
                foreach (RotateTransform3D r in g.Children)
                {
                    DoubleAnimation animation = new DoubleAnimation(toangle, fromangle, new Duration(TimeSpan.FromSeconds(dDuration)), FillBehavior.HoldEnd);
                    animation.BeginTime = TimeSpan.FromSeconds(dStartTime);
                    int index = g.Children.IndexOf(r);
                    string szPath = "Transform.Children[" + index.ToString() + "].Rotation.Angle";
                    Storyboard.SetTargetName(animation, this.name);
                    Storyboard.SetTargetProperty(animation, new PropertyPath(szPath));

                    _animation.Add(animation);
                }
            }
            else
            {
                DoubleAnimation animation = new DoubleAnimation(toangle, fromangle, new Duration(TimeSpan.FromSeconds(dDuration)), FillBehavior.HoldEnd);
                animation.BeginTime = TimeSpan.FromSeconds(dStartTime);
                Storyboard.SetTargetName(animation, this.name);
                Storyboard.SetTargetProperty(animation, new PropertyPath(propertypath));

                _animation.Add(animation);
            }

            return _animation;
        }

        /// <summary>
        /// Resets a Model3D target to the identity transform, which removes the rotations and any
        /// group, and returns to propertypath mode; a camera's group is left in place. The list is
        /// emptied in both cases.
        /// </summary>
        public void CleanUpAnimationTransform()
        {
			if(model != null)
			{
				var m = model as Model3D;
                if(m != null)
                {
                    m.Transform = Transform3D.Identity;
                    bGroup = false;
                }				
			}
			
            _animation.Clear();
        }

        /// <summary>
        /// Drops the built animations but keeps the transforms, so the next create call targets the
        /// same structure.
        /// </summary>
        public void RemoveAnimation()
        {
            _animation.Clear();
        }
    }
}
