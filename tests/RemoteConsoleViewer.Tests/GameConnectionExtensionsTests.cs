/*
 * Checks the connection extension methods against platform strings: a game on any of four console
 * platform names counts as supported, and an unknown name makes GetPlatform throw
 * ArgumentException instead of returning a default.
 */
using System;
using RemoteConsoleViewer.Extensions;
using RSG.Rag.Contracts.Data;
using Xunit;

namespace RemoteConsoleViewer.Tests
{
    /// <summary>
    /// Which RAG games the viewer offers, by their platform string.
    /// </summary>
    public class GameConnectionExtensionsTests
    {
        [Fact]
        public void IsSupportedAcceptsAGameOfEachConsoleFamily()
        {
            Assert.All(new[] { "PS4", "Prospero", "XboxOne", "XboxSeriesX" },
                platform => Assert.True(new GameConnection { Platform = platform }.IsSupported()));
        }

        [Fact]
        public void IsSupportedRejectsANullConnection()
        {
            // IsSupported is called as an extension on a null reference, so it must handle null
            // itself and return false instead of throwing.
            Assert.False(((GameConnection)null).IsSupported());
        }

        [Fact]
        public void GetPlatformThrowsOnAnUnknownPlatformName()
        {
            Assert.Throws<ArgumentException>(() => new GameConnection { Platform = "Dreamcast" }.GetPlatform());
        }
    }
}
