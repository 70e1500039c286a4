/*
 * Window shown while connections are synchronised, with a close method that code off the UI thread
 * can call.
 */
using System.Windows;
using RemoteConsoleViewer.Services;
using RSG.Editor;
using RSG.Editor.Controls;

namespace RemoteConsoleViewer.View
{
    /// <summary>
    /// Interaction logic for SyncConnectionsView.xaml
    /// </summary>
    public partial class SyncConnectionsView : RsWindow
    {
        public SyncConnectionsView()
        {
            InitializeComponent();
        }

        public void CloseDialog()
        {
            // Close is queued rather than called directly, so the window closes later on the UI
            // thread, after this method has returned.
            DispatcherHelper.BeginInvokeOnUI(Close, System.Windows.Threading.DispatcherPriority.Normal);
        }
    } // SyncConnectionsView {Class}
} // RemoteConsoleViewer.View {Namespace}
