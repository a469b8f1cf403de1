// Stand-in for Dragablz's items organisers (not served by any registry here): the orientation in which the
// items control stacks its items.
using System.Windows.Controls;

namespace Dragablz
{
    public class StackOrganiser
    {
        public StackOrganiser(Orientation orientation)
        {
            Orientation = orientation;
        }

        public Orientation Orientation { get; }
    }

    public class VerticalOrganiser : StackOrganiser
    {
        public VerticalOrganiser() : base(Orientation.Vertical)
        {
        }
    }

    public class HorizontalOrganiser : StackOrganiser
    {
        public HorizontalOrganiser() : base(Orientation.Horizontal)
        {
        }
    }
}
