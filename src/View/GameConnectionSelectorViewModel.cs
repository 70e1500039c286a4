/*
 * Supplies the connection list and the selection for the game connection selector dialog. Each
 * IRemoteConnection from GameSessionProvider.Connections is wrapped in a GameConnectionViewModel
 * that exposes display values. RefreshConnections asks the provider to refresh and then rebuilds
 * the whole list, and the dialog reads SelectedConnection after it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RemoteConsoleViewer.Services;
using RSG.Editor;
using RSG.Platform;

namespace RemoteConsoleViewer.View
{
    /// <summary>
    /// View model used for the game connection selector window.
    /// </summary>
    public class GameConnectionSelectorViewModel : NotifyPropertyChangedBase, IGameConnectionViewModel
    {
        #region Fields
        /// <summary>
        /// Used to retrieve all available remote connections to the current game.
        /// </summary>
        private GameSessionProvider _sessionProvider;

        /// <summary>
        /// The connection that has been selected.
        /// </summary>
        private GameConnectionViewModel _selectedConnection;

        /// <summary>
        /// Connections that are available for use
        /// </summary>
        private List<GameConnectionViewModel> _availableConnections;
        #endregion // Fields

        #region Constructor(s)
        public GameConnectionSelectorViewModel(GameSessionProvider sessionProvider)
        {
            if (sessionProvider == null)
            {
                throw new ArgumentNullException("sessionProvider");
            }
            _sessionProvider = sessionProvider;

            // The provider's connections are read once here, and later changes are picked up only
            // through RefreshConnections.
            AvailableConnections = _sessionProvider.Connections.Select(gc => new GameConnectionViewModel(gc)).ToList();
        }
        #endregion

        #region Properties
        public List<GameConnectionViewModel> AvailableConnections
        {
            get { return _availableConnections; }
            set { SetProperty(ref _availableConnections, value, "AvailableConnections"); }
        }

        /// <summary>
        /// The connection that has been selected.
        /// </summary>
        public GameConnectionViewModel SelectedConnection
        {
            get { return _selectedConnection; }
            set { SetProperty(ref _selectedConnection, value, "SelectedConnection"); }
        }
        #endregion // Properties

        public void RefreshConnections()
        {
            _sessionProvider.RefreshConnections();
            // A new list is assigned instead of the old one being edited, so the view learns of
            // the change through the single AvailableConnections notification. The current
            // SelectedConnection wrapper is not part of the new list.
            AvailableConnections = _sessionProvider.Connections.Select(gc => new GameConnectionViewModel(gc)).ToList();
        }
    }

    /// <summary>
    /// Display wrapper around one remote connection, shown as a row in the selector.
    /// </summary>
    public class GameConnectionViewModel
    {
        public IRemoteConnection RemoteConnection { get; }

        public Platform Platform { get; }

        public string PlatformName { get; }

        public string ConnectionType { get; }
        
        public string Alias
        {
            get { return RemoteConnection.ConsoleAlias; }
        }

        public string DevIpAddress
        {
            get { return RemoteConnection.DevIpAddress.ToString(); }
        }

        public string GameIP
        {
            get { return RemoteConnection.IpAddress.ToString(); }
        }

        public GameConnectionViewModel(IRemoteConnection remoteConnection)
        {
            // Checked before any member is read, because the lines below dereference the
            // connection.
            RemoteConnection = remoteConnection ?? throw new ArgumentNullException("remoteConnection");

            // Platform, PlatformName and ConnectionType are fixed here, while Alias, DevIpAddress
            // and GameIP read the connection again on every get.
            Platform = remoteConnection.Platform;
            PlatformName = remoteConnection.Platform.PlatformToFriendlyName();
            ConnectionType = remoteConnection.ConnectionType.ToString();
        }
    }
}
