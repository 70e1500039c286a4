/*
 * Checks that tracking a game connection sends exactly one telemetry event, named
 * ConnectToGameEvent, whose properties hold the platform name, the linked game's arguments and
 * build config, the dev kit's address and the RAG proxy address.
 */
using System.Collections.Generic;
using System.Net;
using RemoteConsoleViewer.Services;
using RemoteConsoleViewer.Telemetry;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Platform;
using RSG.Rag.Contracts.Data;
using RSG.Telemetry;
using RSG.Telemetry.Config;
using RSG.Telemetry.DataContracts;
using Xunit;

namespace RemoteConsoleViewer.Tests
{
    /// <summary>
    /// The telemetry event sent when the viewer connects to a game.
    /// </summary>
    public class RemoteViewerTelemetryServiceTests
    {
        [Fact]
        public void TrackGameConnectionSendsTheConnectionDetails()
        {
            RecordingChannel channel = new RecordingChannel();
            RemoteViewerTelemetryService service = new RemoteViewerTelemetryService(
                new TelemetryClient(new TelemetryConfig(channel, null)));
            ConsoleRemoteConnection connection = new ConsoleRemoteConnection(
                new ConsoleTarget(Platform.PS4, "ps4-kit", IPAddress.Parse("127.0.0.11"), IPAddress.Parse("127.0.0.21")))
            {
                RagGameConnection = new GameConnection { RagProxyIP = IPAddress.Parse("127.0.0.2"), Args = "-rag", BuildConfig = "Beta" },
            };

            service.TrackGameConnection(Platform.PS4, connection);

            ITelemetry sent = Assert.Single(channel.Sent);
            Assert.Equal("ConnectToGameEvent", sent.Name);
            Assert.Equal(new Dictionary<string, string>
            {
                { "platform", "PS4" },
                { "gameArgs", "-rag" },
                { "gameConfig", "Beta" },
                { "gameIP", "127.0.0.11" },
                { "ragProxyIP", "127.0.0.2" },
            }, ((ISupportsProperties)sent).Properties);
        }
    }
}
