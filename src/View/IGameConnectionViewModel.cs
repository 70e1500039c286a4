namespace RemoteConsoleViewer.View
{
    /// <summary>
    /// View model for the list of game connections a user can choose from.
    /// </summary>
    public interface IGameConnectionViewModel
    {
        #region Methods

        /// <summary>
        /// Refreshes the list of active game connections.
        /// </summary>
        void RefreshConnections();
        #endregion
    }
}
