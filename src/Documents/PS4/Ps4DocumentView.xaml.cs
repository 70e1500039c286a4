/*
 * PS4 controller view, a ControllerView whose code-behind only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteConsoleViewer.Documents.PS4
{
    /// <summary>
    /// Interaction logic for Ps4DocumentView.xaml
    /// </summary>
    public partial class Ps4DocumentView : ControllerView
    {
        public Ps4DocumentView()
        {
            // Builds the element tree declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
