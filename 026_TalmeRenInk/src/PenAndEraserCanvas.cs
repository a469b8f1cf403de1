/*
 * Ink canvas that builds a renderer for the chosen pen type and ties it to one shared
 * EraserHelper, so the same stylus can write or erase. CreateRenderer picks the renderer class and
 * nib shape for PenType. Each non-null renderer it returns is given the helper and has its
 * erase-start, erasing and erase-end events routed to it.
 */
using TalmeRen.Enumerates;
using TalmeRen.Ink.Helper;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;
namespace TalmeRen.Ink
{
    public class PenAndEraserCanvas:PenCanvas
    {

        /// <summary>
        /// 擦除助手
        /// </summary>
        protected EraserHelper eraserHelper;

        /// <summary>
        /// eraserHelper is created before InitData, so it already exists whenever CreateRenderer
        /// wires a renderer to it.
        /// </summary>
        public PenAndEraserCanvas(double penSize,Color penColor,SWOperationType operationType)
        {
            eraserHelper = new EraserHelper(this);
            InitData(penSize,penColor,operationType,string.Empty,null);
        }

        /// <summary>
        /// Left empty and without a call to base, so the base class touch-down handling does not
        /// run for this canvas.
        /// </summary>
        protected override void OnTouchDown(TouchEventArgs e)
        {
           
        }

        protected override PenRendererBase CreateRenderer()
        {
            PenAndEraserRenderer renderer = null;
            // Pen types with no case here leave renderer null, which is returned without any
            // eraser wiring.
            switch (PenType)
            {
                case SWOperationType.硬笔迹:
                    renderer = new PenAndEraserRenderer();
                    renderer.DrawingAttributes = new DrawingAttributes();
                    renderer.DrawingAttributes.Color = PenColor;
                    renderer.DrawingAttributes.StylusTip = StylusTip.Ellipse;
                    renderer.DrawingAttributes.Width = PenSize;
                    renderer.DrawingAttributes.Height = PenSize;
                    break;
                case SWOperationType.软笔迹:
                    renderer = new SoftPenAndEraserRenderer();
                    renderer.DrawingAttributes = new DrawingAttributes();
                    renderer.DrawingAttributes.Color = PenColor;
                    renderer.DrawingAttributes.StylusTip = StylusTip.Ellipse;
                    // The round nib is narrowed to 0.7 of its width and then turned 340 degrees,
                    // giving a slanted oval tip.
                    Matrix m = Matrix.Identity;
                    m.Scale(0.7, 1);
                    m.Rotate(340);
                    renderer.DrawingAttributes.StylusTipTransform = m;
                    renderer.DrawingAttributes.Width = PenSize;
                    renderer.DrawingAttributes.Height = PenSize;
                    break;
                case SWOperationType.荧光笔:
                    renderer = new HighlightPenAndEraserRenderer();
                    renderer.DrawingAttributes = new DrawingAttributes();
                    // The highlighter colour goes through the same GetOpacityColor(…, 0.7) step
                    // that HighlightPenRenderer applies when the colour changes.
                    renderer.DrawingAttributes.Color = TalmeRen.Utilities.ColorHelper.GetOpacityColor(PenColor, 0.7);
                    renderer.DrawingAttributes.StylusTip = StylusTip.Ellipse;
                    renderer.DrawingAttributes.Width = PenSize;
                    renderer.DrawingAttributes.Height = PenSize;
                    break;
                case SWOperationType.钢笔:
                    renderer = new FountainPenAndEraserRenderer();
                    renderer.DrawingAttributes = new DrawingAttributes();
                    renderer.DrawingAttributes.Color = PenColor;
                    renderer.DrawingAttributes.StylusTip = StylusTip.Rectangle;
                    renderer.DrawingAttributes.Width = PenSize;
                    // A rectangular nib one fifth as tall as it is wide, turned 60 degrees; for
                    // example, PenSize 10 gives a 10 by 2 tip.
                    renderer.DrawingAttributes.Height = PenSize / 5;
                    Matrix a = Matrix.Identity;
                    a.Rotate(60);
                    renderer.DrawingAttributes.StylusTipTransform = a;
                    break;
                case SWOperationType.手写笔:
                    renderer = new HandWritingPenAndEraseRenderer();
                    renderer.DrawingAttributes = new DrawingAttributes();
                    renderer.DrawingAttributes.Color = PenColor;
                    renderer.DrawingAttributes.StylusTip = StylusTip.Ellipse;
                    Matrix v = Matrix.Identity;
                    v.Scale(0.7, 1);
                    v.Rotate(340);
                    renderer.DrawingAttributes.StylusTipTransform = v;
                    renderer.DrawingAttributes.Width = PenSize;
                    renderer.DrawingAttributes.Height = PenSize;
                    break;
            }

            if (renderer != null)
            {
                // Every built renderer shares the canvas's one helper, and its three erase events
                // go to the helper's matching handlers.
                renderer.SetHelper(eraserHelper);
                renderer.EraseStarted += eraserHelper.OnEraseStarted;
                renderer.Eraseing += eraserHelper.OnEraseing;
                renderer.EraseEnd += eraserHelper.OnEraseEnd;
            }
            return renderer;
        }
    }
}
