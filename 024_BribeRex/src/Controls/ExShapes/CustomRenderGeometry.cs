/*
 * Extends GeometryBase with a settable RenderGeometry that derived shapes fill while rendering.
 */
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes
{
  public class CustomRenderGeometry : GeometryBase
  {
    public Geometry RenderGeometry { get; set; }
  }
}
