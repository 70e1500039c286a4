/*
 * Binds TakeQuickJpgScreenshot to the screenshot service. The command is enabled only while the
 * game document service has a selected connection.
 */
using RemoteConsoleViewer.Services;
using RSG.Editor;
using System;
using System.Windows;

namespace RemoteConsoleViewer.Actions
{
    public class TakeQuickJpgScreenshotAction : TypedButtonAction<FrameworkElement, Object>
    {
        internal static void BindAction(FrameworkElement mainWindow)
        {
            new TakeQuickJpgScreenshotAction().AddBinding(RemoteConsoleViewer.Actions.Commands.TakeQuickJpgScreenshot, mainWindow);
        }

        protected override bool CanExecute()
        {
            var gameDocumentSvc = GetService<IGameDocumentCreationService>();
            // If the service cannot be resolved, the null-conditional yields null, so the command
            // is disabled.
            return gameDocumentSvc?.SelectedConnection != null;
        }

        protected override void Execute()
        {
            GetService<IConsoleScreenshotService>().TakeQuickJpgScreenshot();
        }
    }
}
