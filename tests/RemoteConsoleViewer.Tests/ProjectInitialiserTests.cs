/*
 * Checks that ProjectInitialiser, placed in a telemetry config with a recording channel, tags each
 * tracked event with a project property: an event with no properties gets "<UNKNOWN>", while one
 * that already carries a project keeps its own value.
 */
using System.Collections.Generic;
using System.Linq;
using RemoteConsoleViewer.Telemetry;
using RSG.Telemetry;
using RSG.Telemetry.Config;
using RSG.Telemetry.DataContracts;
using Xunit;

namespace RemoteConsoleViewer.Tests
{
    /// <summary>
    /// The project that each telemetry event is tagged with.
    /// </summary>
    public class ProjectInitialiserTests
    {
        [Fact]
        public void AddsTheProjectAndKeepsOneAlreadySet()
        {
            RecordingChannel channel = new RecordingChannel();
            TelemetryClient client = new TelemetryClient(new TelemetryConfig(channel, new[] { new ProjectInitialiser() }));

            client.TrackEvent("ApplicationStarted", null, null);
            client.TrackEvent("ApplicationExit", new Dictionary<string, string> { { "project", "gta" } }, null);

            Assert.Equal(new[] { "<UNKNOWN>", "gta" }, channel.Sent.Select(t => ((ISupportsProperties)t).Properties["project"]));
        }
    }
}
