/*
 * Xbox One controller view, a ControllerView whose code-behind only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteConsoleViewer.Documents.XboxOne
{
    /// <summary>
    /// Interaction logic for XboxDocumentView.xaml
    /// </summary>
    public partial class XboxDocumentView : ControllerView
    {
        public XboxDocumentView()
        {
            // Builds the element tree declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
