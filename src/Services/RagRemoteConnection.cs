using System;
using RemoteConsoleViewer.Extensions;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Platform;
using RSG.Rag.Contracts.Data;

namespace RemoteConsoleViewer.Services
{
    using System.Net;

    /// <summary>
    /// RemoteConnection object associated with a RAG connection.
    /// </summary>
    public class RagRemoteConnection : IRemoteConnection
    {
        public ConnectionType ConnectionType => ConnectionType.RAG;
        /// <summary>
        /// Platform, addresses and game details read from the RAG game connection, which the
        /// constructor guarantees is non-null.
        /// </summary>
        public Platform Platform => RagGameConnection.GetPlatform();

        /// <summary>
        /// Target IP address for controlling the console.
        /// </summary>
        public IPAddress IpAddress => RagGameConnection.GameIP;

        /// <summary>
        /// IP address for the IP stack that the console is currently connected to; the game's
        /// address while no console target has been linked.
        /// </summary>
        public IPAddress DevIpAddress => Target?.DevIpAddress ?? RagGameConnection.GameIP;

        /// <summary>
        /// IP address for the local machine. This is used to locate the pipe service responsible for updating screenshots.
        /// </summary>
        public IPAddress HostIpAddress => RagGameConnection.RagProxyIP;

        /// <summary>
        /// Null when no console target has been linked.
        /// </summary>
        public string ConsoleAlias => Target?.AliasName;
        public string GameArgs => RagGameConnection.Args;
        public string GameBuildConfig => RagGameConnection.BuildConfig;

        /// <summary>
        /// Target Manager target for this console.
        /// </summary>
        public IConsoleTarget Target { get; set; }

        /// <summary>
        /// RAG Window associated with the console.
        /// </summary>
        public GameConnection RagGameConnection { get; private set; }

        public RagRemoteConnection(GameConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            RagGameConnection = connection;
        }
    }
}
