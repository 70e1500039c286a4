/*
 * Creates the Xbox One document with an input-connected viewer that autoplays and hides its own
 * controls. None of the settings is applied to the viewer.
 */
using System;
using RemoteConsoleViewer.Services;
using RemoteConsoleViewer.Settings;
using RSG.Base.Logging;
using RSG.Editor;
using System.Windows;

namespace RemoteConsoleViewer.Documents.XboxOne
{
    internal class XboxOneDocumentViewModel : ConsoleDocumentViewModelBase
    {
        public XboxOneDocumentViewModel(IRemoteConnection remoteConnection, ILog log, XboxOneSettings settings)
            : base(remoteConnection, settings)
        {
            // The log goes only to the viewer, so it is checked here. The base constructor has
            // already run by this point.
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            SetupRemoteViewer(
                new InputConnectedDurangoViewModel(InputService, log)
                {
                    AutoPlay = true,
                    RemoteViewerControlsVisibility = Visibility.Collapsed
                });
        }
    }
}
