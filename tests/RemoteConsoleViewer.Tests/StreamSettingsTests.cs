/*
 * Tests stream settings stored under one key as an XML element. An empty store gives full volume
 * and unmuted, a single changed value is written alone and read back by a new instance, and values
 * are applied when the store loads after the settings object is made.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RemoteConsoleViewer.Settings;
using RSG.Editor.Controls.Settings;
using Xunit;

namespace RemoteConsoleViewer.Tests
{
    /// <summary>
    /// Stream volume and mute, kept in the settings store across runs.
    /// </summary>
    public class StreamSettingsTests
    {
        private static readonly SettingStoreKey Key = new SettingStoreKey(Guid.NewGuid(), "Ps5StreamSettings");

        [Fact]
        public void AnEmptyStoreGivesTheDefaults()
        {
            StreamSettings settings = new StreamSettings(Key, Stores.Empty(Key));

            Assert.Equal(1.0, settings.Volume);
            Assert.False(settings.IsMuted);
        }

        [Fact]
        public void AChangedValueIsWrittenAloneAndReadBackByANewInstance()
        {
            SettingsStore store = Stores.Empty(Key);

            new StreamSettings(Key, store).IsMuted = true;

            Assert.Equal(new[] { "IsMuted" }, store.GetSetting<XElement>(Key).Elements().Select(e => e.Name.LocalName));
            // A second instance reads the stored value, so the change was written to the store and
            // not only to the first object.
            Assert.True(new StreamSettings(Key, store).IsMuted);
        }

        [Fact]
        public void AStoreThatLoadsLaterFillsTheValuesAtItsLoadedEvent()
        {
            SettingsStore lastRun = Stores.Empty(Key);
            new StreamSettings(Key, lastRun).Volume = 0.25;
            string path = Path.GetTempFileName();
            lastRun.Save(path);

            SettingsStore store = Stores.Create(Key, null);
            StreamSettings settings = new StreamSettings(Key, store);
            // Loading after construction means the volume can only arrive through the store's
            // loaded event.
            store.Load(path);
            File.Delete(path);

            Assert.Equal(0.25, settings.Volume);
        }
    }
}
