// Stand-in for the outside Prospero remote viewer assembly
// (RSG.Editor.Controls.ProsperoRemoteViewer): the remote view model of PS5 dev kits, which are the
// matching <Target> entries of devkits.xml.
using System.Collections.Generic;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer;

namespace RSG.Editor.Controls.ProsperoRemoteViewer
{
    /// <summary>
    /// Streams the screen of a PS5 dev kit.
    /// </summary>
    public class ProsperoRemoteViewModel : PlayStationRemoteViewModel
    {
        /// <summary>
        /// Creates a viewer that logs to the given log.
        /// </summary>
        public ProsperoRemoteViewModel(ILog log)
            : base(log)
        {
        }

        /// <summary>
        /// The PS5 dev kits that the target manager knows.
        /// </summary>
        public static IEnumerable<IConsoleTarget> GetConsoleTargets(ILog log)
        {
            return ConsoleTarget.FromDevKitFile(log, RSG.Platform.Platform.Prospero);
        }
    }
}
