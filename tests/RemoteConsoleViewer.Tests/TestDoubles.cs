using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using RSG.Editor.Controls.Settings;
using RSG.Telemetry;
using RSG.Telemetry.Channels;

namespace RemoteConsoleViewer.Tests
{
    /// <summary>
    /// A telemetry channel that keeps what it is sent.
    /// </summary>
    internal class RecordingChannel : ITelemetryChannel
    {
        public List<ITelemetry> Sent { get; } = new List<ITelemetry>();

        public void Send(ITelemetry telemetry) => Sent.Add(telemetry);
    }

    /// <summary>
    /// Settings stores with a settings element registered as the program registers it.
    /// </summary>
    internal static class Stores
    {
        /// <summary>
        /// Loaded from the file at path, or not loaded when path is null.
        /// </summary>
        public static SettingsStore Create(SettingStoreKey key, string path)
        {
            SettingsStore store = new SettingsStore();
            store.RegisterSetting<XElement>(key, null);
            if (path != null)
            {
                store.Load(path);
            }

            return store;
        }

        /// <summary>
        /// A store loaded from a file that does not exist: an empty one.
        /// </summary>
        public static SettingsStore Empty(SettingStoreKey key)
        {
            return Create(key, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml"));
        }
    }
}
