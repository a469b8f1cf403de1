/*
 * Base user control for a game area, with empty virtual hooks for start, game over, pause and
 * continue that derived areas override.
 */
using TalmeRen.Entity.Game;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.UserControls.GameContentArea
{
    public class UCGameAreaBase : UserControl
    {
        internal virtual void StartGame() { }

        internal virtual void OnGameOver(SWGamePlayer player) { }

        internal virtual void PauseGame() { }

        internal virtual void ContinueGame() { }
    }
}
