// Stand-in for the outside telemetry assemblies (RSG.Telemetry.*, RSG.Editor.Telemetry). The
// telemetry server is not rebuilt: the channel appends each event as one line to telemetry.log
// in the persistent folder.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using RSG.Telemetry.Channels;
using RSG.Telemetry.Config;
using RSG.Telemetry.DataContracts;
using RSG.Telemetry.Extensibility;

namespace RSG.Telemetry
{
    /// <summary>
    /// An item of telemetry.
    /// </summary>
    public interface ITelemetry
    {
        string Name { get; }

        DateTime Timestamp { get; }
    }

    /// <summary>
    /// Tracks events: each one is built, passed through the initialisers, and sent on the
    /// channel.
    /// </summary>
    public class TelemetryClient
    {
        private readonly TelemetryConfig _config;

        public TelemetryClient(TelemetryConfig config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
        }

        public void TrackEvent(string name, IDictionary<string, string> properties, IDictionary<string, double> metrics)
        {
            EventTelemetry telemetry = new EventTelemetry(name);
            foreach (KeyValuePair<string, string> property in properties ?? new Dictionary<string, string>())
            {
                telemetry.Properties[property.Key] = property.Value;
            }

            foreach (KeyValuePair<string, double> metric in metrics ?? new Dictionary<string, double>())
            {
                telemetry.Metrics[metric.Key] = metric.Value;
            }

            foreach (ITelemetryInitialiser initialiser in _config.Initialisers)
            {
                initialiser.Initialise(telemetry);
            }

            _config.Channel.Send(telemetry);
        }
    }
}

namespace RSG.Telemetry.DataContracts
{
    /// <summary>
    /// Telemetry that carries named string properties.
    /// </summary>
    public interface ISupportsProperties
    {
        IDictionary<string, string> Properties { get; }
    }

    /// <summary>
    /// A named event with properties and metrics.
    /// </summary>
    public class EventTelemetry : ITelemetry, ISupportsProperties
    {
        public EventTelemetry(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public DateTime Timestamp { get; } = DateTime.UtcNow;

        public IDictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public IDictionary<string, double> Metrics { get; } = new Dictionary<string, double>();
    }
}

namespace RSG.Telemetry.Extensibility
{
    /// <summary>
    /// Adds data to each item of telemetry before it is sent.
    /// </summary>
    public interface ITelemetryInitialiser
    {
        void Initialise(ITelemetry telemetry);
    }
}

namespace RSG.Telemetry.Channels
{
    /// <summary>
    /// Where telemetry goes.
    /// </summary>
    public interface ITelemetryChannel
    {
        void Send(ITelemetry telemetry);
    }

    /// <summary>
    /// Creates a telemetry channel.
    /// </summary>
    public interface ITelemetryChannelFactory
    {
        ITelemetryChannel CreateChannel();
    }
}

namespace RSG.Telemetry.Config
{
    /// <summary>
    /// The channel and initialisers that a client uses.
    /// </summary>
    public class TelemetryConfig
    {
        public TelemetryConfig(ITelemetryChannel channel, IEnumerable<ITelemetryInitialiser> initialisers)
        {
            Channel = channel ?? throw new ArgumentNullException(nameof(channel));
            Initialisers = (initialisers ?? Enumerable.Empty<ITelemetryInitialiser>()).ToList();
        }

        public ITelemetryChannel Channel { get; }

        public IReadOnlyList<ITelemetryInitialiser> Initialisers { get; }
    }

    /// <summary>
    /// Builds telemetry configurations.
    /// </summary>
    public static class TelemetryConfigFactory
    {
        private const string InitialisersKey = "TelemetryInitialisers";

        /// <summary>
        /// Reads the program's App.config: the appSettings key TelemetryInitialisers holds
        /// assembly-qualified type names, separated by semicolons.
        /// </summary>
        public static TelemetryConfig CreateTelemetryConfigFromAppFile(ITelemetryChannelFactory channelFactory)
        {
            if (channelFactory == null)
            {
                throw new ArgumentNullException(nameof(channelFactory));
            }

            string typeNames = ConfigurationManager.AppSettings[InitialisersKey] ?? String.Empty;
            List<ITelemetryInitialiser> initialisers = typeNames
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => (ITelemetryInitialiser)Activator.CreateInstance(Type.GetType(n.Trim(), true), true))
                .ToList();
            return new TelemetryConfig(channelFactory.CreateChannel(), initialisers);
        }
    }
}

namespace RSG.Telemetry.ElasticSearch5
{
    /// <summary>
    /// Creates the channel that stands in for the telemetry server: telemetry.log in the
    /// persistent folder.
    /// </summary>
    public class ElasticSearchChannelFactory : ITelemetryChannelFactory
    {
        public ITelemetryChannel CreateChannel()
        {
            return new FileTelemetryChannel(Path.Combine(StandInPaths.PersistentFolder, "telemetry.log"));
        }
    }

    /// <summary>
    /// Appends each item as one line: its time, name and properties.
    /// </summary>
    internal class FileTelemetryChannel : ITelemetryChannel
    {
        private readonly object _syncRoot = new object();
        private readonly string _path;

        public FileTelemetryChannel(string path)
        {
            _path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public void Send(ITelemetry telemetry)
        {
            IEnumerable<string> properties = (telemetry as ISupportsProperties)?.Properties
                .Select(p => p.Key + "=" + p.Value) ?? Enumerable.Empty<string>();
            string line = String.Format(CultureInfo.InvariantCulture, "{0:o} {1} {2}",
                telemetry.Timestamp, telemetry.Name, String.Join(" ", properties));
            lock (_syncRoot)
            {
                File.AppendAllText(_path, line + Environment.NewLine);
            }
        }
    }
}

namespace RSG.Editor.Telemetry
{
    using RSG.Telemetry;

    /// <summary>
    /// Application lifetime events.
    /// </summary>
    public static class TelemetryClientExtensions
    {
        public static void TrackApplicationStarted(this TelemetryClient client)
        {
            client.TrackEvent("ApplicationStarted", null, null);
        }

        public static void TrackApplicationExit(this TelemetryClient client)
        {
            client.TrackEvent("ApplicationExit", null, null);
        }
    }
}
