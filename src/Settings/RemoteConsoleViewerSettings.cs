/*
 * Creates the settings for each supported console plus the connection settings, all on one shared
 * store. The PlayStation and connection constructors register their keys and settings pages with
 * that store, so building this object is what makes those settings and pages known.
 */
using RSG.Editor.Controls.Settings;
using System;

namespace RemoteConsoleViewer.Settings
{
  /// <summary>
  /// Contains the various settings applied to the RemoteConsoleViewer
  /// </summary>
  internal class RemoteConsoleViewerSettings
  {
    private readonly ISettingsStore _settingsStore;

    public RemoteConsoleViewerSettings(ISettingsStore settingsStore)
    {
      _settingsStore = settingsStore ?? throw new ArgumentNullException(nameof(settingsStore));
      Ps4Settings = new Ps4Settings(settingsStore);
      Ps5Settings = new Ps5Settings(settingsStore);
      XboxOneSettings = new XboxOneSettings(settingsStore);
      XboxSeriesXSettings = new XboxSeriesXSettings(settingsStore);
      ConnectionSettings = new ConnectionSettings(settingsStore);
    }

    public ConnectionSettings ConnectionSettings { get; }
      
    public Ps4Settings Ps4Settings { get; }
    public Ps5Settings Ps5Settings { get; }
    
    public XboxOneSettings XboxOneSettings { get; }
    public XboxSeriesXSettings XboxSeriesXSettings { get; }
  } 
}
