/*
 * Draws one cached image into RecPosition over the adorned element, faded by DblOpacity; the pen
 * is transparent with zero width and takes no part in drawing.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using TalmeRen.Common;

namespace TalmeRen.Game.BAL.Adorners
{
    public class PairAdorner : Adorner
    {
        /// <summary>
        /// 数据呈现区域
        /// </summary>
        public Rect RecPosition { get; set; }

        /// <summary>
        /// 画笔
        /// </summary>
        Pen drawPen;

        /// <summary>
        /// Opacity applied to the drawn image, 0.5 by default; PairAdornerManager steps it up and
        /// down for temporary adorners and then calls the layer's Update so OnRender runs again.
        /// </summary>
        public double DblOpacity=0.5;

        public ImageSource imgSource;


        public PairAdorner(UIElement ele, string imgPath)
            : base(ele)
        {
            drawPen = new Pen(Brushes.Transparent, 0);
            imgSource = ImageResourceManager.Instance.GetImageSource(imgPath);

        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.PushOpacity(DblOpacity);
            
            drawingContext.DrawImage(imgSource, RecPosition);
        }
    }
}
