/*
 * Declares a GameItem subclass with no members of its own, so it behaves exactly as GameItem.
 */
namespace BribeRex.Designer.DesignerItems.Game
{
    public class GameContainerItem : GameItem
    {
    }
}
