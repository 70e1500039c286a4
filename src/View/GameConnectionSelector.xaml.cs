/*
 * Modal dialog that lets the user pick one game connection from a GameSessionProvider.
 * SelectGameConnection builds the view model, shows the window centred over the main window and
 * waits. The accept button and a double-click on a connection both set DialogResult to true, which
 * closes the dialog, and only then is the chosen remote connection returned.
 */
using System;
using System.Windows;
using RemoteConsoleViewer.Actions;
using RemoteConsoleViewer.Services;
using RSG.Editor.Controls;
using Application = System.Windows.Application;

namespace RemoteConsoleViewer.View
{
    public partial class GameConnectionSelector : RsWindow
    {
        #region Properties
        private readonly GameConnectionSelectorViewModel _viewModel;
        #endregion // Properties

        #region Constructor(s)
        /// <summary>
        /// Private, so the window is only created through SelectGameConnection.
        /// </summary>
        private GameConnectionSelector(GameConnectionSelectorViewModel viewModel)
        {
            _viewModel = viewModel ?? throw new ArgumentNullException("viewModel");

            // Set up binding
            DataContext = viewModel;

            // Create the binding for the refresh connections action.
            RefreshConnectionsAction.BindAction(this);

            InitializeComponent();
        }
        #endregion // Constructor(s)

        #region UI Event Callbacks
        /// <summary>
        /// Shows the selector as a child window of the main window and returns the chosen connection.
        /// </summary>
        public static IRemoteConnection SelectGameConnection(GameSessionProvider sessionProvider)
        {
            GameConnectionSelectorViewModel vm = new GameConnectionSelectorViewModel(sessionProvider);
            GameConnectionSelector selectorWindow = new GameConnectionSelector(vm)
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            bool? result = selectorWindow.ShowDialog();
            // Returns null when the dialog closed any other way (a false or null result) or when
            // it was accepted with nothing selected.
            return (result != null && result.Value == true) ? vm.SelectedConnection?.RemoteConnection : null;
        }

        private void AcceptButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Connection_DoubleClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        #endregion // UI Callbacks 
    } // GameConnectionSelector {Class}
} // RemoteConsoleViewer.View {Namespace}
