/*
 * Settings page for one PlayStation console, with three checkboxes mirrored to that console's
 * RemoteViewOnly, EnableAdaptiveStreaming and SkipBandwidthCheck keys. Its category and keys come
 * from the PlayStationSettings object it is given, so the same view serves each PlayStation
 * subclass, for example under "Platforms.PS4".
 */
using RSG.Editor.Controls.Settings;
using System;
using System.Windows.Controls;

namespace RemoteConsoleViewer.Settings
{
  /// <summary>
  /// Interaction logic for PlaystationSettingsView.xaml
  /// </summary>
  internal partial class PlayStationSettingsView : UserControl, ISettingsPage
  {
    private readonly PlayStationSettings _playStationSettings;

    #region Constructor

    internal PlayStationSettingsView(PlayStationSettings playStationSettings)
    {
      // Every page member reads from this settings object, so a null one is rejected here.
      _playStationSettings = playStationSettings ?? throw new ArgumentNullException(nameof(playStationSettings));
      InitializeComponent();
    }

    #endregion // Constructor(s)

    #region ISettingsPage Implementation

    public string CategoryPath => _playStationSettings.ViewCategory;

    public UserControl Control => this;

    public void ApplySettings(ISettingsStore store)
    {
      // An unchecked or indeterminate checkbox is written as false.
      store.SetSetting(_playStationSettings.RemoteViewOnlyKey, RemoteViewOnly.IsChecked.GetValueOrDefault());
      store.SetSetting(_playStationSettings.EnableAdaptiveStreamingKey, AdaptiveStreaming.IsChecked.GetValueOrDefault());
      store.SetSetting(_playStationSettings.SkipBandwidthCheckKey, SkipBandwidthCheck.IsChecked.GetValueOrDefault());
    }

    public void BindSettings(ISettingsStore store)
    {
      // Values that were never set read as false, since PlayStationSettings registers all three
      // keys with false.
      RemoteViewOnly.IsChecked = store.GetSetting<bool>(_playStationSettings.RemoteViewOnlyKey);
      AdaptiveStreaming.IsChecked = store.GetSetting<Boolean>(_playStationSettings.EnableAdaptiveStreamingKey);
      SkipBandwidthCheck.IsChecked = store.GetSetting<Boolean>(_playStationSettings.SkipBandwidthCheckKey);
    }

    #endregion // ISettingsPage Implementation
  }
}
