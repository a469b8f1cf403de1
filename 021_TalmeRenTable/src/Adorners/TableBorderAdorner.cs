/*
 * Draws the handle for resizing a whole table and records the size. The constructor puts the
 * handle at the table's bottom-right corner. Each OnRender builds a rectangle from the origin to
 * the handle, draws it with the handle beside it, and writes its size into the TableSizeResult
 * held in Result.
 */
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Table.Drag.Results;
using TalmeRen.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TalmeRen.Table.Adorners
{
    /// <summary>
    /// 表格边框拖拽
    /// </summary>
    public class TableBorderAdorner : TableAdorner
    {
        /// <summary>
        /// 装饰图形尺寸
        /// </summary>
        private Size visualSize;
        /// <summary>
        /// 装饰画刷
        /// </summary>
        private readonly Brush visualBrush;
        /// <summary>
        /// 装饰边框填充色画刷
        /// </summary>
        private SolidColorBrush fillColor;
        /// <summary>
        /// 拖拽结果
        /// </summary>
        private TableSizeResult sizeResult => Result as TableSizeResult;

        /// <summary>
        /// 构造装饰
        /// </summary>
        /// <param name="adornedElement">装饰元素</param>
        /// <param name="visual">拖拽图形</param>
        /// <param name="visualSize">装饰图形尺寸</param>
        public TableBorderAdorner(Table adornedElement, Brush visual, Size visualSize)
            : base(adornedElement)
        {
            // Result must stay a TableSizeResult, because sizeResult casts it and OnRender writes
            // through it.
            Result = new TableSizeResult();

            this.adornedElement = adornedElement;
            this.visualSize = visualSize;
            this.visualBrush = visual;

            fillColor = ColorHelper.ConvertToSolidColorBrush("#3300A2FF");
            strokeColor = ColorHelper.ConvertToSolidColorBrush("#CC008BFF");
            borderThickness = (this.adornedElement.DataContext as SWTable).Theme.BorderThickness+2;

            //初始化装饰图形的位置在表格右下角
            MousePos = new Point(this.adornedElement.ActualWidth + visualSize.Width / 2, this.adornedElement.ActualHeight + visualSize.Height / 2);
        }
        /// <summary>
        /// 绘制拖拽装饰
        /// </summary>
        /// <param name="drawingContext">绘图上下文</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Point startPoint = new Point(0, 0);

            // Each coordinate is clamped to at least 50, so dragging up or left past that keeps a
            // 50 by 50 minimum area.
            Point endPoint = new Point(Math.Max(MousePos.X - visualSize.Width / 2, 50), Math.Max(MousePos.Y - visualSize.Height / 2, 50));

            //绘制拖拽区域
            drawingContext.DrawRectangle(fillColor, new Pen(strokeColor, borderThickness), new Rect(startPoint, endPoint));

            //绘制装饰元素
            var rect = new Rect(new Point(endPoint.X,endPoint.Y), visualSize);

            drawingContext.DrawRectangle(visualBrush, new Pen(), rect);

            // The size is stored during rendering, so Result changes when the adorner is redrawn,
            // not when the mouse moves.
            sizeResult.Size = new Size(endPoint.X, endPoint.Y);
        }
    }
}
