// Stand-in for the C1 WPF chart's Rotate3DAction (C1.WPF.C1Chart.Extended; not served by any registry
// here): the chart stand-in draws nothing, so the rotate action is only a marker in its Actions.
namespace C1.WPF.C1Chart.Extended
{
    public class Rotate3DAction
    {
    }
}
