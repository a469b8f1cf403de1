/*
 * Common base for the answer playback controls; it adds nothing to UcAnimationViewBase.
 */
namespace TalmeRen.Game.UserControls.Answers
{
    public class UCShowAnswerBase: UcAnimationViewBase
    {
        public UCShowAnswerBase()
        {
            
        }
    }
}
