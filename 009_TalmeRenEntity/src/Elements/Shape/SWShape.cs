/*
 * Base for shapes that contain text. On top of SWMaskableElement it adds a point offset, a mirror
 * flag, a dotted style and an SWText, each raising change notifications when set.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Enumerates;
using System.Windows;

namespace TalmeRen.Entity.Elements.Shape
{
    public class SWShape : SWMaskableElement
    {
        private double dblOffsetPoint;
        private bool isMirror;
        private SWDottedStyle swDottedStyle;
        private SWText swText;

        public SWShape()
            : base()
        {
            // Starts with thickness 2 and vertically centered text. The cube and custom shape
            // constructors then replace this text with a new SWText of their own.
            this.IntStrokeThickness = 2;
            this.swText = new SWText();
            this.swText.ContentVerticalAlignment = VerticalAlignment.Center;
            this.StrTypeName = "形状";
        }

        /// <summary>
        /// 绘制出图形的点在某一方向的偏移量，用作绘制不同类型的图形，相对角度为顺时针，自然垂直为0度
        /// </summary>
        public double DblOffsetPoint
        {
            get { return dblOffsetPoint; }
            set
            {
                dblOffsetPoint = value;
                this.RaisePropertyChanged("DblOffsetPoint");
            }
        }

        public bool IsMirror
        {
            get { return isMirror; }
            set
            {
                isMirror = value;
                this.RaisePropertyChanged("IsMirror");
            }
        }

        public SWDottedStyle SwDottedStyle
        {
            get { return swDottedStyle; }
            set
            {
                swDottedStyle = value;
                this.RaisePropertyChanged("SwDottedStyle");
            }
        }

        public SWText SwText
        {
            get { return swText; }
            set
            {
                swText = value;
                this.RaisePropertyChanged("SwText");
            }
        }

        public override SWElement Clone(bool newID = true)
        {
            // Subclasses that call MemberwiseClone in their own Clone, as the cube, curve and
            // custom shapes do, do not run this method, so each of them clones SwText itself.
            var result = base.MemberwiseClone() as SWShape;
            // The text is cloned with true even when newID is false, so the copy's text always
            // gets new IDs; swText must be non-null.
            result.swText = this.swText.Clone(true) as SWText;
            result.SetANewID(newID);
            return result;
        }
    }
}
