/*
 * Represents one anchor of a curve, with optional FrontPoint and AfterPoint handle points that are
 * SWCurvePoint objects themselves. Coordinates, type, handles and angle raise change notifications
 * when set. SWCurveShape reads the handles as Bezier control points: FrontPoint shapes the segment
 * arriving at the anchor, and AfterPoint shapes the segment leaving it. Clone copies the anchor
 * together with its handles. ResetValue pulls values from another point into this one while
 * keeping this object's handle instances.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Enumerates;
using System;
using System.Windows;

namespace TalmeRen.Entity.Elements.Point
{
    public class SWCurvePoint : NotificationObject
    {
        private Guid id;
        private double dblX;
        private double dblY;
        private SWCurvePointType type;
        private SWCurvePoint frontPoint;
        private SWCurvePoint afterPoint;
        private double dblAngle;

        public Guid ID
        {
            // ID raises no change notification, unlike the coordinates and handles.
            get { return this.id; }
            set { this.id = value; }
        }

        public double DblX
        {
            get { return this.dblX; }
            set
            {
                this.dblX = value;
                this.RaisePropertyChanged("DblX");
            }
        }

        public double DblY
        {
            get { return this.dblY; }
            set
            {
                this.dblY = value;
                this.RaisePropertyChanged("DblY");
            }
        }

        public SWCurvePointType Type
        {
            get { return this.type; }
            set
            {
                this.type = value;
                this.RaisePropertyChanged("Type");
            }
        }

        public SWCurvePoint FrontPoint
        {
            get { return this.frontPoint; }
            set
            {
                this.frontPoint = value;
                this.RaisePropertyChanged("FrontPoint");
            }
        }

        public SWCurvePoint AfterPoint
        {
            get { return this.afterPoint; }
            set
            {
                this.afterPoint = value;
                this.RaisePropertyChanged("AfterPoint");
            }
        }

        /// <summary>
        /// 前一个线段和后一夹角，用于关联角度
        /// </summary>
        public double DblAngle
        {
            get
            {
                return this.dblAngle;
            }
            set
            {
                this.dblAngle = value;
                this.RaisePropertyChanged("DblAngle");
            }
        }

        public SWCurvePoint()
            : base()
        {
            // Each new point gets a fresh ID, but Clone keeps the source's ID, so a clone and its
            // source share one.
            this.ID = Guid.NewGuid();
        }

        public SWCurvePoint Clone()
        {
            // MemberwiseClone alone would leave both points sharing the same handle objects, so
            // each non-null handle is cloned again. The handles' own handles are cloned the same
            // way through recursion, and every ID is kept.
            var result = this.MemberwiseClone() as SWCurvePoint;
            if (this.frontPoint != null)
            {
                result.FrontPoint = this.frontPoint.Clone();
            }
            if (this.afterPoint != null)
            {
                result.AfterPoint = this.afterPoint.Clone();
            }
            return result;
        }

        public System.Windows.Point ToPoint()
        {
            // SWCurveShape.ToGeometry uses this to turn anchors and handles into WPF points.
            return new System.Windows.Point(this.dblX, this.dblY);
        }

        public void ResetValue(SWCurvePoint swPoint)
        {
            // Writes through the properties, so each assignment notifies listeners; Type and
            // DblAngle are not copied. Handle values go into this point's existing handle objects
            // rather than replacing them. A handle that is null here stays null. When a handle is
            // present here, the source must have one too, because the source's handle is read
            // without a check.
            this.ID = swPoint.ID;
            this.DblX = swPoint.DblX;
            this.DblY = swPoint.DblY;
            if (this.FrontPoint != null)
            {
                this.FrontPoint.ID = swPoint.FrontPoint.ID;
                this.FrontPoint.DblX = swPoint.FrontPoint.DblX;
                this.FrontPoint.DblY = swPoint.FrontPoint.DblY;
            }
            if (this.AfterPoint != null)
            {
                this.AfterPoint.ID = swPoint.AfterPoint.ID;
                this.AfterPoint.DblX = swPoint.AfterPoint.DblX;
                this.AfterPoint.DblY = swPoint.AfterPoint.DblY;
            }
        }
    }
}
