/*
 * A Thumb that holds an SWPoint and chooses its template once, in the constructor. A start point
 * uses StartPointThumbTemplate, and any other point uses PointThumbTemplate.
 */
using System.Runtime.Serialization.Formatters;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TalmeRen.Entity.Elements.Point;

namespace BribeRex.Controls.Thumns
{
    public class PointThumb : Thumb
    {
        public SWPoint SwPoint { get; set; }

        /// <summary>
        /// 曲线的点的构造函数
        /// </summary>
        /// <param name="swPoint"></param>
        public PointThumb(SWPoint swPoint, bool isStartPoint=false)        
        {
            if (isStartPoint)
            {
                this.Template = (System.Windows.Controls.ControlTemplate)this.FindResource("StartPointThumbTemplate");
                // The start point gets the highest possible z-index, so it draws above the other
                // children of the same panel, including overlapping point thumbs.
                Panel.SetZIndex(this, int.MaxValue);                
            }
            else
            {
                this.Template = (System.Windows.Controls.ControlTemplate)this.FindResource("PointThumbTemplate");                
            }           

            SwPoint = swPoint;
        }        
    }
}
