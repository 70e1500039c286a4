using System;
using System.Collections.Generic;
using RSG.Platform;
using RSG.Rag.Contracts.Data;

namespace RemoteConsoleViewer.Extensions
{
    /// <summary>
    /// Utility functions for dealing with <see cref="GameConnection"/>s that may not have a valid/correct <see cref="Platform"/> string.
    /// </summary>
    public static class GameConnectionExtensions
    {
        /// <summary>
        /// Contains all of the platforms that the RemoteConsoleViewer supports.
        /// </summary>
        #warning This shouldn't be updated unless there is official support (certification pending) for the new platform.
        private static readonly HashSet<Platform> SupportedPlatforms = new HashSet<Platform>()
        {
            Platform.Orbis,
            Platform.Prospero,
            Platform.XboxOne,
            Platform.XboxSeriesX,
            Platform.Durango,
            Platform.Scarlett
        };


        /// <summary>
        /// Gets the <see cref="Platform"/> type of a <see cref="GameConnection"/>.
        /// </summary>
        /// <param name="gameConnection"><see cref="GameConnection.Platform"/> is converted to a <see cref="Platform"/>.</param>
        /// <returns><see cref="Platform.Unknown"/> if <see cref="GameConnection.Platform"/> is null. Else <see cref="GameConnection.Platform"/> as a <see cref="Platform"/>.</returns>
        /// <exception cref="Exception">Thrown if <see cref="GameConnection.Platform"/> can not be converted to <see cref="Platform"/>.</exception>
        public static Platform GetPlatform(this GameConnection gameConnection)
        {
            // A null connection gives the default Platform value; any conversion failure from the
            // platform string is passed on to the caller.
            return gameConnection == null ? default : PlatformUtils.GamePlatformToPlatform(gameConnection.Platform);
        }

        /// <summary>
        /// Gets whether a given <see cref="GameConnection"/> is supported in the RemoteConsoleViewer.
        /// </summary>
        /// <param name="gameConnection"><see cref="GameConnection.Platform"/> is converted to a <see cref="Platform"/> and checked.</param>
        /// <returns>True if the <see cref="GameConnection.Platform"/> is supported in the RemoteConsoleViewer, False if it is not.</returns>
        /// <exception cref="Exception">Thrown if <see cref="GameConnection.Platform"/> can not be converted to <see cref="Platform"/>.</exception>
        public static bool IsSupported(this GameConnection gameConnection)
        {
            // A null connection is never supported. An unrecognised platform string can still
            // throw from GetPlatform instead of returning false.
            return gameConnection == null ? false : SupportedPlatforms.Contains(gameConnection.GetPlatform());
        }
    }
}
