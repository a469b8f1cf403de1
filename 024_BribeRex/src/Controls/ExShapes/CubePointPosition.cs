using System.Windows;

namespace BribeRex.Controls.ExShapes
{
  /// <summary>
  /// Cuboid位置点
  /// </summary>
  public struct CubePointPosition
  {
    /// <summary>
    /// 顶点
    /// </summary>
    public Point TopPoint { get; set; }

    /// <summary>
    /// 左侧点1
    /// </summary>
    public Point LeftPoint1 { get; set; }

    /// <summary>
    /// 左侧点2
    /// </summary>
    public Point LeftPoint2 { get; set; }

    /// <summary>
    /// 虚拟点
    /// </summary>
    public Point VirtualPoint { get; set; }

    /// <summary>
    /// 右侧点1
    /// </summary>
    public Point RightPoint1 { get; set; }

    /// <summary>
    /// 右侧点2
    /// </summary>
    public Point RightPoint2 { get; set; }

    /// <summary>
    /// 右侧点3
    /// </summary>
    public Point RightPoint3 { get; set; }

    /// <summary>
    /// 右侧点4
    /// </summary>
    public Point RightPoint4 { get; set; }
  }
}
