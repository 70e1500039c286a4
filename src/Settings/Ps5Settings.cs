/*
 * Concrete PlayStation settings for the PS5, built the same way as the PS4 ones but with the "Ps5"
 * prefix, its own GUIDs and the "Platforms.PS5" page category. Its gamepad default input mode is
 * PrioritySocket, with DualShock4 output; GamepadSettings omits these values on save and uses them
 * on load.
 */
using System;
using RSG.Base.Extensions;
using RSG.Editor;
using RSG.Editor.Controls.ConsoleRemoteViewer.Input;
using RSG.Editor.Controls.Settings;

namespace RemoteConsoleViewer.Settings
{
  /// <summary>
  /// Responsible for storing PS5 specific settings (such as adaptive streaming).
  /// </summary>
  internal class Ps5Settings : PlayStationSettings
  {
    #region Constants

    private const String Ps5Prefix = "Ps5";
    private static readonly Guid StreamSettingsGuid = new Guid("8CCE3021-6B56-4D17-BE74-47002B604174");
    private static readonly Guid GameSettingsGuid = new Guid("16106AC5-F743-41C7-9EE7-A35E487A7559");

    /// <summary>
    /// As instance initializers these are set before the base constructor runs, and that
    /// constructor reads them to register settings and build the page.
    /// </summary>
    public override SettingStoreKey EnableAdaptiveStreamingKey { get; } =
      new SettingStoreKey(new Guid("14A2F36C-DEBF-4F72-AEE2-520A98D4097B"),
        Ps5Prefix + EnableAdaptiveStreamingSuffix);

    public override SettingStoreKey RemoteViewOnlyKey { get; } =
      new SettingStoreKey(new Guid("59B3783C-B26C-41E5-8A0E-AA5B1C2FED20"), Ps5Prefix + RemoteViewOnlySuffix);
    
    public override SettingStoreKey SkipBandwidthCheckKey { get; } =
      new SettingStoreKey(new Guid("EBC113E5-3AC9-4B63-A9D7-97A7A663154F"),
        Ps5Prefix + SkipBandwidthCheckSuffix);

    public override String ViewCategory { get; } = "Platforms.PS5";

    #endregion

    public Ps5Settings(ISettingsStore settingsStore) 
      : base(settingsStore, Ps5Prefix, 
        StreamSettingsGuid, GameSettingsGuid, 
        RemoteInputMode.PrioritySocket, GamePadOutputModes.DualShock4)
    {
    }
  }
}
