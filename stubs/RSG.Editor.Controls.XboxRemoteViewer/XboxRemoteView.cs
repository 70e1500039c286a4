// Stand-in for the outside Xbox remote viewer assembly (RSG.Editor.Controls.XboxRemoteViewer): the
// control that shows the stream.
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using RSG.Editor.Controls.ConsoleRemoteViewer;

namespace RSG.Editor.Controls.XboxRemoteViewer
{
    /// <summary>
    /// Shows the current frame of the remote view model that is its DataContext.
    /// </summary>
    public class XboxRemoteView : Image
    {
        public XboxRemoteView()
        {
            Stretch = Stretch.Uniform;
            SetBinding(SourceProperty, new Binding(nameof(ConsoleRemoteViewModel.CurrentFrame)));
        }
    }
}
