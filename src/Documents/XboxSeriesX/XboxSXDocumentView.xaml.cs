/*
 * Xbox Series X controller view, a ControllerView whose code-behind only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteConsoleViewer.Documents.XboxSeriesX
{
    /// <summary>
    /// Interaction logic for XboxSXDocumentView.xaml
    /// </summary>
    public partial class XboxSXDocumentView : ControllerView
    {
        public XboxSXDocumentView()
        {
            // Builds the element tree declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
