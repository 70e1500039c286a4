/*
 * Concrete PlayStation settings for the PS4. It fixes the "Ps4" prefix, the GUIDs of the stream,
 * gamepad and three PlayStation keys, the "Platforms.PS4" page category, and the gamepad defaults
 * of Legacy input and DualShock4 output. Key names join the prefix and a suffix, so
 * RemoteViewOnlyKey is named "Ps4RemoteViewOnly".
 */
using System;
using RSG.Base.Extensions;
using RSG.Editor;
using RSG.Editor.Controls.ConsoleRemoteViewer.Input;
using RSG.Editor.Controls.Settings;

namespace RemoteConsoleViewer.Settings
{
  /// <summary>
  /// Responsible for storing PS4 specific settings (such as adaptive streaming).
  /// </summary>
  internal class Ps4Settings : PlayStationSettings
  {
    #region Constants

    private const String Ps4Prefix = "Ps4";
    private static readonly Guid StreamSettingsGuid = new Guid("5D663062-6FD8-4EAA-80B1-05E7D0A55683");
    private static readonly Guid GameSettingsGuid = new Guid("84C6EFA8-72B6-4C76-B6C0-601F075EF7BC");

    /// <summary>
    /// These initializers run before the base constructor, so the keys already exist when
    /// PlayStationSettings registers them and creates its view.
    /// </summary>
    public override SettingStoreKey EnableAdaptiveStreamingKey { get; } =
      new SettingStoreKey(new Guid("0983D141-F5DE-4F74-90E3-2E4156D6380D"),
        Ps4Prefix + EnableAdaptiveStreamingSuffix);

    public override SettingStoreKey RemoteViewOnlyKey { get; } =
      new SettingStoreKey(new Guid("E6D60C53-0C12-4705-A955-82DD25679F94"), Ps4Prefix + RemoteViewOnlySuffix);

    public override SettingStoreKey SkipBandwidthCheckKey { get; } =
      new SettingStoreKey(new Guid("142E6902-F6B0-4E09-B53B-BDEE555E81FA"),
        Ps4Prefix + SkipBandwidthCheckSuffix);

    public override String ViewCategory { get; } = "Platforms.PS4";

    public Ps4Settings(ISettingsStore settingsStore) : base(settingsStore, Ps4Prefix, 
        StreamSettingsGuid, GameSettingsGuid, 
        RemoteInputMode.Legacy, GamePadOutputModes.DualShock4)
    {
    }

    #endregion
  }
}
