using RSG.Editor;
using RSG.Editor.Controls.Settings;
using System;

namespace RemoteConsoleViewer.Settings
{
  /// <summary>
  /// Responsible for storing the global connection settings (such as whether we should auto-connect to the currently running RAG proxy).
  ///
  /// Adding a new setting
  /// - Define a new <see cref="SettingStoreKey"/> with a sensible default value in <see cref="RegisterSettings"/>.
  /// - Create a local property relating to this setting. In the property getter and setter, retrieve and store your setting from
  ///   <see cref="ISettingsStore"/>
  /// </summary>
  internal class ConnectionSettings : NotifyPropertyChangedBase
  {
    private readonly ISettingsStore _settingsStore;

    /// <summary>
    /// The store is subscribed to and a settings page is registered before the default is
    /// registered, so the page may be created before the key has a default.
    /// </summary>
    public ConnectionSettings(ISettingsStore settingsStore)
    {
      _settingsStore = settingsStore ?? throw new ArgumentNullException(nameof(settingsStore));

      // The handler turns store-level changes, including ones made by the settings page, into
      // property change notifications for bindings.
      _settingsStore.SettingChanged += OnSettingsChanged;
      _settingsStore.RegisterSettingsPage(new ConnectionSettingsView());
      RegisterSettings();
    }

    #region Properties

    public bool AutoConnectToRagConnections
    {
      // Reads straight from the store on every get, so there is no local copy to go stale.
      get => _settingsStore.GetSetting<bool>(AutoConnectToRagConnectionsKey);
      set => _settingsStore.SetSetting(AutoConnectToRagConnectionsKey, value);
    }

    public static SettingStoreKey AutoConnectToRagConnectionsKey { get; } =
        new SettingStoreKey(new Guid("50D4267D-2DFE-44A6-9373-3FF9010F54A1"), "AutoConnectToRagConnections");

    #endregion

    #region Event Handlers
    
    private void OnSettingsChanged(object sender, SettingChangedEventArgs e)
    {
      // Only this key raises a notification; changes to other keys are ignored here.
      if (e.Key == AutoConnectToRagConnectionsKey)
        NotifyPropertyChanged(nameof(AutoConnectToRagConnections));
    }

    #endregion

    #region Methods

    /// <summary>
    /// Registers all settings to their type and default value.
    /// </summary>
    private void RegisterSettings()
    {
      // Auto-connect defaults to true when the user has never changed it.
      _settingsStore.RegisterSetting(AutoConnectToRagConnectionsKey, true);
    }

    #endregion
  }
}
