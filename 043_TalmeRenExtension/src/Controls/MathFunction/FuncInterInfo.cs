/*
 * Holds a minimum and maximum x value, a list of points, a repositioning flag, and points mapped
 * to IntersectionPoint entries.
 */
using System.Collections.Generic;
using System.Windows;

namespace TalmeRen.Extension.Controls.MathFunction
{
    public class FuncInterInfo
    {
        public double dXMin;
        public double dXMax;
        public List<Point> allPoints;
        public bool bNeedRepos;
        public Dictionary<Point, IntersectionPoint> valuePoints;
    }
}
