using System;

namespace RemoteConsoleViewer.Documents
{
    /// <summary>
    /// Event arguments for a change of the platform document
    /// </summary>
    public class PlatformDocumentChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The previous PlatformDocument
        /// </summary>
        private readonly IPlatformDocument _oldDocument;

        /// <summary>
        /// The new PlatformDocument
        /// </summary>
        private readonly IPlatformDocument _newDocument;

        /// <summary>
        /// Either side can be null; the constructor does not check.
        /// </summary>
        public IPlatformDocument OldDocument => _oldDocument;

        public IPlatformDocument NewDocument => _newDocument;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlatformDocumentChangedEventArgs" /> class.
        /// </summary>
        public PlatformDocumentChangedEventArgs(
            IPlatformDocument oldDocument,IPlatformDocument newDocument)
        {
            _oldDocument = oldDocument;
            _newDocument = newDocument;
        }
    }
}
