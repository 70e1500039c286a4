using System.Collections.Generic;
using RemoteConsoleViewer.Properties;
using RSG.Editor;

namespace RemoteConsoleViewer
{
    /// <summary>
    /// A <see cref="IBugstarInfoProvider"/> implementation for the remote console viewer.
    /// </summary>
    internal class BugstarInfoProvider : IBugstarInfoProvider
    {
        /// <summary>
        /// The Bugstar ID of the tool's component.
        /// </summary>
        public long BugstarComponentId
        {
            // The component ID comes from application settings, so it can be changed per
            // deployment without a rebuild.
            get { return Properties.Settings.Default.BugstarDefaultComponentId; }
        }

        /// <summary>
        /// The name of the project to associate bugs with
        /// </summary>
        public string BugstarProjectName { get; } = null;

        /// <summary>
        /// The address to use if no developer address is suppled for a bug report.
        /// </summary>
        public string DefaultBugOwner
        {
            // Read from settings on every access, so it reflects the settings in force when a bug
            // report is filed.
            get { return Properties.Settings.Default.BugstarDefaultOwner; }
        }

        /// <summary>
        /// The tags to always include in a bug report.
        /// </summary>
        public IReadOnlyCollection<string> BugstarTags { get; } = new string[0];

        /// <summary>
        /// email addresses added to the CC list by default. This is purely the email name, without the domain on the end.
        /// </summary>
        public IReadOnlyCollection<string> DefaultBugCCList { get; } = new List<string>{"Sam Sample"};
    }
} // RemoteConsoleViewer namespace
