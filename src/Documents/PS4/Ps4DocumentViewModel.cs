/*
 * Creates the PS4 document by building an input-connected viewer around the base class's
 * InputService and configuring it from the PS4 settings.
 */
using RemoteConsoleViewer.Services;
using RemoteConsoleViewer.Settings;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using System.Windows;

namespace RemoteConsoleViewer.Documents.PS4
{
    internal class Ps4DocumentViewModel : ConsoleDocumentViewModelBase
    {
        public Ps4DocumentViewModel(IRemoteConnection remoteConnection, ILog log, Ps4Settings playStationSettings)
            : base(remoteConnection, playStationSettings)
        {
            // The viewer's own controls are hidden and no target is preselected. AutoPlay starts
            // the stream, and three flags are copied from the settings.
            SetupRemoteViewer(
                new InputConnectedOrbisViewModel(log, InputService)
                {
                    RemoteViewerControlsVisibility = Visibility.Collapsed,
                    SelectedTarget = null,
                    AutoPlay = true,
                    SkipBandwidthTest = playStationSettings.SkipBandwidthCheck,
                    AdaptiveStreaming = playStationSettings.EnableAdaptiveStreaming,
                    RemoteViewOnly = playStationSettings.RemoteViewOnly
                });
        }
    }
}
