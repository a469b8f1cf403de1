// Stand-in for WPFMediaKit's MediaLAVElement (a DirectShow/LAV-filters player, not served by any registry
// here): it plays its Source through WPF's own MediaElement. Positions and durations are in 100-ns units, as
// DirectShow gives them.
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPFMediaKit.DirectShow.Controls
{
    public class MediaLAVElement : ContentControl
    {
        private readonly MediaElement _mediaElement = new MediaElement
        {
            LoadedBehavior = MediaState.Manual,
            UnloadedBehavior = MediaState.Manual,
            ScrubbingEnabled = true
        };

        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(Uri), typeof(MediaLAVElement),
                new PropertyMetadata(null, (d, e) => ((MediaLAVElement)d)._mediaElement.Source = e.NewValue as Uri));

        public Uri Source
        {
            get => (Uri)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public static readonly DependencyProperty VolumeProperty =
            DependencyProperty.Register("Volume", typeof(double), typeof(MediaLAVElement),
                new PropertyMetadata(0.5, (d, e) => ((MediaLAVElement)d)._mediaElement.Volume = (double)e.NewValue));

        public double Volume
        {
            get => (double)GetValue(VolumeProperty);
            set => SetValue(VolumeProperty, value);
        }

        public event RoutedEventHandler MediaOpened;

        public event RoutedEventHandler MediaEnded;

        public MediaLAVElement()
        {
            Content = _mediaElement;
            _mediaElement.MediaOpened += (s, e) => MediaOpened?.Invoke(this, e);
            _mediaElement.MediaEnded += (s, e) => MediaEnded?.Invoke(this, e);
        }

        /// <summary>
        /// Current position, in 100-ns units.
        /// </summary>
        public long MediaPosition
        {
            get => _mediaElement.Position.Ticks;
            set => _mediaElement.Position = TimeSpan.FromTicks(value);
        }

        /// <summary>
        /// Length of the media, in 100-ns units; 0 until the media is opened.
        /// </summary>
        public long MediaDuration => _mediaElement.NaturalDuration.HasTimeSpan ? _mediaElement.NaturalDuration.TimeSpan.Ticks : 0;

        public void Play()
        {
            _mediaElement.Play();
        }

        public void Pause()
        {
            _mediaElement.Pause();
        }

        public void Close()
        {
            _mediaElement.Close();
        }
    }
}
