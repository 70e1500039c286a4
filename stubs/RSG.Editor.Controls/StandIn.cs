// Stand-in support: the paths that the stand-ins for the outside RSG assemblies share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

[assembly: InternalsVisibleTo("RSG.Editor.Controls.OrbisRemoteViewer")]
[assembly: InternalsVisibleTo("RSG.Editor.Controls.ProsperoRemoteViewer")]
[assembly: InternalsVisibleTo("RSG.Editor.Controls.XboxRemoteViewer")]

namespace RSG
{
    /// <summary>
    /// Folders and files that the stand-ins read and write.
    /// </summary>
    internal static class StandInPaths
    {
        /// <summary>
        /// The program's persistent folder: %LOCALAPPDATA%\RemoteConsoleViewer.
        /// </summary>
        public static string PersistentFolder
        {
            get
            {
                string folder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RemoteConsoleViewer");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// The dev kits and running games that the host stand-ins report.
        /// </summary>
        public static string DevKitsFile => Path.Combine(AppContext.BaseDirectory, "devkits.xml");
    }

    /// <summary>
    /// One entry of devkits.xml: a dev kit (<c>Target</c>) or a running game (<c>Game</c>).
    /// </summary>
    internal sealed class DevKitEntry
    {
        public bool IsTarget { get; set; }

        public string PlatformName { get; set; }

        public RSG.Platform.Platform Platform { get; set; }

        public string Alias { get; set; }

        public IPAddress Ip { get; set; }

        public IPAddress DevIp { get; set; }

        public string Args { get; set; }

        public string BuildConfig { get; set; }

        /// <summary>
        /// Identifies a running game across two reads of the file.
        /// </summary>
        public string GameKey => PlatformName + "|" + Ip + "|" + Args + "|" + BuildConfig;
    }

    /// <summary>
    /// Reads devkits.xml; a missing or unreadable file lists nothing, and an entry whose
    /// platform or address does not parse is skipped.
    /// </summary>
    internal static class DevKitFile
    {
        public static IList<DevKitEntry> Read()
        {
            List<DevKitEntry> entries = new List<DevKitEntry>();
            XDocument document;
            try
            {
                document = XDocument.Load(StandInPaths.DevKitsFile);
            }
            catch (Exception ex) when (ex is IOException || ex is System.Xml.XmlException || ex is UnauthorizedAccessException)
            {
                return entries;
            }

            foreach (XElement element in document.Root.Elements())
            {
                bool isTarget = element.Name.LocalName == "Target";
                if (!isTarget && element.Name.LocalName != "Game")
                {
                    continue;
                }

                string platformName = (string)element.Attribute("Platform");
                if (!IPAddress.TryParse((string)element.Attribute("Ip"), out IPAddress ip) ||
                    !Enum.TryParse(platformName, true, out RSG.Platform.Platform platform))
                {
                    continue;
                }

                IPAddress.TryParse((string)element.Attribute("DevIp"), out IPAddress devIp);
                entries.Add(new DevKitEntry
                {
                    IsTarget = isTarget,
                    PlatformName = platformName,
                    Platform = platform,
                    Alias = (string)element.Attribute("Alias"),
                    Ip = ip,
                    DevIp = devIp ?? ip,
                    Args = (string)element.Attribute("Args"),
                    BuildConfig = (string)element.Attribute("BuildConfig"),
                });
            }

            return entries;
        }

        public static IEnumerable<DevKitEntry> Targets(params RSG.Platform.Platform[] platforms)
        {
            return Read().Where(e => e.IsTarget && platforms.Contains(e.Platform));
        }
    }
}
