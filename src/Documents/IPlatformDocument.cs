using System.ComponentModel;
using RemoteConsoleViewer.Services;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Platform;

namespace RemoteConsoleViewer.Documents
{
    /// <summary>
    /// Interface for documents that contain remote views with remote device connections.
    /// </summary>
    public interface IPlatformDocument : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the game connection target for this document.
        /// </summary>
        IRemoteConnection AttachedGameConnection { get; }

        /// <summary>
        /// Gets the console target for this document that is active.
        /// </summary>
        IConsoleTarget Target { get; }

        /// <summary>
        /// Gets the remote view model that is attached to this document.
        /// </summary>
        ConsoleRemoteViewModel RemoteViewer { get; }

        /// <summary>
        /// Gets the remote input manager which is attached to this document.
        /// </summary>
        ConsoleRemoteInputManager RemoteInputManager { get; }

        /// <summary>
        /// Gets the platform for this game document.
        /// </summary>
        Platform Platform { get; }

        /// <summary>
        /// Gets the document status object.
        /// </summary>
        object StatusContent { get; }
    }
}
