/*
 * A ListBox subclass whose constructor adds nothing to the base behavior.
 */
namespace TalmeRen.UserControls.AnimationViews
{
    public class AnimationListBox : System.Windows.Controls.ListBox
    {
        public AnimationListBox()
        {

        }
    }
}
