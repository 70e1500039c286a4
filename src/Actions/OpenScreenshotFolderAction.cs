/*
 * Binds OpenScreenshotFolder to the screenshot service's folder command. The command is always
 * enabled.
 */
using RemoteConsoleViewer.Services;
using RSG.Editor;
using System;
using System.Windows;

namespace RemoteConsoleViewer.Actions
{
    public class OpenScreenshotFolderAction : TypedButtonAction<FrameworkElement, Object>
    {
        internal static void BindAction(FrameworkElement mainWindow)
        {
            new OpenScreenshotFolderAction().AddBinding(RemoteConsoleViewer.Actions.Commands.OpenScreenshotFolder, mainWindow);
        }

        protected override bool CanExecute()
        {
            // No condition is checked; the command is enabled with or without a connection.
            return true;
        }

        protected override void Execute()
        {
            GetService<IConsoleScreenshotService>().OpenScreenshotFolder();
        }
    }
}
