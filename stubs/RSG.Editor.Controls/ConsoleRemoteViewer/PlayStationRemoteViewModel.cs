// Stand-in for part of the outside console remote viewer assemblies: the stream options that the
// PlayStation remote viewers share.
using RSG.Base.Logging;

namespace RSG.Editor.Controls.ConsoleRemoteViewer
{
    /// <summary>
    /// Streams the screen of a PlayStation dev kit, with its streaming options.
    /// </summary>
    public abstract class PlayStationRemoteViewModel : ConsoleRemoteViewModel
    {
        private bool _skipBandwidthTest;
        private bool _adaptiveStreaming;
        private bool _remoteViewOnly;

        /// <summary>
        /// Creates a viewer that logs to the given log.
        /// </summary>
        protected PlayStationRemoteViewModel(ILog log)
            : base(log)
        {
        }

        /// <summary>
        /// Whether streaming starts without first measuring the bandwidth.
        /// </summary>
        public bool SkipBandwidthTest
        {
            get => _skipBandwidthTest;
            set => SetProperty(ref _skipBandwidthTest, value, nameof(SkipBandwidthTest));
        }

        /// <summary>
        /// Whether the stream quality follows the available bandwidth.
        /// </summary>
        public bool AdaptiveStreaming
        {
            get => _adaptiveStreaming;
            set => SetProperty(ref _adaptiveStreaming, value, nameof(AdaptiveStreaming));
        }

        /// <summary>
        /// Whether the stream is watched only, without sending input.
        /// </summary>
        public bool RemoteViewOnly
        {
            get => _remoteViewOnly;
            set => SetProperty(ref _remoteViewOnly, value, nameof(RemoteViewOnly));
        }
    }
}
