/*
 * Plays a ready-go countdown: an optional sound, a 14-frame animation repeated under three number
 * images, then a go image with its own storyboard, and finally the PlayComplete callback. Play
 * loads the images and starts the first round, each end of the frame animation advances Countdown
 * and starts the next round, and Release drops the images and stops the sound. Errors are shown in
 * a message box instead of being thrown.
 */
using TalmeRen.ExMessageBox;
using TalmeRen.Game.Controls;
using TalmeRen.Game.ViewModel;
using TalmeRen.PreviewMedia;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls
{
    /// <summary>
    /// UCReadyGo.xaml 的交互逻辑
    /// </summary>
    public partial class UCReadyGo : UserControl
    {
        /// <summary>
        /// Index into lstNumber of the image now shown; 0 to 3 while counting, reset to 0 by Play.
        /// </summary>
        private int Countdown;
        private string[] lstNumber;
        private List<ImageSource> lstReadyGo;
        /// <summary>
        /// Set by the host before Play; invoked when the go storyboard completes, or if the frame
        /// animation ends with Countdown at the end of lstNumber.
        /// </summary>
        internal Action PlayComplete;
        private Storyboard countdownStoryboard;

        public UCReadyGo()
        {
            InitializeComponent();
        }

        private NAudioPlayer player;

        /// <summary>
        /// Restarts the countdown from the first number image, optionally starting the ready-go
        /// sound first.
        /// </summary>
        internal void Play(bool playAudio)
        {
            try
            {
                if (playAudio)
                {
                    PlayAudio(IOHelper.Instance.CombinePath(Entity.GlobalVariables.SWAppPath.AppDoaminPath, @"Resources\Game\readygo.mp3"));
                }

                Countdown = 0;
                lstNumber = new string[] {
                "pack://application:,,,/TalmeRen.Game;component/Images/Game/Animation/countdown_3.png",
                "pack://application:,,,/TalmeRen.Game;component/Images/Game/Animation/countdown_2.png",
                "pack://application:,,,/TalmeRen.Game;component/Images/Game/Animation/countdown_1.png",
                "pack://application:,,,/TalmeRen.Game;component/Images/Game/Animation/countdown_go.png"
                 };

                lstReadyGo = new List<ImageSource>();
                // Frames are named 0.png to 13.png in the ReadyGo folder.
                for (int i = 0; i < 14; i++)
                {
                    lstReadyGo.Add(ImageHelper.Instance.GetImageSourceFromResource(@"pack://application:,,,/TalmeRen.Game;component/Images/Game/Animation/ReadyGo/" + i + ".png"));
                }
                countdownStoryboard = FindResource("CountdownStoryboard") as Storyboard;
                // Each completed round of the frame animation calls the handler below, which
                // drives the countdown.
                ImgReadyGo.PlayCompeleted += ImgReadyGo_PlayCompeleted;
                ImgReadyGo.StartPlay(lstReadyGo, 86, 1, 0, false);
                ImgNumber.Source = ImageHelper.Instance.GetImageSourceFromResource(lstNumber[Countdown]);
                countdownStoryboard?.Begin();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }

        /// <summary>
        /// Keeps the player in the field so Release can stop it later.
        /// </summary>
        protected void PlayAudio(string audio)
        {
            try
            {
                player = new PreviewMedia.NAudioPlayer();
                player.InitialPlay(audio);
                player.PlayMedia(false);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Stops the sound and drops the frame list and images; lstReadyGo is only created by Play,
        /// so call this after Play, and any failure is shown in a message box.
        /// </summary>
        internal void Release()
        {
            try
            {
                ImgNumber.Source = null;
                lstNumber = null;
                lstReadyGo.Clear();
                lstReadyGo = null;
                ImgReadyGo.Release();
                player?.StopMedia();
                player = null;
                GC.Collect();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 准备倒计时函数
        /// </summary>
        private void ImgReadyGo_PlayCompeleted(object sender, EventArgs e)
        {

            // Trace: Countdown 0 to 1 and 1 to 2 show the next number and replay the frames; 2 to
            // 3 releases the frames, shows the go image and starts GoStoryboard, whose completion
            // ends the sequence.
            countdownStoryboard?.Stop();

            Countdown++;

            if (Countdown == lstNumber.Length)
            {
                PlayComplete?.Invoke();
            }
            else
            {
                if (Countdown == 3)
                {

                    ImgReadyGo.Release();
                    ImgNumber.Source = ImageHelper.Instance.GetImageSourceFromResource(lstNumber[Countdown]);
                    Storyboard board = FindResource("GoStoryboard") as Storyboard;
                    board.Completed += GoStoryboard_Completed;
                    board?.Begin();

                }
                else
                {
                    ImgNumber.Source = ImageHelper.Instance.GetImageSourceFromResource(lstNumber[Countdown]);
                    ImgReadyGo.StartPlay(lstReadyGo, 86, 1, 0, false);
                    countdownStoryboard?.Begin();

                }
            }
        }
        /// <summary>
        /// Ends the sequence after the go image's storyboard finishes.
        /// </summary>
        private void GoStoryboard_Completed(object sender, EventArgs e)
        {
            PlayComplete?.Invoke();
        }
    }
}
