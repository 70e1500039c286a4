// Stand-in for the outside Prospero remote viewer assembly
// (RSG.Editor.Controls.ProsperoRemoteViewer): the remote view model of PS5 dev kits, which are the
// matching <Target> entries of devkits.xml.
using System.Collections.Generic;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer;

namespace RSG.Editor.Controls.ProsperoRemoteViewer
{
    /// <summary>
    /// Streams the screen of a PS5 dev kit.
    /// </summary>
    public class ProsperoRemoteViewModel : ConsoleRemoteViewModel
    {
        private bool _skipBandwidthTest;
        private bool _adaptiveStreaming;
        private bool _remoteViewOnly;

        /// <summary>
        /// Creates a viewer that logs to the given log.
        /// </summary>
        public ProsperoRemoteViewModel(ILog log)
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

        /// <summary>
        /// The PS5 dev kits that the target manager knows.
        /// </summary>
        public static IEnumerable<IConsoleTarget> GetConsoleTargets(ILog log)
        {
            return ConsoleTarget.FromDevKitFile(log, RSG.Platform.Platform.Prospero);
        }
    }
}
