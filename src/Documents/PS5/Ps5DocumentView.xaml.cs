/*
 * PS5 controller view, a ControllerView whose code-behind only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteConsoleViewer.Documents.PS5
{
    /// <summary>
    /// Interaction logic for Ps5DocumentView.xaml
    /// </summary>
    public partial class Ps5DocumentView : ControllerView
    {
        public Ps5DocumentView()
        {
            // Builds the element tree declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
