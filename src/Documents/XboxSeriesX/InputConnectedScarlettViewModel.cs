using System;
using RemoteConsoleViewer.Services;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Editor.Controls.XboxRemoteViewer;

namespace RemoteConsoleViewer.Documents.XboxSeriesX
{
    /// <summary>
    /// Coming from the console remote viewer library, this is a forked version that has input dispatching
    /// and is targeted to Xbox Series X.
    /// </summary>
    internal class InputConnectedScarlettViewModel : XboxRemoteViewModel
    {
        public InputConnectedScarlettViewModel(IInputService inputService, ILog log)
            : base(log)
        {
            // The input service is required; construction fails with ArgumentNullException when it
            // is null.
            InputDispatcher = inputService ?? throw new ArgumentNullException(nameof(inputService));
        }

        /// <summary>
        /// Returns exactly what the base Play returns; it is the place to add behaviour that runs
        /// only after a successful start.
        /// </summary>
        public override bool Play(IConsoleTarget target, bool pauseSeekToEnd = false)
        {
            if (base.Play(target, pauseSeekToEnd))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Exposed so the view can dispatch input to the console through this service.
        /// </summary>
        public IInputService InputDispatcher { get; }
    }
}
