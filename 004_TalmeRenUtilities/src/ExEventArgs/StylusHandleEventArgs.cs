/*
 * Event data for stylus and ink notifications. Its many constructors each fill a different subset:
 * a device id, a down identifier, points, a stroke, a renderer or a message. DeviceId and Point
 * are nullable, so a handler can tell whether they were supplied. DeviceId has a private setter,
 * so only the constructors that take deviceId can set it. Other reference members stay null and
 * DownID stays Guid.Empty unless they are set.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Ink;
using System.Windows.Media;

namespace TalmeRen.Utilities.ExEventArgs
{
    /// <summary>
    /// 笔停止触发事件
    /// </summary>
    public class StylusHandleEventArgs : EventArgs
    {
        public StylusHandleEventArgs()
        { }
        /// <summary>
        /// Settable only through the property; no constructor takes it.
        /// </summary>
        public object Obj { get; set; }

        /// <summary>
        /// DeviceId becomes non-null only here and in the other constructors that take deviceId.
        /// </summary>
        public StylusHandleEventArgs(int deviceId)
        {
            DeviceId = deviceId;
        }

        public StylusHandleEventArgs(Guid downId)
        {
            this.DownID = downId;
        }

        public StylusHandleEventArgs(Guid downId, PointCollection lstPoint)
        {
            this.DownID = downId;
            this.LstPoint = lstPoint;
        }

        public StylusHandleEventArgs(Stroke stroke, Guid downId)
        {
            this.DownID = downId;
            this.PenStroke = stroke;
        }

        /// <summary>
        /// The point may itself be null, which leaves Point as null.
        /// </summary>
        public StylusHandleEventArgs(Point? point)
        {
            this.Point = point;
        }

        public StylusHandleEventArgs(int deviceId, Point? point)
        {
            DeviceId = deviceId;
            this.Point = point;
        }


        /// <summary>
        /// Message is set only here or through its property.
        /// </summary>
        public StylusHandleEventArgs(int deviceId, string message)
        {
            DeviceId = deviceId;
            Message = message;
        }


        public StylusHandleEventArgs(DynamicRenderer sender)
        {
            this.Renderer = sender;
        }
        public StylusHandleEventArgs(int deviceId, DynamicRenderer sender)
        {
            DeviceId = deviceId;
            this.Renderer = sender;
        }

        #region 用于安直线切割

        /// <summary>
        /// Filled only by the constructor that also takes drawing attributes, or by direct
        /// assignment.
        /// </summary>
        public StylusPointCollection LstStylusPoint
        { get; set; }
        #endregion

        public PointCollection LstPoint
        { get; set; }

        public DrawingAttributes DrawingAttributes
        { get; set; }

        #region DynamicRenderer对象
        public DynamicRenderer Renderer
        { get; set; }

        #endregion

        /// <summary>
        /// Bundles stylus points with their drawing attributes; DeviceId stays null.
        /// </summary>
        public StylusHandleEventArgs(Guid downId, StylusPointCollection lstStylusPoint, DrawingAttributes drawingAttributes)
        {
            this.DownID = downId;
            this.LstStylusPoint = lstStylusPoint;
            DrawingAttributes = drawingAttributes;
        }

        /// <summary>
        /// 用于缓存键盘事件
        /// </summary>
        public int? DeviceId { get; private set; }


        /// <summary>
        /// 用于删除特定点
        /// </summary>
        public Guid DownID { get; set; }

        /// <summary>
        /// 用于相关点的判断
        /// </summary>
        public Stroke PenStroke { get; set; }

        /// <summary>
        /// Null means no position was supplied.
        /// </summary>
        public Point? Point { get; set; }

        public string Message { get; set; }
    }
}
