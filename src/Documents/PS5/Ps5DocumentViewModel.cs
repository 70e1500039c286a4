/*
 * Creates the PS5 document by building an input-connected viewer around the base class's
 * InputService and configuring it from the PS5 settings.
 */
using RemoteConsoleViewer.Services;
using RemoteConsoleViewer.Settings;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using System.Windows;

namespace RemoteConsoleViewer.Documents.PS5
{
    internal class Ps5DocumentViewModel : ConsoleDocumentViewModelBase
    {
        public Ps5DocumentViewModel(IRemoteConnection remoteConnection, ILog log, Ps5Settings settings)
            : base(remoteConnection, settings)
        {
            // Same setup as PS4: hidden controls, no preselected target, AutoPlay on, and
            // bandwidth, adaptive and view-only flags taken from settings.
            SetupRemoteViewer(
                new InputConnectedProsperoViewModel(log, InputService)
                {
                    RemoteViewerControlsVisibility = Visibility.Collapsed,
                    SelectedTarget = null,
                    AutoPlay = true,
                    SkipBandwidthTest = settings.SkipBandwidthCheck,
                    AdaptiveStreaming = settings.EnableAdaptiveStreaming,
                    RemoteViewOnly = settings.RemoteViewOnly                
                });
        }
    }
}
