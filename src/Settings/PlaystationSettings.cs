using System;
using System.Linq;
using RSG.Base.Extensions;
using RSG.Editor;
using RSG.Editor.Controls.ConsoleRemoteViewer.Input;
using RSG.Editor.Controls.Settings;

namespace RemoteConsoleViewer.Settings
{
  /// <summary>
  /// Responsible for storing playstation specific settings (such as adaptive streaming).
  ///
  /// Adding a new setting
  /// - Add a new SettingStoreKey for the setting your are adding (see EnableAdaptiveStreamingKey or RemoteViewOnlyKey).
  /// - Create a new local constant with the string value for the setting (see EnableAdaptiveStreamingSuffix or RemoteViewOnlySuffix)
  /// - Register a new setting in <see cref="RegisterSettings"/> . This takes the settings key, type of the setting and a default value to store.
  /// - Create a local property relating to this setting. In the property getter and setter, retrieve and store your setting from
  ///   <see cref="ISettingsStore"/>
  /// </summary>
  internal abstract class PlayStationSettings : ConsoleSettings
  {
    #region Constants

    //Storing the strings like this allows us to access/change them in a singular place, then reference them throughout the classes
    //To avoid more strings floating about.
    protected const String EnableAdaptiveStreamingSuffix = "EnableAdaptiveStreaming";
    /// <summary>
    /// These suffixes are used both to build key names in subclasses and as the names raised in
    /// property notifications, so they must match the property names.
    /// </summary>
    protected const String RemoteViewOnlySuffix = "RemoteViewOnly";
    protected const String SkipBandwidthCheckSuffix = "SkipBandwidthCheck";
    
    #endregion

    #region Fields

    private readonly ISettingsStore _settingsStore;

    #endregion

    protected PlayStationSettings(ISettingsStore settingsStore, String playstationPrefix, Guid streamSettings, 
      Guid gameGamepadSettings,
      RemoteInputMode remoteInputMode, GamePadOutputModes outputMode) :
      base(settingsStore, playstationPrefix, streamSettings, gameGamepadSettings, remoteInputMode, outputMode)
    {
      // The base class has already registered the shared stream and gamepad keys by the time this
      // runs.
      _settingsStore = settingsStore ?? throw new ArgumentNullException(nameof(settingsStore));

      _settingsStore.SettingChanged += OnSettingsChanged;
      // The page reads the abstract keys and ViewCategory from this instance, which the subclass
      // supplies through property initializers that have already run.
      _settingsStore.RegisterSettingsPage(new PlayStationSettingsView(this));
      RegisterSettings();
    }

    #region Properties

    public abstract SettingStoreKey EnableAdaptiveStreamingKey { get; }

    public bool EnableAdaptiveStreaming
    {
      get => _settingsStore.GetSetting<bool>(EnableAdaptiveStreamingKey);
      // Storing a value equal to its registered default removes the entry instead of saving it.
      set => _settingsStore.SetSettingOrRemoveDefault(EnableAdaptiveStreamingKey, value);
    }

    public abstract SettingStoreKey RemoteViewOnlyKey { get; }

    public bool RemoteViewOnly
    {
      get => _settingsStore.GetSetting<bool>(RemoteViewOnlyKey);
      set => _settingsStore.SetSettingOrRemoveDefault(RemoteViewOnlyKey, value);
    }

    public abstract SettingStoreKey SkipBandwidthCheckKey { get; }

    public bool SkipBandwidthCheck
    {
      get => _settingsStore.GetSetting<bool>(SkipBandwidthCheckKey);
      set => _settingsStore.SetSettingOrRemoveDefault(SkipBandwidthCheckKey, value);
    }

    public abstract String ViewCategory { get; }
        
    #endregion

    #region Event Handlers

    /// <summary>
    /// Notifies with the suffix constants, which equal the property names, so WPF bindings on these
    /// properties refresh.
    /// </summary>
    private void OnSettingsChanged(object sender, SettingChangedEventArgs e)
    {
      if (e.Key == RemoteViewOnlyKey)
        NotifyPropertyChanged(RemoteViewOnlySuffix);
      else if (e.Key == EnableAdaptiveStreamingKey)
        NotifyPropertyChanged(EnableAdaptiveStreamingSuffix);
      else if (e.Key == SkipBandwidthCheckKey)
        NotifyPropertyChanged(SkipBandwidthCheckSuffix);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Registers all settings to their type and default value.
    /// </summary>
    private void RegisterSettings()
    {
      // Defaults: remote view only off, bandwidth check run, adaptive streaming off.
      _settingsStore.RegisterSetting(RemoteViewOnlyKey, false);
      _settingsStore.RegisterSetting(SkipBandwidthCheckKey, false);
      _settingsStore.RegisterSetting(EnableAdaptiveStreamingKey, false);
    }

    #endregion
  }
}
