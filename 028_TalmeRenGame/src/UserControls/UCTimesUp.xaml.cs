/*
 * Plays the times-up animation. The constructor loads 14 frames, and Play runs them on ImgTimesUp.
 * When the frames finish, TimesUpStoryboard begins, and its end invokes PlayComplete. Release
 * drops the frames.
 */
using TalmeRen.Game.Controls;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls
{
    /// <summary>
    /// UCTimesUp.xaml 的交互逻辑
    /// </summary>
    public partial class UCTimesUp : UserControl
    {
        List<ImageSource> lstTimesUp;
        internal Action PlayComplete;
        private Storyboard timesUpStoryboard;

        public UCTimesUp()
        {
            InitializeComponent();
            lstTimesUp = new List<ImageSource>();
            // Loads frames 0.png through 13.png in order.
            for (int i = 0; i < 14; i++)
            {
                lstTimesUp.Add(ImageHelper.Instance.GetImageSourceFromResource("pack://application:,,,/TalmeRen.Game;component/Images/Game/Animation/TimesUp/" + i + ".png"));
            }
            // The storyboard is looked up once, after InitializeComponent, so each Play reuses it.
            timesUpStoryboard = this.FindResource("TimesUpStoryboard") as Storyboard;
        }

        internal void Play()
        {
            ImgTimesUp.StartPlay(lstTimesUp, 72, 1, 0);
            // Frame playback ends by starting the storyboard, which in turn ends by calling
            // PlayComplete.
            ImgTimesUp.PlayCompeleted += ImgTimesUp_PlayCompeleted;
        }

        private void ImgTimesUp_PlayCompeleted(object sender, EventArgs e)
        {
            this.timesUpStoryboard.Completed += this.TimesUpStoryboard_Completed;
            this.timesUpStoryboard?.Begin();
        }

        internal void Release()
        {
            try
            {
                ImgNumber.Source = null;
                // After Release the frame list is null, so Play must not run again.
                lstTimesUp.Clear();
                lstTimesUp = null;
                ImgTimesUp.Release();
                GC.Collect();
            }
            catch (Exception ex)
            {
                // Errors during release are shown in a message box instead of propagating.
                ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex, "", "", "");
            }
        }

        private void TimesUpStoryboard_Completed(object sender, EventArgs e)
        {
            // A null PlayComplete is allowed; the animation then ends silently.
            PlayComplete?.Invoke();
        }
    }
}
