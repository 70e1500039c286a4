/*
 * Holds a text state for the sync connections view, which SetState updates from any thread.
 */
using RemoteConsoleViewer.Services;
using RSG.Editor;
using System.Windows;

namespace RemoteConsoleViewer.View
{
    /// <summary>
    /// View model for the sync connections view.
    /// </summary>
    public class SyncConnectionsViewModel : NotifyPropertyChangedBase
    {
        #region Fields
        private string _state;
        #endregion // Fields

        #region Properties
        public string State
        {
            get { return _state; }
            private set { SetProperty(ref _state, value, "State"); }
        }
        #endregion // Properties

        #region Constructor(s)
        public SyncConnectionsViewModel()
        {
            // Written straight to the field, so no change notification is raised for the starting
            // value.
            _state = "None";
        }
        #endregion // Constructor(s)

        public void SetState(string state)
        {
            // The assignment is queued on the UI thread, so the notification is raised there and
            // State still holds the old value when SetState returns.
            DispatcherHelper.BeginInvokeOnUI(() => { State = state; },
                    System.Windows.Threading.DispatcherPriority.Normal);
        }
    } // SyncConnectionsViewModel {Class}
} // RemoteConsoleViewer.View {Namespace}
