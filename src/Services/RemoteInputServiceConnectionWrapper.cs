/*
 * Two IInputService adapters forward keyboard and mouse input to a console. The first passes
 * events to the document's RemoteInputManager and keeps a running mask of held mouse buttons. The
 * second sends events over a RAG input client that is created on demand and rebuilt whenever it is
 * no longer open.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using RemoteConsoleViewer.Documents;
using RSG.Rag.Contracts.Data;
using RSG.Rag.Contracts.Services;
using RSG.Services.Configuration.ServiceModel;

namespace RemoteConsoleViewer.Services
{
    #region IInputService Decorators

    /// <summary>
    /// Wrapper for <see cref="RemoteInputService"/> out-of-process RemoteInputService.
    /// </summary>
    internal class RemoteInputServiceConnectionWrapper : IInputService, IDisposable
    {
        /// <summary>
        /// Source of the RemoteInputManager that every event is sent through.
        /// </summary>
        private readonly ConsoleDocumentViewModelBase _document;

        /// <summary>
        /// Mask of held mouse buttons: bit 1 is left, 2 is right and 4 is middle.
        /// </summary>
        private int _mouseButtons;

        public RemoteInputServiceConnectionWrapper(ConsoleDocumentViewModelBase document)
        {
            _document = document;
        }

        public void Dispose()
        {
            // nop
        }

        #region Implementation of IInputService

        public async Task QueueKeyboardEventAsync(KeyboardEvent evt, Key key)
        {
            // Normal and system key events are both mapped to a down or up flag; any other
            // keyboard event is ignored and nothing is sent.
            bool down = false;
            switch (evt)
            {
                case KeyboardEvent.WM_KEYDOWN:
                case KeyboardEvent.WM_SYSKEYDOWN:
                    down = true;
                    _document.RemoteInputManager.SendKeyboardEvent(down, key);
                    break;
                case KeyboardEvent.WM_KEYUP:
                case KeyboardEvent.WM_SYSKEYUP:
                    _document.RemoteInputManager.SendKeyboardEvent(down, key);
                    break;
            }
        }

        public async Task QueueMouseEventAsync(
            MouseEvent evt, double x, double y, int wheelDelta, double width, double height)
        {
            // Button-down events set their bit and button-up events clear it, while the MK_ values
            // only set bits. For example, left down then right down gives 3, and a following left
            // up gives 2. Any other event, including moves and wheel, leaves the mask unchanged
            // but is still sent with it.
            switch (evt)
            {
                case MouseEvent.WM_LBUTTONDOWN:
                    _mouseButtons |= 1;
                    break;
                case MouseEvent.WM_LBUTTONUP:
                    _mouseButtons &= ~1;
                    break;
                case MouseEvent.WM_RBUTTONDOWN:
                    _mouseButtons |= 2;
                    break;
                case MouseEvent.WM_RBUTTONUP:
                    _mouseButtons &= ~2;
                    break;
                case MouseEvent.WM_MBUTTONDOWN:
                    _mouseButtons |= 4;
                    break;
                case MouseEvent.WM_MBUTTONUP:
                    _mouseButtons &= ~4;
                    break;
                case MouseEvent.MK_LBUTTON:
                    _mouseButtons |= 1;
                    break;
                case MouseEvent.MK_RBUTTON:
                    _mouseButtons |= 2;
                    break;
                case MouseEvent.MK_MBUTTON:
                    _mouseButtons |= 4;
                    break;
            }

            // Coordinates and sizes are truncated to int, so 10.7 becomes 10.
            _document.RemoteInputManager.SendMouseEvent(_mouseButtons, (int)x, (int)y, wheelDelta, (int)width, (int)height);
        }

        #endregion
    }

    /// <summary>
    /// Wrapper for RAG InputClient.
    /// </summary>
    internal class RagInputServiceConnectionWrapper : IInputService, IDisposable
    {
        private readonly IRemoteConnection _connection;

        /// <summary>
        /// Created lazily by GetInputClient and replaced once its state is no longer Opened.
        /// </summary>
        private RSG.Rag.Clients.InputClient _inputClient;

        public RagInputServiceConnectionWrapper(IRemoteConnection connection)
        {
            _connection = connection;
        }

        public void Dispose()
        {
            // If no event ever created a client, there is nothing to close.
            _inputClient?.CloseOrAbort(null);
        }

        #region Implementation of IInputService

        public async Task QueueKeyboardEventAsync(KeyboardEvent evt, Key key)
        {
            RSG.Rag.Clients.InputClient client = null;
            try
            {
                client = GetInputClient();
                if (client != null)
                    await client.QueueKeyboardEventAsync(evt, key);
            }
            catch (Exception)
            {
                // Exceptions are swallowed; closing the client here moves it out of the Opened
                // state, so the next call's GetInputClient builds a new one.
                client?.CloseOrAbort(null);
            }
        }

        public async Task QueueMouseEventAsync(
            MouseEvent evt, double x, double y, int wheelDelta, double width, double height)
        {
            RSG.Rag.Clients.InputClient client = null;
            try
            {
                client = GetInputClient();
                if (client != null)
                    await client.QueueMouseEventAsync(evt, x, y, wheelDelta, width, height);
            }
            catch (Exception)
            {
                client?.CloseOrAbort(null);
            }
        }

        private RSG.Rag.Clients.InputClient GetInputClient()
        {
            // Reuses the existing client only while its WCF state is Opened.
            if (_inputClient != null && _inputClient.State == System.ServiceModel.CommunicationState.Opened)
                return _inputClient;

            // Without a linked RAG game session there is nothing to connect to, so the callers'
            // null check drops the event.
            if (_connection.RagGameConnection == null)
                return null;

            // Any previous client is aborted before it is replaced.
            _inputClient?.Abort();

            _inputClient = RSG.Rag.Clients.RagClientFactory.CreateInputClient(_connection.RagGameConnection);

            return _inputClient;
        }
        #endregion
    }
    #endregion
}
