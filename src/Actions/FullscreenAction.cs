/*
 * Toggles full-screen mode on the main window that sent the command. It keeps its own flag rather
 * than reading the window's state.
 */
using System.Windows;
using RemoteConsoleViewer.Services;
using RSG.Editor;
using RSG.Editor.SharedCommands;

namespace RemoteConsoleViewer.Actions
{
    public class FullscreenAction : TypedButtonAction<MainWindow, MainWindowViewModel>
    {
        /// <summary>
        /// Starts false and flips after each execute. If the window leaves full screen by another
        /// route, this flag goes out of step.
        /// </summary>
        private bool _isFullscreen = false;

        internal static void BindAction(FrameworkElement mainWindow)
        {
            new FullscreenAction().AddBinding(RemoteConsoleViewer.Actions.Commands.Fullscreen, mainWindow);
        }

        protected override bool CanExecute()
        {
            // Stays enabled while full screen even after the session drops, so the user can still
            // leave full screen.
            return _isFullscreen || TypedDataContext.IsConnectedToSession;
        }

        protected override void Execute()
        {
            if (!_isFullscreen)
            {
                TypedCurrentSender.SetFullScreenMode(true);
            }
            else
            {
                TypedCurrentSender.SetFullScreenMode(false);
            }

            // Flipped after the call, so the next execute sends the opposite mode.
            _isFullscreen = !_isFullscreen;
        }
    }
} // RemoteConsoleViewer.Actions
