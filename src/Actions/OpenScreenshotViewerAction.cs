/*
 * Opens the screenshot viewer window and immediately requests a screenshot through the same
 * screenshot service. The command is always enabled.
 */
using RemoteConsoleViewer.Services;
using RSG.Editor;
using System;
using System.Windows;

namespace RemoteConsoleViewer.Actions
{
    public class OpenScreenshotViewerAction : TypedButtonAction<FrameworkElement, Object>
    {
        internal static void BindAction(FrameworkElement mainWindow)
        {
            new OpenScreenshotViewerAction().AddBinding(RemoteConsoleViewer.Actions.Commands.OpenScreenshotViewer, mainWindow);
        }

        protected override bool CanExecute()
        {
            return true;
        }

        protected override void Execute()
        {
            IConsoleScreenshotService screenshotSvc = GetService<IConsoleScreenshotService>();
            // The window is shown before the capture is requested.
            screenshotSvc.ShowWindow();
            screenshotSvc.TakeScreenshot();
        }
    }
}
