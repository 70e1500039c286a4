using System;

namespace RemoteConsoleViewer.Services
{
    using System.Net;
    using RSG.Base.Extensions;
    using RSG.Editor.Controls.ConsoleRemoteViewer;
    using RSG.Platform;
    using RSG.Rag.Contracts.Data;

    /// <summary>
    /// RemoteConnection object associated with an Xbox, Orbis, or Prospero Console.
    /// </summary>
    public class ConsoleRemoteConnection : IRemoteConnection
    {
        public ConnectionType ConnectionType => ConnectionType.ConsoleTarget;

        /// <summary>
        /// Identity fields come from the Target Manager target, which the constructor guarantees is
        /// non-null.
        /// </summary>
        public Platform Platform => Target.Platform;

        /// <summary>
        /// Target IP address for controlling the console.
        /// </summary>
        public IPAddress IpAddress => Target.IpAddress;

        /// <summary>
        /// IP address for the IP stack that the console is currently connected to.
        /// </summary>
        public IPAddress DevIpAddress => Target.DevIpAddress;

        /// <summary>
        /// IP address for the local machine. This is used to locate the pipe service responsible for updating screenshots.
        /// </summary>
        public IPAddress HostIpAddress
        {
            // Without a linked RAG session the local machine address is used; once linked, the RAG
            // proxy address takes over.
            get
            {
                if (RagGameConnection == null)
                    return IPAddressExtensions.GetLocalIPAddress();

                return RagGameConnection.RagProxyIP;
            }
        }

        public string ConsoleAlias => Target.AliasName;

        /// <summary>
        /// "Unknown" is shown until a RAG session is linked by IP address during refresh.
        /// </summary>
        public string GameArgs
        {
            get
            {
                if (RagGameConnection == null)
                    return "Unknown";

                return RagGameConnection.Args;
            }
        }

        public string GameBuildConfig
        {
            get
            {
                if (RagGameConnection == null)
                    return "Unknown";

                return RagGameConnection.BuildConfig;
            }
        }

        /// <summary>
        /// Target Manager target for this console.
        /// </summary>
        public IConsoleTarget Target { get; private set; }

        /// <summary>
        /// Current RAG window if one can be associated with this target.
        /// </summary>
        public GameConnection RagGameConnection { get; set; }

        public ConsoleRemoteConnection(IConsoleTarget target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            Target = target;
        }
    }
}
