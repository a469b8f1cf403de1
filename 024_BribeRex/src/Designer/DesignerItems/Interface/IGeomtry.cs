using System.Windows;
using TalmeRen.Entity.Elements.Point;

namespace BribeRex.Designer.DesignerItems.Interface
{
    /// <summary>
    /// 几何工具接口
    /// </summary>
    public interface IGeomtry
    {
        /// <summary>
        /// 添加点
        /// </summary>
        /// <param name="swPoint">点对象</param>
        void AddPoint(SWPoint swPoint);

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="drawingPoint">当前绘制点</param>
        void Drawing(Point drawingPoint);

        /// <summary>
        /// 结束绘制
        /// </summary>
        void EndDrawing();

        /// <summary>
        /// 转换点使之对应设置
        /// </summary>
        /// <param name="offsetX">偏移位置X</param>
        /// <param name="offsetY">偏移位置Y</param>
        /// <param name="rotate">位置角度</param>
        void TransformPoint(double offsetX, double offsetY, double rotate);

        /// <summary>
        /// 初始化角度
        /// </summary>
        void InitAngular();
    }
}
