/*
 * Callback type that takes one flag, isShow, when a selection completes.
 */
namespace BribeRex.Designer.Adorners
{
    public delegate void OnCompleteSelection(bool isShow);
}
