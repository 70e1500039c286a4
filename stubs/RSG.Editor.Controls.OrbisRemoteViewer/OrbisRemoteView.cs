// Stand-in for the outside Orbis remote viewer assembly (RSG.Editor.Controls.OrbisRemoteViewer): the
// control that shows the stream.
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using RSG.Editor.Controls.ConsoleRemoteViewer;

namespace RSG.Editor.Controls.OrbisRemoteViewer
{
    /// <summary>
    /// Shows the current frame of the remote view model that is its DataContext.
    /// </summary>
    public class OrbisRemoteView : Image
    {
        public OrbisRemoteView()
        {
            Stretch = Stretch.Uniform;
            SetBinding(SourceProperty, new Binding(nameof(ConsoleRemoteViewModel.CurrentFrame)));
        }
    }
}
