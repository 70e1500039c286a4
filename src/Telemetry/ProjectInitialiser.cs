using System;
using System.IO;
using RSG.Telemetry;
using RSG.Telemetry.DataContracts;
using RSG.Telemetry.Extensibility;

namespace RemoteConsoleViewer.Telemetry
{
    /// <summary>
    /// Telemetry initialiser used to store what project this instance of the Remote 
    /// Console Viewer has been launched for.
    /// </summary>
    internal class ProjectInitialiser : ITelemetryInitialiser
    {
        private const string TelemetryPropertyKey = "project";
        private const string UnknownProjectString = "<UNKNOWN>";

        private readonly Lazy<string> _projectFolder;

        public ProjectInitialiser()
        {
            // Lazy so the folder lookup runs only when telemetry first needs it, and only once.
            _projectFolder = new Lazy<string>(() => GetProjectFolder());
        }

        /// <summary>
        /// Initialise telemetry instance.
        /// </summary>
        /// <param name="telemetry"></param>
        public void Initialise(ITelemetry telemetry)
        {
            ISupportsProperties propHost = telemetry as ISupportsProperties;
            // An existing project value is never overwritten.
            if (propHost != null && !propHost.Properties.ContainsKey(TelemetryPropertyKey))
            {
                propHost.Properties[TelemetryPropertyKey] = _projectFolder.Value;
            }
        }

        /// <summary>
        /// Returns the child folder beneath the root based on the given starting point.
        /// </summary>
        /// <remarks>
        /// If no such child folder exists, the unknown project string is returned.
        /// </remarks>
        private static string GetChildFolderBelowRoot(DirectoryInfo directoryToStartFrom)
        {
            DirectoryInfo rootDirectory = directoryToStartFrom.Root;

            DirectoryInfo currentDirectory = directoryToStartFrom;

            // Walks up until the parent is the drive root and returns that child; for a start
            // folder directly at the root the loop never runs and the unknown string is returned.
            while (currentDirectory.Parent != null)
            {
                if (string.Equals(
                    rootDirectory.Root.FullName, currentDirectory.Parent.FullName, StringComparison.OrdinalIgnoreCase))
                {
                    return currentDirectory.Name;
                }

                // Move up the directory structure
                currentDirectory = currentDirectory.Parent;
            }

            return UnknownProjectString;
        }

        /// <summary>
        /// Returns the name of the project folder.
        /// </summary>
        private string GetProjectFolder()
        {
            try
            {
                DirectoryInfo rootDirectory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);

                // Only an install on drive X: yields a project name; other drives report unknown.
                if (!string.Equals(rootDirectory.Root.FullName, @"X:\", StringComparison.OrdinalIgnoreCase))
                {
                    return UnknownProjectString;
                }

                // For example a base directory X:\proj\tools\bin gives proj.
                return GetChildFolderBelowRoot(rootDirectory);
            }
            catch (Exception)
            {
                // Ignore any exceptions thrown while retrieving the project folder.
            }

            return UnknownProjectString;
        }
    }
}
