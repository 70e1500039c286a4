using System.Windows;
using System.Windows.Controls;

namespace RemoteConsoleViewer.Documents
{
    /// <summary>
    /// A user control which represents the view over the gamepad
    /// </summary>
    public class ControllerView : UserControl
    {
        /// <summary>
        /// Forwards whether the application is active to the view model as gamepad focus. It
        /// subscribes to Application events while loaded, so a closed view is not kept alive.
        /// </summary>
        public ControllerView()
        {
            this.DataContextChanged += this.OnDataContextChanged;
            this.Loaded += this.OnLoaded;
            this.Unloaded += this.OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Application.Current.Activated += this.OnActivated;
            Application.Current.Deactivated += this.OnDeactivated;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Application.Current.Activated -= this.OnActivated;
            Application.Current.Deactivated -= this.OnDeactivated;
        }

        private void OnActivated(object sender, System.EventArgs e)
        {
            SetFocus(true);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Falls back to unfocused when there is no application or main window.
            bool isActive = Application.Current?.MainWindow?.IsActive ?? false;
            SetFocus(isActive);
        }

        private void OnDeactivated(object sender, System.EventArgs e)
        {
            SetFocus(false);
        }

        /// <summary>
        /// Does nothing unless the DataContext is a ConsoleDocumentViewModelBase.
        /// </summary>
        private void SetFocus(bool isFocused)
        {
            (this.DataContext as ConsoleDocumentViewModelBase)?.SetControllerFocus(isFocused);
        }
    }
}
