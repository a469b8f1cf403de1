/*
 * Draws a shape whose geometries are split into two groups. The "normal" group is painted with
 * Fill, and the other group is painted with a second brush chosen from the Fill colour. The
 * constructor decides the split: either a list of normal indices, or a flag saying whether only
 * the last geometry is normal (true) or every geometry but the last (false). Normal geometries are
 * drawn first, so where the groups overlap the second brush paints on top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using TalmeRen.Utilities;
using TalmeRen.Utilities.Bezier;
using TalmeRen.Enumerates;
using TalmeRen.Extension;
using TalmeRen.Interface;

namespace BribeRex.Controls.ExShapes.TeachingShape
{
    /// <summary>
    /// 包含多种颜色的形状
    /// </summary>
    public class MultiColorShape : TeachingShapeBase
    {
        /// <summary>
        /// Indices of geometries drawn with Fill. When set, it takes priority over the flag. Every
        /// index must exist in Geometries.
        /// </summary>
        List<int> _normalColorGeometryIndexList;
        /// <summary>
        /// 最后一个Geometry是否是默认的颜色（即用形状的填充颜色画出来）
        /// </summary>
        bool? _isLastGmtryDefaultFillColor;
        /// <summary>
        /// Selects list mode; the flag stays null.
        /// </summary>
        public MultiColorShape(SWElementType type, List<int> normalColorGeometryIndexList):base(type)
        {
            _normalColorGeometryIndexList = normalColorGeometryIndexList;
        }
        /// <summary>
        /// Selects flag mode; the index list stays null.
        /// </summary>
        public MultiColorShape(SWElementType type, bool isLastGmtryDefaultFillColor)
            : base(type)
        {
            _isLastGmtryDefaultFillColor = isLastGmtryDefaultFillColor;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A shape with fewer than two geometries draws nothing at all, because this override
            // does not fall back to the base rendering.
            if (Geometries==null || Geometries.Count < 2)
            {
                return;
            }

            Pen pen =null;
            // Both groups share this pen, so outlines match whichever brush fills the geometry.
            pen = new Pen(Stroke, StrokeThickness);

            //绘制正常颜色
            if (_normalColorGeometryIndexList != null)
            {
                foreach (var normalColorIndex in _normalColorGeometryIndexList)
                {
                    drawingContext.DrawGeometry(Fill, pen, Geometries[normalColorIndex]);
                }
            }
            else if (_isLastGmtryDefaultFillColor != null)
            {
                if (_isLastGmtryDefaultFillColor.Value)
                {
                    drawingContext.DrawGeometry(Fill, pen, Geometries[Geometries.Count - 1]);
                }
                else
                {
                    for (int i = 0; i < Geometries.Count-1; i++)
                    {
                        drawingContext.DrawGeometry(Fill, pen, Geometries[i]);
                    }
                }
            }
            else
            {
                // With neither mode set there is no way to split the geometries, so nothing is
                // drawn.
                return;
            }
            //绘制突出不是正常颜色的区域
            Brush newColor;
            // For a solid brush, Fill.ToString() gives #AARRGGBB. After lowercasing, it is matched
            // against exact colours: fully transparent white stays transparent, each other listed
            // fill has a fixed partner colour, and any other brush gets #ff676767.
            if (Fill.ToString().ToLower() == "#00ffffff")
            {
                newColor = Brushes.Transparent;
            }
            else if (Fill.ToString().ToLower() == "#ffdbe6f4")
            {
                newColor = new BrushConverter().ConvertFromString("#ffeff6ff") as Brush;
            }
            else if (Fill.ToString().ToLower() == "#ffff5549")
            {
                newColor = new BrushConverter().ConvertFromString("#ffff9992") as Brush;
            }
            else if (Fill.ToString().ToLower() == "#ffffca29")
            {
                newColor = new BrushConverter().ConvertFromString("#ffffdf7f") as Brush;
            }
            else if (Fill.ToString().ToLower() == "#ff4e8ff3")
            {
                newColor = new BrushConverter().ConvertFromString("#ff95bcf8") as Brush;
            }
            else
            {
                newColor = new BrushConverter().ConvertFromString("#ff676767") as Brush;
            }

            // Example: with 4 geometries and the list [0,2], geometries 0 and 2 got Fill above,
            // and 1 and 3 get newColor here.
            if (_normalColorGeometryIndexList != null)
            {
                //绘制不正常的区域
                for (int i = 0; i <= Geometries.Count - 1; i++)
                {
                    if (!_normalColorGeometryIndexList.Contains( i))
                    {
                        drawingContext.DrawGeometry(newColor, pen, Geometries[i]);
                    }
                }
            }
            else if (_isLastGmtryDefaultFillColor !=null)
            {
                if (_isLastGmtryDefaultFillColor.Value)
                {
                    // Flag true: every geometry except the last gets newColor. With 3 geometries,
                    // 0 and 1 are drawn here and 2 was already drawn with Fill.
                    for (int i = 0; i <= Geometries.Count - 2; i++)
                    {
                        drawingContext.DrawGeometry(newColor, pen, Geometries[i]);
                    }
                }
                else
                {
                    // Flag false: only the last geometry gets newColor.
                    drawingContext.DrawGeometry(newColor, pen, Geometries[Geometries.Count-1]);
                }
            }
        }
    }
}
