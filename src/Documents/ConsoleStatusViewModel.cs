/*
 * Holds display state for a console connection: a fixed info string built once from the
 * connection, the platform, and an optional remote viewer that is attached later. A second type
 * records the address of a target that was not found.
 */
using System;
using System.Net;
using RemoteConsoleViewer.Services;
using RSG.Editor;
using RSG.Editor.Controls.ConsoleRemoteViewer;

namespace RemoteConsoleViewer.Documents
{
    public class ConsoleStatusViewModel : NotifyPropertyChangedBase
    {
        private readonly IRemoteConnection _remoteConnection;
        private ConsoleRemoteViewModel _remoteViewModel;

        public ConsoleStatusViewModel(IRemoteConnection remoteConnection)
        {
            _remoteConnection = remoteConnection ?? throw new ArgumentNullException(nameof(remoteConnection));
            // Recording connections show IpAddress; every other connection type shows
            // DevIpAddress.
            var ipAddress = remoteConnection.ConnectionType == ConnectionType.Recording
                                ? remoteConnection.IpAddress
                                : remoteConnection.DevIpAddress;
            
            // Example: alias "Dev1" on a Recording connection gives "Dev1 (address) [Recording]".
            Info = $"{remoteConnection.ConsoleAlias} ({ipAddress}) [{remoteConnection.ConnectionType.ToString()}]";
        }

        public string Info { get; }

        public RSG.Platform.Platform Platform => _remoteConnection.Platform;

        public ConsoleRemoteViewModel RemoteView => _remoteViewModel;

        /// <summary>
        /// Null until SetupRemoteView supplies a viewer.
        /// </summary>
        public RemoteViewRecorder Recorder => _remoteViewModel?.Recorder;

        /// <summary>
        /// Replaces any earlier viewer and accepts null. No change notification is raised.
        /// </summary>
        public void SetupRemoteView(ConsoleRemoteViewModel remoteView)
        {
            _remoteViewModel = remoteView;
        }
    }

    /// <summary>
    /// Holds the address of a console that could not be found. A null address is rejected in the
    /// constructor.
    /// </summary>
    internal class TargetNotFoundStatus : NotifyPropertyChangedBase
    {
        public IPAddress ConsoleAddress { get; }

        internal TargetNotFoundStatus(IPAddress consoleAddress)
        {
            ConsoleAddress = consoleAddress ?? throw new ArgumentNullException(nameof(consoleAddress));
        }
    }
}
