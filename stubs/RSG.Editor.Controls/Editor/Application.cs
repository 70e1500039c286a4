// Stand-in for part of the outside RSG.Editor and RSG.Editor.Controls assemblies: the
// application framework. It parses the command line, keeps the settings, the recent-item
// lists and the window placement in the persistent folder, and reports unhandled errors.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Win32;
using RSG.Base.Logging;
using RSG.Base.OS;
using RSG.Editor.Controls.Settings;

namespace RSG.Editor
{
    /// <summary>
    /// How the application is entered.
    /// </summary>
    public enum ApplicationMode
    {
        REntryWPF,
    }

    /// <summary>
    /// Tells the error report where bugs in the tool go.
    /// </summary>
    public interface IBugstarInfoProvider
    {
        long BugstarComponentId { get; }

        string DefaultBugOwner { get; }
    }

    /// <summary>
    /// The common dialogs.
    /// </summary>
    public interface ICommonDialogService
    {
        /// <summary>
        /// Asks the user for a file to save to; false when the user cancels.
        /// </summary>
        bool ShowSaveFile(string directory, string filename, string filter, int filterIndex, out string destination);
    }

    /// <summary>
    /// The common dialogs, over the Win32 dialogs.
    /// </summary>
    internal class CommonDialogService : ICommonDialogService
    {
        public bool ShowSaveFile(string directory, string filename, string filter, int filterIndex, out string destination)
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                InitialDirectory = directory,
                FileName = filename,
                Filter = filter,
                FilterIndex = filterIndex + 1,
            };
            bool saved = dialog.ShowDialog(Application.Current?.MainWindow) == true;
            destination = saved ? dialog.FileName : null;
            return saved;
        }
    }

    /// <summary>
    /// The parameter of a command item.
    /// </summary>
    public class MultiCommandParameter
    {
        public MultiCommandParameter(object parameter)
        {
            ParameterAsObject = parameter;
        }

        public object ParameterAsObject { get; }
    }

    /// <summary>
    /// One of several items that run the same command with their own parameter.
    /// </summary>
    public interface IMultiCommandItem
    {
        string Text { get; }

        RockstarRoutedCommand Command { get; }

        MultiCommandParameter GetCommandParameter();
    }

    /// <summary>
    /// An item of a most-recently-used list: a path and its additional data.
    /// </summary>
    internal class MruItem : IMultiCommandItem
    {
        private readonly MultiCommandParameter _parameter;

        public MruItem(RockstarRoutedCommand command, string path, string[] additional)
        {
            Command = command;
            Path = path;
            _parameter = new MultiCommandParameter(Tuple.Create(path, additional ?? new string[0]));
        }

        public string Path { get; }

        public string Text => Path;

        public RockstarRoutedCommand Command { get; }

        public string[] Additional => ((Tuple<string, string[]>)_parameter.ParameterAsObject).Item2;

        public MultiCommandParameter GetCommandParameter() => _parameter;
    }

    /// <summary>
    /// Posts work to the UI thread.
    /// </summary>
    public static class DispatcherHelper
    {
        public static void BeginInvokeOnUI(Action action, DispatcherPriority priority)
        {
            Dispatcher dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            dispatcher.BeginInvoke(action, priority);
        }
    }

    /// <summary>
    /// A command that runs a delegate.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => _execute(parameter);
    }
}

namespace RSG.Editor.Controls
{
    /// <summary>
    /// The base of the tools' applications.
    /// </summary>
    public abstract class RsBasicApplication : Application
    {
        #region Fields

        private static readonly SettingStoreKey MruListsKey =
            new SettingStoreKey(new Guid("7C1A5E2B-44D0-4C47-9F0C-3E2D8B6A9E11"), "MruLists");
        private static readonly SettingStoreKey WindowPlacementKey =
            new SettingStoreKey(new Guid("B9E3F0A4-6C1D-4E8B-A2F5-1D7C3B9E0A22"), "WindowPlacement");

        private readonly List<LongOption> _options = new List<LongOption>();
        private readonly Dictionary<string, MruList> _mruLists = new Dictionary<string, MruList>();
        private readonly SettingsStore _settingsStore = new SettingsStore();
        private readonly ILoggingService _loggingService = new LoggingService();
        private readonly ICommonDialogService _commonDialogService = new CommonDialogService();

        #endregion

        protected RsBasicApplication()
        {
            DispatcherUnhandledException += OnDispatcherUnhandledException;
        }

        #region Properties

        /// <summary>
        /// The address that reports of unhandled errors name.
        /// </summary>
        public abstract string AuthorEmailAddress { get; }

        public CommandLineParser CommandLineArguments { get; private set; } = new CommandLineParser(new LongOption[0], new string[0]);

        public ISettingsStore SettingsStore => _settingsStore;

        /// <summary>
        /// The folder that settings, recent items and the layout are kept in.
        /// </summary>
        private static string PersistentFolder => StandInPaths.PersistentFolder;

        /// <summary>
        /// Whether the main window's placement is kept across runs.
        /// </summary>
        protected virtual bool MakeLayoutPersistent => false;

        internal IEnumerable<MruList> MruLists => _mruLists.Values;

        private string SettingsFile => Path.Combine(PersistentFolder, "settings.xml");

        #endregion

        #region Entry

        /// <summary>
        /// Parses the command line and runs the application.
        /// </summary>
        public static int OnEntry(RsBasicApplication app, ApplicationMode mode)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app));
            }

            app.CommandLineArguments = new CommandLineParser(app._options, Environment.GetCommandLineArgs().Skip(1).ToArray());
            return app.Run();
        }

        public void RegisterCommandlineArg(string name, LongOption.ArgType argType, string description)
        {
            _options.Add(new LongOption(name, argType, description));
        }

        #endregion

        #region Services

        /// <summary>
        /// The logging and common dialog services; null for any other type.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            if (serviceType == typeof(ILoggingService))
            {
                return _loggingService;
            }

            if (serviceType == typeof(ICommonDialogService))
            {
                return _commonDialogService;
            }

            return null;
        }

        public T GetService<T>() where T : class
        {
            return GetService(typeof(T)) as T;
        }

        #endregion

        #region Recent items

        public void RegisterMruList(string id, bool showInFileMenu, RockstarRoutedCommand command, Guid menuId, Guid clearId,
            Guid itemId, int maxItems)
        {
            MruList list = new MruList(id, command, maxItems);
            XElement saved = _settingsStore.GetSetting<XElement>(MruListsKey)?.Elements("List")
                .FirstOrDefault(e => (string)e.Attribute("Id") == id);
            foreach (XElement item in saved?.Elements("Item").Reverse() ?? Enumerable.Empty<XElement>())
            {
                list.Add((string)item.Attribute("Path"), item.Elements("Data").Select(d => d.Value).ToArray());
            }

            _mruLists[id] = list;
        }

        public ReadOnlyObservableCollection<IMultiCommandItem> GetMruList(string id)
        {
            return _mruLists[id].Items;
        }

        /// <summary>
        /// Puts the item first in the list, dropping the oldest past the list's size.
        /// </summary>
        public void AddToMruList(string id, string path, string[] additional)
        {
            _mruLists[id].Add(path, additional);
        }

        public void RemoveFromMruList(string id, string path)
        {
            _mruLists[id].Remove(path);
        }

        #endregion

        #region Startup and exit

        protected abstract Window CreateMainWindow();

        /// <summary>
        /// Creates and shows the main window, restoring its placement when the layout is kept.
        /// </summary>
        protected virtual async void StartupCore(StartupEventArgs e)
        {
            Window window = CreateMainWindow();
            MainWindow = window;
            if (MakeLayoutPersistent)
            {
                RestorePlacement(window, _settingsStore.GetSetting<XElement>(WindowPlacementKey));
                window.Closing += (s, args) => _settingsStore.SetSetting(WindowPlacementKey, SavePlacement(window));
            }

            window.Show();
            await OnMainWindowShown(window);
        }

        protected virtual Task OnMainWindowShown(Window mainWindow)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Saves the settings, recent items and window placement to the persistent folder.
        /// </summary>
        protected virtual void HandleOnExiting(string persistentDirectory)
        {
            _settingsStore.SetSetting(MruListsKey, new XElement("MruLists", _mruLists.Values.Select(l => l.ToXml())));
            _settingsStore.Save(Path.Combine(persistentDirectory, "settings.xml"));
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            _settingsStore.Load(SettingsFile);
            StartupCore(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            HandleOnExiting(PersistentFolder);
            base.OnExit(e);
        }

        #endregion

        #region Private methods

        private static void RestorePlacement(Window window, XElement placement)
        {
            if (placement == null)
            {
                return;
            }

            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = (double)placement.Attribute("Left");
            window.Top = (double)placement.Attribute("Top");
            window.Width = (double)placement.Attribute("Width");
            window.Height = (double)placement.Attribute("Height");
            if ((bool)placement.Attribute("Maximized"))
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        private static XElement SavePlacement(Window window)
        {
            Rect bounds = window.RestoreBounds;
            return new XElement("WindowPlacement",
                new XAttribute("Left", bounds.Left), new XAttribute("Top", bounds.Top),
                new XAttribute("Width", bounds.Width), new XAttribute("Height", bounds.Height),
                new XAttribute("Maximized", window.WindowState == WindowState.Maximized));
        }

        /// <summary>
        /// Logs the error and shows it, with where to report it.
        /// </summary>
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            _loggingService.ApplicationLog.ToolExceptionCtx(GetType().Name, e.Exception, "Unhandled exception");
            IBugstarInfoProvider bugstar = GetService(typeof(IBugstarInfoProvider)) as IBugstarInfoProvider;
            string message = e.Exception.Message + Environment.NewLine + Environment.NewLine +
                "Please report this to " + AuthorEmailAddress +
                (bugstar == null ? "" : " (bug owner: " + bugstar.DefaultBugOwner + ", component: " + bugstar.BugstarComponentId + ")") + ".";
            MessageBox.Show(message, "Unhandled Exception", MessageBoxButton.OK, MessageBoxImage.Error);
            e.Handled = true;
        }

        #endregion
    }

    /// <summary>
    /// A most-recently-used list: newest first, at most the given count.
    /// </summary>
    internal class MruList
    {
        private readonly ObservableCollection<IMultiCommandItem> _items = new ObservableCollection<IMultiCommandItem>();

        public MruList(string id, RockstarRoutedCommand command, int maxItems)
        {
            Id = id;
            Command = command;
            MaxItems = maxItems;
            Items = new ReadOnlyObservableCollection<IMultiCommandItem>(_items);
        }

        public string Id { get; }

        public RockstarRoutedCommand Command { get; }

        public int MaxItems { get; }

        public ReadOnlyObservableCollection<IMultiCommandItem> Items { get; }

        public void Add(string path, string[] additional)
        {
            Remove(path);
            _items.Insert(0, new MruItem(Command, path, additional));
            while (_items.Count > MaxItems)
            {
                _items.RemoveAt(_items.Count - 1);
            }
        }

        public void Remove(string path)
        {
            IMultiCommandItem existing = _items.FirstOrDefault(i => ((MruItem)i).Path == path);
            if (existing != null)
            {
                _items.Remove(existing);
            }
        }

        /// <summary>
        /// Empties the list; its watchers see a reset.
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }

        public XElement ToXml()
        {
            return new XElement("List", new XAttribute("Id", Id),
                _items.Cast<MruItem>().Select(i => new XElement("Item", new XAttribute("Path", i.Path),
                    i.Additional.Select(a => new XElement("Data", a)))));
        }
    }
}
