using System;
using System.Threading.Tasks;
using System.Windows.Input;
using RSG.Rag.Contracts.Data;

namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Decorator class for IInputService implementations which limits the rate of mouse move events at the expense of dropping events.
    /// This does not drop important mouse events such as mouse down mouse up as dropping these types of events will cause problems
    /// whereas it is fine to drop mouse move events as we don't actually need a mouse move event every pixel. 
    /// </summary>
    public class InputServiceMouseEventLimiterDecorator : IInputService
    {
        /// <summary>
        /// Moves are dropped only once more than this many requests are pending, so up to 11 may be
        /// in flight.
        /// </summary>
        private const int MouseQueueLimit = 10;

        private readonly IInputService _baseInputService;
        private int _numberOfRequestsWaitingForResponse;

        public InputServiceMouseEventLimiterDecorator(IInputService baseInputService)
        {
            if (baseInputService == null)
                throw new ArgumentNullException(nameof(baseInputService));

            _baseInputService = baseInputService;
        }

        public Task QueueKeyboardEventAsync(KeyboardEvent evt, Key key)
        {
            return _baseInputService.QueueKeyboardEventAsync(evt, key);
        }

        /// <summary>
        /// The counter is not synchronised; this assumes calls come from a single thread such as
        /// the UI thread. Button, wheel and other events are never dropped, and they still count
        /// toward the pending total.
        /// </summary>
        public async Task QueueMouseEventAsync(MouseEvent evt, double x, double y, int wheelDelta, double width, double height)
        {
            //Drop event if there is already too many mouse move events sent
            if (_numberOfRequestsWaitingForResponse > MouseQueueLimit && evt == MouseEvent.WM_MOUSEMOVE)
            {
                return;
            }

            try
            {
                _numberOfRequestsWaitingForResponse++;
                await _baseInputService.QueueMouseEventAsync(evt, x, y, wheelDelta, width, height);
            }
            finally
            {
                // Decremented in finally so a failed send does not leave the count permanently
                // raised, which would stop every later move.
                _numberOfRequestsWaitingForResponse--;
            }
        }
    }
}
