/*
 * Draws a texture pen stroke. Outside erasing, the element's stylus points, drawing attributes and
 * pen file become a TexturePenStroke whose texture comes from ImageResourceManager, and that
 * single stroke is shown; while erasing, the erasing strokes are shown instead. When erasing ends,
 * the translation in the visual's render transform is removed. If the stroke was modified, the
 * item is then shortened in place, split into new texture pen items on the current page, or
 * removed, and any new items are returned.
 */
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Media;
using TalmeRen.Common;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Ink;
using TalmeRen.Interface.Paint;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 纹理笔的笔迹：笔迹以笔文件对应的纹理图片画出
    /// </summary>
    public class TexturePenItem : PenStrokeItem
    {
        public TexturePenItem(SWStroke swStroke) : base(swStroke)
        {
        }

        /// <summary>
        /// 更新绘笔图形。
        /// </summary>
        public override void UpdateStrokeVisual()
        {
            visual.Width = SwElement.DblWidth;
            visual.Height = SwElement.DblHeight;
            if (IsEraseingStarted)
            {
                // While erasing, the pieces left so far are shown, if there are any.
                if (null != EraseingStrokes) visual.Strokes = EraseingStrokes;
            }
            else
            {
                var textureInk = SwElement as SWTextureStroke;
                // A pen file without a matching image gives a null image source, which is passed
                // on as is.
                ImageSource penSource = ImageResourceManager.Instance.GetImageBrush(textureInk.StrPenFile)?.ImageSource;
                InnerStroke = new TexturePenStroke(textureInk.StylusPoints, textureInk.DrawingAttributes, textureInk.StrPenFile, penSource);
                // Colour text such as "#FF0000FF" or a colour name is parsed by ColorConverter.
                textureInk.DrawingAttributes.Color = (Color)ColorConverter.ConvertFromString(textureInk.StrStrokeColor);

                // A fresh collection holding only this stroke replaces whatever was shown.
                visual.Strokes = new StrokeCollection();
                visual.Strokes.Add(InnerStroke);
            }
            UpdateVisual();
        }

        /// <summary>
        /// 结束擦除：剩一段时就地截短，剩多段时每段成为新的纹理笔迹，没有剩余时删除自身
        /// </summary>
        public override List<IEraser> OnEraseCompleted()
        {
            IsEraseingStarted = false;
            // The translation offsets are read, then removed from the matrix so the visual keeps
            // only its other transform parts; CutShort receives them.
            var matrix = (visual.RenderTransform as MatrixTransform).Value;
            var offsetX = matrix.OffsetX;
            var offsetY = matrix.OffsetY;
            matrix.Translate(-offsetX, -offsetY);
            visual.RenderTransform = new MatrixTransform(matrix);

            if (IsModified)
            {
                List<IEraser> erasers = new List<IEraser>();
                // Example: one remaining piece shortens this item, three pieces become three new
                // items and this one is removed, and none removes it and returns an empty list.
                if (EraseingStrokes.Count == 1)
                {
                    CutShort(offsetX, offsetY, erasers);
                }
                else if (EraseingStrokes.Count > 1)
                {
                    string penFile = (SwElement as SWTextureStroke).StrPenFile;
                    foreach (var s in EraseingStrokes)
                    {
                        erasers.Add(CurrentCanvas.currentPage.AddTexturePenStrokeItem(s, penFile));
                    }
                    // This item is removed only after every piece has been added as a new item.
                    CurrentCanvas.currentPage.RemoveDesignerItem(this, true);
                }
                else
                {
                    CurrentCanvas.currentPage.RemoveDesignerItem(this, true);
                }
                return erasers;
            }
            // Without a change, the normal stroke is rebuilt, the erasing strokes are cleared and
            // released, and null is returned.
            UpdateStrokeVisual();
            EraseingStrokes.Clear();
            EraseingStrokes = null;
            return null;
        }
    }
}
