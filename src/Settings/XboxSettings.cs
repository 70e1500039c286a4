/*
 * Gives each Xbox console generation its own settings object by passing a name, two GUIDs, a
 * NonInteractive input mode and Xbox360 gamepad output to a shared base. The base forwards these
 * to ConsoleSettings, then subscribes to the store's change event and registers an
 * XboxSettingsView bound to the instance. Each derived class supplies only ViewCategory, which is
 * the path under which its page appears.
 */
using System;
using RSG.Editor.Controls.ConsoleRemoteViewer.Input;
using RSG.Editor.Controls.Settings;

namespace RemoteConsoleViewer.Settings
{
    internal class XboxOneSettings : XboxSettings
    {
        private static readonly string PlatformName = "XboxOne";
        private static readonly Guid StreamSettingsGuid = new Guid("D38931BD-C3ED-43E1-B332-A411940C683D");
        private static readonly Guid GameSettingsGuid = new Guid("1FA9DAA3-0E00-4C34-B56B-D328BE602C38");
        /// <summary>
        /// This is the category path returned by the registered view's CategoryPath.
        /// </summary>
        public override string ViewCategory { get; } = "Platforms.XB1";

        /// <summary>
        /// Controller input starts in NonInteractive mode and gamepad output in Xbox360 mode.
        /// </summary>
        public XboxOneSettings(ISettingsStore settingsStore)
            : base(settingsStore, PlatformName, StreamSettingsGuid, GameSettingsGuid,
               RemoteInputMode.NonInteractive, GamePadOutputModes.Xbox360)
        {
        }
    }

    internal class XboxSeriesXSettings : XboxSettings
    {
        private static readonly string PlatformName = "XboxSeriesX";
        private static readonly Guid StreamSettingsGuid = new Guid("55AF5E79-A467-41BA-BD09-92219223410E");
        private static readonly Guid GameSettingsGuid = new Guid("2F779219-DE97-48AF-9C1A-A98050E83189");
        /// <summary>
        /// Kept separate from the XB1 path so each generation has its own settings page.
        /// </summary>
        public override string ViewCategory { get; } = "Platforms.XBSX";

        public XboxSeriesXSettings(ISettingsStore settingsStore)
             : base(settingsStore, PlatformName, StreamSettingsGuid, GameSettingsGuid,
                RemoteInputMode.NonInteractive, GamePadOutputModes.Xbox360)
        {
        }
    }

    internal abstract class XboxSettings : ConsoleSettings
    {
        private readonly ISettingsStore _settingsStore;

        protected XboxSettings(
            ISettingsStore settingsStore, 
            string xboxPrefix,
            Guid streamSettings,
            Guid gameGamepadSettings,
            RemoteInputMode remoteInputMode,
            GamePadOutputModes outputMode) : base(settingsStore, xboxPrefix, 
            streamSettings, gameGamepadSettings, remoteInputMode, outputMode)
        {
            // This check runs only after the base constructor has already received settingsStore.
            if (settingsStore == null)
            {
                throw new ArgumentNullException(nameof(settingsStore));
            }

            _settingsStore = settingsStore;
            _settingsStore.SettingChanged += OnSettingsChanged;
            // The view gets `this` while the derived constructor body has not yet run.
            // ViewCategory still holds its value, because C# runs auto-property initializers
            // before the base constructor.
            _settingsStore.RegisterSettingsPage(new XboxSettingsView(this));

            RegisterSettings();
        }

        /// <summary>
        /// Each derived class must give the category path its settings page appears under.
        /// </summary>
        public abstract string ViewCategory { get; }

        private void OnSettingsChanged(object sender, SettingChangedEventArgs e)
        {
        }

        private void RegisterSettings()
        {
        }
    }
}
