/*
 * Keeps repeated key-down events for a key that is already held from reaching the wrapped input
 * service, and forwards everything else. A set of held keys is updated on WM_KEYDOWN and WM_KEYUP;
 * mouse events pass straight through.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using RSG.Rag.Contracts.Data;

namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Decorator class for IInputService implementations which prevents duplicate key down events wihtout corresponding key up event. 
    /// </summary>
    public class InputServiceKeyboardLimiter : IInputService
    {
        private readonly IInputService _inputService;
        /// <summary>
        /// Keys forwarded as down and not yet released. For example, down A, down A, up A forwards
        /// the first down and the up, and drops the second down.
        /// </summary>
        private readonly HashSet<Key> _keysPressedDown = new HashSet<Key>();

        public InputServiceKeyboardLimiter(IInputService inputService)
        {
            _inputService = inputService;
        }

        public Task QueueKeyboardEventAsync(KeyboardEvent evt, Key key)
        {
            if (evt == KeyboardEvent.WM_KEYDOWN && _keysPressedDown.Contains(key))
            {
                return Task.CompletedTask;
            }
            else if(evt == KeyboardEvent.WM_KEYDOWN)
            {
                _keysPressedDown.Add(key);
            }

            if (evt == KeyboardEvent.WM_KEYUP && _keysPressedDown.Contains(key))
            {
                _keysPressedDown.Remove(key);
            }

            // A key-up for a key that was never recorded is still forwarded, as are all other
            // keyboard events.
            return _inputService.QueueKeyboardEventAsync(evt, key);
        }

        public Task QueueMouseEventAsync(MouseEvent evt, double x, double y, int wheelDelta, double width, double height)
        {
            return _inputService.QueueMouseEventAsync(evt, x, y, wheelDelta, width, height);
        }
    }
}
