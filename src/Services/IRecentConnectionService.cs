using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RSG.Base;

namespace RemoteConsoleViewer.Services
{
    public interface IRecentConnectionService
    {
        #region Events

        /// <summary>
        /// Raised when a recent connection has been added.
        /// </summary>
        event EventHandler<SimpleEventArgs<RecentConnectionData>> RecentConnectionAdded;

        /// <summary>
        /// Raised when a recent connection has been removed.
        /// </summary>
        event EventHandler<SimpleEventArgs<RecentConnectionData>> RecentConnectionRemoved;

        #endregion

        #region Properties

        /// <summary>
        /// A list of recent game connections.
        /// </summary>
        HashSet<RecentConnectionData> RecentConnections { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a connection to the recent set; RecentConnectionAdded is raised to report the
        /// addition.
        /// </summary>
        void AddConnection(RecentConnectionData recentConnection);

        /// <summary>
        /// Removes a connection from the recent set; RecentConnectionRemoved is raised to report
        /// the removal.
        /// </summary>
        void RemoveConnection(RecentConnectionData recentConnection);

        /// <summary>
        /// Reports whether the given recent connection can be connected to now.
        /// </summary>
        bool CanConnectTo(RecentConnectionData recentConnection);

        #endregion
    }
}
