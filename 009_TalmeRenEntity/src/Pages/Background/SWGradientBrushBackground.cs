/*
 * Two-stop gradient background with start and end colors, their offsets, a gradient kind and an
 * integer angle; each setter raises a change notification. The constructor tags the type as
 * GradientBrush. Clone, inherited from SWBackground, copies all of these fields, since each is a
 * value type.
 */
using System.Windows.Media;
using TalmeRen.Enumerates;
namespace TalmeRen.Entity.Pages.Background
{
    public class SWGradientBrushBackground : SWBackground
    {
        private Color startColor;
        private Color endColor;
        /// <summary>
        /// Offsets and angle are stored as given; nothing here limits them to a range.
        /// </summary>
        private double startOffset;
        private double endOffset;
        private SWGradientType gradientType;
        public SWGradientBrushBackground()
        {
            SwBackgroundType = SWBackgroundType.GradientBrush;
        }

        public Color StartColor
        {
            get { return startColor; }
            set
            {
                startColor = value;
                RaisePropertyChanged("StartColor");
            }
        }

        public Color EndColor
        {
            get { return endColor; }
            set
            {
                endColor = value;
                RaisePropertyChanged("EndColor");
            }
        }

        public double StartOffset
        {
            get { return startOffset; }
            set
            {
                startOffset = value;
                RaisePropertyChanged("StartOffset");
            }
        }

        public double EndOffset
        {
            get { return endOffset; }
            set
            {
                endOffset = value;
                RaisePropertyChanged("EndOffset");
            }
        }

        public SWGradientType GradientType
        {
            get { return gradientType; }
            set
            {
                gradientType = value;
                RaisePropertyChanged("GradientType");
            }
        }

        /// <summary>
        /// Angle is an int, so fractional angles cannot be stored; casting a double such as 22.5
        /// into it truncates it to 22.
        /// </summary>
        private int angle;
        public int Angle {
            get { return angle; }
            set {
                angle = value;
                RaisePropertyChanged("Angle");
            }
        }
    }

}
