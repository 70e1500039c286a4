/*
 * Binds DisconnectRunningInstance so that the view model ends the current session. The command is
 * enabled only while a session is connected.
 */
using System.Windows;
using RemoteConsoleViewer.Services;
using RSG.Editor;

namespace RemoteConsoleViewer.Actions
{
    public class DisconnectGameSessionAction : TypedButtonAction<FrameworkElement, MainWindowViewModel>
    {
        #region Methods

        internal static void BindAction(FrameworkElement mainWindow)
        {
            new DisconnectGameSessionAction().AddBinding(RemoteConsoleViewer.Actions.Commands.DisconnectRunningInstance,
                mainWindow);
        }

        protected override bool CanExecute()
        {
            // The button is enabled exactly when the view model reports a connected session.
            return TypedDataContext.IsConnectedToSession;
        }

        protected override void Execute()
        {
            TypedDataContext.DisconnectCurrentSession();
        }

        #endregion // Methods
    } // DisconnectGameSessionAction
} // RemoteConsoleViewer.Actions
