// Stand-in for part of the outside console remote viewer assembly: the view model of a console's
// live stream. The stream is the target's drawn screenshot, taken again about once a second.
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RSG.Base.Logging;

namespace RSG.Editor.Controls.ConsoleRemoteViewer
{
    /// <summary>
    /// Streams the screen of the selected console, with its input manager and recorder.
    /// </summary>
    public class ConsoleRemoteViewModel : NotifyPropertyChangedBase, IDisposable
    {
        private static readonly TimeSpan FrameInterval = TimeSpan.FromSeconds(1);

        private readonly ILog _log;
        private readonly DispatcherTimer _frameTimer;
        private IConsoleTarget _selectedTarget;
        private IConsoleTarget _streamingTarget;
        private bool _autoPlay;
        private double _volume;
        private bool _isMuted;
        private Visibility _remoteViewerControlsVisibility = Visibility.Visible;
        private ConsoleRemoteInputManager _remoteInputManager;
        private BitmapSource _currentFrame;
        private bool _disposed;

        /// <summary>
        /// Creates a viewer that logs to the given log.
        /// </summary>
        public ConsoleRemoteViewModel(ILog log)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
            _frameTimer = new DispatcherTimer { Interval = FrameInterval };
            _frameTimer.Tick += OnFrameTimerTick;
            Recorder = new RemoteViewRecorder(this, log);
        }

        /// <summary>
        /// The console to stream; with <see cref="AutoPlay"/> set, a console set here starts
        /// streaming.
        /// </summary>
        public IConsoleTarget SelectedTarget
        {
            get => _selectedTarget;
            set
            {
                SetProperty(ref _selectedTarget, value, nameof(SelectedTarget));
                if (value != null && AutoPlay && value != _streamingTarget)
                {
                    Play(value);
                }
            }
        }

        /// <summary>
        /// Whether selecting a console starts streaming it.
        /// </summary>
        public bool AutoPlay
        {
            get => _autoPlay;
            set => SetProperty(ref _autoPlay, value, nameof(AutoPlay));
        }

        /// <summary>
        /// The stream's volume.
        /// </summary>
        public double Volume
        {
            get => _volume;
            set => SetProperty(ref _volume, value, nameof(Volume));
        }

        /// <summary>
        /// Whether the stream's sound is off.
        /// </summary>
        public bool IsMuted
        {
            get => _isMuted;
            set => SetProperty(ref _isMuted, value, nameof(IsMuted));
        }

        /// <summary>
        /// Whether the viewer's own playback controls are shown.
        /// </summary>
        public Visibility RemoteViewerControlsVisibility
        {
            get => _remoteViewerControlsVisibility;
            set => SetProperty(ref _remoteViewerControlsVisibility, value, nameof(RemoteViewerControlsVisibility));
        }

        /// <summary>
        /// Sends input to the streamed console; null until streaming first starts.
        /// </summary>
        public ConsoleRemoteInputManager RemoteInputManager
        {
            get => _remoteInputManager;
            private set => SetProperty(ref _remoteInputManager, value, nameof(RemoteInputManager));
        }

        /// <summary>
        /// The latest frame of the stream (frozen); null while not streaming.
        /// </summary>
        public BitmapSource CurrentFrame
        {
            get => _currentFrame;
            private set => SetProperty(ref _currentFrame, value, nameof(CurrentFrame));
        }

        /// <summary>
        /// Records the stream.
        /// </summary>
        public RemoteViewRecorder Recorder { get; }

        /// <summary>
        /// The console being streamed, or null.
        /// </summary>
        internal IConsoleTarget StreamingTarget => _streamingTarget;

        /// <summary>
        /// Starts streaming the given console, stopping any other stream first. Returns whether
        /// the stream started.
        /// </summary>
        public virtual bool Play(IConsoleTarget target, bool pauseSeekToEnd = false)
        {
            if (target == null || _disposed)
            {
                string reason = target == null ? "Play was given no console." : "Play was called after Dispose.";
                _log.ToolExceptionAsWarningCtx("Remote view", null, reason);
                return false;
            }

            if (_streamingTarget != null)
            {
                Stop();
            }

            BitmapSource frame;
            try
            {
                frame = target.TakeScreenshot();
            }
            catch (Exception ex)
            {
                _log.ToolExceptionCtx("Remote view", ex, "Could not start streaming " + target.AliasName + ".");
                return false;
            }

            if (RemoteInputManager == null || RemoteInputManager.Target != target)
            {
                RemoteInputManager = new ConsoleRemoteInputManager(_log, target);
            }

            SetProperty(ref _selectedTarget, target, nameof(SelectedTarget));
            _streamingTarget = target;
            CurrentFrame = frame;
            _frameTimer.Start();
            string paused = pauseSeekToEnd ? ", paused at the end" : "";
            _log.MessageCtx("Remote view", "Streaming " + target.AliasName + " (" + target.IpAddress + ")" + paused + ".");
            return true;
        }

        /// <summary>
        /// Whether a console is being streamed.
        /// </summary>
        public bool IsStreaming()
        {
            return _streamingTarget != null;
        }

        /// <summary>
        /// Stops streaming, and any recording of the stream.
        /// </summary>
        public void Stop()
        {
            if (_streamingTarget == null)
            {
                return;
            }

            _frameTimer.Stop();
            if (Recorder.IsRecording)
            {
                // Not awaited: the recorder finishes writing in the background.
                _ = Recorder.StopRecordingLiveStreamAsync();
            }

            _log.MessageCtx("Remote view", "Stopped streaming " + _streamingTarget.AliasName + ".");
            _streamingTarget = null;
            CurrentFrame = null;
        }

        /// <summary>
        /// Stops streaming; the viewer cannot play again afterwards.
        /// </summary>
        public void Dispose()
        {
            Stop();
            _frameTimer.Tick -= OnFrameTimerTick;
            _disposed = true;
        }

        private void OnFrameTimerTick(object sender, EventArgs e)
        {
            if (_streamingTarget == null)
            {
                return;
            }

            try
            {
                CurrentFrame = _streamingTarget.TakeScreenshot();
            }
            catch (Exception ex)
            {
                string message = "Lost a frame from " + _streamingTarget.AliasName + ".";
                _log.ToolExceptionAsWarningCtx("Remote view", ex, message);
            }
        }
    }
}
