/*
 * Supplies toolbar images as lazily loaded, cached BitmapSource values read from this assembly's
 * Images resources. Each property checks its field, then takes the one shared lock and checks
 * again before loading, so only the thread that finds the field still empty inside the lock loads
 * that image. Loading goes through EnsureLoaded, which builds a pack URI from the assembly's
 * simple name and the file name. Once a field is set, later reads return it without locking.
 */
using System;
using System.Windows.Media.Imaging;
using System.Globalization;

namespace RemoteConsoleViewer.Images
{
    public static class RemoteConsoleViewerImages
    {
        /// <summary>
        /// Cache fields, one per property; null means the image has not been loaded yet.
        /// </summary>
        private static BitmapSource _connectIcon;
        private static BitmapSource _disconnectIcon;
        private static BitmapSource _openScreenshotViewer;
        private static BitmapSource _takeScreenshot;
        private static BitmapSource _takeQuickJpgScreenshot;
        private static BitmapSource _takeQuickPngScreenshot;
        private static BitmapSource _takeQuickBmpScreenshot;

        private static BitmapSource _openScreenshotFolder;

        private static BitmapSource _record;
        private static BitmapSource _timedRecord;
        private static BitmapSource _stopRecording;

        /// <summary>
        /// A single lock shared by every image property, so a first load of one image waits for any
        /// other first load in progress.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Double-checked pattern: the outer null test skips the lock once the image is loaded, and
        /// the inner test stops a thread that waited on the lock from loading a second time.
        /// </summary>
        public static BitmapSource Connect
        {
            get
            {
                if (_connectIcon == null)
                {
                    lock (_syncRoot)
                    {
                        if (_connectIcon == null)
                        {
                            // If EnsureLoaded throws, the exception leaves the field null and the
                            // lock released, so the next read tries again.
                            _connectIcon = EnsureLoaded("connect.png");
                        }
                    }
                }
                return _connectIcon;
            }
        }

        public static BitmapSource Disconnect
        {
            get
            {
                if (_disconnectIcon == null)
                {
                    lock (_syncRoot)
                    {
                        if (_disconnectIcon == null)
                        {
                            _disconnectIcon = EnsureLoaded("disconnect.png");
                        }
                    }
                }
                return _disconnectIcon;
            }
        }


        /// <summary>
        /// Uses the 32x screenshot image; the other screenshot and folder properties follow the
        /// same lazy pattern, each with its own field and file.
        /// </summary>
        public static BitmapSource TakeScreenshot
        {
            get
            {
                if (_takeScreenshot == null)
                {
                    lock (_syncRoot)
                    {
                        if (_takeScreenshot == null)
                        {
                            _takeScreenshot = EnsureLoaded("take_screenshot_32x.png");
                        }
                    }
                }
                return _takeScreenshot;
            }
        }

        public static BitmapSource OpenScreenshotViewer
        {
            get
            {
                if (_openScreenshotViewer == null)
                {
                    lock (_syncRoot)
                    {
                        if (_openScreenshotViewer == null)
                        {
                            _openScreenshotViewer = EnsureLoaded("open_screenshot_viewer_32x.png");
                        }
                    }
                }
                return _openScreenshotViewer;
            }
        }

        /// <summary>
        /// The three quick-screenshot properties each map to a file named by format, so each loads
        /// and caches separately.
        /// </summary>
        public static BitmapSource TakeQuickJpgScreenshot
        {
            get
            {
                if (_takeQuickJpgScreenshot == null)
                {
                    lock (_syncRoot)
                    {
                        if (_takeQuickJpgScreenshot == null)
                        {
                            _takeQuickJpgScreenshot = EnsureLoaded("take_screenshot_jpg_32x.png");
                        }
                    }
                }
                return _takeQuickJpgScreenshot;
            }
        }

        public static BitmapSource TakeQuickBmpScreenshot
        {
            get
            {
                if (_takeQuickBmpScreenshot == null)
                {
                    lock (_syncRoot)
                    {
                        if (_takeQuickBmpScreenshot == null)
                        {
                            _takeQuickBmpScreenshot = EnsureLoaded("take_screenshot_bmp_32x.png");
                        }
                    }
                }
                return _takeQuickBmpScreenshot;
            }
        }

        public static BitmapSource TakeQuickPngScreenshot
        {
            get
            {
                if (_takeQuickPngScreenshot == null)
                {
                    lock (_syncRoot)
                    {
                        if (_takeQuickPngScreenshot == null)
                        {
                            _takeQuickPngScreenshot = EnsureLoaded("take_screenshot_png_32x.png");
                        }
                    }
                }
                return _takeQuickPngScreenshot;
            }
        }

        public static BitmapSource OpenScreenshotFolder
        {
            get
            {
                if (_openScreenshotFolder == null)
                {
                    lock (_syncRoot)
                    {
                        if (_openScreenshotFolder == null)
                        {
                            _openScreenshotFolder = EnsureLoaded("open_screenshot_folder_32x.png");
                        }
                    }
                }
                return _openScreenshotFolder;
            }
        }

        /// <summary>
        /// The recording images follow the same pattern as Connect.
        /// </summary>
        public static BitmapSource Record
        {
            get
            {
                if (_record == null)
                {
                    lock (_syncRoot)
                    {
                        if (_record == null)
                        {
                            _record = EnsureLoaded("record.png");
                        }
                    }
                }
                return _record;
            }
        }

        public static BitmapSource TimedRecord
        {
            get
            {
                if (_timedRecord == null)
                {
                    lock (_syncRoot)
                    {
                        if (_timedRecord == null)
                        {
                            _timedRecord = EnsureLoaded("timed_record.png");
                        }
                    }
                }
                return _timedRecord;
            }
        }

        /// <summary>
        /// Adding an image means a new field, a property with both null checks around the same
        /// lock, and a matching resource file under Images.
        /// </summary>
        public static BitmapSource StopRecording
        {
            get
            {
                if (_stopRecording == null)
                {
                    lock (_syncRoot)
                    {
                        if (_stopRecording == null)
                        {
                            _stopRecording = EnsureLoaded("stop_recording.png");
                        }
                    }
                }
                return _stopRecording;
            }
        }

        /// <summary>
        /// Builds an application pack URI into this assembly's component resources: for an assembly
        /// named A and resourceName record.png the path part is A;component/Images/record.png. The
        /// assembly name is read on every call rather than cached.
        /// </summary>
        private static BitmapSource EnsureLoaded(string resourceName)
        {
            string assemblyName = typeof(RemoteConsoleViewerImages).Assembly.GetName().Name;
            // InvariantCulture keeps the formatting independent of the current culture, and
            // RelativeOrAbsolute lets Uri accept the absolute pack string.
            return
                new BitmapImage(
                    new Uri(
                        String.Format(
                            CultureInfo.InvariantCulture,
                            "pack://application:,,,/{0};component/Images/{1}",
                            assemblyName,
                            resourceName),
                        UriKind.RelativeOrAbsolute));
        }
    }
}
