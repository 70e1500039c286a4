/*
 * Code-behind for the main window, driven by a MainWindowViewModel that it receives as its
 * DataContext. The constructor binds command actions, builds the menu and toolbars, and subscribes
 * to recent-connection and document-change events. A dictionary mirrors the recent-connections
 * toolbar so that entries can be removed when the service reports a removal. Fullscreen mode saves
 * the window's chrome settings and restores them on exit, guarded by a flag so a repeated enter or
 * exit does nothing. A popup offset is nudged whenever the window moves or resizes.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Windows;
using System.Windows.Media.Imaging;
using RemoteConsoleViewer.Actions;
using RemoteConsoleViewer.Actions.Resources;
using RemoteConsoleViewer.Documents;
using RemoteConsoleViewer.Services;
using RSG.Base;
using RSG.Base.Attributes;
using RSG.Base.Extensions;
using RSG.Base.Logging;
using RSG.Editor;
using RSG.Editor.Controls;
using RSG.Editor.Controls.XboxRemoteViewer;
using RSG.Editor.Extensions;
using RSG.Editor.SharedCommands;

namespace RemoteConsoleViewer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RsBasicMainWindow
    {
        #region Toolbar IDs
        /// <summary>
        /// Fixed identifiers, so each toolbar has the same identity on every run; command instances
        /// are attached to a toolbar through these values.
        /// </summary>
        private static readonly Guid ConnectionToolbarId = new Guid("B75AF9DA-50F0-4458-9118-834AEBEFD051");
        private static readonly Guid WindowToolbarId = new Guid("6AAE24D8-2895-4F2A-90F6-049C2CB7AEBC");
        private static readonly Guid ScreenshotToolbarId = new Guid("D5DB4B5D-2BC7-4081-873A-FAE4E209788C");
        private static readonly Guid RecentConnectionToolbarId = new Guid("32979659-10F2-4479-AB3A-A7686AFD33DE");
        #endregion

        #region Private variables
        /// <summary>
        /// Kept so OnPlatformDocumentChanged can reset the recording toggle.
        /// </summary>
        private RecordingAction _recordingAction;

        //Normal values
        private WindowState _prevWindowState;
        private WindowStyle _prevWindowStyle;
        private ResizeMode _prevResizeMode;
        private bool _prevShowMainMenu;
        private bool _prevShowToolBar;
        private bool _prevShowStatusBar;

        //Blocking fullscreen values
        private bool _isFullScreen;

        /// <summary>
        /// Maps each recent connection to its toolbar item, so a removal event can find and remove
        /// the matching button.
        /// </summary>
        private Dictionary<RecentConnectionData, CommandBarItem> _recentConnectionToolbarItems = new Dictionary<RecentConnectionData, CommandBarItem>();
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Actions are bound before anything else. The DataContext must be set before
        /// BuildToolbarMenu, because that method reads the recent connections from it. A null view
        /// model throws before the window's content is initialised.
        /// </summary>
        public MainWindow(MainWindowViewModel mainWindowViewModel)
        {
            RegisterActions();
            this.DataContext = mainWindowViewModel ?? throw new ArgumentNullException(nameof(mainWindowViewModel));
            this.InitializeComponent();
            BuildMainMenu();
            this.BuildToolbarMenu();
            this.Loaded += this.OnWindowLoaded;

            IRecentConnectionService recentConnectionService = mainWindowViewModel.RecentConnectionService;
            recentConnectionService.RecentConnectionAdded += OnRecentConnectionAdded;
            recentConnectionService.RecentConnectionRemoved += OnRecentConnectionRemoved;

            mainWindowViewModel.PlatformDocumentChanged += OnPlatformDocumentChanged;
        }
        #endregion Constructor(s)

        #region Menus
        /// <summary>
        /// Adds a single Fullscreen entry to the file menu with id 0; the post-increment leaves id
        /// at 1, which is not used afterwards.
        /// </summary>
        private static void BuildMainMenu()
        {
            ushort id = 0;

            RockstarCommandManager.AddCommandInstance(Commands.Fullscreen, id++, false, "Fullscreen",
                        new Guid("5CDB361F-6F68-4C95-B280-69DA752CBB9A"), RockstarCommandManager.FileMenuId);
        }

        /// <summary>
        /// index starts at -1 and is pre-incremented, so the four toolbars get positions 0 to 3 in
        /// the order they are added. id restarts at 0 for each toolbar, so command ids count within
        /// their own toolbar only.
        /// </summary>
        private void BuildToolbarMenu()
        {
            int index = -1;

            //Connections
            ushort id = 0;
            RockstarCommandManager.AddToolbar(0, ++index, "Connection", ConnectionToolbarId);

            id = 0;
            RockstarCommandManager.AddCommandInstance(Commands.ConnectToRunningInstance, id++, true, CommandStringTable.ConnectToRunningInstanceName,
                new Guid("A8609AFF-9BC3-408D-B8EE-1C9D9F9B1EAC"), ConnectionToolbarId);

            RockstarCommandManager.AddCommandInstance(Commands.DisconnectRunningInstance, id++, false, CommandStringTable.DisconnectRunningInstanceName,
                new Guid("8E446E63-DA5C-469F-A17D-CBF33E25CCBA"), ConnectionToolbarId);

            RockstarCommandManager.AddCommandInstance(RockstarCommands.Refresh, id++, false, CommandStringTable.RefreshName,
                new Guid("74E6D432-4619-44C5-A5E0-99D94E73041E"), ConnectionToolbarId);

            //Window
            RockstarCommandManager.AddToolbar(0, ++index, "Window", WindowToolbarId);

            id = 0;
            RockstarCommandManager.AddCommandInstance(Commands.Fullscreen, id++, false, CommandStringTable.FullscreenName,
                        new Guid("188D6B5E-4197-40E9-A6D2-B0F29A034E70"), WindowToolbarId);

            //Screenshots
            RockstarCommandManager.AddToolbar(0, ++index, "Screenshot", ScreenshotToolbarId);

            id = 0;
            // Recording appears as a small icon with no label.
            RockstarCommandManager.AddCommandInstance(Commands.Recording, id++, false, CommandStringTable.RecordName,
                new Guid("61244E24-8CE2-4EC6-BA85-058F7269DCA0"), ScreenshotToolbarId, new CommandInstanceCreationArgs()
                {
                    ShowLabel = false,
                    DisplayStyle = CommandItemDisplayStyle.SmallIcon
                });

            RockstarCommandManager.AddCommandInstance(Commands.TimedRecording, id++, false, CommandStringTable.TimedRecordName,
                new Guid("CF482143-32B1-4AC2-92FE-68F2EBDC67AA"), ScreenshotToolbarId);

            RockstarCommandManager.AddCommandInstance(Commands.OpenScreenshotViewer, id++, true, CommandStringTable.OpenScreenshotViewerName,
                new Guid("C910ABE5-A3DB-4790-8230-4B0FD4417B9F"), ScreenshotToolbarId);

            RockstarCommandManager.AddCommandInstance(Commands.TakeQuickJpgScreenshot, id++, false, CommandStringTable.TakeQuickJpgScreenshotName,
                new Guid("0EEBEAEC-99DC-45C4-8FD3-D4593501A219"), ScreenshotToolbarId);

            RockstarCommandManager.AddCommandInstance(Commands.OpenScreenshotFolder, id++, false, CommandStringTable.OpenScreenshotFolderName,
                new Guid("93B179FD-3CF7-42DE-8EC4-3E8921F94618"), ScreenshotToolbarId);

            //Recent connections
            RockstarCommandManager.AddToolbar(0, ++index, "Recent Connections", RecentConnectionToolbarId);
            // Fills the toolbar with connections already known at startup; later additions arrive
            // through OnRecentConnectionAdded.
            foreach (RecentConnectionData recentConnection in (DataContext as MainWindowViewModel).RecentConnectionService.RecentConnections)
                AddRecentConnectionToolbarEntry(recentConnection);
        }
        #endregion Menus

        #region OnWindowLoaded
        /// <summary>
        /// The handlers are attached here and not in the constructor, so popup repositioning begins
        /// only once the window has loaded.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs eventArgs)
        {
            LocationChanged += (s1, e1) => UpdatePopupLocation();
            SizeChanged += (s2, e2) => UpdatePopupLocation();
        }
        #endregion OnWindowLoaded

        #region Functions
        private void RegisterActions()
        {
            ConnectToGameSessionAction.BindAction(this);
            DisconnectGameSessionAction.BindAction(this);

            FullscreenAction.BindAction(this);
            OpenScreenshotViewerAction.BindAction(this);

            TakeQuickJpgScreenshotAction.BindAction(this);
            OpenScreenshotFolderAction.BindAction(this);
            
            ConnectToRecentConnectionAction.BindAction(this);
            // These two actions receive MainWindowCommandResolver, so the view model is resolved
            // from the DataContext at the moment a command runs.
            ConnectToMruRecentConnectionAction.BindAction(MainWindowCommandResolver, this);

            RefreshConnectionsAction.BindAction(this);

            // The returned action is stored for the reset in OnPlatformDocumentChanged.
            _recordingAction = RecordingAction.BindAction(MainWindowCommandResolver, this);
            TimedRecordingAction.BindAction(this);
        }

        /// <summary>
        /// A <see cref="MainWindowViewModel"/> command parameter resolver for any otherwise default command.
        /// </summary>
        /// <param name="commandData">A <see cref="CommandData"/> object.</param>
        /// <returns>An <see cref="MainWindowViewModel"/> object.</returns>
        #pragma warning disable IDE0060 // Remove unused parameter
        private MainWindowViewModel MainWindowCommandResolver(CommandData commandData)
        #pragma warning restore IDE0060 // Remove unused parameter
        {
            // Ignores commandData, and returns null if the DataContext is not a
            // MainWindowViewModel.
            return (this.DataContext as MainWindowViewModel);
        }

        /// <summary>
        /// Setting a dependency property to its current value is not a change, so the offset is
        /// moved by 1.0 and then back. The net offset ends up unchanged.
        /// </summary>
        private void UpdatePopupLocation()
        {
            // This must be done to force a recalculation of the popup placement
            double val = this.CloseFullScreenPopup.HorizontalOffset;
            this.CloseFullScreenPopup.HorizontalOffset = val + 1.0;
            this.CloseFullScreenPopup.HorizontalOffset = val;
        }
        #endregion Functions

        #region Fullscreen Functions
        /// <summary>
        /// Sets the fullscreen mode of the window.
        /// </summary>
        /// <param name="isFullScreen">a value indicating if the window should be fullscreen.</param>
        public void SetFullScreenMode(bool isFullScreen)
        {
            if (isFullScreen)
                this.EnterFullscreenMode();
            else
                this.ExitFullscreenMode();
        }

        /// <summary>
        /// Enters full screen mode.
        /// </summary>
        /// <remarks>
        /// The current window state is saved so that it can be restored after.
        /// </remarks>
        private void EnterFullscreenMode()
        {
            // The guard stops a second call from saving the fullscreen values as the previous
            // ones, which would make a later exit restore fullscreen chrome.
            if (_isFullScreen)
                return;

            _prevWindowState = WindowState;
            _prevWindowStyle = WindowStyle;
            _prevResizeMode = ResizeMode;
            _prevShowMainMenu = ShowMainMenu;
            _prevShowToolBar = ShowToolBarTray;
            _prevShowStatusBar = ShowStatusBar;

            // The window is hidden while style, state, resize mode and bars change, and shown
            // again once all are applied. The style is cleared before maximizing so the maximized
            // window has no border.
            Visibility = Visibility.Hidden;
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;
            ResizeMode = ResizeMode.NoResize;
            ShowMainMenu = false;
            ShowStatusBar = false;
            ShowToolBarTray = false;
            Visibility = Visibility.Visible;
            CloseFullScreenPopup.IsOpen = true;
            _isFullScreen = true;
        }

        /// <summary>
        /// Exits the current full screen mode.
        /// </summary>
        /// <remarks>
        /// The previous window state is restored.
        /// </remarks>
        private void ExitFullscreenMode()
        {
            // Restores exactly the values saved by EnterFullscreenMode and closes the
            // close-fullscreen popup; calling it when not in fullscreen does nothing.
            if (!_isFullScreen)
                return;

            Visibility = Visibility.Hidden;
            WindowStyle = _prevWindowStyle;
            WindowState = _prevWindowState;
            ResizeMode = _prevResizeMode;
            ShowMainMenu = _prevShowMainMenu;
            ShowStatusBar = _prevShowStatusBar;
            ShowToolBarTray = _prevShowToolBar;
            Visibility = Visibility.Visible;
            CloseFullScreenPopup.IsOpen = false;

            _isFullScreen = false;
        }

        private void OnRecentConnectionAdded(object sender, SimpleEventArgs<RecentConnectionData> e)
        {
            AddRecentConnectionToolbarEntry(e.Payload);
        }

        private void AddRecentConnectionToolbarEntry(RecentConnectionData recentConnection)
        {
            // The icon comes from a DisplayIconAttribute on the connection's platform value.
            // Without one, platformIcon is null and the button is added with no icon. Each entry
            // gets a new Guid and passes the connection as its command parameter.
            DisplayIconAttribute displayIconAttribute = recentConnection.ConnectionPlatform.GetAttributeOfType<DisplayIconAttribute>();
            BitmapSource platformIcon = displayIconAttribute?.GetIcon();
            CommandBarItem recentConnectionToolbarItem = RockstarCommandManager.AddCommandInstance(Commands.ConnectToInstance, 0, 
                false,recentConnection.DisplayName, Guid.NewGuid(), RecentConnectionToolbarId, recentConnection, platformIcon);

            // Dictionary.Add throws if this connection is already a key, so each connection must
            // be added only once.
            _recentConnectionToolbarItems.Add(recentConnection, recentConnectionToolbarItem);
        }

        private void OnRecentConnectionRemoved(object sender, SimpleEventArgs<RecentConnectionData> e)
        {
            RecentConnectionData recentConnectionData = e.Payload;

            // An unknown connection leaves commandBarItem null, so removal events for entries that
            // aren't present are ignored.
            _recentConnectionToolbarItems.TryGetValue(recentConnectionData, out CommandBarItem commandBarItem);
            if (commandBarItem != null)
            {
                RockstarCommandManager.RemoveCommandBarItem(commandBarItem);
                _recentConnectionToolbarItems.Remove(recentConnectionData);
            }
        }

        private void OnPlatformDocumentChanged(object sender, PlatformDocumentChangedEventArgs e)
        {
            // Resets the recording toggle, so its state doesn't carry over to the newly selected
            // document.
            _recordingAction.ResetToggle();
        }
        #endregion Fullscreen Functions
    } //RemoteConsoleViewer.MainWindow {Class}
} //RemoteConsoleViewer {Namespace}
