/*
 * Holds the main window's current platform document and keeps the connection state in step with
 * it. Assigning PlatformDocument is how the window connects and disconnects. The setter disposes
 * the replaced document and raises PlatformDocumentChanged with the old and new values. For a new
 * document it also records telemetry and copies the document's attached connection into the shared
 * GameSessionProvider. ConnectToRecentSession first disconnects, then gets a document from the
 * creation service and records its connection as recent before assigning it.
 */
using System;
using RemoteConsoleViewer.Documents;
using RemoteConsoleViewer.Services;
using RemoteConsoleViewer.Telemetry;
using RemoteConsoleViewer.View;
using RSG.Editor;

namespace RemoteConsoleViewer
{
    public class MainWindowViewModel : NotifyPropertyChangedBase, IGameConnectionViewModel, IDisposable
    {
        #region Fields
        private readonly IRemoteViewerTelemetryService _remoteViewerTelemetryService;
        private readonly IGameDocumentCreationService _documentCreationService;
        private readonly IRecentConnectionService _recentConnectionService;
        private readonly GameSessionProvider _gameSessionProvider;
        private IPlatformDocument _platformDocument;
        #endregion //Fields

        #region Events
        /// <summary>
        /// Raised from the PlatformDocument setter after the old document has been disposed, so a
        /// handler must not use an old document that implements IDisposable.
        /// </summary>
        public event EventHandler<PlatformDocumentChangedEventArgs> PlatformDocumentChanged;
        #endregion //Events

        #region Constructor
        public MainWindowViewModel(
            IRemoteViewerTelemetryService remoteViewerTelemetryService,
            IGameDocumentCreationService documentCreationService,
            IRecentConnectionService recentConnectionService,
            GameSessionProvider gameSessionProvider)
        {
            _remoteViewerTelemetryService = remoteViewerTelemetryService ??
                throw new ArgumentNullException("remoteViewerTelemetryService");
            _documentCreationService = documentCreationService ??
                throw new ArgumentNullException("documentCreationService");
            _recentConnectionService = recentConnectionService ??
                throw new ArgumentNullException("recentConnectionService");
            _gameSessionProvider = gameSessionProvider ??
                throw new ArgumentNullException("gameSessionProvider");
        }
        #endregion //Constructor

        #region Properties
        public bool IsConnectedToSession
        {
            get { return PlatformDocument != null; }
        }

        public IPlatformDocument PlatformDocument
        {
            get { return _platformDocument; }
            set
            {
                // Captured before SetProperty overwrites the field, because the old document is
                // still needed for disposal and for the event arguments.
                IPlatformDocument oldDocument = _platformDocument;
                // The body runs only when SetProperty reports a change, so assigning the same
                // document again neither disposes it nor raises the event. Both names are notified
                // because IsConnectedToSession is computed from this field.
                if (SetProperty(ref _platformDocument, value, "PlatformDocument", "IsConnectedToSession"))
                {
                    IDisposable disposableDocument = oldDocument as IDisposable;
                    if (disposableDocument != null)
                        disposableDocument.Dispose();

                    PlatformDocumentChanged?.Invoke(this, new PlatformDocumentChangedEventArgs(oldDocument, _platformDocument));

                    if (_platformDocument != null)
                    {
                        _remoteViewerTelemetryService.TrackGameConnection(
                            _platformDocument.Platform, _platformDocument.AttachedGameConnection);

                        _gameSessionProvider.SelectedConnection = _platformDocument.AttachedGameConnection;
                    }
                    else
                        _gameSessionProvider.SelectedConnection = null;
                }
            }
        }

        public IRecentConnectionService RecentConnectionService
        {
            get { return _recentConnectionService; }
        }
        #endregion //Properties

        #region Methods
        public void DisconnectCurrentSession()
        {
            PlatformDocument = null;
            // Clearing PlatformDocument already clears the session provider's selection, but the
            // creation service keeps its own selection, which is cleared here.
            _documentCreationService.SelectedConnection = null;
        }

        public void ConnectToRecentSession(RecentConnectionData recentConnection)
        {
            if (IsConnectedToSession)
            {
                DisconnectCurrentSession();
            }

            // If this returns null the viewer stays disconnected, since the previous session was
            // already dropped above.
            IPlatformDocument newDocument = _documentCreationService.GetPlatformDocumentForRecentConnection(recentConnection);
            if (newDocument != null)
            {
                // The recent entry is built from the connection the new document is attached to,
                // not from the argument passed in.
                _recentConnectionService.AddConnection(
                    new RecentConnectionData(newDocument.AttachedGameConnection));

                PlatformDocument = newDocument;
            }
        }

        public void RefreshConnections()
        {
            _gameSessionProvider.RefreshConnections();
        }

        #region IDisposable
        public void Dispose()
        {
            (PlatformDocument as IDisposable)?.Dispose();
            // Assigning null raises PlatformDocumentChanged and clears the session provider's
            // selected connection.
            PlatformDocument = null;
        }
        #endregion //IDisposable
        #endregion //Methods
    } // MainWindowViewModel {Class}
} // RemoteConsoleViewer {Namespace}
