/*
 * Tests gamepad settings that read and write one XML element under a settings store key. An empty
 * store yields the defaults, including the input and output modes given to the constructor.
 * Setting one property writes only that child element, which a new instance over the same store
 * reads back. A settings object made before its store loads still picks up the loaded values.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using RemoteConsoleViewer.Settings;
using RSG.Editor.Controls.ConsoleRemoteViewer.Input;
using RSG.Editor.Controls.Settings;
using Xunit;

namespace RemoteConsoleViewer.Tests
{
    /// <summary>
    /// Gamepad options, kept in the settings store across runs.
    /// </summary>
    public class GamepadSettingsTests
    {
        /// <summary>
        /// A fresh GUID makes the key unique to this test class.
        /// </summary>
        private static readonly SettingStoreKey Key = new SettingStoreKey(Guid.NewGuid(), "Ps4GamepadSettings");

        private static GamepadSettings Create(SettingsStore store)
        {
            // The last two arguments are the defaults that AnEmptyStoreGivesTheDefaults expects
            // back from an empty store.
            return new GamepadSettings(Key, store, RemoteInputMode.PrioritySocket, GamePadOutputModes.DualShock4);
        }

        [Fact]
        public void AnEmptyStoreGivesTheDefaults()
        {
            GamepadSettings settings = Create(Stores.Empty(Key));

            Assert.Equal(27123, settings.ConsolePort);
            Assert.Equal(60, settings.UpdateFrequency);
            Assert.Equal(RemoteInputMode.PrioritySocket, settings.RemoteInputMode);
            Assert.Equal(GamePadOutputModes.DualShock4, settings.GamePadOutputMode);
        }

        [Fact]
        public void AChangedValueIsWrittenAloneAndReadBackByANewInstance()
        {
            SettingsStore store = Stores.Empty(Key);

            Create(store).RemoteInputMode = RemoteInputMode.Interactive;

            // Only the changed property's element appears, so unchanged values are not written out
            // with their defaults.
            Assert.Equal(new[] { "RemoteInputMode" }, store.GetSetting<XElement>(Key).Elements().Select(e => e.Name.LocalName));
            Assert.Equal(RemoteInputMode.Interactive, Create(store).RemoteInputMode);
        }

        [Fact]
        public void AStoreThatLoadsLaterFillsTheValuesAtItsLoadedEvent()
        {
            SettingsStore lastRun = Stores.Empty(Key);
            Create(lastRun).LocalIpForRemoteInput = IPAddress.Parse("127.0.0.5");
            string path = Path.GetTempFileName();
            lastRun.Save(path);

            SettingsStore store = Stores.Create(Key, null);
            GamepadSettings settings = Create(store);
            // Loading after construction, not before, means the value can only reach the settings
            // through the store's loaded event.
            store.Load(path);
            File.Delete(path);

            Assert.Equal(IPAddress.Parse("127.0.0.5"), settings.LocalIpForRemoteInput);
        }

        [Fact]
        public void AnUnparsableLocalIpReadsAsNull()
        {
            SettingsStore store = Stores.Empty(Key);
            // The LocalIp child holds text that is not an IP address, and reading it must give
            // null rather than throw.
            store.SetSetting(Key, new XElement("GamepadSettings", new XElement("LocalIp", "not-an-address")));

            Assert.Null(Create(store).LocalIpForRemoteInput);
        }
    }
}
