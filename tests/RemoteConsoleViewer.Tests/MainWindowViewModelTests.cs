/*
 * Drives MainWindowViewModel through connecting to a recent session, reconnecting and
 * disconnecting, with small in-memory implementations of its document, recent-list, telemetry and
 * log services. The document service answers every recent entry with whatever document the test
 * put in Next, so each test picks the connection the view model ends up with. After a call, the
 * tests read what the services recorded: the recent set, the selected connections and the tracked
 * connections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using RemoteConsoleViewer.Documents;
using RemoteConsoleViewer.Services;
using RemoteConsoleViewer.Telemetry;
using RSG.Base;
using RSG.Base.Logging;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Platform;
using Xunit;

namespace RemoteConsoleViewer.Tests
{
    /// <summary>
    /// Connecting the viewer to a recent session, reconnecting and disconnecting.
    /// </summary>
    public class MainWindowViewModelTests
    {
        private readonly Tracker _telemetry = new Tracker();
        private readonly DocumentService _documents = new DocumentService();
        private readonly Recent _recent = new Recent();
        /// <summary>
        /// The session provider is the real class, given a log that discards every message.
        /// </summary>
        private readonly GameSessionProvider _sessions = new GameSessionProvider(new Log(), IPAddress.Loopback);
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test starts with empty
        /// services and a fresh view model.
        /// </summary>
        private readonly MainWindowViewModel _viewModel;

        public MainWindowViewModelTests()
        {
            _viewModel = new MainWindowViewModel(_telemetry, _documents, _recent, _sessions);
        }

        private static ConsoleRemoteConnection Kit(string ip)
        {
            return new ConsoleRemoteConnection(new ConsoleTarget(Platform.PS4, "ps4-kit", IPAddress.Parse(ip), IPAddress.Parse(ip)));
        }

        /// <summary>
        /// Asks for a recent entry that the document service answers with a document for the dev kit at ip.
        /// </summary>
        private Document Connect(string ip)
        {
            Document document = new Document(Kit(ip));
            _documents.Next = document;
            // The entry's address differs from the document's, so the assertions prove that the
            // view model uses the document's connection and not the entry's.
            _viewModel.ConnectToRecentSession(new RecentConnectionData(Kit("127.0.0.99")));
            return document;
        }

        [Fact]
        public void ConnectingShowsRemembersSelectsAndTracksTheDocumentsConnection()
        {
            Document document = Connect("127.0.0.11");

            Assert.Same(document, _viewModel.PlatformDocument);
            // The recent set stores RecentConnectionData, which is compared with the document's
            // connection through Equals, so Assert.True is used instead of Assert.Equal.
            Assert.True(Assert.Single(_recent.RecentConnections).Equals(document.AttachedGameConnection));
            Assert.Same(document.AttachedGameConnection, _sessions.SelectedConnection);
            Assert.Same(document.AttachedGameConnection, Assert.Single(_telemetry.Tracked));
        }

        [Fact]
        public void ConnectingAgainDisposesTheOldDocumentAndReportsBoth()
        {
            Document first = Connect("127.0.0.11");
            List<PlatformDocumentChangedEventArgs> changes = new List<PlatformDocumentChangedEventArgs>();
            // The handler is added after the first connect, so only changes caused by the second
            // connect are recorded.
            _viewModel.PlatformDocumentChanged += (sender, e) => changes.Add(e);

            Document second = Connect("127.0.0.12");

            Assert.True(first.Disposed);
            // Checking the first change for the old document and the last for the new one passes
            // whether the switch raises one event or two.
            Assert.Same(first, changes[0].OldDocument);
            Assert.Same(second, changes[changes.Count - 1].NewDocument);
        }

        [Fact]
        public void ARecentEntryWithoutADocumentLeavesTheViewerDisconnected()
        {
            // Next is still null, so the document service returns no document for this entry.
            _viewModel.ConnectToRecentSession(new RecentConnectionData(Kit("127.0.0.11")));

            Assert.False(_viewModel.IsConnectedToSession);
            // A failed connect must not add the entry to the recent list.
            Assert.Empty(_recent.RecentConnections);
        }

        [Fact]
        public void DisconnectingClearsTheDocumentAndBothSelections()
        {
            // The document service's selection is set here so the test can check that
            // disconnecting clears it as well.
            _documents.SelectedConnection = Connect("127.0.0.11").AttachedGameConnection;

            _viewModel.DisconnectCurrentSession();

            Assert.Null(_viewModel.PlatformDocument);
            Assert.Null(_sessions.SelectedConnection);
            Assert.Null(_documents.SelectedConnection);
        }

        /// <summary>
        /// A minimal platform document: Platform comes from its connection, most other members
        /// return null, and Dispose only records that it was called.
        /// </summary>
        private class Document : IPlatformDocument, IDisposable
        {
            public Document(IRemoteConnection connection) => AttachedGameConnection = connection;
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public IRemoteConnection AttachedGameConnection { get; }
            public IConsoleTarget Target => null;
            public ConsoleRemoteViewModel RemoteViewer => null;
            public ConsoleRemoteInputManager RemoteInputManager => null;
            public Platform Platform => AttachedGameConnection.Platform;
            public object StatusContent => null;
            public bool Disposed { get; private set; }
            public void Dispose() => Disposed = true;
        }

        /// <summary>
        /// Returns Next for any recent entry and null from every other lookup, and never reports
        /// that the user is picking a connection.
        /// </summary>
        private class DocumentService : IGameDocumentCreationService
        {
            public IPlatformDocument Next { get; set; }
            public bool UserIsPickingGameConnection => false;
            public IRemoteConnection SelectedConnection { get; set; }
            public IPlatformDocument GetActiveRagPlatformDocument(bool showUiIfNoneFound) => null;
            public IPlatformDocument GetActivePlatformDocument() => null;
            public IPlatformDocument GetPlatformDocumentForConnection(IRemoteConnection connection) => null;
            public IPlatformDocument GetPlatformDocumentForRecentConnection(RecentConnectionData recentConnection) => Next;
        }

        /// <summary>
        /// Keeps entries in a HashSet, so an entry equal to one already held is not added twice.
        /// CanConnectTo always returns false, and its events are never raised.
        /// </summary>
        private class Recent : IRecentConnectionService
        {
            public event EventHandler<SimpleEventArgs<RecentConnectionData>> RecentConnectionAdded { add { } remove { } }
            public event EventHandler<SimpleEventArgs<RecentConnectionData>> RecentConnectionRemoved { add { } remove { } }
            public HashSet<RecentConnectionData> RecentConnections { get; } = new HashSet<RecentConnectionData>();
            public void AddConnection(RecentConnectionData recentConnection) => RecentConnections.Add(recentConnection);
            public void RemoveConnection(RecentConnectionData recentConnection) => RecentConnections.Remove(recentConnection);
            public bool CanConnectTo(RecentConnectionData recentConnection) => false;
        }

        /// <summary>
        /// Records each tracked connection in order and ignores the platform argument.
        /// </summary>
        private class Tracker : IRemoteViewerTelemetryService
        {
            public List<IRemoteConnection> Tracked { get; } = new List<IRemoteConnection>();
            public void TrackGameConnection(Platform platform, IRemoteConnection remoteConnection) => Tracked.Add(remoteConnection);
        }

        private class Log : ILog
        {
            public void ToolExceptionCtx(string ctx, Exception ex, string msg) { }
            public void ToolExceptionAsWarningCtx(string ctx, Exception ex, string msg) { }
            public void MessageCtx(string ctx, string msg) { }
        }
    }
}
