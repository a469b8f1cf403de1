/*
 * Provides a score view whose look and content come entirely from its XAML.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Game.BAL;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls
{
    /// <summary>
    /// UCScore.xaml 的交互逻辑
    /// </summary>
    public partial class UCScore : UserControl
    {
        public UCScore()
        {
            InitializeComponent();
        }
    }
}
