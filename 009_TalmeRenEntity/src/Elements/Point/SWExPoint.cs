/*
 * Extends SWPoint with two flags, IsLinesHub and IsStressPoint, which raise change notifications,
 * and a list of SWLine objects attached to the point.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Enumerates;
using System.Collections.Generic;
using System.Windows;

namespace TalmeRen.Entity.Elements.Point
{
    public class SWExPoint : SWPoint
    {
        private bool isLinesHub;
        private bool isStressPoint;
        private List<SWLine> lstSwLinesHub;

        /// <summary>
        /// 该点是不是线Hub
        /// </summary>
        public bool IsLinesHub
        {
            get { return this.isLinesHub; }
            set
            {
                this.isLinesHub = value;
                this.RaisePropertyChanged("IsLinesHub");
            }
        }

        /// <summary>
        /// 该点是不是重音点
        /// </summary>
        public bool IsStressPoint
        {
            get { return this.isStressPoint; }
            set
            {
                this.isStressPoint = value;
                this.RaisePropertyChanged("IsStressPoint");
            }
        }

        public List<SWLine> LstSwLinesHub
        {
            // Created empty on first read. Its setter raises no notification.
            get
            {
                if (this.lstSwLinesHub == null)
                {
                    this.lstSwLinesHub = new List<SWLine>();
                }
                return this.lstSwLinesHub;
            }
            set { this.lstSwLinesHub = value; }
        }

        public SWExPoint CreateNewSwPoint()
        {
            // Builds a new SWExPoint with the same ID, coordinates, both angles, angle visibility
            // and both flags. Flags are set directly, so no notification fires for them. ClockWise
            // stays at the constructor's true, while StrFontColor and the hub line list are not
            // carried over. The new point therefore gets an empty list on first read.
            return new SWExPoint
           {
               ID = this.ID,
               DblX = this.DblX,
               DblY = this.DblY,
               IntAngle = this.IntAngle,
               DblAngle = this.DblAngle,
               IsShowAngle = this.IsShowAngle,
               isStressPoint = this.isStressPoint,
               isLinesHub = this.isLinesHub

           };
        }
    }
}
