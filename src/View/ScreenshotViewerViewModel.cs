using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RemoteConsoleViewer.Documents;
using RSG.Base.Logging;
using RSG.Editor;
using RSG.Editor.Controls;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Platform;

namespace RemoteConsoleViewer.View
{
    /// <summary>
    /// View model for the @ScreenshotViewer window.
    /// </summary>
    public class ScreenshotViewerViewModel : NotifyPropertyChangedBase
    {
        #region Fields
        /// <summary>
        /// Depends on the main window's current document for the target, recorder and command
        /// availability.
        /// </summary>
        private readonly MainWindowViewModel _mainWindowViewModel;

        private readonly ICommonDialogService _commonDialogService;

        private readonly ILog _log;

        private readonly RsTaskbarIcon _notifyIcon;

        /// <summary>
        /// Screenshot notification title text.
        /// </summary>
        private readonly static string ScreenshotNotificationTitle = "Screenshot Taken";

        /// <summary>
        /// Recording notification title text.
        /// </summary>
        private readonly static string RecordingNotificationTitle = "Recording Saved";

        /// <summary>
        /// Notification duration in milliseconds.
        /// </summary>
        private readonly static int NotificationDuration = 5000;

        /// <summary>
        /// The image currently displayed by the screenshot viewer.
        /// </summary>
        private BitmapSource _bitmapSource;

        /// <summary>
        /// Last platform obtained from a screenshot.
        /// </summary>
        private Platform _lastPlatform;

        private bool _showLoadingBar;

        /// <summary>
        /// Guards the check and set of the loading bar, so only one capture runs at a time.
        /// </summary>
        private readonly object _screenshotLock = new object();
        #endregion // Fields

        #region Properties
        /// <summary>
        /// The image currently displayed by the screenshot viewer.
        /// </summary>
        public BitmapSource Bitmap
        {
            get { return _bitmapSource; }
            set
            {
                SetProperty(ref _bitmapSource, value, "Bitmap");
            }
        }

        public bool ShowLoadingBar
        {
            get { return _showLoadingBar; }
            private set { SetProperty(ref _showLoadingBar, value, "ShowLoadingBar"); }
        }
        #endregion // Properties

        #region Commands
        /// <summary>
        /// Command for taking a new screenshot.
        /// </summary>
        public ICommand TakeScreenshotCommand { get; }

        /// <summary>
        /// Command for saving the current screenshot.
        /// </summary>
        public ICommand SaveScreenshotAsCommand { get; }

        /// <summary>
        /// Command for copying the current screenshot to the clipboard.
        /// </summary>
        public ICommand CopyScreenshotToClipboardCommand { get; }

        /// <summary>
        /// Command for taking a screenshot and saving it as a JPEG.
        /// </summary>
        public ICommand TakeQuickJpgScreenshotCommand { get; }

        /// <summary>
        /// Command for taking a screenshot and saving it as a PNG.
        /// </summary>
        public ICommand TakeQuickPngScreenshotCommand { get; }

        /// <summary>
        /// Command for taking a screenshot and saving it as a BMP.
        /// </summary>
        public ICommand TakeQuickBmpScreenshotCommand { get; }

        /// <summary>
        /// Command for opening the folder where screenshots are saved.
        /// </summary>
        public ICommand OpenScreenshotFolderCommand { get; }
        #endregion // Commands

        #region Constructor(s)

        public ScreenshotViewerViewModel(MainWindowViewModel mainWindowViewModel, ICommonDialogService dialogService, 
            ILog log)
        {
            if (mainWindowViewModel == null)
                throw new ArgumentNullException("mainWindowViewModel");

            if (dialogService == null)
                throw new ArgumentNullException("dialogService");

            if (log == null)
                throw new ArgumentNullException("log");

            _mainWindowViewModel = mainWindowViewModel;
            _commonDialogService = dialogService;
            _log = log;

            // The tray icon stays hidden until a notification is shown and hides again when the
            // balloon is clicked or closed.
            _notifyIcon = new RsTaskbarIcon();
            _notifyIcon.Icon =
                Icon.ExtractAssociatedIcon(Assembly.GetExecutingAssembly().Location);
            // Clicking the balloon opens the screenshot folder, including for recording
            // notifications.
            _notifyIcon.TrayBalloonTipClicked += (o, e) =>
            {
                OpenScreenshotFolderAction(o);
                _notifyIcon.Visibility = Visibility.Collapsed;
            };
            _notifyIcon.TrayBalloonTipClosed += (o, e) =>
            {
                _notifyIcon.Visibility = Visibility.Collapsed;
            };

            TakeScreenshotCommand =
                new RelayCommand(TakeScreenshotAction, IsEnabled);
            SaveScreenshotAsCommand =
                new RelayCommand(SaveScreenshotAsAction, HasScreenshot);
            CopyScreenshotToClipboardCommand =
                new RelayCommand(CopyScreenshotToClipboardAction, HasScreenshot);
            TakeQuickJpgScreenshotCommand =
                new RelayCommand(TakeQuickJpgScreenshotAction, IsEnabled);
            TakeQuickPngScreenshotCommand =
                new RelayCommand(TakeQuickPngScreenshotAction, IsEnabled);
            TakeQuickBmpScreenshotCommand =
                new RelayCommand(TakeQuickBmpScreenshotAction, IsEnabled);
            OpenScreenshotFolderCommand =
                new RelayCommand(OpenScreenshotFolderAction);
            // Subscribes for the lifetime of the main view model so each new document's recorder
            // gets a notification handler.
            _mainWindowViewModel.PlatformDocumentChanged += OnPlatformDocumentChanged;
        }
        #endregion // Constructor(s)

        #region Methods
        /// <summary>
        /// Returns true only when a new image was captured.
        /// </summary>
        public bool TakeScreenshot()
        {
            IConsoleTarget target;
            lock (_screenshotLock)
            {
                // Acts as a re-entrancy guard so overlapping requests, such as repeated quick-save
                // clicks, return without taking a second capture.
                if (_showLoadingBar)
                    return false;

                target = _mainWindowViewModel.PlatformDocument?.Target;
                if (target == null)
                    return false;

                ShowLoadingBar = true;
            }
            try
            {
                // Clearing first means a failed capture leaves no image shown instead of the
                // previous screenshot.
                Bitmap = null;
                Bitmap = target.TakeScreenshot();
                // The platform is recorded only after a successful capture and later names files
                // saved with Save As.
                _lastPlatform = target.Platform;
                return Bitmap != null;
            }
            catch(Exception ex)
            {
                _log.ToolExceptionCtx("ScreenshotViewer", ex, "Failed to copy screenshot to the clipboard.");
                return false;
            }
            finally
            {
                ShowLoadingBar = false;
            }
        }

        /// <summary>
        /// Async void: exceptions escaping the task are not observed by any caller; TakeScreenshot
        /// catches its own errors.
        /// </summary>
        public async void TakeScreenshotAsync()
        {
            await Task.Run(() => TakeScreenshot());
        }

        /// <summary>
        /// The callback runs on the worker thread after the capture, and only when a new image was
        /// captured.
        /// </summary>
        public async void TakeScreenshotAsyncJob(Action screenshotCompleteAction)
        {
            await Task.Run(() =>
            {
                if (TakeScreenshot())
                    screenshotCompleteAction.Invoke();
            });
        }

        public void TakeQuickJpgScreenshot()
        {
            TakeQuickScreenshot(ImageFormat.Jpeg);
        }

        public async Task<bool> StartRecordingStreamAsync()
        {
            IConsoleTarget target = _mainWindowViewModel.PlatformDocument?.Target;
            if (target == null)
                return false;

            // The filename includes the time down to milliseconds, so successive recordings get
            // distinct paths.
            string filepath = GetUniqueFullFilepath(target.Platform, ".mp4");

            RemoteViewRecorder recorder = _mainWindowViewModel.PlatformDocument?.RemoteViewer?.Recorder;
            // Returns false without starting anything when the current document has no viewer or
            // recorder.
            return recorder != null && await recorder.StartRecordingLiveStreamAsync(filepath);
        }

        public async Task<bool> StopRecordingStreamAsync()
        {
            RemoteViewRecorder recorder = _mainWindowViewModel.PlatformDocument?.RemoteViewer?.Recorder;
            return recorder != null && await recorder.StopRecordingLiveStreamAsync();
        }

        public void OpenScreenshotFolder()
        {
            string saveFolder = GetSaveFolder();
            Process.Start("explorer.exe", saveFolder);
        }

        /// <summary>
        /// Called when the take screenshot command has been invoked.
        /// </summary>
        private void TakeScreenshotAction(object sender)
        {
            TakeScreenshotAsync();
        }

        /// <summary>
        /// Called when the take save screenshot as command has been invoked.
        /// </summary>
        private void SaveScreenshotAsAction(object sender)
        {
            string filter = "JPEG Image|*.jpeg"
                            + "|Bitmap Image|*.bmp"
                            + "|PNG Image|*.png";
            string saveLocation;
            bool saved =
                _commonDialogService.ShowSaveFile(GetSaveFolder(), GetUniqueFileName(_lastPlatform, ImageFormat.Jpeg), filter, 0,
                    out saveLocation);

            if (!saved) return;

            BitmapEncoder encoder = GetEncoderForExtension(Path.GetExtension(saveLocation));
            // An unsupported extension aborts the save silently.
            if (encoder == null) return;

            SaveBitmapSource(saveLocation, _bitmapSource, encoder);
        }

        /// <summary>
        /// Called when the copy screenshot to clipboard command has been invoked.
        /// </summary>
        private void CopyScreenshotToClipboardAction(object sender)
        {
            try
            {
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetImage(_bitmapSource);
                System.Windows.Clipboard.Flush();
            }
            catch(Exception ex)
            {
                _log.ToolExceptionCtx("ScreenshotViewer", ex, "Failed to copy screenshot to the clipboard.");
            }
        }

        private void TakeQuickJpgScreenshotAction(object sender)
        {
            TakeQuickJpgScreenshot();
        }

        private void TakeQuickPngScreenshotAction(object sender)
        {
            TakeQuickScreenshot(ImageFormat.Png);
        }

        private void TakeQuickBmpScreenshotAction(object sender)
        {
            TakeQuickScreenshot(ImageFormat.Bmp);
        }

        private void TakeQuickScreenshot(ImageFormat format)
        {
            TakeScreenshotAsyncJob(() =>
            {
                // A new encoder is needed per save because encoder frames accumulate and an
                // encoder is saved once.
                BitmapEncoder encoder = GetEncoderForFormat(format);
                if (encoder == null)
                    return;

                // The target is re-read after capture, so a disconnect in the meantime skips
                // saving.
                IConsoleTarget target = _mainWindowViewModel.PlatformDocument?.Target;
                if (target != null)
                {
                    // Save the screenshot
                    string saveLocation = GetUniqueFullFilepath(target.Platform, format);
                    SaveBitmapSource(saveLocation, Bitmap, encoder);

                    ShowNotification(ScreenshotNotificationTitle, saveLocation, NotificationDuration);
                }
            });
        }

        private void OpenScreenshotFolderAction(object sender)
        {
            OpenScreenshotFolder();
        }

        private void ShowNotification(string title, string message, int durationMs)
        {
            // Marshalled to the UI thread because quick screenshots finish on a worker thread.
            DispatcherHelper.BeginInvokeOnUI(() =>
            {
                _notifyIcon.Visibility = Visibility.Visible;
                _notifyIcon.ShowBalloonTip(title, message, BalloonIcon.Info);
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Determines whether the action is enabled.
        /// </summary>
        private bool IsEnabled(object sender)
        {
            return _mainWindowViewModel.PlatformDocument != null;
        }

        /// <summary>
        /// Determines whether there is a screenshot previously taken.
        /// </summary>
        private bool HasScreenshot(object sender)
        {
            return _bitmapSource != null;
        }

        private void SaveBitmapSource(string filepath, BitmapSource source, BitmapEncoder encoder)
        {
            if (source == null)
                return;

            try
            {
                string directory = Path.GetDirectoryName(filepath);
                // Creates the folder when Save As targets a path that does not exist yet.
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                using (FileStream os = new FileStream(filepath, FileMode.Create))
                {
                    encoder.Frames.Add(BitmapFrame.Create(source));
                    encoder.Save(os);
                }
            }
            catch (Exception ex)
            {
                _log.ToolExceptionCtx("ScreenshotViewer", ex, "Failed to save screenshot to: " + filepath);
            }
        }

        /// <summary>
        /// Triggered when the platform document is changed.
        /// </summary>
        private void OnPlatformDocumentChanged(object sender, PlatformDocumentChangedEventArgs e)
        {
            var recorder = _mainWindowViewModel.PlatformDocument?.RemoteViewer?.Recorder;
            if (recorder != null)
            {
                // A handler is added to each new recorder; the recorder is captured so the
                // notification shows that recorder's file path.
                recorder.OnRecordingFinished +=
                    (o, r) =>
                    {
                        if (r.Successful)
                        {
                            ShowNotification(RecordingNotificationTitle, recorder.RecordingFilepath, NotificationDuration);
                        }
                    };
            }
        }

        /// <summary>
        /// Get a full filepath for saving to, in the screenshot save folder.
        /// </summary>
        private static string GetUniqueFullFilepath(Platform platform, ImageFormat type)
        {
            return Path.Combine(ScreenshotViewerViewModel.GetSaveFolder(), ScreenshotViewerViewModel.GetUniqueFileName(platform, type));
        }

        /// <summary>
        /// Get a full filepath for saving to, in the screenshot save folder.
        /// </summary>
        private static string GetUniqueFullFilepath(Platform platform, string ext)
        {
            return Path.Combine(ScreenshotViewerViewModel.GetSaveFolder(), ScreenshotViewerViewModel.GetUniqueFileName(platform, ext));
        }

        /// <summary>
        /// Get's the folder for the remote console viewer screenshot output directory. This
        /// creates the folder if it doesnt already exist
        /// </summary>
        private static string GetSaveFolder()
        {
            // Get the output directory for saving screenshots
            string folder =
                    Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        "RemoteConsoleViewer", "Screenshots");
            // Check if the folder exists
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            return folder;
        }

        private static string GetUniqueFileName(Platform platform, ImageFormat type)
        {
            // ImageFormat names give extensions such as .jpeg, .png and .bmp once lowercased.
            string ext = "." + type.ToString();

            return GetUniqueFileName(platform, ext);
        }

        private static string GetUniqueFileName(Platform platform, string ext)
        {
            string platformPrefix = platform.PlatformToRagebuilderPlatform();
            // HH is a 24-hour clock, so names sort in capture order, for example
            // 20240101_133000123.
            string time = String.Format("{0:yyyyMMdd_HHmmssfff}", DateTime.Now);

            // The whole name is lowercased, giving for example a platform prefix, underscore,
            // timestamp and .png.
            return (platformPrefix + "_" + time + ext).ToLower();
        }

        private static BitmapEncoder GetEncoderForExtension(string extension)
        {
            // The match ignores case, so an upper-case extension such as .PNG gets its encoder.
            switch (extension.ToLowerInvariant())
            {
                case ".bmp":
                    return new BmpBitmapEncoder();
                case ".png":
                    return new PngBitmapEncoder();
                case ".jpg":
                case ".jpeg":
                    return new JpegBitmapEncoder();
                default:
                    return null;
            }
        }

        private static BitmapEncoder GetEncoderForFormat(ImageFormat format)
        {
            // Compared by Guid because separately built ImageFormat instances are not equal by
            // reference.
            if (format.Guid == ImageFormat.Bmp.Guid)
                return new BmpBitmapEncoder();

            if (format.Guid == ImageFormat.Png.Guid)
                return new PngBitmapEncoder();

            if (format.Guid == ImageFormat.Jpeg.Guid)
                return new JpegBitmapEncoder();

            return null;
        }
        #endregion // Methods
    } // ScreenshotViewerViewModel {Class}
} // RemoteConsoleViewer.View {Namespace}
