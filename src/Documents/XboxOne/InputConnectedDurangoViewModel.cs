using System;
using System.Linq;
using RemoteConsoleViewer.Services;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Editor.Controls.XboxRemoteViewer;

namespace RemoteConsoleViewer.Documents.XboxOne
{
    /// <summary>
    /// Coming from the console remote viewer library, this is a forked version that has input dispatching.
    /// </summary>
    internal class InputConnectedDurangoViewModel : XboxRemoteViewModel
    {
        public InputConnectedDurangoViewModel(IInputService inputService, ILog log)
            : base(log)
        {
            // The input service is required; construction fails with ArgumentNullException when it
            // is null.
            InputDispatcher = inputService ?? throw new ArgumentNullException(nameof(inputService));
        }

        /// <summary>
        /// Exposed so the view can dispatch input to the console through this service.
        /// </summary>
        public IInputService InputDispatcher { get; }
    }
}
