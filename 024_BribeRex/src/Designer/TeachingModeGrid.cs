/*
 * A Grid subclass with an empty constructor and no behaviour of its own.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.Designer
{
    public class TeachingModeGrid : Grid
    {
        public TeachingModeGrid()
        {

        }
        
    }
}
