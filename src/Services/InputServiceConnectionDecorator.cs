/*
 * Sends each keyboard and mouse event to one of two input services. The choice is made per event,
 * from the document's current remote input mode. Interactive mode goes to the service built from
 * the document. Any other mode, or a document with no RemoteInputManager, goes to the service
 * built from the RAG connection. Both services are created up front and disposed together.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using RemoteConsoleViewer.Documents;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Editor.Controls.ConsoleRemoteViewer.Input;
using RSG.Rag.Contracts.Data;

namespace RemoteConsoleViewer.Services
{
    internal class InputServiceConnectionDecorator : IInputService, IDisposable
    {
        private readonly ConsoleDocumentViewModelBase _document;
        private readonly IInputService _ragInputService;
        private readonly IInputService _remoteInputService;

        /// <summary>
        /// Both wrappers exist for the decorator's whole lifetime, so switching the mode needs no
        /// rebuild.
        /// </summary>
        public InputServiceConnectionDecorator(IRemoteConnection connection, ConsoleDocumentViewModelBase document)
        {
            _ragInputService = new RagInputServiceConnectionWrapper(connection);
            _remoteInputService = new RemoteInputServiceConnectionWrapper(document);
            _document = document;
        }

        public async Task QueueKeyboardEventAsync(KeyboardEvent evt, Key key)
        {
            // If RemoteInputManager is null, the `?.` yields null, which is not Interactive, so
            // the event goes to RAG.
            if (_document.RemoteInputManager?.RemoteInputMode == RemoteInputMode.Interactive)
            {
                await _remoteInputService.QueueKeyboardEventAsync(evt, key);
            }
            else
            {
                await _ragInputService.QueueKeyboardEventAsync(evt, key);
            }
        }

        public async Task QueueMouseEventAsync(MouseEvent evt, double x, double y, int wheelDelta, double width, double height)
        {
            if (_document.RemoteInputManager?.RemoteInputMode == RemoteInputMode.Interactive)
            {
               await _remoteInputService.QueueMouseEventAsync(evt, x, y, wheelDelta, width, height);
            }
            else
            {
                await _ragInputService.QueueMouseEventAsync(evt, x, y, wheelDelta, width, height);
            }
        }

        /// <summary>
        /// Both inner services are disposed, whichever one was used.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)_ragInputService)?.Dispose();
            ((IDisposable)_remoteInputService)?.Dispose();
        }
    }
}
