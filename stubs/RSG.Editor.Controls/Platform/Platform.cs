// Stand-in for the outside RSG.Platform assembly: the platform names, their conversions, and
// which console SDKs are present (a platform counts as installed when devkits.xml lists a dev
// kit of it).
using System;
using System.Collections.Generic;
using RSG.Base.Attributes;

namespace RSG.Platform
{
    /// <summary>
    /// The platforms; each console has one value, and its other names are aliases of it.
    /// </summary>
    public enum Platform
    {
        Unknown = 0,

        [DisplayIcon("PS4")]
        PS4 = 1,
        Orbis = PS4,
        PS4_ALT = PS4,

        [DisplayIcon("PS5")]
        Prospero = 2,

        [DisplayIcon("XB1")]
        XboxOne = 3,
        Durango = XboxOne,
        XboxOne_ALT = XboxOne,

        [DisplayIcon("XSX")]
        XboxSeriesX = 4,
        Scarlett = XboxSeriesX,
    }

    /// <summary>
    /// Conversions between platform names and values.
    /// </summary>
    public static class PlatformUtils
    {
        /// <summary>
        /// Converts a game's platform string; null gives <see cref="Platform.Unknown"/> and an
        /// unknown name throws <see cref="ArgumentException"/>.
        /// </summary>
        public static Platform GamePlatformToPlatform(string platform)
        {
            if (platform == null)
            {
                return Platform.Unknown;
            }

            if (Int32.TryParse(platform, out _) || !Enum.TryParse(platform, true, out Platform result))
            {
                throw new ArgumentException("Unknown platform: " + platform, nameof(platform));
            }

            return result;
        }

        public static string PlatformToFriendlyName(this Platform platform)
        {
            switch (platform)
            {
                case Platform.PS4:
                    return "PS4";
                case Platform.Prospero:
                    return "PS5";
                case Platform.XboxOne:
                    return "Xbox One";
                case Platform.XboxSeriesX:
                    return "Xbox Series X";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// The short lower-case name of the platform, as used in file names.
        /// </summary>
        public static string PlatformToRagebuilderPlatform(this Platform platform)
        {
            switch (platform)
            {
                case Platform.PS4:
                    return "ps4";
                case Platform.Prospero:
                    return "ps5";
                case Platform.XboxOne:
                    return "xboxone";
                case Platform.XboxSeriesX:
                    return "xboxseriesx";
                default:
                    return "unknown";
            }
        }
    }

    /// <summary>
    /// Tells which console SDKs are present: those whose dev kits devkits.xml lists.
    /// </summary>
    public static class PlatformSDK
    {
        public static bool IsAnyXboxConsoleManagerInstalled() => HasDevKit(Platform.XboxOne, Platform.XboxSeriesX);

        public static bool IsDurangoConsoleManagerInstalled() => HasDevKit(Platform.XboxOne);

        public static bool IsGDKConsoleManagerInstalled() => HasDevKit(Platform.XboxSeriesX);

        public static bool IsOrbisTargetManagerServerInstalled() => HasDevKit(Platform.PS4);

        public static bool IsOrbisRemoteViewerServerInstalled() => HasDevKit(Platform.PS4);

        public static bool IsProsperoTargetManagerServerInstalled() => HasDevKit(Platform.Prospero);

        public static bool IsProsperoRemoteViewerServerInstalled() => HasDevKit(Platform.Prospero);

        private static bool HasDevKit(params Platform[] platforms)
        {
            HashSet<Platform> wanted = new HashSet<Platform>(platforms);
            foreach (DevKitEntry entry in DevKitFile.Read())
            {
                if (entry.IsTarget && wanted.Contains(entry.Platform))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
