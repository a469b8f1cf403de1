using System;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.Utilities.ExEventArgs
{
    /// <summary>
    /// 图形识别触发事件
    /// </summary>
    public class ShapeRecognitionHandleEventArgs
    {
        /// <summary>
        /// 图型集合
        /// </summary>
        public Geometry Geometry { get; set; }


        /// <summary>
        /// 笔尖大小
        /// </summary>
        public double PenSize { get; set; }


        /// <summary>
        /// 颜色
        /// </summary>
        public Color PenColor { get; set; }

        /// <summary>
        /// 图形类别
        /// </summary>
        public ShapeType Type { get; set; }

        /// <summary>
        /// 起始点
        /// </summary>
        public System.Windows.Point StartPoint { get; set; }

        /// <summary>
        /// 终止点
        /// </summary>
        public System.Windows.Point EndPoint { get; set; }


        /// <summary>
        /// 矩形
        /// </summary>
        public System.Windows.Rect Bounds { get; set; }


        /// <summary>
        /// 所有触发该函数请使用该构造函数
        /// </summary>
        /// <param name="geometry">图形集合</param>
        /// <param name="penSize">笔尖大小</param>
        /// <param name="penColor">颜色</param>
        /// <param name="bounds">矩形</param>
        /// <param name="shapeType">图形类别</param>
        public ShapeRecognitionHandleEventArgs(Geometry geometry, double penSize, Color penColor, Rect bounds, ShapeType shapeType)
        {
            // This form leaves StartPoint and EndPoint at (0,0). A zero point cannot be told apart
            // from an unset one.
            this.Geometry = geometry;
            this.PenSize = penSize;
            this.PenColor = penColor;
            this.Bounds = bounds;
            this.Type = shapeType;
        }


        /// <summary>
        /// This form leaves Geometry null, which is the only sign that tells it apart from the
        /// geometry form.
        /// </summary>
        public ShapeRecognitionHandleEventArgs(Point startPoint, Point endPoint, double penSize, Color penColor, Rect bounds, ShapeType type)
        {
            this.StartPoint = startPoint;
            this.EndPoint = endPoint;
            this.PenSize = penSize;
            this.PenColor = penColor;
            this.Bounds = bounds;
            this.Type = type;
        }

    }
}
