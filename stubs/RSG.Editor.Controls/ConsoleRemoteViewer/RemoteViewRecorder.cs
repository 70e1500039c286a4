// Stand-in for part of the outside console remote viewer assembly: the recorder of a console's
// live stream. No video is made; the file at the requested path says what was recorded.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using RSG.Base.Logging;

namespace RSG.Editor.Controls.ConsoleRemoteViewer
{
    /// <summary>
    /// Tells whether a recording was saved.
    /// </summary>
    public class RecordingFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public RecordingFinishedEventArgs(bool successful)
        {
            Successful = successful;
        }

        /// <summary>
        /// Whether the recording was saved to <see cref="RemoteViewRecorder.RecordingFilepath"/>.
        /// </summary>
        public bool Successful { get; }
    }

    /// <summary>
    /// Records the live stream of a remote viewer to a file.
    /// </summary>
    public class RemoteViewRecorder : NotifyPropertyChangedBase
    {
        private readonly ConsoleRemoteViewModel _viewModel;
        private readonly ILog _log;
        private bool _isRecording;
        private bool _isProcessingVideo;
        private TimeSpan? _maxRecordingDuration;
        private string _recordingFilepath;
        private string _pendingFilepath;
        private IConsoleTarget _recordedTarget;
        private DateTime _startTime;
        private CancellationTokenSource _durationLimit;

        internal RemoteViewRecorder(ConsoleRemoteViewModel viewModel, ILog log)
        {
            _viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        /// <summary>
        /// Raised when a recording has been stopped and saved, or has failed to save.
        /// </summary>
        public event EventHandler<RecordingFinishedEventArgs> OnRecordingFinished;

        /// <summary>
        /// Whether the stream is being recorded.
        /// </summary>
        public bool IsRecording
        {
            get => _isRecording;
            private set => SetProperty(ref _isRecording, value, nameof(IsRecording));
        }

        /// <summary>
        /// Whether a stopped recording is still being saved.
        /// </summary>
        public bool IsProcessingVideo
        {
            get => _isProcessingVideo;
            private set => SetProperty(ref _isProcessingVideo, value, nameof(IsProcessingVideo));
        }

        /// <summary>
        /// When set, recordings started afterwards stop on their own after this long.
        /// </summary>
        public TimeSpan? MaxRecordingDuration
        {
            get => _maxRecordingDuration;
            set => SetProperty(ref _maxRecordingDuration, value, nameof(MaxRecordingDuration));
        }

        /// <summary>
        /// The file of the last saved recording.
        /// </summary>
        public string RecordingFilepath
        {
            get => _recordingFilepath;
            private set => SetProperty(ref _recordingFilepath, value, nameof(RecordingFilepath));
        }

        /// <summary>
        /// Starts recording to the given file; fails unless the stream is playing and nothing is
        /// being recorded or saved.
        /// </summary>
        public Task<bool> StartRecordingLiveStreamAsync(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            IConsoleTarget target = _viewModel.StreamingTarget;
            if (target == null || IsRecording || IsProcessingVideo)
            {
                string reason = target == null ? "nothing is streaming." : "a recording is under way.";
                _log.ToolExceptionAsWarningCtx("Recorder", null, "Cannot record to " + path + ": " + reason);
                return Task.FromResult(false);
            }

            _recordedTarget = target;
            _pendingFilepath = path;
            _startTime = DateTime.Now;
            IsRecording = true;
            _log.MessageCtx("Recorder", "Recording " + target.AliasName + " to " + path + ".");

            if (MaxRecordingDuration.HasValue)
            {
                TimeSpan limit = MaxRecordingDuration.Value < TimeSpan.Zero ? TimeSpan.Zero : MaxRecordingDuration.Value;
                _durationLimit = new CancellationTokenSource();
                StopAfter(limit, _durationLimit.Token);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Stops recording and saves the file; returns whether it was saved.
        /// </summary>
        public async Task<bool> StopRecordingLiveStreamAsync()
        {
            if (!IsRecording)
            {
                return false;
            }

            _durationLimit?.Cancel();
            _durationLimit = null;

            TimeSpan length = DateTime.Now - _startTime;
            if (MaxRecordingDuration.HasValue && length > MaxRecordingDuration.Value)
            {
                length = MaxRecordingDuration.Value;
            }

            string path = _pendingFilepath;
            string text = String.Format(
                CultureInfo.InvariantCulture,
                "Recording of {0} ({1}, {2}){3}Started: {4:yyyy-MM-dd HH:mm:ss}{3}Length: {5:hh\\:mm\\:ss\\.fff}{3}",
                _recordedTarget.AliasName,
                _recordedTarget.Platform,
                _recordedTarget.IpAddress,
                Environment.NewLine,
                _startTime,
                length);

            IsRecording = false;
            IsProcessingVideo = true;
            bool saved;
            try
            {
                await Task.Run(() =>
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                    File.WriteAllText(path, text);
                });
                saved = true;
                string seconds = length.TotalSeconds.ToString("0.#", CultureInfo.InvariantCulture);
                _log.MessageCtx("Recorder", "Saved a " + seconds + " s recording to " + path + ".");
            }
            catch (Exception ex) when (
                ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                saved = false;
                _log.ToolExceptionCtx("Recorder", ex, "Could not save the recording to " + path + ".");
            }
            finally
            {
                IsProcessingVideo = false;
            }

            if (saved)
            {
                RecordingFilepath = path;
            }

            OnRecordingFinished?.Invoke(this, new RecordingFinishedEventArgs(saved));
            return saved;
        }

        private async void StopAfter(TimeSpan limit, CancellationToken token)
        {
            try
            {
                await Task.Delay(limit, token);
            }
            catch (TaskCanceledException)
            {
                return;
            }

            if (!token.IsCancellationRequested)
            {
                await StopRecordingLiveStreamAsync();
            }
        }
    }
}
