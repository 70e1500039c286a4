/*
 * Base for per-console settings. It derives two store keys from the console prefix and registers
 * both as XElement settings with a null default. It then creates the StreamSettings and
 * GamepadSettings objects that read and write those keys. For prefix "Ps4" the key names become
 * "Ps4StreamSettings" and "Ps4GamepadSettings".
 */
using RSG.Editor;
using RSG.Editor.Controls.ConsoleRemoteViewer.Input;
using RSG.Editor.Controls.Settings;
using System;
using System.Xml.Linq;
using RSG.Base.Extensions;
using RSG.Base.Logging;

namespace RemoteConsoleViewer.Settings
{
  /// <summary>
  /// Responsible for storing console specific settings (such as stream settings).
  /// </summary>
  internal abstract class ConsoleSettings : NotifyPropertyChangedBase
  {
    private readonly ISettingsStore _settingsStore;
    private readonly SettingStoreKey _streamSettingsKey;
    private readonly SettingStoreKey _gamepadSettingsSettingsKey;
    private readonly string _consolePrefix;

    protected ConsoleSettings(ISettingsStore settingsStore, String consolePrefix, 
      Guid streamSettingsKey, 
      Guid gamepadSettingsKey,
      RemoteInputMode defaultInputMode, GamePadOutputModes defaultOutputMode)
    {
      _settingsStore = settingsStore;
      _consolePrefix = consolePrefix;

      _streamSettingsKey = new SettingStoreKey(streamSettingsKey, _consolePrefix + "StreamSettings");
      _gamepadSettingsSettingsKey = new SettingStoreKey(gamepadSettingsKey, _consolePrefix + "GamepadSettings");

      // Registration comes before the two child objects are built because each of them calls
      // GetSetting on its key straight away when the store is already loaded.
      RegisterSharedSettings();

      StreamSettings = new StreamSettings(_streamSettingsKey, settingsStore);
      GamepadSettings = new GamepadSettings(_gamepadSettingsSettingsKey, settingsStore, defaultInputMode, defaultOutputMode);
    }

    #region Properties

    public StreamSettings StreamSettings { get; }

    public GamepadSettings GamepadSettings { get; }

    #endregion

    #region Methods

    private void RegisterSharedSettings()
    {
      // A null default means nothing is stored yet, and both children then fall back to an empty
      // parent element.
      _settingsStore.RegisterSetting<XElement>(_streamSettingsKey, null);
      _settingsStore.RegisterSetting<XElement>(_gamepadSettingsSettingsKey, null);
    }

    #endregion
  }
}
