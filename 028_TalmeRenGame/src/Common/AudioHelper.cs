/*
 * Plays game sounds through NAudioPlayer in two ways. A static call creates a fresh player each
 * time, while the singleton keeps one shared player that later calls can replace or stop.
 * PlayAudio starts a background thread that does no playback work itself and sends every player
 * operation to the WPF dispatcher, so the shared soundPlayer field is only changed there on the UI
 * thread. StopAudio stops and clears that player, and the next PlayAudio then creates a new one.
 */
using TalmeRen.PreviewMedia;
using System;
using System.Windows;

namespace TalmeRen.Game.Common
{
    /// <summary>
    /// 游戏声音帮助类
    /// </summary>
    public class AudioHelper
    {
        #region 音乐播放

        System.Threading.Thread soundThread;
        NAudioPlayer soundPlayer;

        /// <summary>
        /// The player created here is not stored, so StopAudio cannot stop a sound started this
        /// way; errors such as a missing file are shown and swallowed.
        /// </summary>
        internal static void Play(string path)
        {
            try
            {
                var player = new NAudioPlayer();
                player.InitialPlay(path, 0);
                player.PlayMedia(false);
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private static AudioHelper _instance;
        private AudioHelper() { }
        public static AudioHelper Instance { get { if (_instance == null) { _instance = new AudioHelper(); } return _instance; } }
        internal void PlayAudio(string path, bool repeat = false)
        {
            try
            {
                // The thread body only dispatches work, so the caller returns at once; the Invoke
                // calls run in order, first creating or stopping the player, then loading and
                // starting the new sound.
                soundThread = new System.Threading.Thread(() =>
                {
                    if (soundPlayer == null)
                    {
                        Application.Current.Dispatcher.Invoke(() => { soundPlayer = new NAudioPlayer(); });
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() => { soundPlayer?.StopMedia(); });
                    }
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // StopAudio may have cleared the player since the check above: the stop wins.
                        if (soundPlayer == null) return;
                        // A missing or unreadable file throws here; the outer catch only covers
                        // starting the thread.
                        try
                        {
                            soundPlayer.InitialPlay(path, 0);
                            soundPlayer.PlayMedia(repeat);
                        }
                        catch (Exception ex)
                        {
                            ExMessageBox.ShowMessageBox.ShowError("播放音频错误", ex);
                        }
                    });
                });
                // A background thread does not keep the process alive when the application exits.
                soundThread.IsBackground = true;
                soundThread.Start();
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError("播放音频错误", ex);
            }
        }

        internal void StopAudio()
        {
            try
            {
                if (soundPlayer != null)
                {
                    soundPlayer.StopMedia();
                    soundPlayer = null;
                }
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError("停止播放音频错误", ex);
            }
        }

        #endregion
    }
}
