/*
 * Records an undo-history entry when a game item's text content changes. RegistryTextChangedEvent
 * attaches GameContentChanged_Handle to a GameContent control's ChangedTextEvent. When the item's
 * entity is an SWGameItemBase, the handler adds a ChangeGameDIContentOperaterParam carrying its ID
 * and the old and new text.
 */
using static BribeRex.Common.ServiceRegistry;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Game.Controls;
using System;
using System.Windows;

namespace BribeRex.Designer.DesignerItems.Game
{
    public class GameItem : DesignerItem
    {
        public void RegistryTextChangedEvent(GameContent txtContent)
        {
            RoutedEventHandler handler = new RoutedEventHandler(GameContentChanged_Handle);
            txtContent.AddHandler(GameContent.ChangedTextEvent, handler);
        }
        public virtual void GameContentChanged_Handle(object sender, EventArgs e)
        {
            // The change details arrive as the routed event's OriginalSource. If that is not a
            // GameContentChangedEventArgs, no history entry is added.
            GameContentChangedEventArgs arg = ((RoutedEventArgs)e).OriginalSource as GameContentChangedEventArgs;
            if (arg != null)
            {
                SWGameItemBase swGameItem = this.SwElement as SWGameItemBase;
                if (swGameItem != null)
                {
                    HistoryHelper.AddHistory(new ChangeGameDIContentOperaterParam()
                    {
                        ID = swGameItem.ID,
                        OldAttribute = arg.StrOldContent,
                        NewAttribute = arg.StrNewContent
                    });
                }
            }
        }
    }
}
