/*
 * Gathers remote connections from RAG and from each installed console manager, then hands one out
 * to callers. RefreshConnections blocks on GetRemoteConnections, which runs discovery on a
 * background task while a modal progress dialog is shown. Once discovery ends, it links RAG
 * sessions to console targets that share their IP address. The resulting list is kept in
 * _connections and read by GetRemoteConnection, GetRecentRemoteConnection and the Connections
 * property until the next successful refresh replaces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using RemoteConsoleViewer.Extensions;
using RemoteConsoleViewer.Resources;
using RemoteConsoleViewer.Settings;
using RemoteConsoleViewer.View;
using RSG.Base.Extensions;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Editor.Controls.OrbisRemoteViewer;
using RSG.Editor.Controls.ProsperoRemoteViewer;
using RSG.Editor.Controls.XboxRemoteViewer;
using RSG.Platform;
using RSG.Rag.Clients;
using RSG.Rag.Contracts.Data;
using StringDictionary = RemoteConsoleViewer.Resources.StringDictionary;

namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Provides RAG and Target Manager game connections.
    /// </summary>
    public class GameSessionProvider
    {
        #region Fields

        /// <summary>
        /// Replaced as a whole on each successful refresh, so a list obtained earlier from
        /// Connections keeps the old entries.
        /// </summary>
        private List<IRemoteConnection> _connections;
        /// <summary>
        /// Backing field for SelectedConnection; nothing here keeps it in step with _connections
        /// after a refresh.
        /// </summary>
        private IRemoteConnection _selectedConnection;

        private readonly ILog _log;
        /// <summary>
        /// Proxy address passed to RagClientFactory when querying running RAG game sessions.
        /// </summary>
        private readonly IPAddress _ragProxyIp;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets currently selected remote connection.
        /// </summary>
        public IRemoteConnection SelectedConnection
        {
            get => _selectedConnection;
            set
            {
                _selectedConnection = value;
            }
        }

        /// <summary>
        /// Gets list of available connections from RAG and Target Manager.
        /// </summary>
        public List<IRemoteConnection> Connections => _connections;

        #endregion

        #region Constructors

        public GameSessionProvider(ILog log, IPAddress ragProxyIp)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
            _ragProxyIp = ragProxyIp ?? throw new ArgumentNullException(nameof(ragProxyIp));

            // initialise
            _connections = new List<IRemoteConnection>();
            // The list was created empty just above, so a new provider always starts with no
            // selected connection.
            if (_connections.Count > 0)
            {
                _selectedConnection = _connections[0];
            }
            else
            {
                _selectedConnection = null;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Chooses the appropriate remote connection to use.
        /// </summary>
        public IRemoteConnection GetRemoteConnection(bool prioritiseRagConnections, bool allowUserInterfaceWhenPriortising)
        {
            // Starts from the full list; when RAG sessions are prioritised, it is narrowed to RAG
            // entries only.
            IList<IRemoteConnection> connections = _connections;
            if (prioritiseRagConnections)
            {
                connections = connections.Where(c => c.ConnectionType == ConnectionType.RAG).ToList();
                // Falls back to every connection only when there is no RAG entry, the caller
                // allows the UI, and at least one connection exists. For example, two console
                // targets and no RAG session give two candidates when the UI is allowed, but null
                // when it is not.
                if (connections.None() && allowUserInterfaceWhenPriortising && _connections.Count > 0)
                {
                    connections = _connections;
                }
            }

            // Zero candidates give null, and a single candidate is returned directly without any
            // dialog; two or more open the selector, which is given this provider rather than the
            // filtered list.
            if (connections.None())
            {
                return null;
            }
            else if (connections.Count == 1)
            {
                return connections.Single();
            }

            return GameConnectionSelector.SelectGameConnection(this);
        }

        public IRemoteConnection GetRecentRemoteConnection(RecentConnectionData recentConnection)
        {
            // Uses the static object.Equals, so a match rests on RecentConnectionData's equality
            // against each connection; the result is null when nothing matches or the argument is
            // null.
            return _connections.FirstOrDefault(c => Equals(recentConnection, c));
        }

        /// <summary>
        /// Stores the list of available RAG and Target Manager game sessions in for later retrieval.
        /// Returns once discovery has finished; if it fails, the previous list is kept.
        /// </summary>
        public void RefreshConnections()
        {
            try
            {
                // GetAwaiter().GetResult() rethrows the task's own exception rather than an
                // AggregateException, so the warning below logs the original error.
                _connections = GetRemoteConnections().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                _log.ToolExceptionAsWarningCtx("GameSessionProvider", ex, "Exception trying to get remote connections.");
            }
            return;
        }

        private Task<List<IRemoteConnection>> GetRemoteConnections()
        {
            SyncConnectionsViewModel syncViewModel = new SyncConnectionsViewModel();
            SyncConnectionsView syncView = new SyncConnectionsView();

            syncView.DataContext = syncViewModel;
            // The progress dialog is owned by the main window and centred on it.
            syncView.Owner = Application.Current.MainWindow;
            syncView.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Created cold and started below; it reports each discovery stage through
            // syncViewModel.SetState and closes the dialog itself on success.
            Task<List<IRemoteConnection>> thread = new Task<List<IRemoteConnection>>(() =>
            {
                List<IRemoteConnection> remoteConnections = new List<IRemoteConnection>();

                // RAG
                try
                {
                    // Only RAG discovery is guarded; an exception from a console-manager query
                    // ends the task, and the continuation below then closes the dialog.
                    syncViewModel.SetState(StringDictionary.RAG);

                    // ToList runs the query once; only sessions whose IsSupported check passes
                    // become RagRemoteConnection entries.
                    IEnumerable<GameConnection> connections = RagClientFactory.GetGameConnections(_ragProxyIp)
                        .ToList();

                    foreach (var connection in connections)
                    {
                        if (connection.IsSupported())
                        {
                            remoteConnections.Add(new RagRemoteConnection(connection));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A RAG failure is logged and discovery goes on to the console managers,
                    // keeping any RAG entries already added.
                    _log.ToolExceptionAsWarningCtx("GameSessionProvider", ex, "Exception trying to get running RAG connections.");
                }
                // Xbox CM
                if (PlatformSDK.IsAnyXboxConsoleManagerInstalled())
                {
                    syncViewModel.SetState(StringDictionary.XboxCM);
                    // Each console manager is queried only if its SDK component is installed, and
                    // every target it reports is wrapped in a ConsoleRemoteConnection.
                    remoteConnections.AddRange(XboxRemoteViewModel.GetConsoleTargets(_log)
                        .Select((IConsoleTarget d) => new ConsoleRemoteConnection(d)));
                }
                // Orbis TM
                if (PlatformSDK.IsOrbisTargetManagerServerInstalled())
                {
                    syncViewModel.SetState(StringDictionary.OrbisTM);
                    remoteConnections.AddRange(OrbisRemoteViewModel.GetConsoleTargets(_log)
                        .Select((IConsoleTarget o) => new ConsoleRemoteConnection(o)));
                }

                // Prospero TM
                if (PlatformSDK.IsProsperoTargetManagerServerInstalled())
                {
                    syncViewModel.SetState(StringDictionary.ProsperoTM);
                    remoteConnections.AddRange(ProsperoRemoteViewModel.GetConsoleTargets(_log)
                        .Select((IConsoleTarget p) => new ConsoleRemoteConnection(p)));
                }
                // Runs after every source has been queried, so RAG entries, which are added first,
                // can be matched against the console entries that follow them.
                AssociateTargetsWithRagConnections(remoteConnections);
                syncView.CloseDialog();
                return remoteConnections;
            });
            thread.Start();
            // Closes the dialog when the task faults, because the success path's CloseDialog is
            // never reached then.
            thread.ContinueWith(t => syncView.CloseDialog(), TaskContinuationOptions.OnlyOnFaulted);
            // ShowDialog blocks this thread until one of the two CloseDialog calls runs, so this
            // method only returns after discovery has finished its work or faulted.
            syncView.ShowDialog();
            return thread;
        }

        /// <summary>
        /// Associates targets with RAG connections by IP address.
        /// </summary>
        /// <param name="connections"></param>
        private static void AssociateTargetsWithRagConnections(List<IRemoteConnection> connections)
        {
            // Each RAG entry that still lacks a console target is matched against later non-RAG
            // entries by IpAddress.
            for (int i = 0; i < connections.Count; i++)
            {
                IRemoteConnection connection = connections[i];
                if (connection.ConnectionType != ConnectionType.RAG)
                {
                    continue;
                }

                // Skips RAG entries that are already linked to a console target.
                if (connection.RagGameConnection != null && connection.Target != null)
                {
                    continue;
                }

                for (int j = i + 1; j < connections.Count; j++)
                {
                    IRemoteConnection target = connections[j];

                    if (target.ConnectionType == ConnectionType.RAG)
                    {
                        continue;
                    }

                    if (!connection.IpAddress.Equals(target.IpAddress))
                    {
                        continue;
                    }

                    ((RagRemoteConnection)connection).Target = target.Target;
                    ((ConsoleRemoteConnection)target).RagGameConnection = connection.RagGameConnection;
                }
            }
        }
        #endregion
    }
}
