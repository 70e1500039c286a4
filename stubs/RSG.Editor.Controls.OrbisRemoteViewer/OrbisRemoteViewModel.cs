// Stand-in for the outside Orbis remote viewer assembly (RSG.Editor.Controls.OrbisRemoteViewer):
// the remote view model of PS4 dev kits, which are the matching <Target> entries of devkits.xml.
using System.Collections.Generic;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer;

namespace RSG.Editor.Controls.OrbisRemoteViewer
{
    /// <summary>
    /// Streams the screen of a PS4 dev kit.
    /// </summary>
    public class OrbisRemoteViewModel : PlayStationRemoteViewModel
    {
        /// <summary>
        /// Creates a viewer that logs to the given log.
        /// </summary>
        public OrbisRemoteViewModel(ILog log)
            : base(log)
        {
        }

        /// <summary>
        /// The PS4 dev kits that the target manager knows.
        /// </summary>
        public static IEnumerable<IConsoleTarget> GetConsoleTargets(ILog log)
        {
            return ConsoleTarget.FromDevKitFile(log, RSG.Platform.Platform.PS4);
        }
    }
}
