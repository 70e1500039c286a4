/*
 * Settings page registered by XboxSettings. It takes its category path from the settings object
 * that created it and presents itself as the page's control.
 */
using System;
using System.Windows.Controls;
using RSG.Editor.Controls.Settings;

namespace RemoteConsoleViewer.Settings
{
    /// <summary>
    /// Interaction logic for XboxSettingsView.xaml
    /// </summary>
    internal partial class XboxSettingsView : UserControl, ISettingsPage
    {
        private readonly XboxSettings _xboxSettings;

        internal XboxSettingsView(XboxSettings xboxSettings)
        {
            if (xboxSettings == null)
            {
                // A null settings object fails here rather than later, when CategoryPath would be
                // read.
                throw new ArgumentNullException(nameof(xboxSettings));
            }

            _xboxSettings = xboxSettings;

            InitializeComponent();
        }

        /// <summary>
        /// For example, "Platforms.XB1" when created by XboxOneSettings.
        /// </summary>
        public string CategoryPath => _xboxSettings.ViewCategory;

        public UserControl Control
        {
            // The page control is this instance itself.
            get { return this; }
        }

        public void ApplySettings(ISettingsStore store)
        {
        }

        public void BindSettings(ISettingsStore store)
        {
        }
    }
}
