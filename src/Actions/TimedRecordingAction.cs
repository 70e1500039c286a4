using System;
using System.ComponentModel.Composition;
using System.Windows;
using RemoteConsoleViewer.Actions.Resources;
using RemoteConsoleViewer.Services;
using RSG.Editor;
using RSG.Editor.Controls.ConsoleRemoteViewer;

namespace RemoteConsoleViewer.Actions
{
    /// <summary>
    /// Defines an <see cref="IAction" /> that can be used to start recording a timed clip of the active remote console.
    /// </summary>
    public class TimedRecordingAction : TypedButtonAction<RemoteConsoleViewer.MainWindow, RemoteConsoleViewer.MainWindowViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimedRecordingAction"/> class.
        /// </summary>
        public TimedRecordingAction()
        {
        }

        /// <summary>
        /// Creates one action instance and binds it to the timed recording command on the given
        /// window, so the command routes here.
        /// </summary>
        internal static void BindAction(FrameworkElement mainWindow)
        {
            TimedRecordingAction action = new TimedRecordingAction();
            action.AddBinding(Commands.TimedRecording, mainWindow);
        }

        /// <summary>
        /// When overridden in a derived class, this methods checks to see if the current command can be executed.
        /// </summary>
        /// <returns>
        /// <see langword="True"/> if the current command can be executed; otherwise <see langword="false"/>.
        /// </returns>
        protected override bool CanExecute()
        {
            IGameDocumentCreationService gameDocumentCreationService = base.GetService<IGameDocumentCreationService>();
            ConsoleRemoteViewModel remoteViewer = base.TypedDataContext.PlatformDocument?.RemoteViewer;
            RemoteViewRecorder recorder = remoteViewer?.Recorder;

            // Enabled only while a connection is selected, the document's viewer is streaming, and
            // its recorder is neither recording nor still processing a previous video.
            return
                gameDocumentCreationService?.SelectedConnection != null &&
                remoteViewer != null &&
                remoteViewer.IsStreaming() &&
                recorder != null &&
                !recorder.IsRecording &&
                !recorder.IsProcessingVideo;
        }

        /// <summary>
        ///  Executes the command for this command.
        /// </summary>
        /// <remarks>
        /// <para>
        ///   When overridden in a derived class, this method will execute the command this
        ///   instance represents.
        /// </para>
        /// <para>
        ///   You can assume all pre conditions have been met, for example
        ///   <see cref="CanExecute"/> has checked the <see
        ///   cref="IDataContext.IsOperationBlocked"/> flag if required.
        /// </para>
        /// </remarks>
        protected override void Execute()
        {
            // Relies on CanExecute having confirmed the document, viewer and recorder are
            // non-null, so no null checks are repeated here.
            RemoteViewRecorder recorder = TypedDataContext.PlatformDocument.RemoteViewer.Recorder;
            IConsoleScreenshotService screenshotService = base.GetService<IConsoleScreenshotService>();

            // The duration must be set before recording starts so the clip is capped at 30
            // seconds.
            recorder.MaxRecordingDuration = TimeSpan.FromSeconds(30.0);
            // The returned task is not awaited, so Execute returns at once and a false result or
            // failure is not observed here.
            screenshotService.StartRecordingStreamAsync();
        }
    }
}
