/*
 * A polygon shape with two adjustable values that raise change notifications: DblInnerRadius
 * starts at 1 and DblPointCount starts at 6. The constructor also sets stroke thickness 2,
 * vertically centered text and the CustomShape element type.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Enumerates;
using System.Windows;

namespace TalmeRen.Entity.Elements.Shape
{
    public class SWCustomShape : SWShape
    {
        private double dblInnerRadius = 1;
        private double dblPointCount = 6;

        public SWCustomShape()
            : base()
        {
            this.IntStrokeThickness = 2;
            this.SwText = new SWText();
            this.SwText.ContentVerticalAlignment = VerticalAlignment.Center;
            this.SwElementType = SWElementType.CustomShape;
            this.StrTypeName = "多边形";
        }

        /// <summary>
        /// 所有点距离几何中心点的比值
        /// </summary>
        public double DblInnerRadius
        {
            get { return dblInnerRadius; }
            set
            {
                dblInnerRadius = value;
                this.RaisePropertyChanged("DblInnerRadius");
            }
        }

        public double DblPointCount
        {
            get { return dblPointCount; }
            set
            {
                dblPointCount = value;
                this.RaisePropertyChanged("DblPointCount");
            }
        }

        public override SWElement Clone(bool newID = true)
        {
            // The two doubles come across with MemberwiseClone. Only SwText needs its own copy,
            // made with true so it always gets new IDs.
            var result = base.MemberwiseClone() as SWCustomShape;
            result.SwText = this.SwText.Clone(true) as SWText;
            result.SetANewID(newID);
            return result;
        }
    }
}
