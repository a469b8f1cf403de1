/*
 * Wraps WPF ink data as an SWElement that can be cloned: DrawingAttributes holds the pen's
 * appearance, such as color and size, and StylusPointCollection holds the sampled path.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TalmeRen.Enumerates;
using System.Windows;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Pen
{
    public class SWStroke : SWElement
    {
        private DrawingAttributes drawingAttributes;
        private StylusPointCollection stylusPoints;

        public DrawingAttributes DrawingAttributes
        {
            get { return this.drawingAttributes; }
            set { this.drawingAttributes = value; }
        }

        public StylusPointCollection StylusPoints
        {
            get { return this.stylusPoints; }
            set { this.stylusPoints = value; }
        }

        public SWStroke()
            : base()
        {

            this.StrTypeName = "墨迹";
        }

        public override SWElement Clone(bool newID = true)
        {
            // Both WPF objects are cloned rather than shared, so changing the copy's color or
            // points does not affect the original. Both must be non-null, because Clone is called
            // on each without a check.
            var result = this.MemberwiseClone() as SWStroke;
            result.DrawingAttributes = this.DrawingAttributes.Clone();
            result.StylusPoints = this.StylusPoints.Clone();
            result.SetANewID(newID);
            return result;
        }
    }
}
