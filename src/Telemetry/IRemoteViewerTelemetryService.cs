using System.ComponentModel.Composition;
using RemoteConsoleViewer.Services;
using RSG.Platform;

namespace RemoteConsoleViewer.Telemetry
{
    /// <summary>
    /// Records usage events for the remote viewer, such as a console connecting.
    /// </summary>
    public interface IRemoteViewerTelemetryService
    {
        #region Methods

        /// <summary>
        /// Tracks an event that a console platform has connected to the remote viewer.
        /// </summary>
        /// <param name="platform">The platform attached to the viewer.</param>
        /// <param name="remoteConnection">The RAG connection information of the viewer.</param>
        void TrackGameConnection(Platform platform, IRemoteConnection remoteConnection);

        #endregion
    }
}
