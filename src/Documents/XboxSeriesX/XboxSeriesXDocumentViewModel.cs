/*
 * Creates the Xbox Series X document with an input-connected viewer that autoplays and hides its
 * own controls. None of the settings is applied to the viewer.
 */
using System;
using System.Windows;
using RemoteConsoleViewer.Services;
using RemoteConsoleViewer.Settings;
using RSG.Base.Logging;

namespace RemoteConsoleViewer.Documents.XboxSeriesX
{
    internal class XboxSeriesXDocumentViewModel : ConsoleDocumentViewModelBase
    {
        public XboxSeriesXDocumentViewModel(IRemoteConnection remoteConnection, ILog log, XboxSeriesXSettings settings)
            : base(remoteConnection, settings)
        {
            // The log goes only to the viewer, so it is checked here. The base constructor has
            // already run by this point.
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            SetupRemoteViewer(
                new InputConnectedScarlettViewModel(InputService, log)
                {
                    AutoPlay = true,
                    RemoteViewerControlsVisibility = Visibility.Collapsed
                });
        }
    }
}
