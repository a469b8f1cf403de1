/*
 * Declares a GameItem that implements IGameDragItem. It overrides the three touch-manipulation
 * callbacks with empty bodies, so the base handlers for those events are not called.
 */
using BribeRex.Designer.DesignerItems.Interface;
using System.Windows.Input;

namespace BribeRex.Designer.DesignerItems.Game
{
    public class GameDragItem : GameItem, IGameDragItem
    {
        protected override void OnManipulationStarting(ManipulationStartingEventArgs e)
        {
        }
        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
        }
        protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
           
        }
    }
}
