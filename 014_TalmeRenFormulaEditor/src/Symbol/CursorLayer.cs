/*
 * Draws the editing caret as a 2-unit vertical bar at a given x position, optionally with an
 * underline along the bottom of a given rectangle. Show stores the geometry and restarts a 530 ms
 * DispatcherTimer whose ticks toggle _blink and request a redraw. OnRender paints only while the
 * caret is visible and the blink phase is on. Hide stops the timer and clears the caret.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using TalmeRen.FormulaEditor.Utility;
using System.Windows.Media.TextFormatting;

namespace TalmeRen.FormulaEditor.Symbol
{
    /// <summary>
    /// 光标图层类
    /// </summary>
    public class CursorLayer : Layer
    {
        private bool _blink;
        private bool _isVisible;
        private Rect _caretRect;
        private double _locationX;
        private bool _showUnderline;

        private readonly DispatcherTimer _caretBlinkTimer;

        /// <summary>
        /// 光标颜色
        /// </summary>
        public Brush CaretBrush { get; set; }

        /// <summary>
        /// 默认构造
        /// </summary>
        public CursorLayer()
            : base(KnownLayer.Caret)
        {
            //定时器
            _caretBlinkTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(530) };
            // Every tick flips the phase and requests a redraw, so the caret alternates between
            // drawn and not drawn every 530 ms.
            _caretBlinkTimer.Tick += (c, d) =>
                                         {
                                             _blink = !_blink; //显隐效果
                                             InvalidateVisual();
                                         };
        }

        /// <summary>
        /// 显示光标
        /// </summary>
        /// <param name="locationX">根据不同类型设置不同的位置</param>
        /// <param name="caretRect"></param>
        /// <param name="showUnderline">是否显示下划线</param>
        public void Show(double locationX, Rect caretRect, bool showUnderline = true)
        {
            // Setting _blink to true makes the caret appear immediately at its new place rather
            // than possibly in an off phase.
            _blink = true;
            _isVisible = true;
            _caretRect = caretRect;
            _locationX = locationX;
            _showUnderline = showUnderline;

            // Stopping and then starting resets the interval, so the next toggle comes a full 530
            // ms after this call.
            _caretBlinkTimer.Stop();
            _caretBlinkTimer.Start();

            InvalidateVisual();
        }

        /// <summary>
        /// 关闭光标
        /// </summary>
        public void Hide()
        {
            // Calling Hide when the caret is already hidden does nothing, which avoids needless
            // stops and redraws.
            if (_isVisible)
            {
                _isVisible = false;

                _caretBlinkTimer.Stop();
                InvalidateVisual();
            }
        }

        /// <summary>
        /// 绘制光标
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (_isVisible && _blink)
            {
                // Falls back to black when no CaretBrush has been assigned.
                var brush = CaretBrush ?? Brushes.Black;
                //光标竖线,偏移2
                drawingContext.DrawLine(new Pen(brush, 2), new Point(_locationX + 2, _caretRect.Top + 2),
                                        new Point(_locationX + 2, _caretRect.Bottom - 2));

                if (_showUnderline)
                {
                    // The underline runs from the rectangle's left edge to 2 units past its right
                    // edge, 2 units above the bottom, level with the bar's lower end.
                    drawingContext.DrawLine(new Pen(brush, 2), new Point(_caretRect.Left, _caretRect.Bottom - 2),
                                            new Point(_caretRect.Left + _caretRect.Width + 2, _caretRect.Bottom - 2));
                }
            }
        }
    }
}
