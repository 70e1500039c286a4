// Stand-in for part of the outside console remote viewer assembly: the manager that sends host
// keyboard, mouse and gamepad input to the console being streamed. Each event it is given is
// written to the log instead.
using System;
using System.Globalization;
using System.Net;
using System.Windows.Input;
using RSG.Base.Extensions;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer.Input;

namespace RSG.Editor.Controls.ConsoleRemoteViewer
{
    /// <summary>
    /// Sends input to one console; its settings notify when they change.
    /// </summary>
    public class ConsoleRemoteInputManager : NotifyPropertyChangedBase
    {
        private readonly ILog _log;
        private readonly IConsoleTarget _target;
        private RemoteInputMode _remoteInputMode;
        private GamePadOutputModes _gamePadOutputMode;
        private bool _allowGamePadsWithoutFocus;
        private bool _autoDetectGamePadInput;
        private int _consolePort;
        private int _updateFrequency;
        private bool _allowHostInput;
        private IPAddress _localIpAddress = IPAddressExtensions.GetLocalIPAddress();
        private bool _hasFocus;

        internal ConsoleRemoteInputManager(ILog log, IConsoleTarget target)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
            _target = target ?? throw new ArgumentNullException(nameof(target));
        }

        /// <summary>
        /// How input reaches the console.
        /// </summary>
        public RemoteInputMode RemoteInputMode
        {
            get => _remoteInputMode;
            set => SetProperty(ref _remoteInputMode, value, nameof(RemoteInputMode));
        }

        /// <summary>
        /// The kind of gamepad that the console is told is attached.
        /// </summary>
        public GamePadOutputModes GamePadOutputMode
        {
            get => _gamePadOutputMode;
            set => SetProperty(ref _gamePadOutputMode, value, nameof(GamePadOutputMode));
        }

        /// <summary>
        /// Whether gamepad input is sent while the viewer does not have focus.
        /// </summary>
        public bool AllowGamePadsWithoutFocus
        {
            get => _allowGamePadsWithoutFocus;
            set => SetProperty(ref _allowGamePadsWithoutFocus, value, nameof(AllowGamePadsWithoutFocus));
        }

        /// <summary>
        /// Whether gamepads attached to the host are picked up on their own.
        /// </summary>
        public bool AutoDetectGamePadInput
        {
            get => _autoDetectGamePadInput;
            set => SetProperty(ref _autoDetectGamePadInput, value, nameof(AutoDetectGamePadInput));
        }

        /// <summary>
        /// The console port that input is sent to.
        /// </summary>
        public int ConsolePort
        {
            get => _consolePort;
            set => SetProperty(ref _consolePort, value, nameof(ConsolePort));
        }

        /// <summary>
        /// How many times a second gamepad state is sent.
        /// </summary>
        public int UpdateFrequency
        {
            get => _updateFrequency;
            set => SetProperty(ref _updateFrequency, value, nameof(UpdateFrequency));
        }

        /// <summary>
        /// Whether host keyboard and mouse input is sent.
        /// </summary>
        public bool AllowHostInput
        {
            get => _allowHostInput;
            set => SetProperty(ref _allowHostInput, value, nameof(AllowHostInput));
        }

        /// <summary>
        /// The host address that the console connects back to; null means the machine's own
        /// address.
        /// </summary>
        public IPAddress LocalIpAddress
        {
            get => _localIpAddress;
            set
            {
                IPAddress address = value ?? IPAddressExtensions.GetLocalIPAddress();
                SetProperty(ref _localIpAddress, address, nameof(LocalIpAddress));
            }
        }

        /// <summary>
        /// Whether the viewer has focus.
        /// </summary>
        public bool HasFocus
        {
            get => _hasFocus;
            set => SetProperty(ref _hasFocus, value, nameof(HasFocus));
        }

        /// <summary>
        /// The console that input is sent to.
        /// </summary>
        internal IConsoleTarget Target => _target;

        /// <summary>
        /// Sends a key press or release to the console.
        /// </summary>
        public void SendKeyboardEvent(bool down, Key key)
        {
            Send(String.Format(CultureInfo.InvariantCulture, "key {0} {1}", key, down ? "down" : "up"));
        }

        /// <summary>
        /// Sends the held mouse buttons (1 left, 2 right, 4 middle), the position within the
        /// given size, and the wheel delta to the console.
        /// </summary>
        public void SendMouseEvent(int buttons, int x, int y, int wheel, int width, int height)
        {
            Send(String.Format(
                CultureInfo.InvariantCulture,
                "mouse buttons {0} at {1},{2} of {3}x{4} wheel {5}",
                buttons, x, y, width, height, wheel));
        }

        private void Send(string message)
        {
            _log.MessageCtx(
                "Remote input " + _target.AliasName,
                String.Format(
                    CultureInfo.InvariantCulture,
                    "{0} to {1}:{2} from {3} ({4}, focus {5})",
                    message,
                    _target.IpAddress,
                    ConsolePort,
                    LocalIpAddress,
                    RemoteInputMode,
                    HasFocus));
        }
    }
}
