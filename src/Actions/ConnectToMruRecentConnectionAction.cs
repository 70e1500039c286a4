/*
 * Handles the shared open-from-MRU command for recent connections. The extra strings of an MRU
 * entry are parsed into RecentConnectionData, which the recent connection service checks in
 * CanExecute and the main view model connects to in Execute. The path argument is not used.
 */
using System;
using RemoteConsoleViewer.Services;
using RSG.Editor;
using RSG.Editor.SharedCommands;

namespace RemoteConsoleViewer.Actions
{
    public class ConnectToMruRecentConnectionAction : MruCommandAction<MainWindowViewModel>
    {
        #region Constructor

        public ConnectToMruRecentConnectionAction(ParameterResolverDelegate<MainWindowViewModel> resolver)
            : base(resolver)
        {
        }

        #endregion // Constructor

        #region Methods

        public static void BindAction(
            ParameterResolverDelegate<MainWindowViewModel> resolver, System.Windows.UIElement element)
        {
            new ConnectToMruRecentConnectionAction(resolver)
            .AddBinding(RockstarCommands.OpenFileFromMru, element);
        }

        /// <summary>
        /// Any exception from parsing the extra strings disables the entry instead of raising an
        /// error. A parsed entry is enabled only if the service says it can connect.
        /// </summary>
        public override bool CanExecute(MainWindowViewModel mainWindowViewModel, string path, string[] additional)
        {
            RecentConnectionData connection;
            try
            {
                connection = new RecentConnectionData(additional);
            }
            catch (Exception)
            {
                return false;
            }
            
            var recentConnectionService = GetService<IRecentConnectionService>();
            return recentConnectionService.CanConnectTo(connection);
        }

        public override void Execute(MainWindowViewModel mainWindowViewModel, string path, string[] additional)
        {
            // Parses again without a catch, so a constructor exception here propagates to the
            // caller.
            RecentConnectionData connection = new RecentConnectionData(additional);
            mainWindowViewModel.ConnectToRecentSession(connection);
        }

        #endregion // Methods
    }
}
