/*
 * Maps a remote connection to the document view model for its console platform, passing the
 * settings section for that platform. Each branch also requires the matching SDK component to be
 * installed, so a connection whose platform tooling is missing yields null rather than a document.
 */
using System;
using RemoteConsoleViewer.Documents.PS4;
using RemoteConsoleViewer.Documents.XboxOne;
using RSG.Base.Extensions;
using RSG.Base.Logging;
using RSG.Platform;
using RSG.Rag.Clients;
using RSG.Rag.Contracts.Data;
using RemoteConsoleViewer.Documents;
using RemoteConsoleViewer.Documents.PS5;
using RemoteConsoleViewer.Documents.XboxSeriesX;
using RemoteConsoleViewer.Settings;
using RemoteConsoleViewer.View;

namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Provides a document view for an IRemoteConnection.
    /// </summary>
    internal class PlatformViewModelFactory
    {
        private readonly ILog _log;
        /// <summary>
        /// Holds the per-platform settings; each document view model receives only its own section.
        /// </summary>
        private readonly RemoteConsoleViewerSettings remoteConsoleViewerSettings;

        public PlatformViewModelFactory(ILog log, RemoteConsoleViewerSettings remoteConsoleViewerSettings)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
            this.remoteConsoleViewerSettings = remoteConsoleViewerSettings ?? throw new ArgumentNullException(nameof(remoteConsoleViewerSettings));
        }

        /// <summary>
        /// Gets the platform document for the specified connection.
        /// </summary>
        /// <param name="remoteConnection">Connection.</param>
        /// <returns>Document.</returns>
        public IPlatformDocument GetPlatformDocument(IRemoteConnection remoteConnection)
        {
            // A null connection gives null instead of throwing.
            if (remoteConnection == null)
            {
                return null;
            }

            // Branches are tried in the order PS4, Xbox One, Xbox Series X, PS5, and both the main
            // and ALT platform values map to the PS4 and Xbox One documents. For example, an
            // XboxOne_ALT connection gets an XboxOneDocumentViewModel when the console manager is
            // installed.
            if (PlatformSDK.IsOrbisRemoteViewerServerInstalled())
            {
                if (remoteConnection.Platform == RSG.Platform.Platform.PS4 || remoteConnection.Platform == RSG.Platform.Platform.PS4_ALT)
                {
                    return new Ps4DocumentViewModel(remoteConnection, _log, remoteConsoleViewerSettings.Ps4Settings);
                }
            }

            if (PlatformSDK.IsDurangoConsoleManagerInstalled())
            {
                if (remoteConnection.Platform == RSG.Platform.Platform.XboxOne || remoteConnection.Platform == RSG.Platform.Platform.XboxOne_ALT)
                {
                    return new XboxOneDocumentViewModel(remoteConnection, _log, remoteConsoleViewerSettings.XboxOneSettings);
                }
            }

            // Series X and Prospero each match a single platform value.
            if (PlatformSDK.IsGDKConsoleManagerInstalled() && remoteConnection.Platform == RSG.Platform.Platform.XboxSeriesX)
            {
                return new XboxSeriesXDocumentViewModel(remoteConnection, _log, remoteConsoleViewerSettings.XboxSeriesXSettings);
            }

            if (PlatformSDK.IsProsperoRemoteViewerServerInstalled() && remoteConnection.Platform == RSG.Platform.Platform.Prospero)
            {
                return new Ps5DocumentViewModel(remoteConnection, _log, remoteConsoleViewerSettings.Ps5Settings);
            }

            // Also reached for any other platform, or when the needed SDK component is not
            // installed.
            return null;
        }
    }
}
