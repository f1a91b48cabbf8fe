// Stand-in for Xam.Forms.VideoPlayer (not served by any registry): a view that holds the source it
// plays and its status; decoding and drawing belong to the device, so the host shows the URL that
// is playing.
using System;
using Xamarin.Forms;

namespace Xam.Forms.VideoPlayer
{
    public enum VideoStatus { NotReady, Playing, Paused }

    public abstract class VideoSource
    {
    }

    public class UriVideoSource : VideoSource
    {
        public string Uri { get; set; }
    }

    public class VideoPlayer : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer), null,
                propertyChanged: (b, o, n) => ((VideoPlayer)b).Status = n == null ? VideoStatus.NotReady : VideoStatus.Playing);

        public static readonly BindableProperty StatusProperty =
            BindableProperty.Create(nameof(Status), typeof(VideoStatus), typeof(VideoPlayer), VideoStatus.NotReady);

        public static readonly BindableProperty IsBufferingProperty =
            BindableProperty.Create(nameof(IsBuffering), typeof(bool), typeof(VideoPlayer), false);

        public VideoSource Source
        {
            get => (VideoSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public VideoStatus Status
        {
            get => (VideoStatus)GetValue(StatusProperty);
            private set => SetValue(StatusProperty, value);
        }

        public bool IsBuffering
        {
            get => (bool)GetValue(IsBufferingProperty);
            private set => SetValue(IsBufferingProperty, value);
        }

        /// <summary>
        /// These events are never raised and IsBuffering never leaves false in this stub, unlike
        /// the real player, whose platform side raises them as playback completes, fails or
        /// buffers.
        /// </summary>
        public event EventHandler PlayCompletion;
        public event EventHandler<PlayErrorEventArgs> PlayError;
        public event EventHandler BufferingStart;
        public event EventHandler BufferingEnd;

        public void Stop() => Status = VideoStatus.NotReady;

        public class PlayErrorEventArgs : EventArgs
        {
            public string Message { get; set; }
        }
    }
}
