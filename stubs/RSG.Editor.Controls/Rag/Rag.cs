// Stand-in for the outside game-side RAG proxy and its client assemblies (RSG.Rag.*,
// RSG.Services.Configuration.ServiceModel). The running games are the <Game> entries of
// devkits.xml; input sent to a game is written to the application log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using RSG.Base.Logging;
using RSG.Rag.Contracts.Data;
using RSG.Rag.Contracts.Services;

namespace RSG.Rag.Contracts.Data
{
    /// <summary>
    /// A game that runs with the RAG proxy.
    /// </summary>
    public class GameConnection
    {
        public IPAddress GameIP { get; set; }

        public IPAddress RagProxyIP { get; set; }

        public string Platform { get; set; }

        public string Args { get; set; }

        public string BuildConfig { get; set; }
    }

    /// <summary>
    /// Keyboard messages, as Win32 message values; the short names are aliases.
    /// </summary>
    public enum KeyboardEvent
    {
        WM_KEYDOWN = 0x100,
        WM_KEYUP = 0x101,
        WM_SYSKEYDOWN = 0x104,
        WM_SYSKEYUP = 0x105,

        KEYDOWN = WM_KEYDOWN,
        KEYUP = WM_KEYUP,
    }

    /// <summary>
    /// Mouse messages and button flags, as Win32 values; the short names are aliases.
    /// </summary>
    public enum MouseEvent
    {
        MK_LBUTTON = 0x1,
        MK_RBUTTON = 0x2,
        MK_MBUTTON = 0x10,

        WM_MOUSEMOVE = 0x200,
        WM_LBUTTONDOWN = 0x201,
        WM_LBUTTONUP = 0x202,
        WM_RBUTTONDOWN = 0x204,
        WM_RBUTTONUP = 0x205,
        WM_MBUTTONDOWN = 0x207,
        WM_MBUTTONUP = 0x208,

        MOVE = WM_MOUSEMOVE,
        LEFTDOWN = WM_LBUTTONDOWN,
        LEFTUP = WM_LBUTTONUP,
        RIGHTDOWN = WM_RBUTTONDOWN,
        RIGHTUP = WM_RBUTTONUP,
        MIDDLEDOWN = WM_MBUTTONDOWN,
        MIDDLEUP = WM_MBUTTONUP,
    }
}

namespace RSG.Rag.Contracts.Services
{
    /// <summary>
    /// Receives the games that connect to and disconnect from the RAG proxy.
    /// </summary>
    public interface IConnectionEvents
    {
        void OnGameConnected(GameConnection connection);

        void OnGameDisconnected(GameConnection connection);
    }
}

namespace RSG.Rag.Clients
{
    /// <summary>
    /// Creates the clients of the RAG proxy.
    /// </summary>
    public static class RagClientFactory
    {
        /// <summary>
        /// The games that run now, as seen from the given proxy.
        /// </summary>
        public static IEnumerable<GameConnection> GetGameConnections(IPAddress proxyIp)
        {
            return DevKitFile.Read().Where(e => !e.IsTarget).Select(e => ToGameConnection(e, proxyIp)).ToList();
        }

        public static ConnectionSubscriptionClient CreateConnectionSubscriptionClient(IPAddress proxyIp, IConnectionEvents events)
        {
            return new ConnectionSubscriptionClient(proxyIp, events);
        }

        public static InputClient CreateInputClient(GameConnection connection)
        {
            return new InputClient(connection);
        }

        internal static GameConnection ToGameConnection(DevKitEntry entry, IPAddress proxyIp)
        {
            return new GameConnection
            {
                GameIP = entry.Ip,
                RagProxyIP = proxyIp,
                Platform = entry.PlatformName,
                Args = entry.Args,
                BuildConfig = entry.BuildConfig,
            };
        }
    }

    /// <summary>
    /// Watches the running games and reports each one that appears or disappears, on the
    /// synchronisation context that subscribed.
    /// </summary>
    public class ConnectionSubscriptionClient
    {
        private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(1);

        private readonly IPAddress _proxyIp;
        private readonly IConnectionEvents _events;
        private readonly object _syncRoot = new object();
        private Dictionary<string, GameConnection> _games = new Dictionary<string, GameConnection>();
        private SynchronizationContext _context;
        private Timer _timer;

        internal ConnectionSubscriptionClient(IPAddress proxyIp, IConnectionEvents events)
        {
            _proxyIp = proxyIp ?? throw new ArgumentNullException(nameof(proxyIp));
            _events = events ?? throw new ArgumentNullException(nameof(events));
        }

        public void Subscribe()
        {
            _context = SynchronizationContext.Current ?? new SynchronizationContext();
            _games = ReadGames();
            _timer = new Timer(_ => Poll(), null, PollInterval, PollInterval);
        }

        public void Unsubscribe()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private Dictionary<string, GameConnection> ReadGames()
        {
            Dictionary<string, GameConnection> games = new Dictionary<string, GameConnection>();
            foreach (DevKitEntry entry in DevKitFile.Read().Where(e => !e.IsTarget))
            {
                games[entry.GameKey] = RagClientFactory.ToGameConnection(entry, _proxyIp);
            }

            return games;
        }

        private void Poll()
        {
            lock (_syncRoot)
            {
                if (_timer == null)
                {
                    return;
                }

                Dictionary<string, GameConnection> current = ReadGames();
                foreach (KeyValuePair<string, GameConnection> gone in _games.Where(g => !current.ContainsKey(g.Key)))
                {
                    _context.Post(_ => _events.OnGameDisconnected(gone.Value), null);
                }

                foreach (KeyValuePair<string, GameConnection> added in current.Where(g => !_games.ContainsKey(g.Key)))
                {
                    _context.Post(_ => _events.OnGameConnected(added.Value), null);
                }

                _games = current;
            }
        }
    }

    /// <summary>
    /// Sends keyboard and mouse input to one game; each event is written to the application log.
    /// </summary>
    public class InputClient
    {
        private readonly GameConnection _connection;
        private readonly ILog _log = new LoggingService().ApplicationLog;

        internal InputClient(GameConnection connection)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        public CommunicationState State { get; private set; } = CommunicationState.Opened;

        public Task QueueKeyboardEventAsync(KeyboardEvent evt, Key key)
        {
            Send(String.Format(CultureInfo.InvariantCulture, "{0} {1}", evt, key));
            return Task.CompletedTask;
        }

        public Task QueueMouseEventAsync(MouseEvent evt, double x, double y, int wheelDelta, double width, double height)
        {
            Send(String.Format(CultureInfo.InvariantCulture, "{0} at {1:0.#},{2:0.#} of {4:0.#}x{5:0.#} wheel {3}",
                evt, x, y, wheelDelta, width, height));
            return Task.CompletedTask;
        }

        public void Abort()
        {
            State = CommunicationState.Closed;
        }

        public void Close()
        {
            State = CommunicationState.Closed;
        }

        private void Send(string message)
        {
            if (State != CommunicationState.Opened)
            {
                throw new CommunicationObjectAbortedException("The input client is closed.");
            }

            // Like a real client, it fails once its game has gone from the proxy.
            if (!DevKitFile.Read().Any(e => !e.IsTarget && e.Ip.Equals(_connection.GameIP) && e.PlatformName == _connection.Platform))
            {
                State = CommunicationState.Faulted;
                throw new CommunicationException("The game at " + _connection.GameIP + " is no longer running.");
            }

            _log.MessageCtx("RAG input " + _connection.GameIP, message);
        }
    }
}

namespace RSG.Services.Configuration.ServiceModel
{
    using RSG.Rag.Clients;

    /// <summary>
    /// Extensions for service clients.
    /// </summary>
    public static class ClientExtensions
    {
        /// <summary>
        /// Closes the client, or aborts it when it is not open.
        /// </summary>
        public static void CloseOrAbort(this InputClient client, TimeSpan? timeout)
        {
            if (client.State == CommunicationState.Opened)
            {
                client.Close();
            }
            else
            {
                client.Abort();
            }
        }
    }
}
