using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Rag.Contracts.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mouse = System.Windows.Input.Mouse;

namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Control that captures keyboard and mouse input over the console view and forwards it to the
    /// bound InputDispatcher; every handler does nothing when no dispatcher is set.
    /// </summary>
    public class ConsoleGamePort : Control
    {
        #region Fields

        /// <summary>
        /// Stays null until bound, so all input is dropped until a dispatcher is supplied.
        /// </summary>
        public static readonly DependencyProperty InputDispatcherProperty =
            DependencyProperty.Register(
                nameof(InputDispatcher),
                typeof(IInputService),
                typeof(ConsoleGamePort),
                new PropertyMetadata(null));

        /// <summary>
        /// Button states snapshotted on mouse leave, so presses can be re-sent as downs when the
        /// pointer comes back still holding them.
        /// </summary>
        private readonly IDictionary<MouseButton, MouseButtonState> _mouseStateOnMouseLeave =
            new Dictionary<MouseButton, MouseButtonState>();

        /// <summary>
        /// Last known down or up state per key, used both to detect the Alt+F11 chord and to send
        /// key-ups when focus is lost.
        /// </summary>
        private readonly IDictionary<Key, bool> _lastKeyIsDownStates = new Dictionary<Key, bool>();
        /// <summary>
        /// Null until the pointer has left once; mouse enter does nothing before that.
        /// </summary>
        private Point? _mouseLeavePosition;

        #endregion Fields

        #region Constructors

        static ConsoleGamePort()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ConsoleGamePort),
                new FrameworkPropertyMetadata(typeof(ConsoleGamePort)));
        }

        public ConsoleGamePort()
        {
            // Key down is taken from the preview event so it is seen before child or default
            // handlers can mark it handled.
            this.PreviewKeyDown += this.ConsoleGamePort_KeyHandler;
            this.KeyUp += this.ConsoleGamePort_KeyHandler;
            this.MouseDown += this.ConsoleGamePort_MouseButtonHandler;
            this.MouseUp += this.ConsoleGamePort_MouseButtonHandler;
            this.MouseWheel += this.ConsoleGamePort_MouseWheel;
            this.MouseMove += this.ConsoleGamePort_MouseMove;
            this.MouseLeave += this.ConsoleGamePort_OnMouseLeave;
            this.MouseEnter += this.ConsoleGamePort_OnMouseEnter;
            // Releases keys still held down when the control loses keyboard focus
            this.LostKeyboardFocus += this.ConsoleGamePort_OnLostKeyboardFocus;
        }

        #endregion Constructors

        #region Properties

        public IInputService InputDispatcher
        {
            get => (IInputService)this.GetValue(InputDispatcherProperty);
            set => this.SetValue(InputDispatcherProperty, value);
        }

        public bool HandleMouseDownEvents { get; set; } = true;
        #endregion

        #region Methods

        /// <summary>
        /// Handles the sending of a Mouse event to the connected RAGC server
        /// </summary>
        /// <param name="actualX">The mouse position x-axis relative to the control, notincluded in any scaling (e.g. aspect ratios)</param>
        /// <param name="actualY">The mouse position y-axis relative to the control, not included in any scaling (e.g. aspect ratios)</param>
        /// <param name="width">The width of the control</param>
        /// <param name="height">The height of the control</param>
        /// <param name="mouseEvent">The mouse event to send to the server</param>
        /// <param name="delta">The delta for the Mouse Wheel event</param>
        protected virtual async void SendMouseInput(
            double actualX,
            double actualY,
            double width,
            double height,
            MouseEvent mouseEvent,
            int delta = 0)
        {
            if (this.InputDispatcher == null)
            {
                return;
            }

            await
                this.InputDispatcher.QueueMouseEventAsync(mouseEvent, actualX, actualY, delta, width, height);
        }

        /// <summary>
        /// Whether a key combination is a fullscreen combination
        /// </summary>
        /// <param name="key">The key to evaulate</param>
        /// <returns>Whether the input indicates a fullscreen operation</returns>
        protected bool IsFullscreenKeyCombination(Key key)
        {
            bool leftIsDown;
            // A key never seen reads as false, because TryGetValue leaves the out value at its
            // default.
            _lastKeyIsDownStates.TryGetValue(Key.LeftAlt, out leftIsDown);

            bool rightIsDown;
            _lastKeyIsDownStates.TryGetValue(Key.RightAlt, out rightIsDown);

            bool f11IsDown;
            _lastKeyIsDownStates.TryGetValue(Key.F11, out f11IsDown);

            // The current key counts as well as the stored states, so the chord matches whichever
            // of Alt or F11 is pressed second.
            bool altModifier = (key == Key.LeftAlt || key == Key.RightAlt)
                               || leftIsDown
                               || rightIsDown;
            bool keyToQuit = key == Key.F11 || f11IsDown;
            return altModifier && keyToQuit;
        }

        /// <summary>
        /// Whether a key combination is a screenshot combination
        /// </summary>
        /// <param name="key">The key to evaulate</param>
        /// <returns>Whether the input indicates a screenshot operation</returns>
        protected bool IsScreenshotCombination(Key key)
        {
            return key == Key.F12;
        }

        /// <summary>
        /// Handles all the Key events sent to the Port Window
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The <see cref="Key" /> arguments for the event</param>
        private void ConsoleGamePort_KeyHandler(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Key key = e.Key;

            // When Alt is held, WPF reports Key.System and puts the real key in SystemKey.
            if (key == Key.System)
            {
                key = e.SystemKey;
            }

            bool useDefaultWindowsHandlers = true;
            if (this.InputDispatcher != null)
            {
                // Record the state before the chord check, so the check sees this key's own press.
                this._lastKeyIsDownStates[key] = e.IsDown;

                if (IsFullscreenKeyCombination(key))
                {
                    useDefaultWindowsHandlers = false;
                    // Reset the key to up so it is not still stored as down, which would make
                    // later Alt presses match the chord again or send a stray key-up when focus is
                    // lost.
                    this._lastKeyIsDownStates[key] = false;
                }
                else if (IsScreenshotCombination(key))
                {
                    useDefaultWindowsHandlers = false;
                }
                else
                {
                    this.SendKeyboardEvent(e.IsDown ? KeyboardEvent.KEYDOWN : KeyboardEvent.KEYUP, key);
                }
            }

            // Handled is true when the key was forwarded, and false for the fullscreen and
            // screenshot keys so they reach the window's own handlers.
            e.Handled = useDefaultWindowsHandlers;
        }

        /// <summary>
        /// Handles the sending of a MosueButton event to the connected RAGC server
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> arguments for the event</param>
        private void ConsoleGamePort_MouseButtonHandler(object sender, MouseButtonEventArgs e)
        {
            // A click takes keyboard focus so that keys typed afterwards reach this control.
            if (!this.IsFocused)
            {
                this.Focus();
            }

            if (this.InputDispatcher != null)
            {
                MouseEvent mouseEvent;
                switch (e.ChangedButton)
                {
                    case MouseButton.Left:
                        mouseEvent = e.ButtonState == MouseButtonState.Pressed
                                         ? MouseEvent.LEFTDOWN
                                         : MouseEvent.LEFTUP;
                        break;
                    case MouseButton.Middle:
                        mouseEvent = e.ButtonState == MouseButtonState.Pressed
                                         ? MouseEvent.MIDDLEDOWN
                                         : MouseEvent.MIDDLEUP;
                        break;
                    case MouseButton.Right:
                        mouseEvent = e.ButtonState == MouseButtonState.Pressed
                                         ? MouseEvent.RIGHTDOWN
                                         : MouseEvent.RIGHTUP;
                        break;
                    default:
                        // Extra buttons (XButton1, XButton2) have no remote event and are ignored.
                        return;
                }

                Point mousePosition = e.GetPosition(this);
                this.SendMouseInput(mousePosition.X, mousePosition.Y, this.ActualWidth, this.ActualHeight, mouseEvent);
                // When false, the click still bubbles up to parent handlers after it is forwarded.
                if (HandleMouseDownEvents)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handles the sending of a MosueMove event to the connected RAGC server
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> arguments for the event</param>
        private void ConsoleGamePort_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.InputDispatcher != null)
            {
                Point mousePosition = e.GetPosition(this);
                this.SendMouseInput(
                    mousePosition.X,
                    mousePosition.Y,
                    this.ActualWidth,
                    this.ActualHeight,
                    MouseEvent.MOVE);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles the sending of a MosueWheel event to the connected RAGC server
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">The <see cref="MouseWheelEventArgs" /> arguments for the event</param>
        private void ConsoleGamePort_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (this.InputDispatcher != null)
            {
                Point mousePosition = e.GetPosition(this);
                // The wheel is sent as a MOVE event that carries the delta; no separate wheel
                // event is used.
                this.SendMouseInput(
                    mousePosition.X,
                    mousePosition.Y,
                    this.ActualWidth,
                    this.ActualHeight,
                    MouseEvent.MOVE,
                    e.Delta);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Releases any button still held as the pointer leaves, so the console does not keep it
        /// pressed while the host cannot see the matching mouse-up.
        /// </summary>
        private void ConsoleGamePort_OnMouseLeave(object sender, MouseEventArgs e)
        {
            _mouseLeavePosition = e.GetPosition(this);

            if (this.InputDispatcher != null)
            {
                Point mousePosition = e.GetPosition(this);

                // Read from the global Mouse state at the moment of leaving, not from the event.
                _mouseStateOnMouseLeave[MouseButton.Left] = Mouse.LeftButton;
                _mouseStateOnMouseLeave[MouseButton.Right] = Mouse.RightButton;
                _mouseStateOnMouseLeave[MouseButton.Middle] = Mouse.MiddleButton;

                foreach (KeyValuePair<MouseButton, MouseButtonState> keyValuePair in _mouseStateOnMouseLeave)
                {
                    if (keyValuePair.Value == MouseButtonState.Pressed)
                    {
                        MouseEvent mouseEvent;
                        switch (keyValuePair.Key)
                        {
                            case MouseButton.Left:
                                mouseEvent = MouseEvent.LEFTUP;
                                break;
                            case MouseButton.Middle:
                                mouseEvent = MouseEvent.MIDDLEUP;
                                break;
                            case MouseButton.Right:
                                mouseEvent = MouseEvent.RIGHTUP;
                                break;
                            default:
                                return;
                        }

                        SendMouseInput(
                            mousePosition.X,
                            mousePosition.Y,
                            this.ActualWidth,
                            this.ActualHeight,
                            mouseEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Re-presses, at the leave position, each button that was down on leave and is still down
        /// now.
        /// </summary>
        private void ConsoleGamePort_OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (this.InputDispatcher == null || !_mouseLeavePosition.HasValue)
            {
                return;
            }

            foreach (KeyValuePair<MouseButton, MouseButtonState> keyValuePair in _mouseStateOnMouseLeave)
            {
                if (keyValuePair.Value == MouseButtonState.Pressed)
                {
                    MouseEvent mouseEvent;

                    bool needsToSend = false;
                    switch (keyValuePair.Key)
                    {
                        case MouseButton.Left:
                            mouseEvent = MouseEvent.LEFTDOWN;
                            needsToSend = Mouse.LeftButton == MouseButtonState.Pressed;
                            break;
                        case MouseButton.Middle:
                            mouseEvent = MouseEvent.MIDDLEDOWN;
                            needsToSend = Mouse.MiddleButton == MouseButtonState.Pressed;
                            break;
                        case MouseButton.Right:
                            mouseEvent = MouseEvent.RIGHTDOWN;
                            needsToSend = Mouse.RightButton == MouseButtonState.Pressed;
                            break;
                        default:
                            return;
                    }

                    if (needsToSend)
                    {
                        Point mouseLeavePosition = this._mouseLeavePosition.Value;
                        SendMouseInput(
                            mouseLeavePosition.X,
                            mouseLeavePosition.Y,
                            this.ActualWidth,
                            this.ActualHeight,
                            mouseEvent);
                    }
                }
            }
        }

        private async void SendKeyboardEvent(KeyboardEvent keyboardEvent, Key key)
        {
            if (this.InputDispatcher != null)
            {
                await
                    this.InputDispatcher.QueueKeyboardEventAsync(keyboardEvent, key);
            }
        }

        /// <summary>
        /// Sends key-up for every key last seen down, so the console does not keep keys held after
        /// focus moves elsewhere, then forgets them, as their key-ups will not reach this control.
        /// </summary>
        private void ConsoleGamePort_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            foreach (KeyValuePair<Key, bool> keyState in this._lastKeyIsDownStates)
            {
                if (keyState.Value)
                {
                    SendKeyboardEvent(KeyboardEvent.KEYUP, keyState.Key);
                }
            }

            this._lastKeyIsDownStates.Clear();
        }

        #endregion Methods
    }
}
