// Stand-in for the outside Prospero remote viewer assembly (RSG.Editor.Controls.ProsperoRemoteViewer): the
// control that shows the stream.
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using RSG.Editor.Controls.ConsoleRemoteViewer;

namespace RSG.Editor.Controls.ProsperoRemoteViewer
{
    /// <summary>
    /// Shows the current frame of the remote view model that is its DataContext.
    /// </summary>
    public class ProsperoRemoteView : Image
    {
        public ProsperoRemoteView()
        {
            Stretch = Stretch.Uniform;
            SetBinding(SourceProperty, new Binding(nameof(ConsoleRemoteViewModel.CurrentFrame)));
        }
    }
}
