/*
 * Base view model for a console document. It wraps a remote connection in a chain of input
 * decorators, picks a status view, and keeps stored stream and gamepad settings in step with a
 * remote viewer. Subclasses call SetupRemoteViewer with a viewer; it pushes the stored volume,
 * mute and gamepad values into the viewer, then watches the viewer and its input manager and
 * writes user changes back into the settings objects. Watching goes through
 * PropertyChangedEventManager, so handlers move from an old viewer to a new one on each setup and
 * are removed on Dispose.
 */
using System;
using System.ComponentModel;
using RemoteConsoleViewer.Services;
using RemoteConsoleViewer.Settings;
using RSG.Base.Extensions;
using RSG.Editor;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Editor.Controls.ConsoleRemoteViewer.Input;
using RSG.Editor.View;
using RSG.Platform;

namespace RemoteConsoleViewer.Documents
{
    internal abstract class ConsoleDocumentViewModelBase : NotifyPropertyChangedBase, IPlatformDocument, IDisposable
    {
        /// <summary>
        /// Taken from the ConsoleSettings at construction; the property-changed handlers below
        /// write into these same objects, so edits made in the viewer show up in them.
        /// </summary>
        private readonly StreamSettings _streamSettings;
        private readonly GamepadSettings _gamepadSettings;
        /// <summary>
        /// Innermost input decorator, kept so Dispose can release it; it is also handed this view
        /// model.
        /// </summary>
        private readonly InputServiceConnectionDecorator _connectionWrapper;

        protected ConsoleDocumentViewModelBase(IRemoteConnection remoteConnection, ConsoleSettings consoleSettings)
        {
            if (consoleSettings == null)
            {
                throw new ArgumentNullException(nameof(consoleSettings));
            }

            _streamSettings = consoleSettings.StreamSettings;
            _gamepadSettings = consoleSettings.GamepadSettings;

            // Platform is copied from the connection once here and does not follow later changes
            // on the connection.
            this.AttachedGameConnection = remoteConnection ?? throw new ArgumentNullException(nameof(remoteConnection));
            this.Platform = remoteConnection.Platform;

            // Each decorator wraps the previous one: the connection wrapper, then the keyboard
            // limiter, then the mouse-event limiter, and InputService holds the outermost.
            this._connectionWrapper =
                new InputServiceConnectionDecorator(this.AttachedGameConnection, this);
            IInputService inputServiceKeyboardLimiter = new InputServiceKeyboardLimiter(this._connectionWrapper);
            this.InputService = new InputServiceMouseEventLimiterDecorator(inputServiceKeyboardLimiter);

            // With no resolved target only the IP address is shown, through TargetNotFoundStatus;
            // SetupRemoteViewer wires the viewer into the status view only in the
            // ConsoleStatusViewModel case.
            if (this.AttachedGameConnection.Target != null)
            {
                this.StatusContent = new ConsoleStatusViewModel(this.AttachedGameConnection);
            }
            else
            {
                this.StatusContent = new TargetNotFoundStatus(this.AttachedGameConnection.IpAddress);
            }
        }

        /// <summary>
        /// The RAG Connection associated with the document
        /// </summary>
        public IRemoteConnection AttachedGameConnection { get; }

        public Platform Platform { get; }

        /// <summary>
        /// RemoteConsoleViewModel Interface for image-stream-settings manipulation
        /// </summary>
        public ConsoleRemoteInputManager RemoteInputManager => RemoteViewer?.RemoteInputManager;

        /// <summary>
        /// Remote viewer wrapper for the StreamView
        /// </summary>
        public ConsoleRemoteViewModel RemoteViewer { get; private set; }

        public object StatusContent { get; }

        /// <summary>
        /// Contains the type and name of the target
        /// </summary>
        public IConsoleTarget Target => this.AttachedGameConnection.Target;

        /// <summary>
        /// Outermost decorator of the chain built in the constructor, exposed to subclasses only.
        /// </summary>
        protected IInputService InputService { get; }

        /// <summary>
        /// The viewer is stopped and disposed before the watchers are dropped; RemoteInputManager
        /// is read through RemoteViewer, so the gamepad watcher is removed from the current
        /// viewer's manager.
        /// </summary>
        public virtual void Dispose()
        {
            RemoteViewer?.Stop();
            RemoteViewer?.Dispose();
            this._connectionWrapper?.Dispose();

            DisableStreamChangeMonitoring(RemoteViewer);
            DisableGamepadChangeMonitoring(RemoteInputManager);
        }

        /// <summary>
        /// Does nothing until a viewer with an input manager has been set up.
        /// </summary>
        public void SetControllerFocus(bool isFocused)
        {
            if (RemoteInputManager != null)
            {
                RemoteInputManager.HasFocus = isFocused;
            }
        }

        /// <summary>
        /// Order matters. The old viewer and manager are captured first, because RemoteInputManager
        /// changes as soon as RemoteViewer is replaced. The new viewer is then stored so that
        /// SetupStreamSettings and SetupGamepadSettings act on it. The stored values are pushed in
        /// before the watchers are attached, so that push does not run the write-back handlers on a
        /// new viewer.
        /// </summary>
        protected void SetupRemoteViewer(ConsoleRemoteViewModel remoteViewer)
        {
            ConsoleRemoteViewModel oldRemoteViewer = RemoteViewer;
            ConsoleRemoteInputManager oldRemoteInputManager = RemoteInputManager;

            RemoteViewer = remoteViewer;
            RemoteViewer.SelectedTarget = Target;

            if (RemoteViewer != null)
            {
                SetupStreamSettings();
            }

            if (RemoteInputManager != null)
            {
                SetupGamepadSettings();
            }

            if (StatusContent is ConsoleStatusViewModel consoleStatusViewModel)
            {
                consoleStatusViewModel.SetupRemoteView(RemoteViewer);
            }

            // Old watchers are removed before new ones are added, so passing the same viewer again
            // leaves one handler attached rather than two.
            DisableStreamChangeMonitoring(oldRemoteViewer);
            DisableGamepadChangeMonitoring(oldRemoteInputManager);

            EnableStreamChangeMonitoring(RemoteViewer);
            EnableGamepadChangeMonitoring(RemoteInputManager);
        }

        /// <summary>
        /// Setup the stream settings with the values from the <see cref="StreamSettings"/>
        /// </summary>
        private void SetupStreamSettings()
        {
            RemoteViewer.Volume = this._streamSettings.Volume;
            RemoteViewer.IsMuted = this._streamSettings.IsMuted;
        }

        /// <summary>
        /// Setup the gamepad settings with the values from the <see cref="GamepadSettings"/>
        /// </summary>
        private void SetupGamepadSettings()
        {
            RemoteInputManager.RemoteInputMode = this._gamepadSettings.RemoteInputMode;
            RemoteInputManager.GamePadOutputMode = this._gamepadSettings.GamePadOutputMode;
            RemoteInputManager.AllowGamePadsWithoutFocus = this._gamepadSettings.AllowGamePadsWithoutFocus;
            RemoteInputManager.AutoDetectGamePadInput = this._gamepadSettings.AutoDetectGamePadInput;
            RemoteInputManager.ConsolePort = this._gamepadSettings.ConsolePort;
            RemoteInputManager.UpdateFrequency = this._gamepadSettings.UpdateFrequency;
            RemoteInputManager.AllowHostInput = this._gamepadSettings.AllowHostInput;
            RemoteInputManager.LocalIpAddress = this._gamepadSettings.LocalIpForRemoteInput;
        }

        #region Event Listeners

        /// <summary>
        /// An empty property name subscribes to every property change of the viewer; the weak event
        /// manager holds the handler weakly, so the viewer does not keep this view model alive.
        /// </summary>
        private void EnableStreamChangeMonitoring(ConsoleRemoteViewModel newValue)
        {
            if (newValue != null)
            {
                PropertyChangedEventManager.AddHandler(
                    newValue,
                    OnConsoleRemoteViewModelPropertyChanged,
                    String.Empty);
            }
        }

        private void DisableStreamChangeMonitoring(ConsoleRemoteViewModel oldValue)
        {
            if (oldValue != null)
            {
                PropertyChangedEventManager.RemoveHandler(
                    oldValue,
                    OnConsoleRemoteViewModelPropertyChanged,
                    String.Empty);
            }
        }

        private void EnableGamepadChangeMonitoring(ConsoleRemoteInputManager newValue)
        {
            if (newValue != null)
            {
                PropertyChangedEventManager.AddHandler(
                    newValue,
                    OnConsoleRemoteInputManagerPropertyChanged,
                    String.Empty);
            }
        }

        private void DisableGamepadChangeMonitoring(ConsoleRemoteInputManager oldValue)
        {
            if (oldValue != null)
            {
                PropertyChangedEventManager.RemoveHandler(
                    oldValue,
                    OnConsoleRemoteInputManagerPropertyChanged,
                    String.Empty);
            }
        }

        /// <summary>
        /// Any sender is accepted and values are read from the current RemoteViewer; only Volume
        /// and IsMuted are copied back, and other property changes are ignored.
        /// </summary>
        private void OnConsoleRemoteViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (RemoteViewer == null)
            {
                return;
            }

            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case nameof(this.RemoteViewer.Volume):
                    _streamSettings.Volume = RemoteViewer.Volume;
                    break;
                case nameof(this.RemoteViewer.IsMuted):
                    _streamSettings.IsMuted = RemoteViewer.IsMuted;
                    break;
                default:
                    // Doesn't need handling
                    break;
            }
        }

        /// <summary>
        /// Mirrors each gamepad property from the current input manager into the gamepad settings,
        /// the reverse of SetupGamepadSettings.
        /// </summary>
        private void OnConsoleRemoteInputManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (RemoteInputManager == null)
            {
                return;
            }

            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case nameof(this.RemoteInputManager.RemoteInputMode):
                    _gamepadSettings.RemoteInputMode = RemoteInputManager.RemoteInputMode;
                    break;

                case nameof(this.RemoteInputManager.GamePadOutputMode):
                    _gamepadSettings.GamePadOutputMode = RemoteInputManager.GamePadOutputMode;
                    break;
                case nameof(this.RemoteInputManager.AllowGamePadsWithoutFocus):
                    _gamepadSettings.AllowGamePadsWithoutFocus = RemoteInputManager.AllowGamePadsWithoutFocus;
                    break;
                case nameof(this.RemoteInputManager.AutoDetectGamePadInput):
                    _gamepadSettings.AutoDetectGamePadInput = RemoteInputManager.AutoDetectGamePadInput;
                    break;
                case nameof(this.RemoteInputManager.ConsolePort):
                    _gamepadSettings.ConsolePort = RemoteInputManager.ConsolePort;
                    break;
                case nameof(this.RemoteInputManager.UpdateFrequency):
                    _gamepadSettings.UpdateFrequency = RemoteInputManager.UpdateFrequency;
                    break;
                case nameof(this.RemoteInputManager.AllowHostInput):
                    _gamepadSettings.AllowHostInput = RemoteInputManager.AllowHostInput;
                    break;
                case nameof(this.RemoteInputManager.LocalIpAddress):
                    // The local IP is stored only when it differs from the default adapter's
                    // address; matching the default stores null, so only a non-default address is
                    // kept in the settings.
                    if (!RemoteInputManager.LocalIpAddress.Equals(DefaultNetworkAdapter.GetDefaultIpAddress()))
                    {
                        _gamepadSettings.LocalIpForRemoteInput = RemoteInputManager.LocalIpAddress;
                    }
                    else
                    {
                        _gamepadSettings.LocalIpForRemoteInput = null;
                    }

                    break;
                default:
                    // Doesn't need handling
                    break;
            }
        }

        #endregion Event Listeners
    }
}
