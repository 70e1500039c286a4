using System;
using System.Linq;
using RemoteConsoleViewer.Services;
using RSG.Base.Logging;
using RSG.Editor.Controls.OrbisRemoteViewer;

namespace RemoteConsoleViewer.Documents.PS4
{
    /// <summary>
    /// Coming from the console remote viewer library, this is a forked version that has input dispatching
    /// and is targeted only to PS4.
    /// </summary>
    public class InputConnectedOrbisViewModel : OrbisRemoteViewModel
    {
        public InputConnectedOrbisViewModel(ILog log, IInputService inputService) : base(log)
        {
            // The input service is required; construction fails with ArgumentNullException when it
            // is null.
            InputDispatcher = inputService ?? throw new ArgumentNullException(nameof(inputService));
        }

        #region Input

        /// <summary>
        /// Exposed so the view can dispatch input to the console through this service.
        /// </summary>
        public IInputService InputDispatcher { get; }

        #endregion // Input
    }
}
