/*
 * Shows a titled linear progress bar next to a looping animation. Start sets the title, hides the
 * numeric label and plays the animation. After that, Set drives the bar: a maximum is sent first
 * to reset the bar and reveal the label, and then absolute steps or single increments follow.
 */
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace TalmeRen.ExProgressBars.UserControls
{
    /// <summary>
    /// UcPercentageBar.xaml 的交互逻辑
    /// </summary>
    public partial class UcPercentageBar : AnimationBase
    {
        public UcPercentageBar()
        {
            InitializeComponent();
        }

        public override void Start(string strTitle)
        {
            lblTitle.Text = strTitle;
            lblProgress.Visibility = Visibility.Collapsed;
            ucAnimation.Play();
        }

        public override void Stop()
        {
            ucAnimation.Stop();
        }

        /// <summary>
        /// Property values other than the three progress cases are ignored.
        /// </summary>
        public override void Set(AnimationOperaterType property, object value)
        {
            switch (property)
            {
                case AnimationOperaterType.SetProgressBarMaxValue:
                    SetMaxnum(value.ToDouble());
                    break;
                case AnimationOperaterType.SetProgressBarValue:
                    SetValue(value.ToDouble());
                    break;
                case AnimationOperaterType.SetProgressBarValue_Add1:
                    SetProgress();
                    break;
            }
        }

        private void SetMaxnum(double dblMaxnum)
        {
            // Reset before the new maximum is applied, so each run starts from an empty bar.
            pbData.Value = 0;

            pbData.Maximum = dblMaxnum;
            lblProgress.Visibility = Visibility.Visible;

            UpdateLayout();
        }

        private void SetValue(double dblValue)
        {
            // A step that would pass Maximum is dropped, not clamped: with Maximum 10 and Value 8,
            // adding 3 leaves the value at 8.
            if (pbData.Value + dblValue <= pbData.Maximum)
            {
                pbData.Value += dblValue;
            }

            UpdateLayout();
        }

        private void SetProgress()
        {
            // No bound check here; the bar's own range coercion keeps Value at or below Maximum.
            pbData.Value += 1;
            pbData.UpdateLayout();
            UpdateLayout();
        }
    }
}
