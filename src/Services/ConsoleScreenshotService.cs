/*
 * Manages at most one screenshot viewer window at a time and forwards screenshot and recording
 * requests to a single view model. That view model is shared by every window this service opens.
 * `_viewer` is null whenever no window is open. The window's Closing handler resets `_viewer`, so
 * the next call to ShowWindow builds a new window.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using RemoteConsoleViewer.View;

namespace RemoteConsoleViewer.Services
{
    public class ConsoleScreenshotService : IConsoleScreenshotService
    {
        private ScreenshotViewer _viewer;
        private ScreenshotViewerViewModel _viewModel;

        public ConsoleScreenshotService(ScreenshotViewerViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            _viewModel = viewModel;
        }

        public void ShowWindow()
        {
            // An existing window is brought forward rather than opening a second one.
            if (_viewer != null)
            {
                _viewer.BringIntoView();
                return;
            }

            _viewer = new ScreenshotViewer();
            _viewer.DataContext = _viewModel;
            // Setting the main window as owner lets CenterOwner place the viewer over it.
            _viewer.Owner = Application.Current.MainWindow;
            _viewer.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _viewer.Closing += ViewerClosing;
            _viewer.Show();
            _viewer.BringIntoView();
        }

        public void TakeScreenshot()
        {
            _viewModel.TakeScreenshotAsync();
        }

        public void TakeQuickJpgScreenshot()
        {
            _viewModel.TakeQuickJpgScreenshot();
        }

        public Task<bool> StartRecordingStreamAsync()
        {
            return _viewModel.StartRecordingStreamAsync();
        }

        public Task<bool> StopRecordingStreamAsync()
        {
            return _viewModel.StopRecordingStreamAsync();
        }

        public void OpenScreenshotFolder()
        {
            _viewModel.OpenScreenshotFolder();
        }

        /// <summary>
        /// Unsubscribing and clearing the field lets ShowWindow create a fresh window. The view
        /// model is kept.
        /// </summary>
        private void ViewerClosing(object sender, CancelEventArgs e)
        {
            _viewer.Closing -= ViewerClosing;
            _viewer = null;
        }
    }
}
