using System.ComponentModel.Composition;
using System.Windows;
using RemoteConsoleViewer.Documents;

namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Finds and resolves the platform documents that belong to remote console connections, and
    /// tracks which connection is selected.
    /// </summary>
    public interface IGameDocumentCreationService
    {
        #region Properties

        /// <summary>
        /// Gets a value indicating if the user is picking a game connection.
        /// </summary>
        bool UserIsPickingGameConnection { get; }

        /// <summary>
        /// Gets the game connection that is current connected (regardless of if RAG or not).
        /// </summary>
        IRemoteConnection SelectedConnection { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the currently active game view document.
        /// </summary>
        IPlatformDocument GetActiveRagPlatformDocument(bool showUiIfNoneFound);

        /// <summary>
        /// Gets the currently active game view document.
        /// </summary>
        IPlatformDocument GetActivePlatformDocument();

        /// <summary>
        /// Gets the game view document for the specified connection.
        /// </summary>
        IPlatformDocument GetPlatformDocumentForConnection(IRemoteConnection connection);

        /// <summary>
        /// Gets the game view document for the specified recent connection.
        /// </summary>
        IPlatformDocument GetPlatformDocumentForRecentConnection(RecentConnectionData recentConnection);

        #endregion
    }
}
