using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Defines a service that can be used to take screenshots and record videos from the remote console window.
    /// </summary>
    public interface IConsoleScreenshotService
    {
        /// <summary>
        /// Shows the screenshot window.
        /// </summary>
        void ShowWindow();

        /// <summary>
        /// Takes a screenshot of the currently connected console.
        /// </summary>
        void TakeScreenshot();

        /// <summary>
        /// Takes a quick JPG screenshot of the connected platform.
        /// </summary>
        void TakeQuickJpgScreenshot();

        /// <summary>
        /// Starts recording the stream from the connected platform.
        /// </summary>
        Task<bool> StartRecordingStreamAsync();

        /// <summary>
        /// Stops recording the stream from the connected platform.
        /// </summary>
        Task<bool> StopRecordingStreamAsync();

        /// <summary>
        /// Opens the screenshot folder for the currently connected platform.
        /// </summary>
        void OpenScreenshotFolder();
    }
}
