/*
 * The application's entry point and the place where its services are built and connected. Main
 * hands a new App to the base entry routine. StartupCore then builds settings, services and the
 * main window view model in dependency order. CreateMainWindow and OnMainWindowShown use those
 * fields, and OnMainWindowShown picks the first platform document and starts listening for game
 * connections. GetService exposes several of these objects to other code, and HandleOnExiting
 * reports the exit and disposes what startup created.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using RemoteConsoleViewer.Documents;
using RemoteConsoleViewer.Services;
using RemoteConsoleViewer.Settings;
using RemoteConsoleViewer.Telemetry;
using RemoteConsoleViewer.View;
using RSG.Base.Logging;
using RSG.Base.OS;
using RSG.Editor;
using RSG.Editor.Controls;
using RSG.Platform;
using RSG.Rag.Clients;
using RSG.Telemetry;
using RSG.Telemetry.ElasticSearch5;
using RSG.Telemetry.Config;
using RSG.Editor.Telemetry;
using RSG.Telemetry.Channels;
namespace RemoteConsoleViewer
{
    internal class App
        : RsBasicApplication
    {
        #region Properties

        /// <summary>
        /// The email address that the unhandled exceptions will report to
        /// </summary>
        public override string AuthorEmailAddress
        {
            get;
        } = "tools@studio.example";

        /// <summary>
        /// Gets a value indicating whether the window layout is persisted.
        /// </summary>
        protected override bool MakeLayoutPersistent => true;

        #endregion Properties

        #region Variables

        /// <summary>
        /// Shared by the registration in the constructor and the lookup in GetRagProxyIpAddress, so
        /// both always refer to the same option.
        /// </summary>
        private const string RagProxyIpArg = "ProxyIp";
        private readonly BugstarInfoProvider _bugstarInfoProvider = new BugstarInfoProvider();
        /// <summary>
        /// The client is built on the first read of Value, which StartupCore performs.
        /// HandleOnExiting checks IsValueCreated so that an exit before that point doesn't build a
        /// client just to report it.
        /// </summary>
        private readonly Lazy<TelemetryClient> _telemetryClient;
        private ConnectionEventHandler _connectionEventHandler;
        private GameDocumentCreationService _gameDocumentCreationService;
        private GameSessionProvider _gameSessionProvider;
        private MainWindowViewModel _mainWindowViewModel;
        private PlatformViewModelFactory _platformViewModelFactory;
        private RemoteConsoleViewerSettings _remoteConsoleViewerSettings;
        private RemoteViewerTelemetryService _remoteViewerTelemetryService;
        private ConsoleScreenshotService _screenshotService;
        /// <summary>
        /// The factory passes _gameSessionProvider as it stands at first access, so Value must not
        /// be read before StartupCore assigns that field. StartupCore's own first read comes after
        /// the assignment.
        /// </summary>
        private readonly Lazy<RecentConnectionService> _recentConnectionService;

        #endregion

        #region Constructors

        public App()
        {
            ShutdownMode = ShutdownMode.OnMainWindowClose;

            RegisterCommandlineArg(RagProxyIpArg, LongOption.ArgType.Required, "RAG Proxy IP to connect to for game connections");

            _telemetryClient = new Lazy<TelemetryClient>(
                () => new TelemetryClient(TelemetryConfigFactory
                                          .CreateTelemetryConfigFromAppFile(new ElasticSearchChannelFactory())));

            _recentConnectionService = new Lazy<RecentConnectionService>(CreateRecentConnectionService);
        }

        #endregion

        #region Main

        [STAThread]
        public static void Main(string[] args)
        {
            App app = new App();
            OnEntry(app, ApplicationMode.REntryWPF);
        }
        #endregion Main

        #region GetService

        /// <summary>
        /// Answers the four service types this class holds and defers every other type to the base
        /// class. The field-backed answers stay null until StartupCore has run, and asking for the
        /// recent connection service forces its lazy creation.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IGameDocumentCreationService))
            {
                return _gameDocumentCreationService;
            }

            if (serviceType == typeof(IBugstarInfoProvider))
            {
                return _bugstarInfoProvider;
            }

            if (serviceType == typeof(IConsoleScreenshotService))
            {
                return _screenshotService;
            }

            if (serviceType == typeof(IRecentConnectionService))
            {
                return _recentConnectionService.Value;
            }

            return base.GetService(serviceType);
        }

        #endregion GetService

        #region CreateMainWindow

        protected override Window CreateMainWindow()
        {
            return new MainWindow(_mainWindowViewModel);
        }
        #endregion CreateMainWindow

        #region Overrides

        /// <summary>
        /// The null-conditional disposals cover an exit before StartupCore assigned these fields.
        /// Disposing the handler stops it, which unsubscribes from connection notifications.
        /// </summary>
        protected override void HandleOnExiting(string persistentDirectory)
        {
            base.HandleOnExiting(persistentDirectory);

            if(_telemetryClient.IsValueCreated)
                _telemetryClient.Value.TrackApplicationExit();

            _mainWindowViewModel?.Dispose();
            _connectionEventHandler?.Dispose();
        }

        /// <summary>
        /// With auto-connect on, the RAG lookup may show UI when nothing is found. Otherwise the
        /// active platform document is used. Either result may be null, in which case no recent
        /// connection is recorded. The handler starts only after the document is assigned, so its
        /// callbacks see that document and not an empty one.
        /// </summary>
        protected override Task OnMainWindowShown(Window mainWindow)
        {
            IPlatformDocument defaultPlatformDocument;

            if (_remoteConsoleViewerSettings.ConnectionSettings.AutoConnectToRagConnections)
                defaultPlatformDocument = _gameDocumentCreationService.GetActiveRagPlatformDocument(showUiIfNoneFound: true);
            else
                defaultPlatformDocument = _gameDocumentCreationService.GetActivePlatformDocument();

            _mainWindowViewModel.PlatformDocument = defaultPlatformDocument;
            _connectionEventHandler.Start();

            if (defaultPlatformDocument != null)
                _recentConnectionService.Value.AddConnection(new RecentConnectionData(defaultPlatformDocument.AttachedGameConnection));

            _telemetryClient.Value.TrackApplicationStarted();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The settings and log feed the factory and the handler, and the session provider feeds
        /// the document creation service. Both then feed the view model, which the screenshot
        /// viewer needs. base.StartupCore is called only after every field is set.
        /// </summary>
        protected override void StartupCore(StartupEventArgs e)
        {
            ILog log = GetService<ILoggingService>().ApplicationLog;
            IPAddress ragProxyIp = GetRagProxyIpAddress();

            _remoteConsoleViewerSettings = new RemoteConsoleViewerSettings(SettingsStore);
            _platformViewModelFactory = new PlatformViewModelFactory(log, _remoteConsoleViewerSettings);
            _remoteViewerTelemetryService = new RemoteViewerTelemetryService(_telemetryClient.Value);

            _gameSessionProvider = new GameSessionProvider(log, ragProxyIp);
            _gameDocumentCreationService = new GameDocumentCreationService(_gameSessionProvider, _platformViewModelFactory);

            _mainWindowViewModel = new MainWindowViewModel(_remoteViewerTelemetryService, _gameDocumentCreationService, _recentConnectionService.Value, _gameSessionProvider);

            ScreenshotViewerViewModel screenshotViewerViewModel = new ScreenshotViewerViewModel(_mainWindowViewModel, GetService<ICommonDialogService>(), log);
            _screenshotService = new ConsoleScreenshotService(screenshotViewerViewModel);

            _connectionEventHandler = new ConnectionEventHandler(ragProxyIp, _mainWindowViewModel, _gameDocumentCreationService, log, _remoteConsoleViewerSettings);

            base.StartupCore(e);
        }

        #endregion Overrides

        #region Private function

        private IPAddress GetRagProxyIpAddress()
        {
            if (!CommandLineArguments.HasOption(RagProxyIpArg))
                return IPAddress.Loopback;

            IPAddress ret;
            if (IPAddress.TryParse(CommandLineArguments[RagProxyIpArg].ToString(), out ret))
                return ret;
            else
                return IPAddress.Loopback;
        }

        private RecentConnectionService CreateRecentConnectionService()
        {
            return new RecentConnectionService(this, _gameSessionProvider);
        }

        #endregion Private function

    } //RemoteConsoleViewer.App {Class}
} //RemoteConsoleViewer {Namespace}
