/*
 * Reports each game connection as one "ConnectToGameEvent" telemetry event whose properties are
 * plain strings.
 */
using RemoteConsoleViewer.Services;
using RSG.Platform;
using RSG.Telemetry;
using System;
using System.Collections.Generic;

namespace RemoteConsoleViewer.Telemetry
{
  internal class RemoteViewerTelemetryService : IRemoteViewerTelemetryService
  {
    private readonly TelemetryClient _telemetryClient;

    public RemoteViewerTelemetryService(TelemetryClient telemetryClient)
    {
      _telemetryClient = telemetryClient ?? throw new ArgumentNullException(nameof(telemetryClient));
    }

    public void TrackGameConnection(Platform platform, IRemoteConnection remoteConnection)
    {
      // The null-conditional chains let a missing connection, game connection or address produce a
      // null property value instead of an exception, while platform is always sent through
      // ToString.
      Dictionary<String, String> properties = new Dictionary<string, string>
      {
        { "platform", platform.ToString() },
        { "gameArgs", remoteConnection?.RagGameConnection?.Args },
        { "gameConfig", remoteConnection?.RagGameConnection?.BuildConfig },
        { "gameIP", remoteConnection?.IpAddress?.ToString() },
        { "ragProxyIP", remoteConnection?.HostIpAddress?.ToString() }
      };

      _telemetryClient.TrackEvent("ConnectToGameEvent", properties, null);
    }
  }
}
