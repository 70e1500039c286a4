/*
 * Keeps the main window's current platform document in step with game connections reported through
 * the RAG proxy. Start subscribes a client created for the proxy address, with this object as the
 * callback target. Stop and Dispose unsubscribe it. A connect either re-attaches the RAG
 * connection to a matching console document or, when auto-connect applies, opens a new document. A
 * disconnect detaches a console document's RAG connection, or ends the session for other
 * connection types.
 */
using System;
using System.Net;
using RemoteConsoleViewer.Services;
using RemoteConsoleViewer.Settings;
using RSG.Base.Logging;
using RSG.Rag.Clients;
using RSG.Rag.Contracts.Data;
using RSG.Rag.Contracts.Services;

namespace RemoteConsoleViewer
{
    internal class ConnectionEventHandler
        : IConnectionEvents,
        IDisposable
    {
        #region Variables

        private readonly IGameDocumentCreationService _gameDocumentCreationService;
        private readonly ILog _log;
        private readonly IPAddress _ragProxyIp;
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly RemoteConsoleViewerSettings _settings;
        private ConnectionSubscriptionClient _connectionClient;

        #endregion Variables

        #region Constructor(s)

        public ConnectionEventHandler(IPAddress ragProxyIp, MainWindowViewModel mainWindowViewModel, IGameDocumentCreationService gameDocumentCreationService, ILog log, RemoteConsoleViewerSettings settings)
        {
            if (ragProxyIp == null)
                throw new ArgumentNullException(nameof(ragProxyIp));

            if (log == null)
                throw new ArgumentNullException(nameof(log));

            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            _ragProxyIp = ragProxyIp;
            _mainWindowViewModel = mainWindowViewModel ?? throw new ArgumentNullException(nameof(mainWindowViewModel));
            _gameDocumentCreationService = gameDocumentCreationService ?? throw new ArgumentNullException(nameof(gameDocumentCreationService));
            _log = log;
            _settings = settings;
        }

        #endregion Constructor(s)

        #region IConnectionEvents

        /// <summary>
        /// While a session is open, a connect never replaces the document. It only re-attaches the
        /// RAG connection when the document is a console target at the same IP. Without a session,
        /// a document is opened silently, with no UI, unless auto-connect is off or the user is
        /// already choosing a connection.
        /// </summary>
        public void OnGameConnected(GameConnection connection)
        {
            if (_mainWindowViewModel.IsConnectedToSession)
            {
                var currentDocument = _mainWindowViewModel.PlatformDocument;
                if (currentDocument.AttachedGameConnection.IpAddress.Equals(connection.GameIP) &&
                    currentDocument.AttachedGameConnection.ConnectionType == ConnectionType.ConsoleTarget)
                {
                    (currentDocument.AttachedGameConnection as ConsoleRemoteConnection).RagGameConnection = connection;
                }
                return;
            }

            //The viewer wont automatically find the game if we are waiting for the user
            if (!_settings.ConnectionSettings.AutoConnectToRagConnections || _gameDocumentCreationService.UserIsPickingGameConnection)
                return;
                
            _mainWindowViewModel.PlatformDocument = _gameDocumentCreationService.GetActiveRagPlatformDocument(showUiIfNoneFound: false);
        }

        #endregion IConnectionEvents

        #region API

        /// <summary>
        /// A failed subscription is logged as a warning and leaves the client null, so the viewer
        /// keeps running without connection notifications and Stop has nothing to unsubscribe.
        /// </summary>
        public void Start()
        {
            try
            {
                _connectionClient = RagClientFactory.CreateConnectionSubscriptionClient(_ragProxyIp, this);
                _connectionClient.Subscribe();
            }
            catch (Exception ex)
            {
                _log.ToolExceptionAsWarningCtx("GameSessionProvider", ex, "Could not subscribe to RAG Connection changes");
                _connectionClient = null;
            }
        }

        /// <summary>
        /// The client is cleared even when unsubscribing throws, so a repeated Stop or Dispose
        /// doesn't try again.
        /// </summary>
        public void Stop()
        {
            try
            {
                _connectionClient?.Unsubscribe();
            }
            catch (Exception ex)
            {
                _log.ToolExceptionAsWarningCtx("GameSessionProvider", ex, "Could not unsubscribe from RAG Connection changes");
            }
            _connectionClient = null;
        }
        #endregion API

        #region IDisposable

        /// <summary>
        /// A console target keeps its document and only loses the RAG connection whose IP matches.
        /// Any other connection type ends the whole session when the disconnected game's IP matches
        /// the document's.
        /// </summary>
        public void OnGameDisconnected(GameConnection connection)
        {
            var currentDocument = _mainWindowViewModel.PlatformDocument;
            if (currentDocument == null)
                return;

            if (currentDocument.AttachedGameConnection.ConnectionType == ConnectionType.ConsoleTarget)
            {
                if (currentDocument.AttachedGameConnection.IpAddress.Equals(connection.GameIP))
                    (currentDocument.AttachedGameConnection as ConsoleRemoteConnection).RagGameConnection = null;
            }
            else if (connection.GameIP.Equals(currentDocument.AttachedGameConnection.IpAddress))
            {
                _mainWindowViewModel.DisconnectCurrentSession();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        #endregion IDisposable

    } //RemoteConsoleViewer.ConnectionEventHandler {Class}
} //RemoteConsoleViewer {Namespace}
