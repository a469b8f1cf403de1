/*
 * A 2D point with an ID, an angle stored both as int and as double, flags for showing the angle
 * and for its direction, and a font color. Everything except ID raises change notifications.
 * ToPoint converts to a WPF Point. CreateNewSwPoint copies values out to a new object, and
 * ResetValue copies values in from another one.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Enumerates;
using System;
using System.Windows;

namespace TalmeRen.Entity.Elements.Point
{
    public class SWPoint : NotificationObject
    {
        private Guid id;
        private double dblX;
        private double dblY;
        /// <summary>
        /// Nothing in this class keeps intAngle and dblAngle in step; each is set on its own.
        /// </summary>
        private int intAngle;
        private double dblAngle;
        private bool isShowAngle;
        private bool clockwise;
        private string strFontColor;

        public SWPoint()
        {
            // Both constructors give a fresh ID, show the angle and set clockwise to true. The
            // Point overload also takes its coordinates from the argument.
            this.id = Guid.NewGuid();
            this.isShowAngle = true;
            this.ClockWise = true;
        }

        public SWPoint(System.Windows.Point point)
        {
            this.id = Guid.NewGuid();
            this.isShowAngle = true;
            this.ClockWise = true;
            this.DblX = point.X;
            this.DblY = point.Y;
        }

        public Guid ID
        {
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

        /// <summary>
        /// 前一个线段和后一夹角，用于关联角度
        /// </summary>
        public int IntAngle
        {
            get { return this.intAngle; }
            set
            {
                this.intAngle = value;
                this.RaisePropertyChanged("IntAngle");
            }
        }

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

        /// <summary>
        /// 在实操演示的时候，是不是不显示角度，其他时候都是显示
        /// </summary>
        public bool IsShowAngle
        {
            get
            {
                return this.isShowAngle;
            }
            set
            {
                this.isShowAngle = value;
                this.RaisePropertyChanged("IsShowAngle");
            }
        }

        /// <summary>
        /// true 顺时针 false 反时针
        /// </summary>
        public bool ClockWise
        {
            get
            {
                return this.clockwise;
            }
            set
            {
                this.clockwise = value;
                this.RaisePropertyChanged("ClockWise");
            }
        }

        public string StrFontColor
        {
            get { return this.strFontColor; }
            set
            {
                this.strFontColor = value;
                this.RaisePropertyChanged("StrFontColor");
            }
        }

        public System.Windows.Point ToPoint()
        {
            return new System.Windows.Point(this.dblX, this.dblY);
        }

        public SWPoint CreateNewSwPoint()
        {
            // Sets private fields directly, so no notifications fire for them. The new point keeps
            // this point's ID in place of its own fresh one, and StrFontColor is left unset.
            return new SWPoint
            {
                id = this.id,
                dblX = this.dblX,
                dblY = this.dblY,
                intAngle = this.intAngle,
                dblAngle = this.dblAngle,
                isShowAngle = this.isShowAngle,
                ClockWise = this.ClockWise
            };
        }

        public void ResetValue(SWPoint swPoint)
        {
            // Copies the same values as CreateNewSwPoint, but through the properties, so listeners
            // bound to this point are notified of each changed value except ID. StrFontColor is
            // left as it was.
            this.ID = swPoint.ID;
            this.DblX = swPoint.DblX;
            this.DblY = swPoint.DblY;
            this.IntAngle = swPoint.IntAngle;
            this.DblAngle = swPoint.DblAngle;
            this.IsShowAngle = swPoint.IsShowAngle;
            this.ClockWise = swPoint.ClockWise;
        }
    }
}
