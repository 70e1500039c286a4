using System.Net;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Platform;
using RSG.Rag.Contracts.Data;

namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Defines an interface for a remote connection; that is a connection that is attached
    /// to a given console target.
    /// </summary>
    public interface IRemoteConnection
    {
        /// <summary>
        /// Gets the connection type.
        /// </summary>
        ConnectionType ConnectionType { get; }

        /// <summary>
        /// The platform that the connection applies to.
        /// </summary>
        Platform Platform { get; }

        /// <summary>
        /// Gets the IP address of the console.
        /// </summary>
        IPAddress IpAddress { get; }

        /// <summary>
        /// Gets the development network IP address of the console.
        /// </summary>
        IPAddress DevIpAddress { get; }

        /// <summary>
        /// Gets the host IP address of the console.
        /// </summary>
        IPAddress HostIpAddress { get; }

        /// <summary>
        /// Gets the name alias of the console.
        /// </summary>
        string ConsoleAlias { get; }

        /// <summary>
        /// Gets the argument string the game was run with on this connection.
        /// </summary>
        string GameArgs { get; }

        /// <summary>
        /// Gets the build configuration of the game on this connection.
        /// </summary>
        string GameBuildConfig { get; }

        /// <summary>
        /// The target object for this connection; if we are connection through the new
        /// ConsoleTargetService model.
        /// </summary>
        IConsoleTarget Target { get; }

        /// <summary>
        /// A reference back to the RAG game connection object when using the existing
        /// RemoteConsoleControl RAG model.
        /// </summary>
        GameConnection RagGameConnection { get; }
    }
}
