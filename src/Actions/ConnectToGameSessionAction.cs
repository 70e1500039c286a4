/*
 * Connects the main window to a running game session when ConnectToRunningInstance fires. The
 * command is enabled only while no session is connected and no connection picker is open. On
 * execution it asks the creation service for a platform document, records that document's
 * connection as recent, and assigns the document to the view model.
 */
using System.Windows;
using RemoteConsoleViewer.Services;
using RSG.Editor;
using RSG.Editor.SharedCommands;

namespace RemoteConsoleViewer.Actions
{
    public class ConnectToGameSessionAction : TypedButtonAction<MainWindow, MainWindowViewModel>
    {
        #region Methods

        internal static void BindAction(FrameworkElement mainWindow)
        {
            new ConnectToGameSessionAction().AddBinding(RemoteConsoleViewer.Actions.Commands.ConnectToRunningInstance, mainWindow);
        }

        protected override bool CanExecute()
        {
            var gameDocumentCreationService = GetService<IGameDocumentCreationService>();
            // Both conditions must hold: not already connected, and not mid-pick. Either one alone
            // disables the command.
            return (!TypedDataContext.IsConnectedToSession && !gameDocumentCreationService.UserIsPickingGameConnection);
        }

        protected override void Execute()
        {
            var gameDocumentCreationService = GetService<IGameDocumentCreationService>();

            // Repeats the picker guard from CanExecute, so a request that arrives while the picker
            // is open does nothing.
            if (gameDocumentCreationService.UserIsPickingGameConnection)
            {
                return;
            }

            var newDocument = gameDocumentCreationService.GetActivePlatformDocument();

            // A null document skips the recent-list entry. It is still assigned below, so
            // PlatformDocument becomes null.
            if (newDocument != null)
            {
                var recentConnectionService = GetService<IRecentConnectionService>();
                recentConnectionService.AddConnection(new RecentConnectionData(newDocument.AttachedGameConnection));
            }

            TypedDataContext.PlatformDocument = newDocument;
        }

        #endregion // Methods
    } // ConnectToGameSessionAction
} // RemoteConsoleViewer.Actions
