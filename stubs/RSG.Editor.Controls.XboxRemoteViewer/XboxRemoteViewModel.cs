// Stand-in for the outside Xbox remote viewer assembly (RSG.Editor.Controls.XboxRemoteViewer): the
// remote view model of Xbox One and Xbox Series X dev kits, which are the matching <Target>
// entries of devkits.xml.
using System.Collections.Generic;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer;

namespace RSG.Editor.Controls.XboxRemoteViewer
{
    /// <summary>
    /// Streams the screen of an Xbox One or Xbox Series X dev kit.
    /// </summary>
    public class XboxRemoteViewModel : ConsoleRemoteViewModel
    {
        /// <summary>
        /// Creates a viewer that logs to the given log.
        /// </summary>
        public XboxRemoteViewModel(ILog log)
            : base(log)
        {
        }

        /// <summary>
        /// The Xbox One and Xbox Series X dev kits that the target manager knows.
        /// </summary>
        public static IEnumerable<IConsoleTarget> GetConsoleTargets(ILog log)
        {
            return ConsoleTarget.FromDevKitFile(log, RSG.Platform.Platform.XboxOne, RSG.Platform.Platform.XboxSeriesX);
        }
    }
}
