/*
 * Manages an editable title box that raises TitleChanged with the old and new text. It fires both
 * while typing and when focus leaves, and it widens the box by text length. oldStr records the
 * last reported text. isByCodeSet is raised while SetTitle writes TitleContent, so a TextChanged
 * fired during that write is not reported.
 */
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Game.BAL;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.UserControls
{
    /// <summary>
    /// UCTitle.xaml 的交互逻辑
    /// </summary>
    public partial class UCTitle : UserControl
    {
        /// <summary>
        /// Baseline for the next change report. It is updated after every text change, captured on
        /// focus and cleared after a report on focus loss.
        /// </summary>
        string oldStr = "";

        bool isByCodeSet = false;

        public UCTitle()
        {
            InitializeComponent();
            this.Loaded += UCTitle_Loaded;
        }

        private void UCTitle_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers are hooked on Loaded, so text set before then never reports a change.
            txtTitle.TextChanged += TxtTitle_TextChanged;
            txtTitle.LostFocus += Tb_LostFocus;
            txtTitle.GotFocus += Tb_GotFocus;
        }

        private void TxtTitle_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Up to 12 characters gives a width of 880, and 13 to 24 gives 1600. Longer text
                // keeps the current width.
                if (txtTitle.Text.Length <= 12)
                {
                    txtTitle.Width = 880;
                }
                else if (txtTitle.Text.Length <= 24)
                {
                    txtTitle.Width = 1600;
                }
                // Returning here still runs the finally block, so oldStr follows text set in code
                // too.
                if (isByCodeSet)
                {
                    return;
                }
                if ((oldStr) == txtTitle.Text)
                {
                    return;
                }
                GameContentChangedEventArgs gameContentChangedEventArgs = new GameContentChangedEventArgs();
                gameContentChangedEventArgs.StrOldContent = oldStr ;
                gameContentChangedEventArgs.StrNewContent = txtTitle.Text;
                GameEventCenter.Instance.OnTitleChanged(gameContentChangedEventArgs);
            }
            finally
            {
                // Each report therefore carries the previous text. Typing "ab" then "abc" reports
                // old "ab" and new "abc".
                oldStr = txtTitle.Text;
            }
        }

        private void Tb_LostFocus(object sender, RoutedEventArgs e)
        {
            // TextChanged has usually already moved oldStr to the current text, so this reports
            // only when the two still differ.
            if ((oldStr) == txtTitle.Text)
            {
                return;
            }
            GameContentChangedEventArgs gameContentChangedEventArgs = new GameContentChangedEventArgs();
            gameContentChangedEventArgs.StrOldContent = oldStr;
            gameContentChangedEventArgs.StrNewContent = txtTitle.Text;
            GameEventCenter.Instance.OnTitleChanged(gameContentChangedEventArgs);
            oldStr = "";
        }

        private void Tb_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus captures the current text as the baseline for the next report.
            oldStr = txtTitle.Text;
        }

        internal void SetTitle(string newTitle)
        {
            isByCodeSet = true;
            (this.DataContext as SWGroupGameData).TitleContent = newTitle;
            isByCodeSet = false;
            // Applies the same length-to-width rule once the new title is in place.
            if (txtTitle.Text.Length <= 12)
            {
                txtTitle.Width = 880;
            }
            else if (txtTitle.Text.Length <= 24)
            {
                txtTitle.Width = 1600;
            }
        }
    }
}
