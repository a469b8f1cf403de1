/*
 * Plays one file at a time with NAudio. InitialPlay first stops and releases any previous output
 * and reader, then opens a new reader behind an EndPointProvider that cuts reading at the end
 * time. The PlaybackStopped handler either loops (rewind and play) or raises PlayEnded. StopMedia
 * detaches that handler and sets isStopping, so its own stop never counts as a natural end. If the
 * output device fails to open, the reader stays loaded but waveOut is null, so play, pause and
 * loop calls do nothing.
 */
using NAudio.Wave;
using System;
using TalmeRen.ExMessageBox;

namespace TalmeRen.PreviewMedia
{
    /// <summary>
    /// 音频播放器(NAudio)：载入文件(可给结束时间点，单位秒)，播放/循环、暂停、停止、定位、音量，
    /// 播放到结尾或结束时间点时触发PlayEnded。
    /// </summary>
    public class NAudioPlayer
    {
        /// <summary>
        /// 为true时，音频设备打不开会提示一次(随后置回false)；为false时不提示，不出声地继续
        /// </summary>
        public static bool IsTip { get; set; }

        /// <summary>
        /// 播放到结尾(或结束时间点)时触发；循环播放和StopMedia不触发
        /// </summary>
        public EventHandler PlayEnded { get; set; }

        private IWavePlayer waveOut;
        private AudioFileReader reader;
        private bool isRepeat;
        private bool isStopping;

        /// <summary>
        /// 载入音频文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="endTimePoint">结束时间点(秒)，0为播放到文件结尾</param>
        public void InitialPlay(string path, double endTimePoint = 0)
        {
            StopMedia();
            // Created outside the try, so a missing or unreadable file throws to the caller
            // instead of being reported as a device error.
            reader = new AudioFileReader(path);
            try
            {
                waveOut = new WaveOutEvent();
                waveOut.Init(new EndPointProvider(reader, endTimePoint));
            }
            catch (Exception ex)
            {
                waveOut?.Dispose();
                waveOut = null;
                if (IsTip)
                {
                    IsTip = false;
                    ShowMessageBox.Show("未能打开音频设备，将不播放声音。\r\n" + ex.Message);
                }
                return;
            }
            // Subscribed only after a successful Init; after a device failure there is no handler
            // and no output.
            waveOut.PlaybackStopped += WaveOut_PlaybackStopped;
        }

        public void PlayMedia(bool repeat)
        {
            isRepeat = repeat;
            waveOut?.Play();
        }

        public void PauseMedia()
        {
            waveOut?.Pause();
        }

        public void StopMedia()
        {
            if (waveOut != null)
            {
                // The flag and the unsubscribe both keep the Stop below from reaching
                // WaveOut_PlaybackStopped as an end of playback.
                isStopping = true;
                waveOut.PlaybackStopped -= WaveOut_PlaybackStopped;
                waveOut.Stop();
                waveOut.Dispose();
                waveOut = null;
                isStopping = false;
            }
            reader?.Dispose();
            reader = null;
        }

        /// <summary>
        /// 定位到时间点(秒)
        /// </summary>
        public void SetPosition(double seconds)
        {
            if (reader != null)
            {
                reader.CurrentTime = TimeSpan.FromSeconds(seconds);
            }
        }

        /// <summary>
        /// 音量0～1
        /// </summary>
        public void SetVolume(float volume)
        {
            if (reader != null)
            {
                reader.Volume = volume;
            }
        }

        private void WaveOut_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            if (isStopping || reader == null)
            {
                return;
            }
            if (isRepeat)
            {
                // Rewinding the same reader also resets the end-point check, since
                // EndPointProvider reads this reader's CurrentTime.
                reader.Position = 0;
                waveOut?.Play();
                return;
            }
            PlayEnded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 读到结束时间点即结束
        /// </summary>
        private class EndPointProvider : ISampleProvider
        {
            private readonly AudioFileReader source;
            private readonly TimeSpan end;

            public EndPointProvider(AudioFileReader source, double endTimePoint)
            {
                this.source = source;
                // An end time of zero or below means no limit. With 12.5, reading stops once
                // CurrentTime reaches 12.5 seconds.
                end = endTimePoint > 0 ? TimeSpan.FromSeconds(endTimePoint) : TimeSpan.MaxValue;
            }

            public WaveFormat WaveFormat => source.WaveFormat;

            public int Read(float[] buffer, int offset, int count)
            {
                // Returning 0 samples ends the stream, which stops output and raises
                // PlaybackStopped. The cut falls on a buffer boundary, because the last read
                // starts before the end point and reads a full count.
                if (source.CurrentTime >= end)
                {
                    return 0;
                }
                return source.Read(buffer, offset, count);
            }
        }
    }
}
