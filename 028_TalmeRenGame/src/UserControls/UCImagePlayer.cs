/*
 * Adds nothing to GameImagePlayer; offers the same frame player under this namespace.
 */
using TalmeRen.Game.Controls;

namespace TalmeRen.Game.UserControls
{
    public class UCImagePlayer : GameImagePlayer
    {
        public UCImagePlayer()
        {

        }
    }
}
