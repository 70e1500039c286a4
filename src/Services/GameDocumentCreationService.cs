/*
 * Turns the game session provider's remote connections into platform documents through the view
 * model factory. The active-document lookups refresh the provider's connection list first. A
 * lookup that finds a connection makes it the provider's selected connection.
 * UserIsPickingGameConnection stays true for the whole lookup, including any picker UI the
 * provider shows. Connection selection is not stored here; it reads and writes straight through to
 * the provider.
 */
using RemoteConsoleViewer.Documents;

namespace RemoteConsoleViewer.Services
{
    internal class GameDocumentCreationService : IGameDocumentCreationService
    {
        private readonly GameSessionProvider _gameSessionProvider;
        private readonly PlatformViewModelFactory _platformViewModelFactory;

        public GameDocumentCreationService(
            GameSessionProvider gameSessionProvider,
            PlatformViewModelFactory platformViewModelFactory)
        {
            _gameSessionProvider = gameSessionProvider;
            _platformViewModelFactory = platformViewModelFactory;
        }

        /// <summary>
        /// True only between the start and end of GetActivePlatformHelper.
        /// </summary>
        public bool UserIsPickingGameConnection { get; private set; }

        public IRemoteConnection SelectedConnection
        {
            get => _gameSessionProvider.SelectedConnection;
            set => _gameSessionProvider.SelectedConnection = value;
        }

        /// <summary>
        /// RAG connections are ranked first, and the picker UI appears only if the caller allows
        /// it.
        /// </summary>
        public IPlatformDocument GetActiveRagPlatformDocument(bool showUiIfNoneFound)
        {
            return GetActivePlatformHelper(true, showUiIfNoneFound);
        }

        /// <summary>
        /// No RAG priority and no UI.
        /// </summary>
        public IPlatformDocument GetActivePlatformDocument()
        {
            return GetActivePlatformHelper(false, false);
        }

        public IPlatformDocument GetPlatformDocumentForConnection(IRemoteConnection connection)
        {
            return _platformViewModelFactory.GetPlatformDocument(connection);
        }

        public IPlatformDocument GetPlatformDocumentForRecentConnection(RecentConnectionData recentConnection)
        {
            IRemoteConnection remoteConnection = _gameSessionProvider.GetRecentRemoteConnection(recentConnection);
            // When the recent connection can no longer be resolved, this returns null without
            // calling the factory.
            return remoteConnection != null ? _platformViewModelFactory.GetPlatformDocument(remoteConnection) : null;
        }

        private IPlatformDocument GetActivePlatformHelper(bool prioritiseRagConnections, bool showUiIfNoRagConnections)
        {
            UserIsPickingGameConnection = true;
            // Refreshing first means the lookup sees connections that appeared since the last
            // call.
            _gameSessionProvider.RefreshConnections();
            IRemoteConnection remoteConnection = _gameSessionProvider.GetRemoteConnection(prioritiseRagConnections, showUiIfNoRagConnections);
            // The previous selection is kept when nothing is found, but the factory is still asked
            // for a document with the null connection.
            if (remoteConnection != null)
            {
                _gameSessionProvider.SelectedConnection = remoteConnection;
            }

            IPlatformDocument platformDoc = _platformViewModelFactory.GetPlatformDocument(remoteConnection);
            UserIsPickingGameConnection = false;
            return platformDoc;
        }
    }
}
