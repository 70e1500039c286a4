// Stand-in for part of the outside RSG.Editor assembly: the actions that carry out the routed
// commands, bound to an element with a CommandBinding.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RSG.Editor.Controls;

namespace RSG.Editor
{
    /// <summary>
    /// The command and parameter of one CanExecute or Execute request.
    /// </summary>
    public class CommandData
    {
        public CommandData(RoutedCommand command, object parameter, object sender)
        {
            Command = command;
            Parameter = parameter;
            Sender = sender;
        }

        public RoutedCommand Command { get; }

        public object Parameter { get; }

        public object Sender { get; }
    }

    /// <summary>
    /// Resolves the parameter of an action from the command data.
    /// </summary>
    public delegate T ParameterResolverDelegate<T>(CommandData commandData);

    /// <summary>
    /// Base of every action: binds it to a command on an element and gives it the application's
    /// services.
    /// </summary>
    public abstract class CommandAction
    {
        /// <summary>
        /// Adds a CommandBinding for the command to the element.
        /// </summary>
        public void AddBinding(RockstarRoutedCommand command, UIElement element)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            OnBinding(command);
            element.CommandBindings.Add(new CommandBinding(command,
                (s, e) => OnExecuted(new CommandData(command, e.Parameter, s)),
                (s, e) => e.CanExecute = OnCanExecute(new CommandData(command, e.Parameter, s))));
        }

        /// <summary>
        /// The service of the given type from the current application, or null.
        /// </summary>
        protected T GetService<T>() where T : class
        {
            return (Application.Current as RsBasicApplication)?.GetService(typeof(T)) as T;
        }

        internal virtual void OnBinding(RockstarRoutedCommand command)
        {
        }

        internal abstract bool OnCanExecute(CommandData data);

        internal abstract void OnExecuted(CommandData data);
    }

    /// <summary>
    /// An action whose sender is the bound element and whose data context is that element's.
    /// </summary>
    public abstract class TypedButtonAction<TSender, TDataContext> : CommandAction
        where TSender : class
        where TDataContext : class
    {
        protected TSender TypedCurrentSender { get; private set; }

        protected TDataContext TypedDataContext { get; private set; }

        protected virtual bool CanExecute()
        {
            return true;
        }

        protected abstract void Execute();

        internal override bool OnCanExecute(CommandData data)
        {
            return SetContext(data) && CanExecute();
        }

        internal override void OnExecuted(CommandData data)
        {
            if (SetContext(data))
            {
                Execute();
            }
        }

        /// <summary>
        /// False when the sender or its data context is not of the action's types.
        /// </summary>
        private protected bool SetContext(CommandData data)
        {
            TypedCurrentSender = data.Sender as TSender;
            TypedDataContext = (data.Sender as FrameworkElement)?.DataContext as TDataContext;
            return TypedCurrentSender != null && TypedDataContext != null;
        }
    }

    /// <summary>
    /// A typed action that also takes the command's parameter.
    /// </summary>
    public abstract class TypedButtonAction<TSender, TDataContext, TParameter> : TypedButtonAction<TSender, TDataContext>
        where TSender : class
        where TDataContext : class
    {
        protected virtual bool CanExecute(TParameter parameter)
        {
            return true;
        }

        protected abstract void Execute(TParameter parameter);

        protected sealed override void Execute()
        {
        }

        internal override bool OnCanExecute(CommandData data)
        {
            return SetContext(data) && data.Parameter is TParameter parameter && CanExecute(parameter);
        }

        internal override void OnExecuted(CommandData data)
        {
            if (SetContext(data) && data.Parameter is TParameter parameter)
            {
                Execute(parameter);
            }
        }
    }

    /// <summary>
    /// An action whose parameter comes from a resolver.
    /// </summary>
    public abstract class ResolvedCommandAction<T> : CommandAction
    {
        private readonly ParameterResolverDelegate<T> _resolver;

        protected ResolvedCommandAction(ParameterResolverDelegate<T> resolver)
        {
            _resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
        }

        private protected T Resolve(CommandData data)
        {
            return _resolver(data);
        }
    }

    /// <summary>
    /// An action that toggles its command on each execution.
    /// </summary>
    public abstract class ToggleButtonAction<T> : ResolvedCommandAction<T>
    {
        private ToggleButtonCommand _definition;

        protected ToggleButtonAction(ParameterResolverDelegate<T> resolver)
            : base(resolver)
        {
        }

        public virtual bool CanExecute(T commandParameter)
        {
            return true;
        }

        public abstract void Execute(T commandParameter);

        /// <summary>
        /// Creates the toggle state that the command's items show.
        /// </summary>
        protected virtual CommandDefinition CreateDefinition(RockstarRoutedCommand command)
        {
            return new ToggleButtonCommand(command, GetToggledIcon(command));
        }

        /// <summary>
        /// The icon shown while toggled; the command's own by default.
        /// </summary>
        protected virtual BitmapSource GetToggledIcon(RockstarRoutedCommand command)
        {
            return command.Icon;
        }

        internal override void OnBinding(RockstarRoutedCommand command)
        {
            CommandDefinition definition = CreateDefinition(command);
            _definition = definition as ToggleButtonCommand;
            RockstarCommandManager.RegisterDefinition(definition);
        }

        internal override bool OnCanExecute(CommandData data)
        {
            return CanExecute(Resolve(data));
        }

        internal override void OnExecuted(CommandData data)
        {
            if (_definition != null)
            {
                _definition.IsToggled = !_definition.IsToggled;
            }

            Execute(Resolve(data));
        }
    }

    /// <summary>
    /// An action for the items of a most-recently-used list; each item's parameter is a
    /// <c>Tuple&lt;string, string[]&gt;</c> of its path and additional data.
    /// </summary>
    public abstract class MruCommandAction<T> : ResolvedCommandAction<T>
    {
        protected MruCommandAction(ParameterResolverDelegate<T> resolver)
            : base(resolver)
        {
        }

        public abstract bool CanExecute(T commandParameter, string path, string[] additional);

        public abstract void Execute(T commandParameter, string path, string[] additional);

        internal override bool OnCanExecute(CommandData data)
        {
            return data.Parameter is Tuple<string, string[]> item && CanExecute(Resolve(data), item.Item1, item.Item2);
        }

        internal override void OnExecuted(CommandData data)
        {
            if (data.Parameter is Tuple<string, string[]> item)
            {
                Execute(Resolve(data), item.Item1, item.Item2);
            }
        }
    }
}
