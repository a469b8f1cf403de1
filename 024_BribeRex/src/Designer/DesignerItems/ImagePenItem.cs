/*
 * Designer item for an image pen stroke: it rebuilds its ink visual from the wrapped SWImageStroke
 * and, when an erase gesture ends, turns the strokes left by the eraser into page items.
 * UpdateStrokeVisual shows either the in-progress eraser strokes or a newly built ImagePenStroke.
 * OnEraseCompleted either splits or removes the item, or falls back to UpdateStrokeVisual when
 * nothing changed.
 */
using BribeRex.Common;
using TalmeRen.Common;
using TalmeRen.Entity.Common;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Enumerates;
using TalmeRen.Ink;
using TalmeRen.Interface.Paint;
using TalmeRen.Utilities;
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Media;

namespace BribeRex.Designer.DesignerItems
{
  /// <summary>
  /// Represents a designer item that wraps an image pen stroke.
  /// </summary>
  public class ImagePenItem : TexturePenItem
  {
    public ImagePenItem(SWStroke swStroke) : base(swStroke)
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
        if (null != EraseingStrokes) visual.Strokes = EraseingStrokes;
      }
      else
      {
        var imageInk = SwElement as SWImageStroke;
        // The lookup is null-conditional, so if no brush is returned for the pen file, a null
        // image source is passed to the stroke.
        ImageSource imageSource = ImageResourceManager.Instance.GetImageBrush(imageInk.StrPenFile)?.ImageSource;
        InnerStroke = new ImagePenStroke(imageInk.StylusPoints, imageInk.DrawingAttributes, imageInk.StrPenFile, imageSource);
        imageInk.DrawingAttributes.Color = (Color)ColorConverter.ConvertFromString(imageInk.StrStrokeColor);

        visual.Strokes = new StrokeCollection();
        visual.Strokes.Add(InnerStroke);
      }
      UpdateVisual();
    }


    public override List<IEraser> OnEraseCompleted()
    {
      IsEraseingStarted = false;
      var matrix = (visual.RenderTransform as MatrixTransform).Value;
      //重置matrix的OffsetX和OffsetY为0，并清除visual上的橡皮擦标记；
      var offsetX = matrix.OffsetX;
      var offsetY = matrix.OffsetY;
      // Matrix.Translate appends the shift, so an offset of (30, 12) becomes (0, 0), while the
      // saved 30 and 12 are handed to CutShort.
      matrix.Translate(-offsetX, -offsetY);
      visual.RenderTransform = new MatrixTransform(matrix);

      if (IsModified)
      {
        List<IEraser> erasers = new List<IEraser>();
        if (EraseingStrokes.Count == 1)//为剩余的部分创建新的笔迹项;
        {
          CutShort(offsetX, offsetY, erasers);
        }
        else if (EraseingStrokes.Count > 1)
        {
          // When several pieces remain, each becomes its own image pen item with the same pen
          // file, and this item is removed.
          foreach (var s in EraseingStrokes)
          {
            var imageInk = s as ImagePenStroke;
            PenStrokeItem inkItem = CurrentCanvas.currentPage.AddImagePenStrokeItem(s, imageInk.PenFile);
            erasers.Add(inkItem);
          }
          CurrentCanvas.currentPage.RemoveDesignerItem(this, true);
        }
        else
        {
          // When nothing remains, the item is removed and the empty list is returned.
          CurrentCanvas.currentPage.RemoveDesignerItem(this, true);
        }
        return erasers;
      }
      else
      {
        // After an erase that changed nothing, the normal visual is rebuilt, the eraser strokes
        // are dropped, and null is returned instead of a list.
        UpdateStrokeVisual();
        EraseingStrokes.Clear();
        EraseingStrokes = null;
        return null;
      }
    }
  }
}
