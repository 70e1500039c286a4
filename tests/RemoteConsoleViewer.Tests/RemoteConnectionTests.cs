/*
 * Tests what a dev kit connection reports about its game and host. Without a linked RAG game it
 * gives "Unknown" for arguments and build config and the local machine's address as host. Once
 * linked, it reports the game's arguments, build config and RAG proxy address. A RAG connection
 * maps the game's platform string to a Platform value.
 */
using System.Net;
using RemoteConsoleViewer.Services;
using RSG.Base.Extensions;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Platform;
using RSG.Rag.Contracts.Data;
using Xunit;

namespace RemoteConsoleViewer.Tests
{
    /// <summary>
    /// A dev kit connection and a RAG game connection, alone and linked.
    /// </summary>
    public class RemoteConnectionTests
    {
        private readonly ConsoleRemoteConnection _console = new ConsoleRemoteConnection(
            new ConsoleTarget(Platform.XboxSeriesX, "xsx-kit", IPAddress.Parse("127.0.0.14"), IPAddress.Parse("127.0.0.24")));

        private readonly GameConnection _game = new GameConnection
        {
            GameIP = IPAddress.Parse("127.0.0.14"),
            RagProxyIP = IPAddress.Parse("127.0.0.2"),
            Platform = "Scarlett",
            Args = "-rag -level=test",
            BuildConfig = "Beta",
        };

        [Fact]
        public void AnUnlinkedConsoleConnectionReportsAnUnknownGameOnTheLocalHost()
        {
            Assert.Equal("Unknown", _console.GameArgs);
            Assert.Equal("Unknown", _console.GameBuildConfig);
            Assert.Equal(IPAddressExtensions.GetLocalIPAddress(), _console.HostIpAddress);
        }

        [Fact]
        public void ALinkedConsoleConnectionReportsTheGameAndItsProxy()
        {
            // The link set here does not reach the other tests, because each test gets new fields.
            _console.RagGameConnection = _game;

            Assert.Equal(_game.Args, _console.GameArgs);
            Assert.Equal(_game.BuildConfig, _console.GameBuildConfig);
            Assert.Equal(_game.RagProxyIP, _console.HostIpAddress);
        }

        [Fact]
        public void ARagConnectionTakesItsPlatformFromTheGame()
        {
            Assert.Equal(Platform.XboxSeriesX, new RagRemoteConnection(_game).Platform);
        }
    }
}
