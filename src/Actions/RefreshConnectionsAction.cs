using RemoteConsoleViewer.View;
using RSG.Editor;
using RSG.Editor.SharedCommands;
using System.Windows;

namespace RemoteConsoleViewer.Actions
{
    /// <summary>
    /// Action for refreshing the available tool connections.
    /// </summary>
    public class RefreshConnectionsAction : TypedButtonAction<FrameworkElement, IGameConnectionViewModel>
    {
        /// <summary>
        /// Binds the action to the specified Main Window.
        /// </summary>
        /// <param name="mainWindow"></param>
        internal static void BindAction(FrameworkElement mainWindow)
        {
            // Binds to the shared Refresh command and not to one defined in Commands.
            new RefreshConnectionsAction().AddBinding(RockstarCommands.Refresh, mainWindow);
        }

        /// <summary>
        /// Called when the action is executed.
        /// </summary>
        protected override void Execute()
        {
            TypedDataContext.RefreshConnections();
        }
    } // RefreshConnectionsAction
}
