using RemoteConsoleViewer.Actions;
using RSG.Editor.Controls;

namespace RemoteConsoleViewer.View
{
    public partial class ScreenshotViewer : RsWindow
    {
        public ScreenshotViewer()
        {
            // Components are initialised before the action binding so the binding attaches to a
            // fully built window.
            InitializeComponent();

            // Create the action binding between the relevant
            // @RemoteConsoleViewer.Actions map.
            TakeQuickJpgScreenshotAction.BindAction(this);
        }
    } // ScreenshotViewer {Class}
} // RemoteConsoleViewer.View {Namespace}
