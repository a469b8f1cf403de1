/*
 * Short-lived designer item for a laser pen stroke: once loaded, it fades its opacity from 1 to 0
 * over one second and then removes itself from the designer page. UpdateStrokeVisual draws the
 * wrapped SWStroke as a single plain ink stroke.
 */
using BribeRex.Common;
using TalmeRen.Common;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Ink;
using TalmeRen.Interface.Paint;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Ink;

namespace BribeRex.Designer.DesignerItems
{
  /// <summary>
  /// LaserPenStrokeItem.xaml 的交互逻辑
  /// </summary>
  public partial class LaserPenStrokeItem : DesignerItem
  {
    public LaserPenStrokeItem(SWStroke swStroke)
    {
      InitializeComponent();
      SwElement = swStroke;
      SetBinding();

      Loaded += LaserPenStrokeItem_Loaded;
    }

    private void LaserPenStrokeItem_Loaded(object sender, RoutedEventArgs e)
    {
      // The fade starts from the Loaded handler, so it runs once the item is in the visual tree.
      FadeOutAnimationPlay(this, new TimeSpan(0, 0, 1));
    }

    public override void OnApplyTemplate()
    {
    }

    internal void UpdateStrokeVisual()
    {
      visual.Width = SwElement.DblWidth;
      visual.Height = SwElement.DblHeight;
      SWStroke swStroke = SwElement as SWStroke;
      // The stroke is built first, and only then is the colour parsed from StrStrokeColor and set
      // on the element's DrawingAttributes.
      Stroke newInk = new Stroke(swStroke.StylusPoints, swStroke.DrawingAttributes);
      swStroke.DrawingAttributes.Color = (Color)ColorConverter.ConvertFromString(swStroke.StrStrokeColor);

      visual.Strokes = new StrokeCollection();
      visual.Strokes.Add(newInk);

      UpdateVisual();
    }

    private void FadeOutAnimationPlay(FrameworkElement animatedElement, TimeSpan timeSpan)
    {
      var daAnimation = new DoubleAnimation(1d, 0d, new Duration(timeSpan));
      Storyboard.SetTarget(daAnimation, animatedElement);
      Storyboard.SetTargetProperty(daAnimation, new PropertyPath("(UIElement.Opacity)"));

      var story = new Storyboard();
      story.Children.Add(daAnimation);

      // When the fade ends, the storyboard is stopped and the item is removed through
      // ServiceRegistry.DesignerPage. Any exception raised here is ignored.
      story.Completed += (obj, args) =>
      {
        try
        {
          story.Stop();
          //移除画板对象
          ServiceRegistry.DesignerPage.RemoveDesignerItem(animatedElement as DesignerItem, true);

        }
        catch (System.Exception)
        {
        }

      };
      story.Begin();
    }
  }
}
