/*
 * A shape for a flat cube drawing that starts with stroke thickness 2 and vertically centered
 * text. It has an optional SWCubePointRates holding eight double arrays of point rates.
 */
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Enumerates;
using System;
using System.Windows;
namespace TalmeRen.Entity.Elements.Shape
{
    public class SWCube2DShape : SWShape
    {
        public SWCube2DShape()
            : base()
        {
            this.IntStrokeThickness = 2;
            this.SwText = new SWText();
            this.SwText.ContentVerticalAlignment = VerticalAlignment.Center;
            this.StrTypeName = "立方体";
        }

        public SWCubePointRates SwCubePointRates { get; set; }

        public override SWElement Clone(bool newID = true)
        {
            var result = base.MemberwiseClone() as SWCube2DShape;
            // SwText is always cloned with true, so the text gets new IDs even when newID is
            // false. SwText must be non-null here.
            result.SwText = this.SwText.Clone(true) as SWText;
            // SwCubePointRates is null after construction because the constructor never sets it.
            result.SwCubePointRates = SwCubePointRates == null ? null : SwCubePointRates.Clone();
            result.SetANewID(newID);
            return result;
        }
    }

    [Serializable]
    public class SWCubePointRates
    {
        public double[] TopPointRate { get; set; }

        public double[] LeftPoint1Rate { get; set; }

        public double[] LeftPoint2Rate { get; set; }

        public double[] VirtualPointRate { get; set; }

        public double[] RightPoint1Rate { get; set; }

        public double[] RightPoint2Rate { get; set; }


        public double[] RightPoint3Rate { get; set; }


        public double[] RightPoint4Rate { get; set; }


        public SWCubePointRates Clone()
        {
            // The whole copy is delegated to Utilities.ObjectCopier.Clone. The class is marked
            // Serializable.
            return Utilities.ObjectCopier.Clone(this);
        }
    }
}
