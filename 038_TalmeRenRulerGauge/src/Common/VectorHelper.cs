using System;

namespace TalmeRen.RulerGauge.Common
{
    /// <summary>
    /// A vector seen both as x and y and as length and angle (degrees, from the x axis towards the
    /// y axis, so clockwise on screen). Setting length keeps the angle and setting angle keeps the
    /// length.
    /// </summary>
    public class VectorHelper
    {
        public double x;
        public double y;

        public VectorHelper(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double length
        {
            get { return Math.Sqrt(x * x + y * y); }
            set { SetPolar(value, angle); }
        }

        public double angle
        {
            get { return Math.Atan2(y, x) * 180 / Math.PI; }
            set { SetPolar(length, value); }
        }

        private void SetPolar(double length, double angle)
        {
            double radian = angle * Math.PI / 180;
            x = length * Math.Cos(radian);
            y = length * Math.Sin(radian);
        }
    }
}
