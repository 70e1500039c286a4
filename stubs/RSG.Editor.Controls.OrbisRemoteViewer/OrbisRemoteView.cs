// Stand-in for the outside Orbis remote viewer assembly (RSG.Editor.Controls.OrbisRemoteViewer):
// the control that shows the stream of a PS4 dev kit.
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using RSG.Editor.Controls.ConsoleRemoteViewer;

namespace RSG.Editor.Controls.OrbisRemoteViewer
{
    /// <summary>
    /// Shows the current frame of the remote view model that is its DataContext.
    /// </summary>
    public class OrbisRemoteView : Border
    {
        private readonly Image _frame = new Image { Stretch = Stretch.Uniform };

        /// <summary>
        /// Creates the view, black around the frame.
        /// </summary>
        public OrbisRemoteView()
        {
            Background = Brushes.Black;
            Child = _frame;
            DataContextChanged += (sender, e) => BindFrame();
            BindFrame();
        }

        private void BindFrame()
        {
            // The documents in src/ leave their own view model as the DataContext, which holds
            // the remote view model as RemoteViewer.
            bool isViewModel = DataContext == null || DataContext is ConsoleRemoteViewModel;
            string path = isViewModel
                ? nameof(ConsoleRemoteViewModel.CurrentFrame)
                : "RemoteViewer." + nameof(ConsoleRemoteViewModel.CurrentFrame);
            _frame.SetBinding(Image.SourceProperty, new Binding(path));
        }
    }
}
