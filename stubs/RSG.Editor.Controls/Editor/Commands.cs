// Stand-in for part of the outside RSG.Editor and RSG.Editor.SharedCommands assemblies: routed
// commands with icons, their text from a resource table, and the command manager that places
// them in the main window's menus and toolbars.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RSG.Editor
{
    /// <summary>
    /// A routed command with an icon.
    /// </summary>
    public class RockstarRoutedCommand : RoutedUICommand
    {
        public RockstarRoutedCommand(string text, string name, Type ownerType, BitmapSource icon, string description, string category)
            : base(text, name, ownerType)
        {
            Icon = icon;
            Description = description;
            Category = category;
        }

        public BitmapSource Icon { get; }

        public string Description { get; }

        public string Category { get; }
    }

    /// <summary>
    /// The resource table that command text is read from.
    /// </summary>
    public class CommandResourceManager : ResourceManager
    {
        public CommandResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
        }
    }

    /// <summary>
    /// Creates commands whose name, description, category and key gestures come from
    /// <c>&lt;name&gt;Name</c>, <c>&lt;name&gt;Description</c>, <c>&lt;name&gt;Category</c> and
    /// <c>&lt;name&gt;KeyGestures</c> in the resource table; a missing entry is left empty.
    /// </summary>
    public class RockstarRoutedCommandCreator
    {
        private readonly CommandResourceManager _resourceManager;
        private readonly Type _ownerType;

        public RockstarRoutedCommandCreator(CommandResourceManager resourceManager, Type ownerType)
        {
            _resourceManager = resourceManager ?? throw new ArgumentNullException(nameof(resourceManager));
            _ownerType = ownerType ?? throw new ArgumentNullException(nameof(ownerType));
        }

        public Lazy<RockstarRoutedCommand> CreateLazyCommand(string name, BitmapSource icon)
        {
            return new Lazy<RockstarRoutedCommand>(() => CreateCommand(name, icon));
        }

        private RockstarRoutedCommand CreateCommand(string name, BitmapSource icon)
        {
            RockstarRoutedCommand command = new RockstarRoutedCommand(
                GetString(name + "Name") ?? name, name, _ownerType, icon,
                GetString(name + "Description"), GetString(name + "Category"));
            KeyGestureConverter converter = new KeyGestureConverter();
            foreach (string gesture in (GetString(name + "KeyGestures") ?? String.Empty)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                command.InputGestures.Add((KeyGesture)converter.ConvertFromInvariantString(gesture.Trim()));
            }

            return command;
        }

        private string GetString(string key)
        {
            try
            {
                return _resourceManager.GetString(key, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// How a command bar item shows its command.
    /// </summary>
    public enum CommandItemDisplayStyle
    {
        Default,
        SmallIcon,
    }

    /// <summary>
    /// Options for a new command bar item.
    /// </summary>
    public class CommandInstanceCreationArgs
    {
        public bool ShowLabel { get; set; } = true;

        public CommandItemDisplayStyle DisplayStyle { get; set; }
    }

    /// <summary>
    /// The state that the actions keep for a command.
    /// </summary>
    public class CommandDefinition : NotifyPropertyChangedBase
    {
        public CommandDefinition(RockstarRoutedCommand command)
        {
            Command = command ?? throw new ArgumentNullException(nameof(command));
        }

        public RockstarRoutedCommand Command { get; }
    }

    /// <summary>
    /// A command that is toggled on or off; while toggled its items show the toggled icon.
    /// </summary>
    public class ToggleButtonCommand : CommandDefinition
    {
        private bool _isToggled;

        public ToggleButtonCommand(RockstarRoutedCommand command, BitmapSource toggledIcon)
            : base(command)
        {
            ToggledIcon = toggledIcon;
        }

        public BitmapSource ToggledIcon { get; }

        public bool IsToggled
        {
            get => _isToggled;
            set => SetProperty(ref _isToggled, value, nameof(IsToggled), nameof(CurrentIcon));
        }

        /// <summary>
        /// The icon that items show now.
        /// </summary>
        public BitmapSource CurrentIcon => IsToggled && ToggledIcon != null ? ToggledIcon : Command.Icon;
    }

    /// <summary>
    /// A command placed in a menu or toolbar.
    /// </summary>
    public class CommandBarItem
    {
        internal CommandBarItem(RockstarRoutedCommand command, ushort priority, bool startsGroup, string text, Guid id,
            Guid parentId, object parameter, BitmapSource icon, CommandInstanceCreationArgs args)
        {
            Command = command ?? throw new ArgumentNullException(nameof(command));
            Priority = priority;
            StartsGroup = startsGroup;
            Text = text;
            Id = id;
            ParentId = parentId;
            Parameter = parameter;
            Icon = icon ?? command.Icon;
            CreationArgs = args ?? new CommandInstanceCreationArgs();
        }

        public RockstarRoutedCommand Command { get; }

        public ushort Priority { get; }

        public bool StartsGroup { get; }

        public string Text { get; }

        public Guid Id { get; }

        public Guid ParentId { get; }

        public object Parameter { get; }

        public BitmapSource Icon { get; }

        public CommandInstanceCreationArgs CreationArgs { get; }
    }

    /// <summary>
    /// A toolbar of the main window.
    /// </summary>
    internal class CommandToolbar
    {
        internal CommandToolbar(int band, int index, string name, Guid id)
        {
            Band = band;
            Index = index;
            Name = name;
            Id = id;
        }

        public int Band { get; }

        public int Index { get; }

        public string Name { get; }

        public Guid Id { get; }
    }

    /// <summary>
    /// Holds the toolbars and the menu and toolbar items of the application; the main window
    /// shows them, and follows each change.
    /// </summary>
    public static class RockstarCommandManager
    {
        private static readonly List<CommandToolbar> ToolbarList = new List<CommandToolbar>();
        private static readonly List<CommandBarItem> ItemList = new List<CommandBarItem>();
        private static readonly Dictionary<RoutedCommand, CommandDefinition> Definitions =
            new Dictionary<RoutedCommand, CommandDefinition>();

        /// <summary>
        /// The parent id of the items in the File menu.
        /// </summary>
        public static Guid FileMenuId { get; } = new Guid("3A1B9C58-2C6E-4F0E-9C4A-6B3E0F1D2A01");

        internal static event EventHandler<CommandToolbar> ToolbarAdded;

        internal static event EventHandler<CommandBarItem> ItemAdded;

        internal static event EventHandler<CommandBarItem> ItemRemoved;

        internal static IReadOnlyList<CommandToolbar> Toolbars => ToolbarList;

        internal static IReadOnlyList<CommandBarItem> Items => ItemList;

        public static void AddToolbar(int band, int index, string name, Guid id)
        {
            CommandToolbar toolbar = new CommandToolbar(band, index, name, id);
            ToolbarList.Add(toolbar);
            ToolbarAdded?.Invoke(null, toolbar);
        }

        public static void AddCommandInstance(RockstarRoutedCommand command, ushort priority, bool startsGroup, string text, Guid id, Guid parentId)
        {
            Add(new CommandBarItem(command, priority, startsGroup, text, id, parentId, null, null, null));
        }

        public static void AddCommandInstance(RockstarRoutedCommand command, ushort priority, bool startsGroup, string text, Guid id, Guid parentId,
            CommandInstanceCreationArgs args)
        {
            Add(new CommandBarItem(command, priority, startsGroup, text, id, parentId, null, null, args));
        }

        public static CommandBarItem AddCommandInstance(RockstarRoutedCommand command, ushort priority, bool startsGroup, string text, Guid id,
            Guid parentId, object commandParameter, BitmapSource icon)
        {
            return Add(new CommandBarItem(command, priority, startsGroup, text, id, parentId, commandParameter, icon, null));
        }

        public static void RemoveCommandBarItem(CommandBarItem item)
        {
            if (ItemList.Remove(item))
            {
                ItemRemoved?.Invoke(null, item);
            }
        }

        /// <summary>
        /// The definition that an action keeps for the command, or null.
        /// </summary>
        internal static CommandDefinition GetDefinition(RoutedCommand command)
        {
            return Definitions.TryGetValue(command, out CommandDefinition definition) ? definition : null;
        }

        internal static void RegisterDefinition(CommandDefinition definition)
        {
            Definitions[definition.Command] = definition;
        }

        private static CommandBarItem Add(CommandBarItem item)
        {
            ItemList.Add(item);
            ItemAdded?.Invoke(null, item);
            return item;
        }
    }
}

namespace RSG.Editor.SharedCommands
{
    /// <summary>
    /// Commands that every tool shares.
    /// </summary>
    public static class RockstarCommands
    {
        private static readonly Lazy<RockstarRoutedCommand> RefreshCommand = new Lazy<RockstarRoutedCommand>(() =>
        {
            RockstarRoutedCommand command = new RockstarRoutedCommand("Refresh", "Refresh", typeof(RockstarCommands), null, "Refreshes the view", "View");
            command.InputGestures.Add(new KeyGesture(Key.F5));
            return command;
        });

        private static readonly Lazy<RockstarRoutedCommand> OpenFileFromMruCommand = new Lazy<RockstarRoutedCommand>(() =>
            new RockstarRoutedCommand("Open Recent", "OpenFileFromMru", typeof(RockstarCommands), null, "Opens a recent item", "File"));

        public static RockstarRoutedCommand Refresh => RefreshCommand.Value;

        public static RockstarRoutedCommand OpenFileFromMru => OpenFileFromMruCommand.Value;
    }
}
