/*
 * Code-behind for a XAML-defined user control; its constructor only loads the markup through
 * InitializeComponent.
 */
using RSG.Editor.Controls;
using System.Windows;

namespace RemoteConsoleViewer.Documents
{
    /// <summary>
    /// Interaction logic for RemoteConsoleSettingsDropdown.xaml
    /// </summary>
    public partial class RemoteConsoleSettingsDropdown : RsUserControl
    {
        public RemoteConsoleSettingsDropdown()
        {
            InitializeComponent();
        }
    }
}
