/*
 * Toggle button that starts and stops stream recording through the screenshot service. It is
 * enabled only with a selected connection, a streaming remote viewer and a recorder, and never
 * while video is being processed. When a recording is already running, the button is enabled only
 * if this action started it. BindAction returns the instance, so callers can later use ResetToggle
 * to clear the button and the flag.
 */
using System;
using System.Windows.Media.Imaging;
using RemoteConsoleViewer.Images;
using RemoteConsoleViewer.Services;
using RSG.Editor;

namespace RemoteConsoleViewer.Actions
{
    public class RecordingAction : ToggleButtonAction<MainWindowViewModel>
    {
        /// <summary>
        /// Captured in CreateDefinition. Until then it is null, and ResetToggle only clears the
        /// flag.
        /// </summary>
        private ToggleButtonCommand _toggleButtonCommand;
        /// <summary>
        /// True only after a start through this action reported success. A recording begun
        /// elsewhere, such as a timed one, leaves it false.
        /// </summary>
        private bool _activatedRecording = false;

        public RecordingAction(ParameterResolverDelegate<MainWindowViewModel> resolver) : base(resolver)
        {
        }

        internal static RecordingAction BindAction(
            ParameterResolverDelegate<MainWindowViewModel> resolver, System.Windows.FrameworkElement mainWindow)
        {
            var action = new RecordingAction(resolver);
            action.AddBinding(RemoteConsoleViewer.Actions.Commands.Recording, mainWindow);

            return action;
        }

        public override bool CanExecute(MainWindowViewModel commandParameter)
        {
            var gameDocumentSvc = GetService<IGameDocumentCreationService>();
            var remoteViewer = commandParameter.PlatformDocument?.RemoteViewer;
            var recorder = remoteViewer?.Recorder;
            // Example: a timed recording is running, so IsRecording is true and
            // _activatedRecording is false. The final clause fails, and the button stays disabled
            // until that recording ends.
            if (gameDocumentSvc?.SelectedConnection != null && remoteViewer != null && 
                remoteViewer.IsStreaming() && recorder != null &&
                (_activatedRecording || !recorder.IsRecording))
            {
                return !recorder.IsProcessingVideo;
            }

            return false;
        }

        public override async void Execute(MainWindowViewModel commandParameter)
        {
            // Reads the chain without null checks, relying on the objects that CanExecute
            // requires.
            var recorder = commandParameter.PlatformDocument.RemoteViewer.Recorder;
            var screenshotSvc = GetService<IConsoleScreenshotService>();
            
            if (recorder.IsRecording)
            {
                await screenshotSvc.StopRecordingStreamAsync();
                _activatedRecording = false;
            }
            else
            {
                // A timed recording leaves its cap on the recorder; a manual one has none.
                recorder.MaxRecordingDuration = null;
                var result = await screenshotSvc.StartRecordingStreamAsync();
                // A failed start returns false, so the flag stays false and the button can be used
                // to start again.
                _activatedRecording = result;
            }
        }

        /// <summary>
        /// Clears the button's toggled look and the ownership flag together, for when a recording
        /// ends outside this action.
        /// </summary>
        public void ResetToggle()
        {
            if (_toggleButtonCommand != null)
            {
                _toggleButtonCommand.IsToggled = false;
            }

            _activatedRecording = false;
        }

        protected override CommandDefinition CreateDefinition(RockstarRoutedCommand command)
        {
            CommandDefinition def = base.CreateDefinition(command);
            // The cast assumes that the base class creates a ToggleButtonCommand. Any other type
            // throws here.
            _toggleButtonCommand = (ToggleButtonCommand) def;
            return def;
        }

        protected override BitmapSource GetToggledIcon(RockstarRoutedCommand command)
        {
            // Icon shown while toggled on, that is, while recording.
            return RemoteConsoleViewerImages.StopRecording;
        }
    }
}
