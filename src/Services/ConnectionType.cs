namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Defines the different connection types that we have to a device.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// The platform is connected through RAG, we don't know how RAG connects to it, it
        /// could well be through TCP/IP but we only store the console name.
        /// </summary>
        RAG,

        /// <summary>
        /// The platform is connected using a per platform ConsoleTarget instance.
        /// </summary>
        ConsoleTarget,

        /// <summary>
        /// The platform is shown from a recording of its stream rather than from a live device.
        /// </summary>
        Recording,
    }
}
