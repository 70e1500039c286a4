/*
 * Settings page shown under "General.Connections" with a single checkbox for the auto-connect
 * setting. BindSettings copies the stored bool into the checkbox, and ApplySettings writes the
 * checkbox back under the same key that ConnectionSettings registers with a default of true.
 */
using RSG.Editor.Controls.Settings;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConsoleViewer.Settings
{
  /// <summary>
  /// Interaction logic for ConnectionSettingsView.xaml
  /// </summary>
  public partial class ConnectionSettingsView : UserControl, ISettingsPage
  {
    #region Properties

    public string CategoryPath { get; } = "General.Connections";

    #endregion // Properties

    #region Constructor(s)

    public ConnectionSettingsView()
    {
      InitializeComponent();
    }

    #endregion // Constructor(s)

    #region ISettingsPage Implementation

    public UserControl Control => this;

    public void ApplySettings(ISettingsStore store)
    {

      // An unchecked or indeterminate (null) checkbox is stored as false.
      store.SetSetting(ConnectionSettings.AutoConnectToRagConnectionsKey, AutoConnectToRag.IsChecked.GetValueOrDefault());
    }

    public void BindSettings(ISettingsStore store)
    {
      AutoConnectToRag.IsChecked = store.GetSetting<bool>(ConnectionSettings.AutoConnectToRagConnectionsKey);
    }

    #endregion // ISettingsPage Implementation
  }
}
