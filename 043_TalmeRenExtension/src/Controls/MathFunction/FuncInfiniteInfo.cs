/*
 * Holds a minimum and maximum x value and a dictionary from WPF points to doubles.
 */
using System.Collections.Generic;
using System.Windows;

namespace TalmeRen.Extension.Controls.MathFunction
{
    public class FuncInfiniteInfo
    {
        public double dXMin;
        public double dXMax;
        public Dictionary<Point, double> xRange;
    }
}
