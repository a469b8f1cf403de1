/*
 * Event data for eraser input on WPF ink. Each constructor fills only a subset of the properties.
 * The rest keep their defaults: null references, Guid.Empty for DownID, and zero Point and Size. A
 * handler therefore has to know which constructor the raiser used before it reads a value.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;

namespace TalmeRen.Utilities.ExEventArgs
{
    public class EraserHandleEventArgs : EventArgs
    {
      
        #region 笔画集合
        /// <summary>
        /// Null unless the points constructor was used or the property is set.
        /// </summary>
        public StylusPointCollection EraseingPoints
        { get; set; }
        #endregion

        #region RawStylusInput对象
        public RawStylusInput StylusInput
        { get; set; }
        #endregion

        #region 当前橡擦点
        public Point EraseingPoint
        { get; set; }
        #endregion

        #region 当前橡擦的大小
        public Size EraseingSize
        { get; set; }
        #endregion

        #region 点的ID
        /// <summary>
        /// Guid.Empty unless a constructor taking downID sets it.
        /// </summary>
        public Guid DownID
        { get; set; }
        #endregion

        #region DynamicRenderer对象
        public DynamicRenderer Renderer
        { get; set; }

        #endregion

        #region 构造函数
        public EraserHandleEventArgs()
        { }

        public EraserHandleEventArgs(Point point)
        {
            this.EraseingPoint = point;
        }

        public EraserHandleEventArgs(Point point, Size size)
        {
            this.EraseingPoint = point;
            this.EraseingSize = size;
        }
        /// <summary>
        /// The only constructor that fills both the identifier and the point with its size.
        /// </summary>
        public EraserHandleEventArgs(Guid downID, Point point, Size size)
        {
            this.DownID = downID;
            this.EraseingPoint = point;
            this.EraseingSize = size;
        }
        /// <summary>
        /// Leaves EraseingPoint and EraseingSize at their defaults and carries only the raw stylus
        /// data.
        /// </summary>
        public EraserHandleEventArgs(Guid downID, RawStylusInput stylusInput)
        {
            this.DownID = downID;
            this.StylusInput = stylusInput;

        }
        #endregion
        

        /// <summary>
        /// 例如，橡皮擦擦出来的点
        /// </summary>
        public EraserHandleEventArgs(Guid downID, StylusPointCollection points)
        {
            // Set only here or through the property.
            this.DownID = downID;
            this.EraseingPoints = points;
        }

    }
}
