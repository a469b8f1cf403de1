namespace TalmeRen.Utilities.ExEventArgs
{
    /// <summary>
    /// 形状类型
    /// </summary>
    public enum ShapeType
    {
        /// <summary>直线</summary>
        Line = 0,
        /// <summary>箭头</summary>
        ArrowLine = 1,
        /// <summary>多边形</summary>
        Polygon = 2,
        /// <summary>圆</summary>
        Circle = 3,
        /// <summary>椭圆</summary>
        Ellipse = 4,
        /// <summary>正方形</summary>
        Square = 5,
        /// <summary>矩形</summary>
        Rectangle = 6,
        Other = 7,
        Right = 8,
        Loop = 9,
        Close = 10,
        Open = 11,
        WriteDeleted = 12,
        Loscillation = 13,
        Rscillation = 14,
        // Names other parts use for the members above.
        Arrow = ArrowLine,
        Left = ArrowLine,
    }
}
