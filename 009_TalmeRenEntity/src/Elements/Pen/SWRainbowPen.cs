/*
 * Describes a freehand polyline element tagged with the Rainbow element type. It stores its points
 * in a WPF PointCollection and defaults to stroke thickness 2.
 */
using Newtonsoft.Json;
using System.Linq;
using System.Windows;
using TalmeRen.Enumerates;
using System.Windows.Ink;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Pen
{
    public class SWRainbowPen : SWElement
    {
        public SWRainbowPen()
            : base()
        {
            this.SwElementType = SWElementType.Rainbow;
            this.IntStrokeThickness = 2;
            this.StrTypeName = "彩虹笔";
            this.PolylinePoints = new PointCollection();
        }

        public PointCollection PolylinePoints { get; set; }

        public override SWElement Clone(bool newID = true)
        {
            // WPF Point is a struct, so adding each point to a new collection gives the copy its
            // own coordinates. Moving a point in the copy leaves the original's line unchanged.
            var result = this.MemberwiseClone() as SWRainbowPen;
            if (this.PolylinePoints.Any())
            {
                result.PolylinePoints = new PointCollection();
                foreach (System.Windows.Point p in this.PolylinePoints)
                {
                    result.PolylinePoints.Add(p);
                }
            }
            result.SetANewID(newID);
            return result;
        }
    }
}
