/*
 * Binds ConnectToInstance for a recent connection passed as the command parameter. The recent
 * connection service decides whether that connection is usable, and the main view model performs
 * the connect.
 */
using System.Windows;
using RemoteConsoleViewer.Services;
using RSG.Editor;
using RSG.Editor.SharedCommands;

namespace RemoteConsoleViewer.Actions
{
    public class ConnectToRecentConnectionAction :
        TypedButtonAction<MainWindow, MainWindowViewModel, RecentConnectionData>
    {
        #region Methods

        internal static void BindAction(FrameworkElement mainWindow)
        {
            new ConnectToRecentConnectionAction().AddBinding(RemoteConsoleViewer.Actions.Commands.ConnectToInstance, mainWindow);
        }

        /// <summary>
        /// The parameter is handed to the service unchanged; it is not null-checked here.
        /// </summary>
        protected override bool CanExecute(RecentConnectionData recentConnection)
        {
            var recentConnectionService = GetService<IRecentConnectionService>();
            return recentConnectionService.CanConnectTo(recentConnection);
        }

        protected override void Execute(RecentConnectionData recentConnection)
        {
            TypedDataContext.ConnectToRecentSession(recentConnection);
        }

        #endregion // Methods
    }
}
